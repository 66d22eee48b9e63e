/*
 * Manages books of CN numbers on the online MySQL server: it orders them as ranges, receives them
 * into stock, assigns them to an origin city, to a courier and to an express, and reverses each of
 * those steps. Write paths build their SQL by concatenating values, passing text through
 * EscapeSql, while most reads bind Dapper parameters. Status changes first copy the matching
 * book_order_details rows into book_order_details_log with the same WHERE clause, so the log keeps
 * each row as it was before the change. Courier assignment expands a range into one book_courier
 * row per CN, and the rider, express and duplicate checks later read those rows. Checks against
 * the cod_ranges tables use the local connection, and checks against booked CNs use the billing
 * connection.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using ELROLIA_Models.ViewModels;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelbeFen.Oms
{
    /// <summary>
    /// Every method opens one of the three shared connection fields at its start and closes it
    /// before returning. Two calls on the same instance must therefore not run at the same time,
    /// because both would try to open the same connection object.
    /// </summary>
    public class BooksRepository : IBooksRepository
    {
        //for online server
        private MySqlConnection _conOnline { get; set; }
        //for billing server
        private MySqlConnection _conBilling { get; set; }
        //for cod_ranges server
        private MySqlConnection _con { get; set; }
        /// <summary>
        /// Creates the local, online and billing connections from the GConst connection strings but
        /// does not open them. Each method opens only the one it needs and closes it again, so a
        /// connection is open only for the length of a single call.
        /// </summary>
        public BooksRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
            _conOnline = new MySqlConnection(GConst.conStringOnline);
            _conBilling = new MySqlConnection(GConst.conStringBill);
        }
        /// <summary>
        /// Returns text that can sit inside a single-quoted SQL literal. A null becomes an empty
        /// string, and MySqlHelper.EscapeString escapes quotes and the other characters MySQL
        /// treats as special. Numeric values are spliced into the same queries without passing
        /// through here, and they appear unquoted.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
                return "";
            return MySqlHelper.EscapeString(value);
        }
        /// <summary>
        /// Splits each detail's CN range into books of Denom numbers. It inserts one
        /// book_order_details row per book, all under one new order number and inside one
        /// transaction. It returns true when the last detail's insert affected rows and false when
        /// there are no details. On any failure it closes the connection and rethrows.
        /// </summary>
        public async Task<bool> AddBooksOrder(BooksViewModel order)
        {
            try
            {
                await _conOnline.OpenAsync();
                MySqlTransaction trans = await _conOnline.BeginTransactionAsync();
                //Getting MaxOrderNo
                var q1 = "select if(max(order_no) is null,1,max(order_no)+1)order_no from oms_leopards.book_order_details for update;";
                // The next order number is max(order_no)+1, or 1 when the table is empty. FOR
                // UPDATE runs inside the open transaction, so this read locks the rows it scans
                // until commit or rollback.
                var rs = await _conOnline.QueryAsync<long>(q1, transaction: trans);
                string query = "";
                var affectedrows = 0;
                // One command object is reused for every detail. Only its CommandText changes from
                // one iteration to the next.
                MySqlCommand cmd = _conOnline.CreateCommand();
                foreach (BooksDetailsModel mod in order.BooksDetails)
                {
                    string books = "";
                    // The number of books in a detail is the inclusive range size divided by
                    // Denom. Example: Start 1001, End 1100 and Denom 50 give 100 / 50 = 2 books.
                    double Book_Qty = ((mod.End_Cn_Range - mod.Start_Cn_Range + 1) / mod.Denom);
                    double start_cn = mod.Start_Cn_Range;
                    double End_cn = 0;
                    // Each pass emits one tuple for the book start_cn to start_cn+Denom-1, then
                    // moves start_cn just past it. With the example above, the two tuples cover
                    // 1001–1050 and 1051–1100.
                    for (var i = 0; i < Book_Qty; i++)
                    {
                        End_cn = start_cn + mod.Denom - 1;
                        // Each tuple must keep the same column order as the INSERT list below.
                        // Every row of one detail shares the order number read and locked
                        // inside the transaction.
                        books = books + "(" + rs.FirstOrDefault() + ",curdate()," + mod.Category_Id + "," + mod.Book_Type_Id + ",'" + EscapeSql(mod.Book_Type_Code) + "','" + EscapeSql(mod.Book_Type_Old) + "'," + mod.Book_For_Id + ",'" + EscapeSql(mod.Book_For) + "', " + start_cn + "," + End_cn + ",'" + EscapeSql(order.BooksHead.Status) + "','" + EscapeSql(mod.Province) + "'," + order.BooksHead.Denom + "," + order.BooksHead.Created_By + "," + order.BooksHead.Branch_Id + "),";
                        // start_cn continues from the number after the previous book's end, so the
                        // books of a detail neither overlap nor leave gaps.
                        start_cn = End_cn + 1;
                    }
                    // The Remove drops the trailing comma left by the last tuple. One multi-row
                    // INSERT is sent per detail, not per book and not per order.
                    query = @"INSERT INTO oms_leopards.book_order_details
                        (order_no, order_date,Category_Id, book_type_id, book_type_code,book_type_old,book_for_id,book_for, start_cn_range, end_cn_range,status,province,denom,created_by,branch_id)
                        VALUES " + books.Remove(books.Length - 1, 1) + "";
                    cmd.CommandText = query;
                    affectedrows = await cmd.ExecuteNonQueryAsync();
                }
                // affectedrows is overwritten for every detail, so only the last detail's INSERT
                // count decides between commit and rollback. With no details it stays 0 and the
                // order is rolled back.
                if (affectedrows > 0)
                {
                    trans.Commit();
                    await _conOnline.CloseAsync();
                    return true;
                }
                trans.Rollback();
                await _conOnline.CloseAsync();
                // On the rollback path, ClearPool also discards the pooled connections for the
                // online connection string.
                MySqlConnection.ClearPool(_conOnline);
                return false;
            }
            catch (MySqlException ex)
            {
                // The catch waits synchronously for the connection to close, then lets the
                // exception reach the caller.
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Moves the book rows in a range from Status to Status_Updated for one book type and
        /// province, logging them first. "ST" stamps stock_receive_date. "IS" records the origin
        /// city and barcode and derives the full start and end CN strings. Returns whether the
        /// command reported any affected rows.
        /// </summary>
        public async Task<bool> UpdateBookStatus(BooksDetailsModel books)
        {
            try
            {
                await _conOnline.OpenAsync();
                string query = "";
                var affectedrows = 0;
                MySqlCommand cmd = _conOnline.CreateCommand();
                // Both branches use the same WHERE in the log INSERT and in the UPDATE. The UPDATE
                // changes status, so the log copy must run first, while the rows still match
                // Status. For IS, start_cn and end_cn become Origin_Barcode followed by the range
                // number left-padded with zeros to GConst.SHORT_CN_LENGTH. With barcode XY, a
                // length of 6 and range 123, that gives XY000123.
                if (books.Status_Updated == "ST")
                    query = "insert into  oms_leopards.book_order_details_log select * from oms_leopards.book_order_details where start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "' and province='" + EscapeSql(books.Province) + "';" +
                        "update oms_leopards.book_order_details set stock_receive_date=curdate(),modified_by=" + books.Modified_By + ",status='" + EscapeSql(books.Status_Updated) + "',branch_id=" + books.Branch_Id + " where start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "' and province='" + EscapeSql(books.Province) + "';";
                else if (books.Status_Updated == "IS")
                    query = "insert into  oms_leopards.book_order_details_log select * from oms_leopards.book_order_details where start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "' and province='" + EscapeSql(books.Province) + "';" +
                        "update oms_leopards.book_order_details set origin_assign_date=curdate(), modified_by=" + books.Modified_By + ",status='" + EscapeSql(books.Status_Updated) + "',Origin_city_id=" + books.Origin_City_Id + ",origin_barcode='" + EscapeSql(books.Origin_Barcode) + "',start_cn = CONCAT('" + EscapeSql(books.Origin_Barcode) + "',lpad(start_cn_range," + GConst.SHORT_CN_LENGTH + ",'0')), end_cn = CONCAT('" + EscapeSql(books.Origin_Barcode) + "',lpad(end_cn_range," + GConst.SHORT_CN_LENGTH + ",'0')),  branch_id=" + books.Branch_Id + " where start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "' and province='" + EscapeSql(books.Province) + "';";

                // Only ST and IS build a query. For any other Status_Updated the command text
                // remains an empty string.
                cmd.CommandText = query;
                affectedrows = await cmd.ExecuteNonQueryAsync();
                // The connection is closed and its pool cleared before the row count is checked,
                // so the result is decided after the connection is released.
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                if (affectedrows > 0)
                {
                    return true;
                }
                return false;
            }
            catch (MySqlException ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Hands a range of books that already have an origin over to a courier. It updates the
        /// detail rows, then writes one book_courier row per CN in batches, all in one transaction.
        /// Returns true only if the last statement it ran affected rows.
        /// </summary>
        public async Task<bool> UpdateBooksToCourier(BooksDetailsModel books)
        {
            await _conOnline.OpenAsync();
            // The transaction starts outside the try, so the MySqlException handler can still
            // reach trans and roll it back.
            MySqlTransaction trans = await _conOnline.BeginTransactionAsync();
            try
            {
                string query = "";
                var affectedrows = 0;
                MySqlCommand cmd = _conOnline.CreateCommand();
                //update books status to 'Assigned To Courier' in 'book_order_details' table 
                query = "insert into  oms_leopards.book_order_details_log select * from oms_leopards.book_order_details where start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "';" +
                    "update oms_leopards.book_order_details set cour_assign_date=curdate(),express_id=" + books.Express_Id + ",express_name='" + EscapeSql(books.Express_Name) + "',modified_by=" + books.Modified_By + ",status='" + EscapeSql(books.Status_Updated) + "',courier_id=" + books.Courier_Id + ",cour_code='" + EscapeSql(books.Cour_Code) + "',cour_name='" + EscapeSql(books.Cour_Name) + "',branch_id=" + books.Branch_Id + " where start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "' and Origin_city_id='" + books.Origin_City_Id + "';";

                // The log insert and the update filter on Origin_City_Id rather than province.
                // Only books already assigned to that origin through the IS step move to the
                // courier.
                cmd.CommandText = query;
                affectedrows = await cmd.ExecuteNonQueryAsync();
                // InsertedValues collects value tuples until a batch is sent to the server.
                var InsertedValues = "";
                var i = 0;
                // lut is the number of milliseconds since the Unix epoch, taken from the local
                // DateTime.Now. Every row in a batch gets the same lut value.
                long lut = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;
                // Produces one row per CN, Book_Qty * Denom numbers counted up from
                // Start_Cn_Range. For example, 2 books of 50 give 100 rows.
                for (i = 0; i < books.Book_Qty * books.Denom; i++)
                {
                    // The full CN is Origin_Barcode plus the number padded to SHORT_CN_LENGTH.
                    // short_cn is taken from index 2, so it equals the padded number when the
                    // barcode is two characters long.
                    string cn_number = books.Origin_Barcode + (books.Start_Cn_Range + i).ToString().PadLeft(GConst.SHORT_CN_LENGTH, '0');
                    string short_cn = cn_number.Substring(2, GConst.SHORT_CN_LENGTH);
                    // The column order must match the INSERT list. Origin_City_Id fills both
                    // Origin_Id and Branch_Id, Modified_By fills User_Id, and Remarks stays empty
                    // until an express is assigned.
                    InsertedValues = InsertedValues + "('" + EscapeSql(cn_number) + "','" + EscapeSql(short_cn) + "'," + books.Book_Type_Id + ",'" + EscapeSql(books.Book_Type_Code) + "','" + EscapeSql(books.Book_Type_Old) + "',curdate(),curtime()," + books.Origin_City_Id + ",'" + EscapeSql(books.Status_Updated) + "'," + books.Courier_Id + "," + books.Modified_By + ",'',"
                        + books.Origin_City_Id + ",'" + EscapeSql(books.Cour_Code) + "','" + books.Express_Id + "'," + lut + "," + books.Book_For_Id + "),";
                    // A batch is sent when i reaches a nonzero multiple of 500 after row i is
                    // added. The first batch therefore holds 501 rows (0–500) and each later one
                    // holds 500. For 1200 CNs, batches go out at i=500 and i=1000, and the
                    // remaining 199 rows are sent after the loop.
                    if (i > 0 && i % 500 == 0)
                    {
                        query = "insert into oms_leopards.book_courier (CN_Number,short_cn, Book_Type_Id, book_type_code,book_type_old, Issue_Date, Issue_Time, Origin_Id, Status, Courier_Id, User_Id, Remarks,  Branch_Id, cour_code,express_id, lut,book_for_id) values " + InsertedValues.Remove(InsertedValues.Length - 1, 1) + "";
                        cmd.CommandText = query;
                        affectedrows = await cmd.ExecuteNonQueryAsync();
                        InsertedValues = "";
                        // Each new batch gets a fresh lut, so rows in different batches can carry
                        // different values.
                        lut = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;
                    }
                }
                // Sends whatever is left after the loop. An empty buffer skips this step, and any
                // real tuple is longer than ten characters.
                if (InsertedValues.Length > 10)
                {
                    query = "insert into oms_leopards.book_courier (CN_Number,short_cn, Book_Type_Id, book_type_code,book_type_old, Issue_Date, Issue_Time, Origin_Id, Status, Courier_Id, User_Id, Remarks,  Branch_Id, cour_code,express_id, lut,book_for_id) values " + InsertedValues.Remove(InsertedValues.Length - 1, 1) + "";
                    cmd.CommandText = query;
                    affectedrows = await cmd.ExecuteNonQueryAsync();
                }
                // Commit depends only on the last statement that ran. That is the final batch
                // insert, or the details update when the range holds no CNs.
                if (affectedrows > 0)
                {
                    trans.Commit();
                    await _conOnline.CloseAsync();
                    return true;
                }
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return false;
            }
            catch (MySqlException ex)
            {
                // Rolls back the details update together with every batch already sent during this
                // call.
                trans.Rollback();
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Reverses one step according to Status, logging the rows before changing them. Rows still
        /// at OR are deleted outright. IS rows lose their origin city, barcode and CN strings. Rows
        /// in any other status lose stock_receive_date. Every branch then sets the status to
        /// Status_Updated.
        /// </summary>
        public async Task<bool> DeleteBooks(BooksDetailsModel books)
        {
            try
            {
                await _conOnline.OpenAsync();
                string query = "";
                var affectedrows = 0;
                MySqlCommand cmd = _conOnline.CreateCommand();
                // The delete branch requires both Status and Status_Updated to be OR. The IS
                // branch is chosen on Status alone, whatever the target status is.
                if (books.Status_Updated == "OR" && books.Status == "OR")
                    query = "insert into  oms_leopards.book_order_details_log select * from oms_leopards.book_order_details where start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "';" +
                        "delete from oms_leopards.book_order_details  where start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "';";
                else if (books.Status == "IS")
                    query = "insert into  oms_leopards.book_order_details_log select * from oms_leopards.book_order_details where start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "';" +
                        "update oms_leopards.book_order_details set Origin_city_id=null,Origin_assign_date=null,Origin_barcode=null,start_cn = null,end_cn = null,modified_by=" + books.Modified_By + ",status='" + EscapeSql(books.Status_Updated) + "',branch_id=" + books.Branch_Id + " where start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "';";
                else
                    query = "insert into  oms_leopards.book_order_details_log select * from oms_leopards.book_order_details where start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "';" +
                        "update oms_leopards.book_order_details set stock_receive_date=null,modified_by=" + books.Modified_By + ",status='" + EscapeSql(books.Status_Updated) + "',branch_id=" + books.Branch_Id + " where start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "';";

                // All three branches end in the same single command run, close and pool clear.
                cmd.CommandText = query;
                affectedrows = await cmd.ExecuteNonQueryAsync();
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                if (affectedrows > 0)
                {
                    return true;
                }
                return false;
            }
            catch (MySqlException ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Withdraws a courier assignment in one transaction. It resets the courier and express
        /// fields on the detail rows and marks the matching unused book_courier rows as deleted.
        /// </summary>
        public async Task<bool> DeleteFromRider(BooksDetailsModel books)
        {
            await _conOnline.OpenAsync();
            MySqlTransaction trans = await _conOnline.BeginTransactionAsync();
            try
            {
                string query = "";
                var affectedrows = 0;
                MySqlCommand cmd = _conOnline.CreateCommand();
                // express_id is reset to 0, which is the value UpdateBooksToExpress later
                // requires. The courier columns are set to null, and the status moves to
                // Status_Updated for rows of that courier code.
                query = "insert into  oms_leopards.book_order_details_log select * from oms_leopards.book_order_details where origin_city_id = " + books.Origin_City_Id + " and start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "';" +
                        "update oms_leopards.book_order_details set cour_assign_date=null,express_id=0,express_name=null,modified_by=" + books.Modified_By + ",status='" + EscapeSql(books.Status_Updated) + "',courier_id=null,cour_code=null,cour_name=null " +
                        " where origin_city_id = " + books.Origin_City_Id + " and start_cn_range between " + books.Start_Cn_Range + " and " + books.End_Cn_Range + " and book_type_id=" + books.Book_Type_Id + " and status='" + EscapeSql(books.Status) + "' and cour_code='" + EscapeSql(books.Cour_Code) + "'";

                cmd.CommandText = query;
                affectedrows = await cmd.ExecuteNonQueryAsync();
                //For Updating in book_courier table
                string start_cn = books.Origin_Barcode + books.Start_Cn_Range.ToString().PadLeft(GConst.SHORT_CN_LENGTH, '0');
                string end_cn = books.Origin_Barcode + books.End_Cn_Range.ToString().PadLeft(GConst.SHORT_CN_LENGTH, '0');
                // Rows already flagged is_deleted=1 are deleted before the UPDATE flags the
                // current ones, so rows flagged by this call remain until a later withdrawal of
                // the same range. Only rows with is_used = 0 are flagged. branch_id is compared
                // with Origin_City_Id because that is the value the courier insert stored there.
                query = "delete from oms_leopards.book_courier where cn_number between '" + EscapeSql(start_cn) + "' and '" + EscapeSql(end_cn) + "' and book_type_id=" + books.Book_Type_Id + " and  branch_id=" + books.Origin_City_Id + " and is_deleted=1;" +
                        "update  oms_leopards.book_courier set is_deleted=1,user_id=" + books.Modified_By + " where cn_number between '" + EscapeSql(start_cn) + "' and '" + EscapeSql(end_cn) + "' and book_type_id=" + books.Book_Type_Id + " and cour_code = '" + EscapeSql(books.Cour_Code) + "' and  branch_id=" + books.Origin_City_Id + " and is_used = 0";
                cmd.CommandText = query;
                affectedrows = await cmd.ExecuteNonQueryAsync();
                // Commit depends on the book_courier batch, not on the details update that ran
                // before it.
                if (affectedrows > 0)
                {
                    trans.Commit();
                    await _conOnline.CloseAsync();
                    return true;
                }
                trans.Rollback();
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return false;
            }
            catch (MySqlException ex)
            {
                trans.Rollback();
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Reads the next order number, max+1 or 1 on an empty table, without a transaction or
        /// lock. Any error returns 0.
        /// </summary>
        private async Task<long> GetMaxOrder()
        {
            try
            {
                string query = @"select if(max(order_no) is null,1,max(order_no)+1)order_no from oms_leopards.book_order_details;";
                await _conOnline.OpenAsync();
                var rs = await _conOnline.QueryAsync<long>(query);
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return rs.FirstOrDefault();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return 0;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return 0;
            }
        }
        /// <summary>
        /// Returns summary rows of books in one status, grouped per order, type, category,
        /// province, origin and courier assignment, with optional filters. Returns null on any
        /// error, so callers must tell null apart from an empty list.
        /// </summary>
        public async Task<List<BooksDetailsModel>> GetBookDetailsByStatus(BooksDetailsModel model)
        {
            try
            {
                // Each optional filter is skipped when its value is the sentinel: an empty
                // province or courier code, a zero type, category or origin, or the string '0' for
                // express. Book_Qty sums range size divided by denom per row, so one stored row of
                // 1001–1050 at denom 50 counts as 1. The branch join supplies Origin_city and the
                // serial join supplies category_name.
                string query = @"SELECT order_no,order_date,a.book_type_id, a.book_type_code,a.book_for,a.Category_Id, category_name,min(start_cn_range)Start_cn_Range,max(end_cn_range)end_cn_range,status,a.province, sum((end_cn_range - start_cn_range + 1)/denom) as Book_Qty,Branch_Name as Origin_city,origin_city_id,origin_barcode,a.cour_code,a.cour_name,a.courier_id,a.cour_assign_date,a.start_cn,a.end_cn, express_id, express_name
                FROM oms_leopards.book_order_details a
                left join oms_leopards.branch c on (a.origin_city_id=c.branch_id)
                left join oms_leopards.oms_book_serial ot on (a.book_type_id=ot.book_type_id and a.Category_Id = ot.category_id AND a.book_for_id=ot.book_for_id)
                where a.status=@status
                and case when @province='' then 1=1 else a.province=@province end
                and case when @book_type_id=0 then 1=1 else a.book_type_id=@book_type_id end  
                and case when @Category_Id=0 then 1=1 else a.Category_Id=@Category_Id end  
                and case when @origin_city_id=0 then 1=1 else a.origin_city_id=@origin_city_id end
                and case when @cour_code='' then 1=1 else a.cour_code=@cour_code end 
                and case when @Express_Id='0' then 1=1 else a.express_id=@Express_Id end 
                and a.is_deleted=0  
                group by order_no,order_date,a.book_type_id,a.book_type_code,a.book_for,a.Category_Id, category_name,status,a.province,origin_city_id,a.cour_code,a.cour_name,a.courier_id,a.cour_assign_date,a.express_id";

                await _conOnline.OpenAsync();
                // A null Province or Cour_Code becomes '' so the sentinel check applies. A courier
                // code is left-padded with zeros to five characters, so "123" matches a stored
                // "00123".
                var rs = await _conOnline.QueryAsync<BooksDetailsModel>(query, new
                {
                    Status = model.Status,
                    Province = model.Province == null ? "" : model.Province,
                    Book_Type_Id = model.Book_Type_Id,
                    Category_Id = model.Category_Id,
                    Origin_City_Id = model.Origin_City_Id,
                    Cour_Code = model.Cour_Code == null ? "" : model.Cour_Code.PadLeft(5, '0'),
                    Express_Id = model.Express_Id
                }
                );
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return rs.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Returns one row per type id and code from oms_book_serial, limited to entries marked
        /// online and not deleted. Returns null on any error.
        /// </summary>
        public async Task<List<BookSerialModel>> GetBookTypeList()
        {
            try
            {
                string query = @"SELECT book_type_id, book_type_code, book_type_old FROM oms_leopards.oms_book_serial where is_online = 1 and is_deleted = 0 GROUP BY book_type_id, book_type_code";
                await _conOnline.OpenAsync();
                var rs = await _conOnline.QueryAsync<BookSerialModel>(query);
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return rs.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        public async Task<List<ProductModel>> GetProductList()
        {
            try
            {
                string query = @"Not using this method shifted to new table oms_book_serial";
                await _conOnline.OpenAsync();
                var rs = await _conOnline.QueryAsync<ProductModel>(query);
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return rs.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Returns the book-for options of one type, one row per book_for value. The int id is
        /// spliced into the SQL text directly.
        /// </summary>
        public async Task<List<BookSerialModel>> GetBookingViaList(int book_type_id)
        {
            try
            {
                string query = @"SELECT book_type_id, book_for,book_for_id FROM oms_leopards.oms_book_serial where book_type_id =  " + book_type_id + @" and is_deleted = 0 group by book_for";
                await _conOnline.OpenAsync();
                var rs = await _conOnline.QueryAsync<BookSerialModel>(query);
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return rs.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Returns the categories available for a type and book-for value, one row per category.
        /// Returns null on error.
        /// </summary>
        public async Task<List<BooksOrderTypeModel>> GetOrderTypeList(int Book_Type_Id, string Book_For)
        {
            try
            {
                string query = "SELECT Category_Id, category_name FROM oms_leopards.oms_book_serial WHERE Book_Type_Id = " + Book_Type_Id + " and book_for = '"+ EscapeSql(Book_For) + "' group by category_id;";
                await _conOnline.OpenAsync();
                var rs = await _conOnline.QueryAsync<BooksOrderTypeModel>(query);
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return rs.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Finds existing order rows whose start number falls inside the range, grouped per order
        /// and current state. Each stored row is one book, so count(start_cn_range) is the number
        /// of books in each group.
        /// </summary>
        public async Task<List<BooksDetailsModel>> ValidateBookRange(long Start_Range, long End_Range, int Book_Type_Id, string Province, int Origin_Id, int Courier_Id)
        {
            try
            {
                string query = @"SELECT order_no,order_date,book_type_id, book_type_code,book_for, min(start_cn_range)Start_cn_Range,max(end_cn_range)end_cn_range,status,province,count(start_cn_range)as Book_Qty,cour_code,courier_id,cour_name,origin_city_id, express_id, express_name 
                FROM oms_leopards.book_order_details a
                where  start_cn_range between @Start_Range and @End_Range 
                group by order_no,order_date,book_type_id, book_type_code,book_for,status,province,cour_code,courier_id,cour_name,origin_city_id";

                await _conOnline.OpenAsync();
                var rs = await _conOnline.QueryAsync<BooksDetailsModel>(query, new
                {
                    Start_Range,
                    End_Range
                }
                );
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return rs.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Writes book_courier rows directly for a list of books. Each book expands to denom
        /// consecutive CNs with status CB and via_procedure 2, and all of it runs in one
        /// transaction. REPLACE overwrites any existing row that collides on a primary or unique
        /// key instead of failing.
        /// </summary>
        public async Task<bool> SaveManuallyDownloadedBooks(List<BooksDetailsModel> books, string barcode, string book_type, int denom)
        {
            string query = string.Empty;
            try
            {
                await _conOnline.OpenAsync();
                MySqlTransaction trans = await _conOnline.BeginTransactionAsync();
                String values = "";
                foreach (var model in books)
                {
                    // Example: barcode XY, start 500 and denom 3 give three rows, for 500, 501 and
                    // 502, each padded to SHORT_CN_LENGTH after XY.
                    Int64 shortCN = model.Start_Cn_Range;
                    string fullCN = barcode + shortCN.ToString().PadLeft(GConst.SHORT_CN_LENGTH, '0');
                    string Remarks = "";
                    for (int i = 1; i <= denom; i++)
                    {
                        string short_cn = fullCN.Substring(2, GConst.SHORT_CN_LENGTH);
                        // Issue_Date is the server's current date, but Issue_Time is
                        // model.Activity formatted as HH:mm:ss. The empty Remarks leaves the
                        // express slot blank.
                        values = values + "('" + EscapeSql(fullCN) + "','" + EscapeSql(short_cn) + "'," + model.Book_Type_Id + ",'" + EscapeSql(book_type.ToUpper()) + "',curdate(),'" + String.Format("{0:HH:mm:ss}", model.Activity) + "'," + model.Origin_City_Id + ",'CB'," + model.Courier_Id + "," + model.Created_By + ",'" + Remarks + "'," + model.Branch_Id + ",2,'" + EscapeSql(model.Cour_Code) + "'," + model.Lut + "," + model.Book_For_Id + "),";
                        shortCN = shortCN + 1;
                        fullCN = barcode + shortCN.ToString().PadLeft(GConst.SHORT_CN_LENGTH, '0');
                    }
                    // Drops the trailing comma. One REPLACE statement is sent per book, and values
                    // is cleared for the next one.
                    values = values.Remove(values.Length - 1, 1);
                    query = @"replace into oms_leopards.book_courier (CN_Number, short_cn, Book_Type_Id, book_type_code, Issue_Date, 
                        Issue_Time, Origin_Id, Status, Courier_Id, User_Id, Remarks,  Branch_Id, via_procedure, cour_code, lut,book_for_id) values" + values;
                    // Passing trans makes each statement part of the transaction, which is
                    // committed only after every book is written.
                    await _conOnline.ExecuteAsync(query, transaction: trans);
                    values = "";
                }
                trans.Commit();
                await _conOnline.CloseAsync();
                return true;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Returns the first distinct code and old-code pair for a type id. Returns null when
        /// nothing matches or on error.
        /// </summary>
        public async Task<BookSerialModel> GetOldBookTypeByNewId(int new_book_type_id)
        {
            try
            {
                string query = "SELECT DISTINCT book_type_code, book_type_old FROM oms_leopards.oms_book_serial WHERE book_type_id = '" + new_book_type_id + "'";
                await _conOnline.OpenAsync();
                var rs = await _conOnline.QueryAsync<BookSerialModel>(query);
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return rs.FirstOrDefault();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Attaches an express to books in a full-CN range that are with a courier (status CB) and
        /// have no express yet. It then copies the express id into book_courier.remarks for the
        /// same CNs, in one transaction.
        /// </summary>
        public async Task<bool> UpdateBooksToExpress(BooksDetailsModel books)
        {
            await _conOnline.OpenAsync();
            MySqlTransaction trans = await _conOnline.BeginTransactionAsync();
            try
            {
                string query = "";
                var affectedrows = 0;
                MySqlCommand cmd = _conOnline.CreateCommand();
                query = @"
                update oms_leopards.book_order_details 
                set express_id=" + books.Express_Id + ",express_name='" + EscapeSql(books.Express_Name) + "',modified_by=" + books.Modified_By + @"  where start_cn between '" + EscapeSql(books.Start_Cn) + "' and '" + EscapeSql(books.End_Cn) + "' and book_type_id=" + books.Book_Type_Id + " and Origin_city_id='" + books.Origin_City_Id + "' and cour_code='" + EscapeSql(books.Cour_Code) + @"'   and status='CB' and express_id = 0;";
                cmd.CommandText = query;
                affectedrows = await cmd.ExecuteNonQueryAsync();
                // The remarks update runs only when detail rows changed. Commit follows the last
                // statement run, so a details change that finds no book_courier rows is not
                // committed.
                if (affectedrows > 0)
                {
                    query = @"UPDATE oms_leopards.book_courier SET remarks = '" + books.Express_Id + "' WHERE cn_number between '" + EscapeSql(books.Start_Cn) + "' and '" + EscapeSql(books.End_Cn) + "' and book_type_id=" + books.Book_Type_Id + " and Origin_id='" + books.Origin_City_Id + "' and cour_code='" + EscapeSql(books.Cour_Code) + "'    ";
                    cmd.CommandText = query;
                    affectedrows = await cmd.ExecuteNonQueryAsync();
                }
                if (affectedrows > 0)
                {
                    trans.Commit();
                    await _conOnline.CloseAsync();
                    return true;
                }
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return false;
            }
            catch (MySqlException ex)
            {
                trans.Rollback();
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Reverses UpdateBooksToExpress. It sets express_id back to '0' and clears the name on CB
        /// rows that had an express, then empties the matching remarks. Unlike assignment, it does
        /// not filter by origin.
        /// </summary>
        public async Task<bool> DeleteExpressBooks(BooksDetailsModel books)
        {
            await _conOnline.OpenAsync();
            MySqlTransaction trans = await _conOnline.BeginTransactionAsync();
            try
            {
                string query = "";
                var affectedrows = 0;
                MySqlCommand cmd = _conOnline.CreateCommand();
                query = @"
                update oms_leopards.book_order_details 
                set express_id='0',express_name='',modified_by=" + books.Modified_By + @"  where start_cn between '" + EscapeSql(books.Start_Cn) + "' and '" + EscapeSql(books.End_Cn) + "' and book_type_id=" + books.Book_Type_Id + " and cour_code ='" + EscapeSql(books.Cour_Code) + @"'  and status='CB' and express_id > 0;";
                cmd.CommandText = query;
                affectedrows = await cmd.ExecuteNonQueryAsync();
                if (affectedrows > 0)
                {
                    query = @"UPDATE oms_leopards.book_courier SET remarks = '' WHERE cn_number between '" + EscapeSql(books.Start_Cn) + "' and '" + EscapeSql(books.End_Cn) + "' and book_type_id=" + books.Book_Type_Id + " and cour_code='" + EscapeSql(books.Cour_Code) + "'";
                    cmd.CommandText = query;
                    affectedrows = await cmd.ExecuteNonQueryAsync();
                }
                if (affectedrows > 0)
                {
                    trans.Commit();
                    await _conOnline.CloseAsync();
                    return true;
                }
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return false;
            }
            catch (MySqlException ex)
            {
                trans.Rollback();
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Reports the lowest and highest short_cn in the range already issued to couriers in the
        /// last six months. The aggregate always returns one row, so no match yields a model whose
        /// start and end are unset rather than null. null comes back only on error. The unqualified
        /// table name resolves in the online connection's default database.
        /// </summary>
        public async Task<BooksDetailsModel> IsBookAreadyAssigned(long Start_Range, long End_Range, int Origin_Id)
        {
            try
            {
                //range assigned to courier
                string query = @"SELECT min(short_cn)start_cn,max(short_cn)end_cn FROM book_courier
                where short_cn between @Start_Range and @End_Range and issue_date between adddate(curdate(),interval -6 month) and curdate()";

                await _conOnline.OpenAsync();
                var rs = await _conOnline.QueryAsync<BooksDetailsModel>(query, new
                {
                    Start_Range,
                    End_Range
                }
                );
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return rs.FirstOrDefault();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Returns true when a single rms_cod_ranges row contains both numbers. A range that spans
        /// two stored ranges counts as false, and any error also returns false. Runs on the local
        /// connection.
        /// </summary>
        public async Task<bool> IsRMSCodRange(long Start_cn, long End_cn, int Origin_Id)
        {
            try
            {
                string query = @"select count(*)cn from oms_leopards.rms_cod_ranges 
                where (@Start_cn between start_range and end_range) and (@End_cn between start_range and end_range);";
                
                await _con.OpenAsync();
                var rowscounts = await _con.ExecuteScalarAsync(query, new { Start_cn, End_cn });
                if (Convert.ToInt32(rowscounts) > 0)
                {
                    await _con.CloseAsync();
                    return true;
                }
                await _con.CloseAsync();
                return false;
            }
            catch (MySqlException)
            {
                _con.CloseAsync().Wait();
                return false;
            }
            catch (Exception)
            {
                _con.CloseAsync().Wait();
                return false;
            }
        }
        /// <summary>
        /// The same containment check as IsRMSCodRange, run against the cod_ranges table on the
        /// local connection.
        /// </summary>
        public async Task<bool> IsCodRange(long Start_cn, long End_cn, int Origin_Id)
        {
            try
            {
                string query = @"select count(*)cn from elrolia_db.cod_ranges 
                where (@Start_cn between start_range and end_range) and (@End_cn between start_range and end_range);";
                
                await _con.OpenAsync();
                var rowscounts = await _con.ExecuteScalarAsync(query, new { Start_cn, End_cn });
                if (Convert.ToInt32(rowscounts) > 0)
                {
                    await _con.CloseAsync();
                    return true;
                }
                await _con.CloseAsync();
                return false;
            }
            catch (MySqlException)
            {
                _con.CloseAsync().Wait();
                return false;
            }
            catch (Exception)
            {
                _con.CloseAsync().Wait();
                return false;
            }
        }
        /// <summary>
        /// Reports the lowest and highest CN already booked on the billing server within the last
        /// six months. Types whose name contains ECOM are checked in rms_cod_booking, and all
        /// others in booking_info.
        /// </summary>
        public async Task<BooksDetailsModel> IsAreadyExistInBillingServer(string Start_Range, string End_Range, int Origin_Id, string book_type)
        {
            try
            {
                string query = "";
                if (!string.IsNullOrEmpty(book_type) && book_type.ToUpper().Contains("ECOM"))
                {
                    // substring(cn_number,3,len) skips the first two characters, because SQL
                    // positions start at 1. The result is compared as a string, which is why the
                    // inputs are padded.
                    query = @"SELECT min(substring(cn_number,3,@SHORT_CN_LENGTH))start_cn,max(substring(cn_number,3,@SHORT_CN_LENGTH))end_cn
                    FROM elrolia.rms_cod_booking
                    where substring(cn_number,3,@SHORT_CN_LENGTH) between @Start_Range and @End_Range and book_issue_date between adddate(curdate(),interval -6 month) and curdate();";
                }
                else
                {
                    query = @"SELECT min(substring(cn_number,3,@SHORT_CN_LENGTH))start_cn,max(substring(cn_number,3,@SHORT_CN_LENGTH))end_cn
                    FROM elrolia.booking_info
                    where substring(cn_number,3,@SHORT_CN_LENGTH) between @Start_Range and @End_Range and issue_date between adddate(curdate(),interval -6 month) and curdate();";
                }

                await _conBilling.OpenAsync();
                // Padding the bounds to SHORT_CN_LENGTH keeps the string comparison numeric; with
                // a length of 6, '95' becomes '000095'. As with the courier check, no match
                // returns a row with unset values.
                var rs = await _conBilling.QueryAsync<BooksDetailsModel>(query, new
                {
                    Start_Range = Start_Range.PadLeft(GConst.SHORT_CN_LENGTH, '0'),
                    End_Range = End_Range.PadLeft(GConst.SHORT_CN_LENGTH, '0'),
                    GConst.SHORT_CN_LENGTH
                }
                );
                await _conBilling.CloseAsync();
                MySqlConnection.ClearPool(_conBilling);
                return rs.FirstOrDefault();
            }
            catch (MySqlException)
            {
                _conBilling.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conBilling.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Looks up an active user of type 2 by employee number within a city on the billing
        /// server. The aliases map city_id to Branch_Id and the employee number to Cour_Code.
        /// Returns null when nothing matches or on error.
        /// </summary>
        public async Task<BooksDetailsModel> GetExpressIdByStaff(string Staff_Code, int City_Id)
        {
            try
            {
                string query = @"SELECT city_id as Branch_Id, express_id, user_employee_no as Cour_Code 
                FROM leopardsadmin.users
                WHERE user_employee_no  = @Staff_Code and city_id = @City_Id and user_type = 2 and inactive = 0 and city_id > 0;";

                await _conBilling.OpenAsync();
                var rs = await _conBilling.QueryAsync<BooksDetailsModel>(query, new
                {   
                    Staff_Code,
                    City_Id
                }
                );
                await _conBilling.CloseAsync();
                MySqlConnection.ClearPool(_conBilling);
                return rs.FirstOrDefault();
            }
            catch (MySqlException)
            {
                _conBilling.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conBilling.CloseAsync().Wait();
                return null;
            }
        }                   

    }
}

/*
 * Reads and writes courier receive records in MySQL through Dapper and plain MySqlCommand calls,
 * and builds the lookups and reports around them. Most methods work on the one shared connection
 * in _con: they open it, run one or more statements, close it, and on failure close it again
 * before rethrowing or returning false or null. Receipts enter through AddCourierReceive and
 * AddVolumeWeight into courier_receive and weight_dimension. UpdateCourierReceived then stamps
 * pending rows with a mail number, and Report, DateReport and the pending-print queries read them
 * back. Status lookups merge dispatch, arrival, booking and receive tables to find a CN's latest
 * activity, and the range checks decide whether an unbooked CN may be booked on the spot.
 */
using Dapper;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using TalroFen;

namespace MelbeFen.Oms
{
    /// <summary>
    /// Every method reuses the same _con, so calls on one instance must run one at a time. Opening
    /// an already open MySqlConnection throws, and closing it mid-call would cut off another
    /// method's work.
    /// </summary>
    public class PacketReceiveRepository : IPacketReceiveRepository
    {
        /// <summary>
        /// Built from GConst.conStringLocal, this is the connection every method here opens; the
        /// queries reach other schemas by qualifying table names rather than by switching
        /// connections.
        /// </summary>
        private MySqlConnection _con;
        /// <summary>
        /// Built from GConst.conStringOnline; the online query variants below still run on _con and
        /// differ only in the schemas they name.
        /// </summary>
        private MySqlConnection _conOnline;
        /// <summary>
        /// Both connections are only constructed here; nothing talks to the server until a method
        /// opens _con.
        /// </summary>
        public PacketReceiveRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
            _conOnline = new MySqlConnection(GConst.conStringOnline);
        }
        /// <summary>
        /// Returns the newest event recorded for a CN at one branch, or null when no table holds
        /// it. Seven tables are merged with UNION, each limited to the CN and branch, and the row
        /// with the greatest activity value wins. Columns a table lacks are filled with constants
        /// so every part of the union has the same shape.
        /// </summary>
        public async Task<PacketReceiveModel> GetLastStatus(string cn, uint Branch_Id)
        {
            try
            {
                // Bag, van and arrival rows supply 0 for Book_Type_Id and Courier_Id, and
                // book_courier supplies pcs 1, weight 0 and an empty Van_No, so those fields
                // describe the winning table, not the packet. UNION drops rows repeated exactly
                // across tables. The LEFT JOIN keeps the row when no courier matches, leaving
                // cour_code and cour_name null.
                string query = @"
                select t.CN_Number,t.Book_Type_Id,t.Origin_Id,t.Status,t.Courier_Id,t.Van_No,t.Activity,t.pcs,t.weight,c.cour_code,c.cour_name
                from (
                      SELECT item_no as  CN_Number,Book_Type_Id, Origin_Id, Status, Courier_Id,Van_No, Activity,pcs,weight
                      FROM oms_leopards.dispatch_details where item_no = @cn and branch_id = @branch_id
                      union
                      SELECT item_no as  CN_Number,0, Origin_Id, Status, 0,Van_No, Activity,pcs,weight
                      FROM oms_leopards.dispatch_bag where item_no = @cn and branch_id = @branch_id
                      union
                      SELECT CN_Number,Book_Type_Id, Origin_Id, Status, Courier_Id,Van_No, Activity,pcs,weight
                      FROM oms_leopards.courier_receive where cn_number = @cn and branch_id = @branch_id
                      union
                      SELECT CN_Number,Book_Type_Id, Origin_Id, Status, Courier_Id, '' as Van_No, Activity,1,0
                      FROM oms_leopards.book_courier where cn_number = @cn and branch_id = @branch_id
                      union
                      SELECT item_no,0, Origin_Id, Status, 0, Van_No, Activity,pcs,weight
                      FROM oms_leopards.van_arrival where item_no = @cn and branch_id = @branch_id
                      union
                      SELECT item_no,0, Origin_Id, Status, 0, Van_No, Activity,pcs,weight
                      FROM oms_leopards.arrival_bag where item_no = @cn and branch_id = @branch_id
                      union
                      SELECT item_no,0, Origin_Id, Status, 0, Van_No, Activity,pcs,weight
                      FROM oms_leopards.arrival_details where item_no = @cn and branch_id = @branch_id ) as t
                Left join oms_leopards.courier c on t.courier_id = c.courier_id
                order by activity desc limit 1";
                await _con.OpenAsync();
                // The CN and branch are bound as parameters, and with limit 1 the result has at
                // most one row, so FirstOrDefault below yields that row or null.
                var rs = await _con.QueryAsync<PacketReceiveModel>(query, new { cn = cn.ToString(), Branch_Id = Branch_Id });
                await _con.CloseAsync();
                // ClearPool empties the connection pool for this connection string, so the next
                // OpenAsync on any instance builds a fresh physical connection instead of reusing
                // a pooled one.
                MySqlConnection.ClearPool(_con);
                return rs.FirstOrDefault();
            }
            catch (MySqlException ex)
            {
                // Closing in the catch puts the shared connection back in the closed state so the
                // next call on this instance can open it; the same close-then-rethrow or
                // close-then-return pattern ends most methods here.
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// This overload has no branch filter. It searches every branch and adds a cn_ref column,
        /// which is matched and filled only from courier_receive; every other table returns an
        /// empty cn_ref. A courier_receive row with a different cn_ref is left out, while rows from
        /// the other six tables still compete on activity.
        /// </summary>
        public async Task<PacketReceiveModel> GetLastStatus(string cn, string cn_ref)
        {
            try
            {
                string query = @"select t.*,c.cour_code,c.cour_name from (
                SELECT item_no as  CN_Number,Book_Type_Id, Origin_Id, Status, Courier_Id,Van_No, Activity,pcs,weight,'' as cn_ref
                FROM oms_leopards.dispatch_details where item_no = @cn
                union
                SELECT item_no as  CN_Number,0, Origin_Id, Status, 0,Van_No, Activity,pcs,weight,''
                FROM oms_leopards.dispatch_bag where item_no = @cn
                union
                SELECT CN_Number,Book_Type_Id, Origin_Id, Status, Courier_Id,Van_No, Activity,pcs,weight,cn_ref
                FROM oms_leopards.courier_receive where cn_number = @cn and cn_ref=@cn_ref
                union
                SELECT CN_Number,Book_Type_Id, Origin_Id, Status, Courier_Id, '' as Van_No, Activity,1,0,''
                FROM oms_leopards.book_courier where cn_number = @cn
                union
                SELECT item_no,0, Origin_Id, Status, 0, Van_No, Activity,pcs,weight,''
                FROM oms_leopards.van_arrival where item_no = @cn
                union
                SELECT item_no,0, Origin_Id, Status, 0, Van_No, Activity,pcs,weight,''
                FROM oms_leopards.arrival_bag where item_no = @cn
                union
                SELECT item_no,0, Origin_Id, Status, 0, Van_No, Activity,pcs,weight,''
                FROM oms_leopards.arrival_details where item_no = @cn    ) as t
                Left join oms_leopards.courier c on t.courier_id = c.courier_id
                order by activity desc limit 1";
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<PacketReceiveModel>(query, new { cn = cn, cn_ref = cn_ref });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return rs.FirstOrDefault();
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Lists the RC rows received by one courier on one date for one origin. Unlike the lookups
        /// above, it swallows every error and returns null, so callers must tell null (failure)
        /// apart from an empty list (no rows).
        /// </summary>
        public async Task<List<PacketReceiveModel>> GetCourierReceiveByDate(PacketReceiveModel model)
        {
            try
            {
                var query = "SELECT * FROM oms_leopards.courier_receive " +
                                            "where status = 'RC' and courier_id = @cour_id and receive_date = @recv_dt and origin_id = @origin_id;";
                await _con.OpenAsync();
                // commandTimeout 0 removes the client-side limit, so a slow query waits for the
                // server instead of timing out.
                var rs = await _con.QueryAsync<PacketReceiveModel>(query,
                    new {
                        cour_id = model.Courier_Id,
                        recv_dt = model.Receive_Date,
                        origin_id = model.Origin_Id
                    },
                    commandTimeout: 0
                    );
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return rs.ToList();
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                return null;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Inserts one courier_receive row from model. When that insert affects a row, it also
        /// records the packet's dimensions in weight_dimension: either from model.Vol_Weight_Dims
        /// or, for receive type 3 with no dimensions supplied, by copying them from
        /// lss_transaction_vol_weight. The result reflects only the main insert.
        /// </summary>
        public async Task<Boolean> AddCourierReceive(PacketReceiveModel model)
        {
            try
            {
                string query = string.Empty;
                // Date and time come from the application clock, formatted as yyyy-MM-dd and
                // HH:mm:ss. The same pair is reused for the receive row and every dimension row
                // written by this call, so they all carry one stamp.
                var recv_date = DateTime.Now.ToString("yyyy-MM-dd");
                var recv_time = DateTime.Now.ToString("HH:mm:ss");
                // CN_Number is upper-cased without a null check, so a null CN throws before
                // anything is written. Optional text fields become an empty string when null or
                // empty. Ref_No, Remarks and both instruction fields are also trimmed, while
                // CN_Ref and Flyer_No are only upper-cased.
                query = @"INSERT INTO oms_leopards.courier_receive
                     (CN_Number,Cn_Ref, Receive_Type_Id,Book_Type_Id, Receive_Date, Receive_Time, Pcs, Weight,Vol_Weight, Route_Id, Van_No, Status, Courier_Id, Client_Id, Origin_Id, Amount, Branch_Id, Flyer_No, Ref_No,Remarks,Handling_Instruction, Special_Instruction, User_Id,screen_id)
                     VALUES
                     (@CN_Number,@CN_Ref,@Receive_Type_Id,@Book_Type_Id, @Receive_Date, @Receive_Time, @Pcs, @Weight,@Vol_Weight,@Route_Id,@Van_No, @Status, @Courier_Id, @Client_Id, @Origin_Id, @Amount, @Branch_Id, @Flyer_No, @Ref_No,@Remarks, @Handling_Instruction, @Special_Instruction, @User_Id,@screen_id)";
                await _con.OpenAsync();
                // Vol_Weight prefers Vol_Weight_Kg: a positive value is multiplied by 1000 and
                // rounded to a whole number, so 1.2345 becomes 1234.5 and Math.Round's default
                // to-even rule stores 1234. Otherwise Vol_Weight itself is kept, rounded to three
                // decimals, so 2.71828 is stored as 2.718.
                var affectedrows = await _con.ExecuteAsync(query,
                    new
                    {
                        CN_Number = model.CN_Number.ToUpper(),
                        CN_Ref = !string.IsNullOrEmpty(model.CN_Ref) ? model.CN_Ref.ToUpper() : "",
                        Receive_Type_Id = model.Receive_Type_Id,
                        Book_Type_Id = model.Book_Type_Id,
                        Receive_Date = recv_date,
                        Receive_Time = recv_time,
                        Pcs = model.Pcs,
                        Weight = model.Weight,
                        Vol_Weight = model.Vol_Weight_Kg > 0 ? Math.Round(model.Vol_Weight_Kg * 1000) 
                        : Math.Round(model.Vol_Weight,3),
                        Route_Id = model.Route_Id,
                        Van_No = model.Van_No,
                        Status = model.Status,
                        Courier_Id = model.Courier_Id,
                        Client_Id = model.Client_Id,
                        Origin_Id = model.Origin_Id,
                        Amount = model.Amount,
                        Branch_Id = model.Branch_Id,
                        Flyer_No = !string.IsNullOrEmpty(model.Flyer_No) ? model.Flyer_No.ToUpper() : "",
                        Ref_No = !string.IsNullOrEmpty(model.Ref_No) ? model.Ref_No.Trim().ToUpper() : "",
                        Remarks = !string.IsNullOrEmpty(model.Remarks) ? model.Remarks.Trim().ToUpper() : "",
                        Handling_Instruction = !string.IsNullOrEmpty(model.Handling_Instruction) ? model.Handling_Instruction.Trim().ToUpper() : "",
                        Special_Instruction = !string.IsNullOrEmpty(model.Special_Instruction) ? model.Special_Instruction.Trim().ToUpper() : "",
                        User_Id = model.User_Id,
                        screen_id = model.Screen_Id
                    });
                // In this branch the caller supplied dimension rows, and each becomes its own
                // insert on the still open connection, tied to the upper-cased CN and this call's
                // branch and timestamp. The Count() > 0 test keeps an empty list out of this loop
                // and, through the negated test below, lets it fall through to the copy branch.
                if (affectedrows > 0 && model.Vol_Weight_Dims != null && model.Vol_Weight_Dims.Count() > 0)
                {
                    foreach (var item in model.Vol_Weight_Dims)
                    {
                        query = @"INSERT INTO oms_leopards.weight_dimension
                     (cn_number, pcs, length, width, hight, vol_weight, status, branch_id, activity_date, activity_time)
                     VALUES
                     (@cn_number, @pcs, @length, @width, @hight, @vol_weight, @status, @branch_id, @activity_date, @activity_time);";
                        // A new command is built for every dimension row, and Parameters.Clear
                        // after execution leaves nothing behind from one row to the next.
                        var cmd = _con.CreateCommand();
                        cmd.CommandText = query;
                        cmd.Parameters.AddWithValue("@cn_number", model.CN_Number.ToUpper());
                        cmd.Parameters.AddWithValue("@pcs", item.Pcs);
                        cmd.Parameters.AddWithValue("@length", item.Length);
                        cmd.Parameters.AddWithValue("@width", item.Width);
                        cmd.Parameters.AddWithValue("@hight", item.Height);
                        // Positive volumetric weights are rounded to three decimals, e.g. 0.12345
                        // becomes 0.123; zero or negative values pass through unchanged.
                        cmd.Parameters.AddWithValue("@vol_weight", item.Vol_Weight > 0 ? Math.Round(item.Vol_Weight,3) : item.Vol_Weight);
                        cmd.Parameters.AddWithValue("@status", item.Status);
                        cmd.Parameters.AddWithValue("@activity_date", recv_date);
                        cmd.Parameters.AddWithValue("@activity_time", recv_time);
                        cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                        await cmd.ExecuteNonQueryAsync();
                        cmd.Parameters.Clear();
                    }
                }
                else if (affectedrows > 0 && model.Receive_Type_Id ==3 && model.Vol_Weight > 0 &&
                    !(model.Vol_Weight_Dims != null && model.Vol_Weight_Dims.Count() > 0))
                {
                    // Branch id, date and time are placed in the SQL text; they come from a uint
                    // and the fixed formats above. The source table is named without a schema, so
                    // the connection's default database decides which lss_transaction_vol_weight
                    // is read.
                    query = @"INSERT INTO oms_leopards.weight_dimension
                (cn_number, pcs, length, width, hight, vol_weight, status, branch_id, activity_date, activity_time)
                select
                CN_NUMBER, pcs,ship_Length, ship_Width, ship_Height, ship_Vol_Weight, 'RC'," + model.Branch_Id.ToString() + ",'" + recv_date + "','" + recv_time + @"' From lss_transaction_vol_weight where cn_number  = @cn_number; ";
                    var cmd = _con.CreateCommand();
                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@cn_number", model.CN_Number.ToUpper());
                    await cmd.ExecuteNonQueryAsync();
                    cmd.Parameters.Clear();
                }
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                // Only the courier_receive insert decides the result; a failing dimension insert
                // surfaces as an exception through the catch blocks instead.
                return affectedrows > 0 ? true : false;
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Replaces the volumetric data of one received CN at a branch. courier_receive.vol_weight
        /// gets the total of all items scaled by 1000, and the CN's active weight_dimension rows
        /// are soft-deleted and rewritten from model. The CN comes from the first item only, so an
        /// empty list makes FirstOrDefault return null and the call throws.
        /// </summary>
        public async Task<Boolean> AddVolumeWeight(List<WeightDimentionModel> model, uint branch_id)
        {
            try
            {
                string query = string.Empty;
                await _con.OpenAsync();
                // sync and update_to_local are reset to 0 on the changed row, and is_delete = 0
                // limits the update to rows not marked deleted.
                query = @"update oms_leopards.courier_receive set sync=0,update_to_local = 0, vol_weight = @Vol_Weight  
                where cn_number=@CN_Number and branch_id=@Branch_Id and is_delete = 0;";
                // Example: items with Vol_Weight 0.5 and 0.75 sum to 1.25, which becomes 1250
                // after scaling and rounding and is sent as the string "1250". If no active
                // courier_receive row matches, Result is 0, no dimension rows are touched and the
                // method returns false.
                var Result = await _con.ExecuteAsync(query,
                    new
                    {
                        CN_Number = model.FirstOrDefault().CN_Number.ToUpper(),
                        Branch_Id = branch_id,
                        Vol_Weight = Math.Round(model.Sum(x => x.Vol_Weight) * 1000).ToString()
                    });
                if (Result > 0)
                {
                    // Old dimension rows are flagged is_deleted = 1 with sync = 0 rather than
                    // removed, so only the rows inserted below remain active.
                    string query2 = @"update oms_leopards.weight_dimension set sync=0,is_deleted=1  
                    where cn_number=@CN_Number and branch_id=@Branch_Id and is_deleted = 0;";
                    Result = await _con.ExecuteAsync(query2,
                        new
                        {
                            CN_Number = model.FirstOrDefault().CN_Number.ToUpper(),
                            Branch_Id = branch_id
                        });
                    // One timestamp is taken for the whole batch, so the new rows share
                    // activity_date and activity_time. Each insert uses the item's own CN and the
                    // branch_id argument. Result ends up as the last insert's row count, which
                    // decides the return value.
                    var activity = DateTime.Now;
                    foreach (var item in model)
                    {
                        var query3 = @"INSERT INTO oms_leopards.weight_dimension
                     (cn_number, pcs, length, width, hight, vol_weight, status, branch_id, activity_date, activity_time)
                     VALUES
                     (@cn_number, @pcs, @length, @width, @hight, @vol_weight, @status, @branch_id, @activity_date, @activity_time);";
                        var cmd = _con.CreateCommand();
                        cmd.CommandText = query3;
                        cmd.Parameters.AddWithValue("@cn_number", item.CN_Number.ToUpper());
                        cmd.Parameters.AddWithValue("@pcs", item.Pcs);
                        cmd.Parameters.AddWithValue("@length", item.Length);
                        cmd.Parameters.AddWithValue("@width", item.Width);
                        cmd.Parameters.AddWithValue("@hight", item.Height);
                        cmd.Parameters.AddWithValue("@vol_weight", item.Vol_Weight > 0 ? Math.Round(item.Vol_Weight, 3) : item.Vol_Weight);
                        cmd.Parameters.AddWithValue("@status", item.Status);
                        cmd.Parameters.AddWithValue("@branch_id", branch_id);
                        cmd.Parameters.AddWithValue("@activity_date", activity.ToString("yyyy-MM-dd"));
                        cmd.Parameters.AddWithValue("@activity_time", activity.ToString("HH:mm:ss"));
                        Result = await cmd.ExecuteNonQueryAsync();
                        cmd.Parameters.Clear();
                    }
                }
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return Result > 0 ? true : false;
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Fetches a courier_receive row for a CN with the origin branch's name and code joined in,
        /// searching every branch. With no ORDER BY, which row comes back when several branches
        /// hold the CN is up to the database. Returns null when nothing matches; errors are
        /// rethrown.
        /// </summary>
        public async Task<PacketReceiveModel> GetRcByCN(string cn)
        {
            try
            {
                string query = @"SELECT  r.*,
                                c.branch_name as Origin, c.branch_code as Origin_Short_Name 
                                FROM oms_leopards.courier_receive r
                                LEFT JOIN oms_leopards.branch c on c.branch_id = r.origin_id
                                where cn_number = @cn ";
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<PacketReceiveModel>(query, new { cn = cn.ToString() });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return rs.FirstOrDefault();
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Builds the courier receive sheet synchronously as a DataTable named CourierRcv for one
        /// mail number at one branch. A non-empty Van_No selects receive type 2 rows for that van;
        /// otherwise a non-empty Cour_Id selects rows of the given Receive_Type_Id for that
        /// courier. When both are empty, no command text is assigned.
        /// </summary>
        public DataTable Report(string Cour_Id, string Van_No, DateTime date, uint Branch_Id, uint user_id, int mail_no, int Receive_Type_Id)
        {
            var cmd = _con.CreateCommand();
            try
            {
                cmd.CommandTimeout = 0;
                _con.Open();
                // Both parameters are added whichever branch runs, and each query text refers only
                // to the one it needs. mail_no, Branch_Id and Receive_Type_Id are numeric and are
                // appended to the text directly.
                cmd.Parameters.AddWithValue("@van_no", Van_No);
                cmd.Parameters.AddWithValue("@cour_id", Cour_Id);
                // City and courier are joined with commas, i.e. as inner joins, so a receive row
                // whose courier is not found at the same branch, or whose branch has no city row,
                // is left off the sheet. Weight is divided by 1000, and cour_code is cast to an
                // unsigned number before being returned as courier_id.
                if (!String.IsNullOrEmpty(Van_No))
                    cmd.CommandText = "SELECT r.cn_number,r.receive_date,receive_time,pcs,(weight/1000)weight, vol_weight, van_no,cast(e.cour_code as unsigned) as courier_id,Handling_Instruction,Special_Instruction,remarks,b.book_type,user_name,city_name as Station,e.cour_name,mail_no\r\n" +
                                      "FROM oms_leopards.courier_receive r\r\n" +
                                      "left join oms_leopards.book_type b on(r.book_type_id=b.book_type_id)\r\n" +
                                      "left join oms_leopards.oms_users u on(r.user_id=u.user_id), oms_leopards.city c, oms_leopards.courier e\r\n" +
                                      "where r.Receive_Type_Id = 2 and r.courier_id=e.courier_id and r.branch_id=e.branch_id and r.branch_id=c.city_id and van_no=@van_no  and r.mail_no = " + mail_no.ToString() + " and r.branch_id=" + Branch_Id.ToString() + " order by r.cn_number";

                else if (!String.IsNullOrEmpty(Cour_Id))
                    cmd.CommandText = "SELECT r.cn_number,r.receive_date,receive_time,pcs,(weight/1000)weight,vol_weight, van_no,cast(e.cour_code as unsigned) as courier_id,Handling_Instruction,Special_Instruction,remarks,b.book_type,user_name,city_name as Station,e.cour_name,mail_no\r\n" +
                                      "FROM oms_leopards.courier_receive r\r\n" +
                                      "left join oms_leopards.book_type b on(r.book_type_id=b.book_type_id)\r\n" +
                                      "left join oms_leopards.oms_users u on(r.user_id=u.user_id), oms_leopards.city c, oms_leopards.courier e\r\n" +
                                      "where r.Receive_Type_Id = " + Receive_Type_Id.ToString() + " and r.courier_id=e.courier_id and r.branch_id=e.branch_id and r.branch_id=c.city_id and r.courier_id=@cour_id and r.mail_no = " + mail_no.ToString() + "  and r.branch_id=" + Branch_Id.ToString() + " order by r.cn_number";
                // DataTable.Load reads the whole result before the connection is closed, so the
                // returned table holds all rows without needing the database afterwards.
                MySqlDataReader dr = cmd.ExecuteReader();
                DataTable dt = new DataTable("CourierRcv");
                dt.Load(dr);
                _con.Close();
                return dt;
            }
            catch (Exception ex)
            {
                _con.Close();
                throw ex;
            }
        }

        /// <summary>
        /// Same sheet as Report, but every lookup table is LEFT JOINed, so receive rows without a
        /// courier, city, book type or user still appear with nulls. For a van, mail_no &gt;= 0
        /// filters by mail number (0 lists rows not yet mailed) and a negative value filters by
        /// date. For a courier, only mail_no &gt; 0 filters by mail number, and 0 or less filters
        /// by date.
        /// </summary>
        public DataTable DateReport(string Cour_Id, string Van_No, DateTime date, uint Branch_Id, uint user_id, int mail_no)
        {
            var cmd = _con.CreateCommand();
            try
            {
                cmd.CommandTimeout = 0;
                _con.Open();
                cmd.Parameters.AddWithValue("@van_no", Van_No);
                cmd.Parameters.AddWithValue("@cour_id", Cour_Id);
                if (!String.IsNullOrEmpty(Van_No))
                {
                    if (mail_no >= 0)
                        cmd.CommandText = "SELECT r.cn_number,r.receive_date,receive_time,pcs,(weight/1000)weight, vol_weight, van_no,cast(e.cour_code as unsigned) as courier_id,Handling_Instruction,Special_Instruction,remarks,b.book_type,user_name,city_name as Station,e.cour_name,mail_no\r\n" +
                                          "FROM oms_leopards.courier_receive r\r\n" +
                                          "left join oms_leopards.book_type b on(r.book_type_id=b.book_type_id)\r\n" +
                                          "left join oms_leopards.oms_users u on(r.user_id=u.user_id)\r\n" +
                                          "left join oms_leopards.courier e on r.branch_id=e.branch_id and r.courier_id=e.courier_id\r\n" +
                                          "left join oms_leopards.city c on r.branch_id=c.city_id\r\n" +
                                          "where r.Receive_Type_Id = 2 and van_no=@van_no  and r.mail_no = " + mail_no.ToString() + " and r.branch_id=" + Branch_Id.ToString() + " order by r.cn_number";
                    else
                        cmd.CommandText = "SELECT r.cn_number,r.receive_date,receive_time,pcs,(weight/1000)weight, vol_weight, van_no,cast(e.cour_code as unsigned) as courier_id,Handling_Instruction,Special_Instruction,remarks,b.book_type,user_name,city_name as Station,e.cour_name,mail_no\r\n" +
                                          "FROM oms_leopards.courier_receive r\r\n" +
                                          "left join oms_leopards.book_type b on(r.book_type_id=b.book_type_id)\r\n" +
                                          "left join oms_leopards.oms_users u on(r.user_id=u.user_id)\r\n" +
                                          "left join oms_leopards.courier e on r.branch_id=e.branch_id and r.courier_id=e.courier_id\r\n" +
                                          "left join oms_leopards.city c on r.branch_id=c.city_id\r\n" +
                                          "where r.Receive_Type_Id = 2 and van_no=@van_no  and r.receive_date = '" + date.ToString("yyyy-MM-dd") + "' and r.branch_id=" + Branch_Id.ToString() + " order by r.cn_number";
                }
                else if (!String.IsNullOrEmpty(Cour_Id))
                {
                    // The courier queries have no Receive_Type_Id condition, so they list the
                    // courier's rows of every receive type. For example, mail_no 0 here returns
                    // all rows the courier received at the branch on date.
                    if (mail_no > 0)
                        cmd.CommandText = "SELECT r.cn_number,r.receive_date,receive_time,pcs,(weight/1000)weight,vol_weight, van_no,cast(e.cour_code as unsigned) as courier_id,Handling_Instruction,Special_Instruction,remarks,b.book_type,user_name,city_name as Station,e.cour_name,mail_no\r\n" +
                                          "FROM oms_leopards.courier_receive r\r\n" +
                                          "left join oms_leopards.book_type b on(r.book_type_id=b.book_type_id)\r\n" +
                                          "left join oms_leopards.oms_users u on(r.user_id=u.user_id)\r\n" +
                                          "left join oms_leopards.courier e on r.branch_id=e.branch_id and r.courier_id=e.courier_id\r\n" +
                                          "left join oms_leopards.city c on r.branch_id=c.city_id\r\n" +
                                          "where   r.courier_id=@cour_id and r.mail_no = " + mail_no.ToString() + "  and r.branch_id=" + Branch_Id.ToString() + " order by cn_number";
                    else
                        cmd.CommandText = "SELECT r.cn_number,r.receive_date,receive_time,pcs,(weight/1000)weight,vol_weight, van_no,cast(e.cour_code as unsigned) as courier_id,Handling_Instruction,Special_Instruction,remarks,b.book_type,user_name,city_name as Station,e.cour_name,mail_no\r\n" +
                                          "FROM oms_leopards.courier_receive r\r\n" +
                                          "left join oms_leopards.book_type b on(r.book_type_id=b.book_type_id)\r\n" +
                                          "left join oms_leopards.oms_users u on(r.user_id=u.user_id)\r\n" +
                                          "left join oms_leopards.courier e on r.branch_id=e.branch_id and r.courier_id=e.courier_id\r\n" +
                                          "left join oms_leopards.city c on r.branch_id=c.city_id\r\n" +
                                          "where  r.courier_id=@cour_id and r.receive_date = '" + date.ToString("yyyy-MM-dd") + "'  and r.branch_id=" + Branch_Id.ToString() + " order by cn_number";
                }
                MySqlDataReader dr = cmd.ExecuteReader();
                DataTable dt = new DataTable("CourierRcv");
                dt.Load(dr);
                _con.Close();
                return dt;
            }
            catch (Exception ex)
            {
                _con.Close();
                throw ex;
            }
        }

        /// <summary>
        /// Assigns the next mail number to the RC rows of one van (receive type 2) or one courier
        /// (given receive type) at a branch that still have mail_no 0 and fall in the current
        /// mailing window. It then returns that number, or -1 when no row was updated. Van_No takes
        /// precedence over Cour_Id.
        /// </summary>
        public int UpdateCourierReceived(string Cour_Id, string Van_No, DateTime date, uint Branch_Id, int Receive_Type_Id, uint user_id)
        {
            var cmd = _con.CreateCommand();
            try
            {
                // The window depends on the current time. Formatting as HHmm and parsing turns
                // 09:30 into 930, which lies strictly between 0 and 1200, so mail_date is
                // yesterday and the window covers yesterday from 12:00:00 plus today up to now. At
                // 14:05 (1405) or exactly midnight (0), mail_date is today, and both date
                // conditions cover today up to now.
                int Hours = Convert.ToInt32(string.Format("{0:HHmm}", DateTime.Now));
                DateTime mail_date;
                if (Hours > 0 && Hours < 1200)
                {
                    mail_date = DateTime.Now.AddDays(-1);
                }
                else
                {
                    mail_date = DateTime.Now;
                }

                // The zero timeout applies to both the update and the read-back, since both reuse
                // this command.
                cmd.CommandTimeout = 0;
                _con.Open();

                // x starts at 0 so that, with neither Van_No nor Cour_Id given, the final check
                // returns -1 without executing anything.
                int x = 0;
                if (!String.IsNullOrEmpty(Van_No))
                {
                    // The new mail number is the highest mail_no for this van among RC rows
                    // received in the last ten days through today, plus 1, or 1 when there is
                    // none; an existing maximum of 4 gives 5. The subquery is wrapped in a derived
                    // table because MySQL rejects an UPDATE that reads its own table in a direct
                    // subquery.
                    cmd.CommandText = "update oms_leopards.courier_receive " +
                    "set mail_no=(select * from(select if(max(mail_no) is null,1,max(mail_no)+1) from oms_leopards.courier_receive " +
                    "where van_no=@Vanno  and status ='RC' and receive_date between adddate(curdate(),interval -10 day) and curdate()) t) " +
                    "where Receive_Type_Id = 2 and van_no= @Vanno AND status ='RC' and mail_no = 0 and branch_id=@branch_id " +
                    "AND ((receive_date=@date and receive_time>='12:00:00' and receive_time<='23:59:59') " +
                    "or (receive_date=curdate() and receive_time>='00:00:00' and receive_time<=curtime()));";
                    cmd.Parameters.AddWithValue("@Vanno", Van_No);
                    cmd.Parameters.AddWithValue("@branch_id", Branch_Id);
                    cmd.Parameters.AddWithValue("@date", mail_date.ToString("yyyy-MM-dd"));
                    x = cmd.ExecuteNonQuery();
                    // The same command, still carrying its parameters, is reused to read back the
                    // highest mail number for this van at this branch over the same ten-day span.
                    cmd.CommandText = "Select max(mail_no) from oms_leopards.courier_receive " +
                        "where Receive_Type_Id = 2 and van_no = @Vanno AND status = 'RC' and branch_id = @branch_id and receive_date between adddate(curdate(),interval -10 day) and curdate()";
                }
                else if (!String.IsNullOrEmpty(Cour_Id))
                {
                    // The courier variant uses the same numbering and window, but is keyed on
                    // Courier_Id, and the updated rows are limited to the Receive_Type_Id passed
                    // in.
                    cmd.CommandText = "update oms_leopards.courier_receive " +
                    "set mail_no=(select * from(select if(max(mail_no) is null,1,max(mail_no)+1) from oms_leopards.courier_receive " +
                    "where Courier_Id=@CourId and status ='RC' and receive_date between adddate(curdate(),interval -10 day) and curdate()) t)" +
                    " where Receive_Type_Id = @Receive_Type_Id and Courier_Id=@CourId AND status ='RC' " +
                    "and mail_no = 0 and branch_id=@branch_id " +
                    "AND ((receive_date=@date and receive_time>='12:00:00' and receive_time<='23:59:59') " +
                    "or (receive_date=curdate() and receive_time>='00:00:00' and receive_time<=curtime()));";
                    cmd.Parameters.AddWithValue("@CourId", Cour_Id);
                    cmd.Parameters.AddWithValue("@branch_id", Branch_Id);
                    cmd.Parameters.AddWithValue("@Receive_Type_Id", Receive_Type_Id);
                    cmd.Parameters.AddWithValue("@date", mail_date.ToString("yyyy-MM-dd"));
                    x = cmd.ExecuteNonQuery();
                    cmd.CommandText = "Select max(mail_no) from oms_leopards.courier_receive " +
                        "where Receive_Type_Id = @Receive_Type_Id and courier_id = @CourId AND status = 'RC' and branch_id = @branch_id and receive_date between adddate(curdate(),interval -10 day) and curdate()";
                }
                // ExecuteScalar runs only when the update changed rows, so a maximum read from
                // older rows is never returned when nothing new was stamped.
                if (x > 0)
                {
                    x = Convert.ToInt32(cmd.ExecuteScalar());
                }
                else { x = -1; }
                _con.Close();
                return x;
            }
            catch (Exception ex)
            {
                _con.Close();
                throw ex;
            }
        }
        /// <summary>
        /// Removes one received CN at a branch in three steps on the open connection. It
        /// soft-deletes all its weight_dimension rows, copies its courier_receive rows with the
        /// given Cn_Ref into courier_receive_log, then deletes those rows. Returns true only when
        /// the delete removed something; any error returns false.
        /// </summary>
        public async Task<Boolean> DeleteCN(string Cn, string Cn_Ref, uint BranchId)
        {
            try
            {
                await _con.OpenAsync();
                // Dimension rows are matched on CN and branch only, so they are flagged deleted,
                // with sync 0, even when Cn_Ref matches no receive row.
                string Query1 = "update oms_leopards.weight_dimension set is_deleted = 1, sync = 0 where cn_number = @Cn and branch_id = @BranchId";
                await _con.ExecuteAsync(Query1, new { Cn= Cn, BranchId= BranchId });
                // INSERT ... SELECT * copies whole rows by position, so courier_receive_log needs
                // the same number of columns as courier_receive. The unqualified courier_receive
                // in the SELECT resolves against the connection's default database.
                string Query = "insert into oms_leopards.courier_receive_log select * from courier_receive where cn_number = @Cn and cn_ref=@cn_ref and branch_id=@BranchId";
                var rs = await _con.ExecuteAsync(Query, new { Cn= Cn,cn_ref=Cn_Ref, BranchId= BranchId });
                Query = "delete from oms_leopards.courier_receive where cn_number = @Cn  and cn_ref=@cn_ref and branch_id=@BranchId";
                rs = await _con.ExecuteAsync(Query, new { Cn= Cn, cn_ref = Cn_Ref, BranchId= BranchId });
                await _con.CloseAsync();
                if(rs > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                return false;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                return false;
            }
        }
        /// <summary>
        /// Runs the updateoms stored procedure on the local database with no timeout. Returns false on any
        /// error and discards the result.
        /// </summary>
        public async Task<bool> UpdateDataToElroliaDB()
        {
            try
            {
                await _con.OpenAsync();
                var cmd = _con.CreateCommand();
                cmd.CommandTimeout = 0;
                cmd.CommandText = "updateoms";
                cmd.CommandType = CommandType.StoredProcedure;
                await cmd.ExecuteScalarAsync();
                await _con.CloseAsync();
                return true;
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                return false;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                return false;
            }
        }
        /// <summary>
        /// Summarises one day's receipts at a branch, one row per van_no and courier_id pair, with
        /// the packet count in Total_Packets. The inner join to courier drops receive rows whose
        /// courier is missing. The other rc and lookup columns are not aggregated, so each takes
        /// its value from one row of the group as MySQL picks it.
        /// </summary>
        public async Task<List<PacketReceiveModel>> PrintByDate(string date, uint Branch_Id)
        {
            try
            {
                string query = "SELECT rc.*,b.book_type,user_name,city_name as Station,c.cour_code, c.cour_name,count(rc.cn_number) as Total_Packets\r\n" +
                               "FROM oms_leopards.courier_receive rc\r\n" +
                               "inner join oms_leopards.courier c on rc.courier_id = c.courier_id\r\n" +
                               "left join oms_leopards.city ct on rc.branch_id = ct.city_id\r\n" +
                               "left join oms_leopards.book_type b on(rc.book_type_id=b.book_type_id)\r\n" +
                               "left join oms_leopards.oms_users u on(rc.user_id=u.user_id)\r\n" +
                               "where receive_date = @date and rc.branch_id=" + Branch_Id.ToString() + " group by van_no,courier_id";
                // The connection is not opened here: Dapper opens a closed connection for the
                // query and closes it afterwards. The date string is bound as a parameter, while
                // Branch_Id is part of the text.
                var rs = await _con.QueryAsync<PacketReceiveModel>(query, new { date = date });
                await _con.CloseAsync();
                return rs.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the first book_courier row for a CN, or null when it is absent or any error
        /// occurs.
        /// </summary>
        public async Task<PacketReceiveModel> GetCourierByCn(string cn)
        {
            try
            {
                string query = @"SELECT * FROM oms_leopards.book_courier where cn_number = @cn ";
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<PacketReceiveModel>(query, new { cn = cn.ToString() });
                await _con.CloseAsync();
                return rs.FirstOrDefault();
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                return null;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Checks a CN against the COD and lanterio ranges. When it matches and is not already
        /// booked, the method adds a book_courier row for it. Returns false when no range matches
        /// or on any error.
        /// </summary>
        public async Task<Boolean> CheckCodRange(PacketReceiveModel model)
        {
            try
            {
                var query = "";
                if (model.Is_Online)
                {
                    // Online CNs carry a two-character prefix. cod_ranges is compared from the
                    // third character onward, over SHORT_CN_LENGTH characters, while
                    // lanterio_ranges is compared with the whole CN.
                    query = @"select sum(cn) from (
                               select count(*)cn from elrolia.cod_ranges where substr(@CN,3," + GConst.SHORT_CN_LENGTH.ToString() + @") between start_cn and end_cn  union select count(*)cn from elrolia.lanterio_ranges where @CN between start_cn and end_cn) as t";
                }
                else
                {
                    query = @"select sum(cn) from (
                               select count(*)cn from elrolia.cod_ranges where @CN between start_cn and end_cn
                               union
                               select count(*)cn from elrolia.lanterio_ranges where @CN between start_cn and end_cn) as t";
                }
                await _con.OpenAsync();
                // Each range table contributes one count, and the counts are summed; counts 1 and
                // 0 give 1. UNION removes equal rows, so two counts of 1 collapse to a single row
                // and the sum is 1, which still passes the > 0 test.
                var rowscounts = await _con.ExecuteScalarAsync(query, new { CN = model.CN_Number });
                if (Convert.ToInt32(rowscounts) > 0)
                {
                    // A matched CN no longer than SHORT_CN_LENGTH is rewritten on the caller's
                    // model: it is left-padded with zeros to that length and prefixed with
                    // COD_Barcode. With a length of 8, '1234' becomes COD_Barcode followed by
                    // '00001234'. The book_courier check and insert then use this full number.
                    if (model.CN_Number.Length <= GConst.SHORT_CN_LENGTH)
                    {
                        model.CN_Number = model.COD_Barcode + model.CN_Number.PadLeft(GConst.SHORT_CN_LENGTH, '0');
                    }
                    // A CN already in book_courier gets no new row, and the method still returns
                    // true because the range matched.
                    query = "select count(*) from oms_leopards.book_courier  where cn_number=@cn";
                    rowscounts = await _con.ExecuteScalarAsync(query, new { CN = model.CN_Number });
                    if (Convert.ToInt32(rowscounts) == 0)
                    {
                        // The issue date is set to yesterday, the book type is fixed as COD/ECOMM
                        // 111, the branch is the origin and the status is CB (booked).
                        query = @"INSERT INTO oms_leopards.book_courier
                         (CN_Number, Book_Type_Id, book_type_code,book_type_old,book_for_id, Issue_Date, Issue_Time, Origin_Id, Status, Courier_Id, User_Id, Remarks,  Branch_Id, cour_code,Mail_No)
                         VALUES
                         (@CN_Number, @Book_Type_Id, @book_type_code,@book_type_old,@book_for_id,adddate(CURDATE(),interval -1 day), CURTIME(), @Origin_Id, @Status, @Courier_Id, @User_Id, @Remarks,  @Branch_Id, @cour_code,@Mail_No)";
                        await _con.ExecuteAsync(query,
                       new
                       {
                           CN_Number = model.CN_Number.ToUpper(),
                           Book_Type_Id = 111,
                           book_type_code = "ECOMM",
                           book_type_old = "COD",
                           book_for_id = 1,
                           Origin_Id = model.Branch_Id,
                           Courier_Id = model.Courier_Id,
                           cour_code = model.Cour_Code,
                           Status = "CB",
                           Branch_Id = model.Branch_Id,
                           Remarks = !String.IsNullOrEmpty(model.Remarks) ? model.Remarks.ToUpper() : "",
                           User_Id = model.User_Id,
                           Branch_Id2 = model.Branch_Id,
                           Mail_No = 1
                       });
                    }
                }
                else
                {
                    await _con.CloseAsync();
                    return false;
                }

                await _con.CloseAsync();
                return true;

            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                return false;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                return false;
            }
        }

        /// <summary>
        /// Looks up a short lanterio CN. Returns null when it falls outside every range. Otherwise
        /// it returns the earliest dispatch record, or an empty model, always with Is_Valid set.
        /// </summary>
        public async Task<DaraResponseModel> WithoutPrefixLanterio(string ShortCn)
        {
            try
            {
                // The short number is tested against lanterio_ranges exactly as given; nothing is
                // prefixed or padded first.
                var query = @"select count(*) from elrolia.lanterio_ranges where @cn between start_cn and end_cn";
                await _con.OpenAsync();
                var rowscounts = await _con.ExecuteScalarAsync(query, new { CN = ShortCn });
                if (Convert.ToInt32(rowscounts) > 0)
                {
                    DaraResponseModel model = new DaraResponseModel();
                    // Four sources are merged, each giving the full number, an origin, the short
                    // number, the first two characters of the full number as barcode, and an
                    // activity or creation date. UNION takes column names from its first SELECT,
                    // so the result columns are CN_Number, origin_id, short_no, barcode and
                    // activity. The oldest entry is the one returned.
                    query = @"select * from (
                    SELECT item_no as CN_Number,origin_id,short_no,substr(item_no,1,2)as barcode,activity FROM oms_leopards_online.dispatch_bag where short_no=@ShortCn
                    union
                    SELECT item_no as CN_Number,origin_id,short_cn,substr(item_no,1,2)as barcode,activity FROM oms_leopards_online.dispatch_details where short_cn=@ShortCn
                    union
                    SELECT item as CN_Number,item_origin_id,short_no,substr(item,1,2)as barcode,created_date FROM oms_leopards_online.dispatch_van_loading where short_no=@ShortCn
                    union
                    SELECT CN_Number,origon_city_id,short_cn,substr(cn_number,1,2)as barcode,book_date FROM elrolia.lanterio_dispatch_data where short_cn=@ShortCn) as t
                    order by activity asc limit 1";
                    var result = await _con.QueryAsync<DaraResponseModel>(query, new { ShortCn = ShortCn });
                    await _con.CloseAsync();
                    model = result.FirstOrDefault();
                    if (model == null)
                    {
                        model = new DaraResponseModel();
                    }
                    model.Is_Valid = true;
                    return model;
                }
                else
                {
                    await _con.CloseAsync();
                    return null;
                }
            }
            catch (MySqlException ex)
            {
                // Errors are rethrown here, while CheckCodRange turns them into false.
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Returns the first eship_transaction_booking row for a CN, waiting without a command
        /// timeout, or null when absent or on any error.
        /// </summary>
        public async Task<EShipBookingModel> GetEshipByCN(string cn)
        {
            try
            {
                string query = @"SELECT * FROM oms_leopards.eship_transaction_booking where cn_number = @cn ";
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<EShipBookingModel>(query,
                    new {
                        cn = cn.ToString()
                    },
                    commandTimeout: 0
                    );
                await _con.CloseAsync();
                return rs.FirstOrDefault();
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                return null;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Lists what a branch received on a date but has not yet dispatched. Branch and date
        /// arrive as strings and are bound as parameters. Any error clears the pool and returns
        /// null, so null means failure and an empty list means nothing pending.
        /// </summary>
        public async Task<List<RCNotDPReportModel>> ReceiveNotDispatchedReport(string Branch_Id, string Report_Date)
        {
            try
            {
                // Two LEFT JOIN ... IS NULL steps keep only CNs received at the branch on
                // Report_Date that have no dispatch_details row, and then no dispatch_bag row, for
                // the same CN and branch. The survivors get station, courier and book type names,
                // and ORDER BY 1,2 sorts by station and then courier code.
                var query = @"select t.city_name as station,c.cour_code, c.cour_name,bt.book_type,balance.* from(
                    select a.* from (SELECT c.cn_number, c.origin_id, c.courier_id, c.branch_id,c.book_type_id
                    FROM oms_leopards.courier_receive c left join oms_leopards.dispatch_details d on(c.cn_number=d.item_no and c.branch_id=d.branch_id)
                    where c.receive_date = @Report_Date and c.branch_id = @Branch_Id and d.item_no is null) as a left join oms_leopards.dispatch_bag b on(a.cn_number=b.item_no and a.branch_id=b.branch_id)
                    where b.item_no is null) as balance
                    left join oms_leopards.courier c on balance.courier_id = c.courier_id and balance.branch_id=c.branch_id
                    left join oms_leopards.city t on balance.branch_id = t.city_id
                    left join oms_leopards.book_type bt on balance.book_type_id = bt.book_type_id
                    order by 1,2";
                await _con.OpenAsync();
                var list = await _con.QueryAsync<RCNotDPReportModel>(query, new { Branch_Id = Branch_Id, Report_Date = Report_Date });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return list.ToList();
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
        }

        /// <summary>
        /// Lists RC rows of a branch and receive date that have no mail number yet, newest first,
        /// for printing. Whether Van_No and Cour_Code are set picks the query: van only, courier
        /// only, or both. With neither set, the method returns null without touching the database.
        /// </summary>
        public async Task<List<PacketReceiveModel>> GetPendingRcPrint(PacketReceiveModel model)
        {
            try
            {
                var query = "";
                // Van-only rows are reported with Receive_Type_Id 2.
                if (!string.IsNullOrEmpty(model.Van_No) && string.IsNullOrEmpty(model.Cour_Code))
                {
                    query = @"SELECT *, 2 as Receive_Type_Id,if(cn_number is null,'NO','YES') as Is_Received,if(mail_no is null,0,mail_no) as mail_no 
                            FROM oms_leopards.courier_receive 
                            where status = 'RC' and van_no = @van_no and receive_date = @recv_dt and branch_id = @branch_id and mail_no = 0 order by receive_time desc;";
                }
                else if (!string.IsNullOrEmpty(model.Cour_Code) && string.IsNullOrEmpty(model.Van_No))
                {
                    // Cour_Code being set selects this case, while the filter binds Courier_Id.
                    // van_no IS NULL limits it to rows with no van, so a row stored with an empty
                    // van string does not match. Rows are reported with Receive_Type_Id 1.
                    query = @"SELECT *, 1 as Receive_Type_Id,if(cn_number is null,'NO','YES') as Is_Received,if(mail_no is null,0,mail_no) as mail_no  
                            FROM oms_leopards.courier_receive 
                            where status = 'RC' and courier_id = @cour_id and Van_No is null and receive_date = @recv_dt and branch_id = @branch_id and mail_no = 0 order by receive_time desc;";
                }
                else if (!string.IsNullOrEmpty(model.Cour_Code) && !string.IsNullOrEmpty(model.Van_No))
                {
                    // With both set, a row qualifies when it matches either the courier or the
                    // van.
                    query = @"SELECT *, 1 as Receive_Type_Id,if(cn_number is null,'NO','YES') as Is_Received,if(mail_no is null,0,mail_no) as mail_no  
                            FROM oms_leopards.courier_receive 
                            where status = 'RC' and (courier_id = @cour_id OR van_no = @van_no) and receive_date = @recv_dt and branch_id = @branch_id and mail_no = 0 order by receive_time desc;";
                }
                else
                {
                    return null;
                }
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<PacketReceiveModel>(query,
                    new {
                        cour_id = model.Courier_Id,
                        van_no = model.Van_No,
                        recv_dt = model.Receive_Date,
                        branch_id = model.Branch_Id
                    });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                if (rs != null)
                    rs = rs.ToList().Where(x => x.Mail_No == 0).ToList();
                return rs.ToList();
            }
            catch (MySqlException ex)
            {
                MySqlConnection.ClearPool(_con);
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                MySqlConnection.ClearPool(_con);
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Lists today's bookings for one courier at a branch that still await receipt, from two
        /// sources: eship bookings routed to Cour_Code, reported as receive type 3, and dropship
        /// bookings by staff id, reported as type 4. is_Online picks the schemas. The online text
        /// reads from elrolia_eshipment with its courier, receive and lss tables unqualified; the
        /// local text names oms_leopards and elrolia.
        /// </summary>
        public async Task<List<PacketReceiveModel>> GetEshipBookingByCourier(PacketReceiveModel model, bool is_Online)
        {
            try
            {
                var query = "";
                if (is_Online)
                {
                    // Each booking is left-joined to its receive row for the same CN, courier and
                    // branch. pcs and weight come from the receive row once it exists and from the
                    // booking before that, Is_Received says which, and a missing mail_no reads as
                    // 0. Volumetric weight sums all lss_transaction_vol_weight rows for the CN,
                    // which is why this half is grouped.
                    query = @"SELECT eb.cn_number,eb.client_id,origin_city_id as Origin_Id,destination_city_id as Dest_Id, 3 as receive_type_id,
                if(cr.cn_number is null,eb.pcs,cr.pcs)pcs,if(cr.cn_number is null,eb.weight,cr.weight)weight,
                booking_route as Courier_code,if(cr.cn_number is null,'NO','YES') as Is_Received,if(mail_no is null,0,mail_no) as mail_no,
                sum(ev.ship_vol_weight) as eship_vol_weight, sum(ev.ship_vol_weight) as vol_weight_Kg
                FROM elrolia_eshipment.eship_transaction_booking eb
                left join courier c on (booking_route=cour_code and origin_city_id=branch_id)
                left join courier_receive cr on (cr.cn_number=eb.cn_number and c.courier_id=cr.courier_id and cr.branch_id=eb.Origin_city_id and cr.is_delete = 0)
                left join lss_transaction_vol_weight ev on eb.cn_number = ev.cn_number 
                where eb.booking_route = @Cour_Code and eb.origin_city_id = @Branch_Id and eb.booking_date = curdate()
                group by cn_number, client_id, origin_city_id, destination_city_id,  pcs, weight, Courier_code, Is_Received
                UNION
                SELECT eb.`booked_packet_cn` AS cn_number,eb.client_id,eb.`origin_city_id` AS Origin_Id,eb.destination_city_id AS Dest_Id,4 AS receive_type_id,
                IF(cr.cn_number IS NULL,eb.`booked_packet_no_piece`,cr.pcs)pcs,IF(cr.cn_number IS NULL,eb.`booked_packet_weight`,cr.weight)weight,
                eb.`staff_id` AS Courier_code,IF(cr.cn_number IS NULL,'NO','YES') AS Is_Received,IF(mail_no IS NULL,0,mail_no) AS mail_no,
                0 AS eship_vol_weight, 0 as Vol_Weight_Kg
                FROM elrolia_eshipment.rms_cod_booking_dropship eb 
                LEFT JOIN oms_leopards.courier c ON (LPAD(eb.staff_id,5,'0')=c.cour_code AND eb.origin_city_id=c.branch_id)
                LEFT JOIN oms_leopards.courier_receive cr ON (cr.cn_number=eb.booked_packet_cn AND c.courier_id=cr.courier_id AND cr.branch_id=eb.origin_city_id)
                WHERE eb.staff_id = @Staff_Id AND eb.origin_city_id = @Branch_Id AND eb.booked_packet_date = CURDATE()";
                }
                else
                {
                    query = @"SELECT eb.cn_number,eb.client_id,origin_city_id as Origin_Id,destination_city_id as Dest_Id, 3 as receive_type_id,
                if (cr.cn_number is null,eb.pcs,cr.pcs)pcs,if (cr.cn_number is null,eb.weight,cr.weight)weight,
                booking_route as Courier_code,if (cr.cn_number is null,'NO','YES') as Is_Received,if (mail_no is null,0,mail_no) as mail_no,
                sum(ev.ship_vol_weight) as eship_vol_weight, sum(ev.ship_vol_weight) as vol_weight_Kg
                FROM oms_leopards.eship_transaction_booking eb
                left join oms_leopards.courier c on(booking_route = cour_code and origin_city_id = branch_id)
                left join oms_leopards.courier_receive cr on(cr.cn_number = eb.cn_number and c.courier_id = cr.courier_id and cr.branch_id = eb.Origin_city_id and cr.is_delete = 0)
                left join oms_leopards.lss_transaction_vol_weight ev on eb.cn_number = ev.cn_number
                where eb.booking_route = @Cour_Code and eb.origin_city_id = @Branch_Id and eb.booking_date = curdate()
                group by cn_number, client_id, origin_city_id, destination_city_id,  pcs, weight, Courier_code, Is_Received
                UNION
                SELECT eb.`booked_packet_cn` AS cn_number, eb.client_id,eb.`origin_city_id` AS Origin_Id, eb.destination_city_id AS Dest_Id,4 AS receive_type_id,
                  IF(cr.cn_number IS NULL, eb.`booked_packet_no_piece`, cr.pcs)pcs,IF(cr.cn_number IS NULL, eb.`booked_packet_weight`, cr.weight)weight,
                eb.`staff_id` AS Courier_code, IF(cr.cn_number IS NULL, 'NO', 'YES') AS Is_Received, IF(mail_no IS NULL, 0, mail_no) AS mail_no,
                0 AS eship_vol_weight, 0 as Vol_Weight_Kg
                FROM elrolia.rms_cod_booking_dropship eb
                LEFT JOIN oms_leopards.courier c ON(LPAD(eb.staff_id, 5, '0') = c.cour_code AND eb.origin_city_id = c.branch_id)
                LEFT JOIN oms_leopards.courier_receive cr ON(cr.cn_number = eb.booked_packet_cn AND c.courier_id = cr.courier_id AND cr.branch_id = eb.origin_city_id)
                WHERE eb.staff_id = @Staff_Id AND eb.origin_city_id = @Branch_Id AND eb.booked_packet_date = CURDATE()";
                }

                await _con.OpenAsync();
                // Staff_Id is Cour_Code parsed as an integer, and the dropship join pads staff_id
                // back to five digits: Cour_Code '00123' binds 123, and LPAD(123,5,'0') gives
                // '00123' to match courier.cour_code. A Cour_Code that is not a number makes
                // Convert.ToInt32 throw, and the catch rethrows it.
                var rs = await _con.QueryAsync<PacketReceiveModel>(query, new { Courier_Id = model.Courier_Id, Cour_Code = model.Cour_Code, Staff_Id = Convert.ToInt32(model.Cour_Code), Branch_Id = model.Branch_Id }, commandTimeout: 0);
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                if (rs != null)
                {
                    // Kept are bookings not yet received, and received eship bookings (type 3)
                    // without a mail number; received dropship rows (type 4) are dropped. A type 3
                    // row with Is_Received YES and mail_no 2 is removed, while the same row with
                    // mail_no 0 stays.
                    rs = rs.ToList().Where(x => x.Is_Received == "NO" || (x.Is_Received == "YES" && x.Receive_Type_Id==3 && x.Mail_No == 0)).ToList();
                    return rs.ToList();
                }
                return null;
            }
            catch (MySqlException ex)
            {
                MySqlConnection.ClearPool(_con);
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                MySqlConnection.ClearPool(_con);
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Retail counterpart of GetEshipBookingByCourier: today's booking_info rows for courier
        /// code cour_id at station Branch_Id, plus the same dropship bookings, all reported as
        /// receive type 4. isOnline reads booking_info from elrolia and dropship rows from
        /// elrolia_eshipment; otherwise from elrolia_billing and elrolia. No command timeout is
        /// passed, so the connector default applies.
        /// </summary>
        public async Task<List<PacketReceiveModel>> GetRetailBookingByCourier(PacketReceiveModel model, bool isOnline)
        {
            try
            {
                var query = "";
                if (isOnline)
                {
                    // The courier join pads cour_id to five digits to match cour_code.
                    // vol_weight_kg is dim_weight divided by 1000 and rounded to three places, so
                    // 1537 gives 1.537, and dropship rows carry 0.
                    query = @"SELECT eb.cn_number,eb.client_id,station_id as Origin_Id,dest_city_id as Dest_Id,4 as receive_type_id,
                            if(cr.cn_number is null,eb.pcs,cr.pcs)pcs,if(cr.cn_number is null,eb.weight,cr.weight)weight,
                            cour_id as Courier_code,if(cr.cn_number is null,'NO','YES') as Is_Received,if(mail_no is null,0,mail_no) as mail_no, round((dim_weight/1000),3) as vol_weight_kg
                            FROM elrolia.booking_info eb 
                            left join oms_leopards.courier c on (lpad(cour_id,5,'0')=cour_code and station_id=c.branch_id)
                            left join oms_leopards.courier_receive cr on (cr.cn_number=eb.cn_number and c.courier_id=cr.courier_id and cr.branch_id=eb.station_id)
                            where cour_id=@Cour_Code and station_id=@Branch_Id and book_date = curdate()
                            union
                            SELECT eb.`booked_packet_cn` AS cn_number,eb.client_id,eb.`origin_city_id` AS Origin_Id,eb.destination_city_id AS Dest_Id,4 AS receive_type_id,
                            IF(cr.cn_number IS NULL,eb.`booked_packet_no_piece`,cr.pcs)pcs,IF(cr.cn_number IS NULL,eb.`booked_packet_weight`,cr.weight)weight,
                            eb.`staff_id` AS Courier_code,IF(cr.cn_number IS NULL,'NO','YES') AS Is_Received,if(mail_no is null,0,mail_no) as mail_no, 0 as vol_weight_kg
                            FROM elrolia_eshipment.rms_cod_booking_dropship eb 
                            LEFT JOIN oms_leopards.courier c ON (LPAD(eb.staff_id,5,'0')=c.cour_code AND eb.origin_city_id=c.branch_id)
                            LEFT JOIN oms_leopards.courier_receive cr ON (cr.cn_number=eb.booked_packet_cn AND c.courier_id=cr.courier_id AND cr.branch_id=eb.origin_city_id)
                            WHERE eb.staff_id = @Staff_Id AND eb.origin_city_id = @Branch_Id AND eb.booked_packet_date = CURDATE()";
                }
                else
                {
                    query = @"SELECT eb.cn_number,eb.client_id,station_id as Origin_Id,dest_city_id as Dest_Id,4 as receive_type_id,
                            if(cr.cn_number is null,eb.pcs,cr.pcs)pcs,if(cr.cn_number is null,eb.weight,cr.weight)weight,
                            cour_id as Courier_code,if(cr.cn_number is null,'NO','YES') as Is_Received,if(mail_no is null,0,mail_no) as mail_no, round((dim_weight/1000),3) as vol_weight_kg
                            FROM elrolia_billing.booking_info eb 
                            left join oms_leopards.courier c on (lpad(cour_id,5,'0')=cour_code and station_id=c.branch_id)
                            left join oms_leopards.courier_receive cr on (cr.cn_number=eb.cn_number and c.courier_id=cr.courier_id and cr.branch_id=eb.station_id)
                            where cour_id = @Cour_Code and station_id = @Branch_Id and book_date = curdate()
                            union 
                            SELECT eb.`booked_packet_cn` AS cn_number,eb.client_id,eb.`origin_city_id` AS Origin_Id,eb.destination_city_id AS Dest_Id,4 AS receive_type_id,
                            IF(cr.cn_number IS NULL,eb.`booked_packet_no_piece`,cr.pcs)pcs,IF(cr.cn_number IS NULL,eb.`booked_packet_weight`,cr.weight)weight,
                            eb.`staff_id` AS Courier_code,IF(cr.cn_number IS NULL,'NO','YES') AS Is_Received,if(mail_no is null,0,mail_no) as mail_no, 0 as vol_weight_kg
                            FROM elrolia.rms_cod_booking_dropship eb 
                            LEFT JOIN oms_leopards.courier c ON (LPAD(eb.staff_id,5,'0')=c.cour_code AND eb.origin_city_id=c.branch_id)
                            LEFT JOIN oms_leopards.courier_receive cr ON (cr.cn_number=eb.booked_packet_cn AND c.courier_id=cr.courier_id AND cr.branch_id=eb.origin_city_id)
                            WHERE eb.staff_id = @Staff_Id AND eb.origin_city_id = @Branch_Id AND eb.booked_packet_date = curdate()";
                }
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<PacketReceiveModel>(query, new 
                { 
                    Courier_Id = model.Courier_Id,
                    Cour_Code = model.Cour_Code,
                    Staff_Id = Convert.ToInt32(model.Cour_Code), 
                    Branch_Id = model.Branch_Id 
                });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                if (rs != null)
                {
                    // Since both halves report type 4, a received row that already has a mail
                    // number is the only kind removed; unreceived rows and received rows with mail
                    // number 0 stay.
                    rs = rs.ToList().Where(x => x.Is_Received == "NO" || (x.Is_Received == "YES" && x.Mail_No == 0 && x.Receive_Type_Id == 4)).ToList();
                    return rs.ToList();
                }
                return null;
            }
            catch (MySqlException ex)
            {
                MySqlConnection.ClearPool(_con);
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                MySqlConnection.ClearPool(_con);
                _con.CloseAsync().Wait();
                throw ex;
            }
        }
    }
}

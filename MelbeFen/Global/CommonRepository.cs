/*
 * Reads and writes courier and order data in several MySQL databases for the rest of the
 * application, using Dapper queries and plain MySqlCommand calls. Every method follows the same
 * cycle on one of four connections held by the instance: open it, run the SQL, close it, then
 * clear that connection string's pool, so each call starts on a fresh physical connection. The
 * local connection serves reference lists, tracking, weight entry and booking; the online and
 * billing connections serve COD checks, update settings and express centres. Calls on one instance
 * must not overlap, because they open and close the same shared connection objects.
 */
using Dapper;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalroFen;
using System.Text;

namespace MelbeFen.Global
{
    /// <summary>
    /// Holds one connection per database and runs each query as its own open-run-close unit. No
    /// state survives between calls apart from the connection objects themselves.
    /// </summary>
    public class CommonRepository : ICommonRepository
    {
        #region Declaration
        /// <summary>
        /// Main local connection used by most methods; it is opened at the start of each call and
        /// closed before the call returns.
        /// </summary>
        private MySqlConnection _con;
        /// <summary>
        /// Connection to the online database; COD range checks, terminal status, shipper advice,
        /// update settings and divisions run on it.
        /// </summary>
        private MySqlConnection _conOnline;
        /// <summary>
        /// Second connection built from the same local string as _con, used only by
        /// UpdateNavPincode, so that method never opens or closes the object the other local
        /// methods rely on.
        /// </summary>
        private MySqlConnection _conLocal;
        /// <summary>
        /// Connection to the billing database, used only by GetExpressCenters.
        /// </summary>
        private MySqlConnection _conBilling;
        #endregion

        #region Constructor
        /// <summary>
        /// Only builds the connection objects from the connection strings in GConst; no connection
        /// is opened until a method runs.
        /// </summary>
        public CommonRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
            _conOnline = new MySqlConnection(GConst.conStringOnline);
            _conBilling = new MySqlConnection(GConst.conStringBill);
            _conLocal = new MySqlConnection(GConst.conStringLocal);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Turns the text into UTF-8 bytes and returns them as Base64, e.g. "AB" gives bytes 0x41
        /// 0x42 and the result "QUI=". Decrypt reverses it, and UpdateNavPincode stores this value
        /// for each pin code.
        /// </summary>
        public async Task<string> Encrypt(string stringToEncrypt)
        {
            byte[] byteArray = new byte[stringToEncrypt.Length];
            byteArray = System.Text.Encoding.UTF8.GetBytes(stringToEncrypt);
            string encodedData = Convert.ToBase64String(byteArray);
            return encodedData;
        }

        /// <summary>
        /// Reverses Encrypt: Base64 back to bytes, then a UTF-8 decoder counts the characters and
        /// fills an array of that size, e.g. "QUI=" gives "AB". Text that is not valid Base64 makes
        /// FromBase64String throw a FormatException.
        /// </summary>
        public async Task<string> Decrypt(string encryptedString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            System.Text.Decoder utf8Decode = encoding.GetDecoder();
            byte[] decoded_byte = Convert.FromBase64String(encryptedString);
            int charCount = utf8Decode.GetCharCount(decoded_byte, 0, decoded_byte.Length);
            char[] decoded_char = new char[charCount];
            utf8Decode.GetChars(decoded_byte, 0, decoded_byte.Length, decoded_char, 0);
            string result = new String(decoded_char);
            return result;
        }

        /// <summary>
        /// Returns every product series row, or null instead of an empty list when the table is
        /// empty, so callers must check for null.
        /// </summary>
        public async Task<List<ProductSeriesModel>> GetProductSeries()
        {

            try
            {
                string query = "select * from oms_leopards.product_series";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<ProductSeriesModel>(query);
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                // The result is turned into a list twice: once to count the rows and again for the
                // value that is returned.
                if (result.ToList().Count() > 0)
                {
                    return result.ToList();
                }
                else
                {
                    return null;
                }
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
        /// Returns the provinces not flagged as deleted, or null when none remain.
        /// </summary>
        public async Task<List<ProvinceModel>> GetProvinces()
        {
            try
            {
                string query = "select * from oms_leopards.province where is_deleted=0";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<ProvinceModel>(query);
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                if (result.ToList().Count() > 0)
                {
                    return result.ToList();
                }
                else
                {
                    return null;
                }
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
        /// Returns all book types, or null when the table is empty.
        /// </summary>
        public async Task<List<BookTypeModel>> GetAllBooksType()
        {
            try
            {
                string query = "select * from oms_leopards.book_type";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<BookTypeModel>(query);
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                if (result.ToList().Count() > 0)
                {
                    return result.ToList();
                }
                else
                {
                    return null;
                }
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
        /// Finds the latest recorded event for one item across seven tracking tables and returns it
        /// with courier and origin branch details, or null when the item appears nowhere.
        /// </summary>
        public async Task<DispatchModel> GetFinalStatus(string item_no, uint Branch_Id)
        {
            try
            {
                // Each branch of the union maps its table onto the same columns, filling values a
                // table lacks with 0 or '' (book type, courier, bag number), and combines date and
                // time into one Activity value. UNION drops rows that are identical in every
                // column. Sorting by activity descending puts the most recent event first.
                string query = @"select t.*,c.cour_code,c.cour_name,t.branch_id, branch_name as Origin, branch_code as Origin_Short_Name from (
                SELECT item_no as  CN_Number,Book_Type_Id, Origin_Id, Status, Courier_Id,Van_No, timestamp(dispatch_date,cast(dispatch_time as time))Activity,pcs,weight,bag_no,branch_id
                FROM oms_leopards.dispatch_details where item_no = @Item_no
                union
                SELECT item_no as  CN_Number,0, Origin_Id, Status, 0,Van_No, timestamp(dispatch_date,cast(dispatch_time as time)),pcs,weight,mbag, branch_id
                FROM oms_leopards.dispatch_bag where item_no = @Item_no
                union
                SELECT CN_Number,Book_Type_Id, Origin_Id, Status, Courier_Id,Van_No, timestamp(receive_date,cast(receive_time as time)),pcs,weight,'', branch_id
                FROM oms_leopards.courier_receive where cn_number = @Item_no
                union
                SELECT CN_Number,Book_Type_Id, Origin_Id, Status, Courier_Id, '' as Van_No, timestamp(issue_date,cast(issue_time as time)),1,0,'' , branch_id
                FROM oms_leopards.book_courier where cn_number = @Item_no
                union
                SELECT item_no,0, Origin_Id, Status, 0, Van_No, timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,'', branch_id
                FROM oms_leopards.van_arrival where item_no = @Item_no
                union
                SELECT item_no,0, Origin_Id, Status, 0, Van_No, timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,mbag , branch_id
                FROM oms_leopards.arrival_bag where item_no = @Item_no
                union
                SELECT item_no,0, Origin_Id, Status, 0, Van_No, timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,bag_no , branch_id
                FROM oms_leopards.arrival_details where item_no = @Item_no ) as t
                Left join oms_leopards.courier c on t.courier_id = c.courier_id
                left join oms_leopards.branch d on t.origin_id=d.branch_id
                order by activity desc;";
                await _con.OpenAsync();
                var result = await _con.QueryAsync<DispatchModel>(query, new { Item_no = item_no, Branch_Id = Branch_Id });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                // Only the first row is used, which after the sort is the newest event; two events
                // with the same timestamp come back in whatever order the server returns them.
                DispatchModel mod = result.FirstOrDefault();
                return mod;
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
        /// Returns the reference rows for one CN at one branch, or null when there are none.
        /// </summary>
        public async Task<List<CNRefModel>> GetRefCn(string Cn_Number, uint Branch_Id)
        {
            try
            {
                string query = @"select * from oms_leopards.cn_reference where cn_number=@cn_number and branch_id=@branch_id";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<CNRefModel>(query, new { cn_number = Cn_Number, branch_id = Branch_Id });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                if (result.ToList().Count() > 0)
                {
                    return result.ToList();
                }
                else
                {
                    return null;
                }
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
        /// Inserts one weight and dimension row per list entry inside a single transaction and
        /// returns true on commit or false on rollback.
        /// </summary>
        public async Task<bool> AddWeightDimentions(List<WeightDimentionModel> lst)
        {

            try
            {
                string query = string.Empty;
                int affectedrows = 0;
                await _con.OpenAsync();
                MySqlTransaction tran = await _con.BeginTransactionAsync();
                // The same SQL text is built again on every pass; each item gets a fresh command
                // whose parameters come from that item.
                foreach (var item in lst)
                {
                    query = @"INSERT INTO oms_leopards.weight_dimension
                     (cn_number, pcs, length, width, hight, vol_weight, status, branch_id, activity_date, activity_time)
                     VALUES
                     (@cn_number, @pcs, @length, @width, @hight, @vol_weight, @status, @branch_id, @activity_date, @activity_time);";

                    MySqlCommand cmd = _con.CreateCommand();
                    cmd.CommandText = query;
                    // The CN is stored in upper case, so "ab123" is saved as "AB123".
                    cmd.Parameters.AddWithValue("@cn_number", item.CN_Number.ToUpper());
                    cmd.Parameters.AddWithValue("@pcs", item.Pcs);
                    cmd.Parameters.AddWithValue("@length", item.Length);
                    cmd.Parameters.AddWithValue("@width", item.Width);
                    cmd.Parameters.AddWithValue("@hight", item.Height);
                    cmd.Parameters.AddWithValue("@vol_weight", item.Vol_Weight);
                    cmd.Parameters.AddWithValue("@status", item.Status);
                    cmd.Parameters.AddWithValue("@activity_date", item.Activity_Date);
                    cmd.Parameters.AddWithValue("@activity_time", item.Activity_Time);
                    cmd.Parameters.AddWithValue("@branch_id", item.Branch_Id);
                    affectedrows = await cmd.ExecuteNonQueryAsync();
                }

                // affectedrows holds only the count from the last insert, so that insert alone
                // decides commit or rollback. An empty list never enters the loop, leaves the
                // count at 0, rolls back and returns false.
                if (affectedrows > 0)
                {
                    tran.Commit();
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    return true;
                }
                else
                {
                    tran.Rollback();
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    return false;
                }
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
        }

        /// <summary>
        /// Copies booked CNs in the range CnFrom to CnTo from a booking dispatch table into
        /// book_courier for one branch, choosing the source schema by IsOnline. It returns true
        /// when at least one row was inserted.
        /// </summary>
        public async Task<bool> AddBook(string CnFrom, string CnTo, string BranchId, bool IsOnline)
        {
            try
            {
                string query = string.Empty;
                int affectedrows = 0;
                await _con.OpenAsync();
                // Both branches only take rows with status 'CB' at the branch, match book type by
                // code and courier by code and branch, and shift the booking time by the same
                // fixed interval with addtime.
                if (IsOnline)
                {
                    // The left join against book_courier on cn_number with "is null" keeps only
                    // CNs not yet present anywhere in book_courier, so running the same range
                    // twice inserts nothing the second time.
                    query = @"insert  into oms_leopards.book_courier (CN_Number, Book_Type_Id,book_type_code, Issue_Date, Issue_Time, Origin_Id, Status, Courier_Id, User_Id,  Branch_Id,cour_code)
                    select t.* from (select cn_number,b.book_type_id,a.book_type_code,issue_date,addtime(book_time,'-00:05:30'),station_id as Origin,status_code,c.courier_id,a.user_id,station_id,cour_id
                    from ELROLIA_db.book_dispatch a,oms_leopards.book_type b,oms_leopards.courier c
                    where a.cn_number between @CnFrom and @CnTo and status_code='CB' and station_id = @BranchId and a.book_type_code=b.book_type
                    and a.cour_id=c.cour_code and a.station_id=c.branch_id) as t left join oms_leopards.book_courier b
                    using (cn_number) where b.cn_number is null;";
                    // The branch id is padded to five digits before it is compared with
                    // station_id, so "42" is sent as "00042".
                    affectedrows = await _con.ExecuteAsync(query, new { CnFrom = CnFrom, CnTo = CnTo, BranchId = BranchId.PadLeft(5, '0') });
                }
                else
                {
                    // Here existing rows are matched on CN and branch together, and "insert
                    // ignore" also skips rows that would hit a unique key, so repeated ranges add
                    // nothing new.
                    query = @"insert ignore into oms_leopards.book_courier (CN_Number, Book_Type_Id,book_type_code, Issue_Date, Issue_Time, Origin_Id, Status, Courier_Id, User_Id,  Branch_Id,cour_code)
                    select a.cn_number,b.book_type_id,a.book_type_code,a.issue_date,addtime(book_time,'-00:05:30'),station_id,status_code,c.courier_id,a.user_id,station_id,cour_id
                    from ELROLIA.book_dispatch a left join oms_leopards.book_courier d on (a.cn_number=d.cn_number and a.station_id=d.branch_Id),oms_leopards.book_type b,oms_leopards.courier c
                    where a.cn_number between @CnFrom and @CnTo and status_code='CB' and station_id = @BranchId
                    and a.book_type_code=b.book_type and a.cour_id=c.cour_code  and a.station_id=c.branch_id
                    and d.cn_number is null;";
                    affectedrows = await _con.ExecuteAsync(query, new { CnFrom = CnFrom, CnTo = CnTo, BranchId = BranchId.PadLeft(5, '0') });
                }
                // Zero inserted rows, for example an empty range or a range already copied, gives
                // false, not an error.
                if (affectedrows > 0)
                {
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    return true;
                }
                else
                {
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    return false;
                }
            }
            catch (Exception ex)
            {
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
        }

        /// <summary>
        /// Looks up a CN's booking date, destination city and booking type from three sources:
        /// normal bookings with status 'RC', COD downloads, and e-shipments. IsOnline picks the
        /// online or local set of tables. It returns the first row found, or null.
        /// </summary>
        public async Task<BookingModel> ValidateCashCODDest(string Cn, uint BranchId, bool IsOnline)
        {
            try
            {
                string query = string.Empty;
                await _con.OpenAsync();
                if (IsOnline)
                {
                    // The last two union branches put the literals 'COD' and 'ESHIP' in
                    // book_type_code, so the caller can tell which source matched. The first
                    // branch casts both city ids to unsigned so ids stored with and without
                    // leading zeros still match.
                    query = @"select cn_number,book_date,dest_city_id,book_type_code,c.city_name as Destination from elrolia_db.booking_info b
                    left join elrolia_db.city c on cast(b.dest_city_id as unsigned) = cast(c.city_id as unsigned) 
                    where cn_number=@cn and status='RC'
                    union
                    SELECT cn_number,date(book_date),dest_city_id,'COD' AS BOOK_TYPE_CODE,city_name as Destination
                    FROM elrolia_db.cod_download, oms_leopards.city
                    where cn_number=@cn and dest_city_id= city_id
                    union
                    SELECT cn_number,date(booking_date),destination_city_id,'ESHIP' AS BOOK_TYPE_CODE,city_name as Destination
                    FROM elrolia_eshipment.eship_transaction_booking_temp, oms_leopards.city
                    where cn_number=@cn and destination_city_id= city_id;";

                    var result = await _conOnline.QueryAsync<BookingModel>(query, new { cn = Cn, BranchId = BranchId });
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    BookingModel model = result.FirstOrDefault();
                    return model;
                }
                else
                {
                    // Same three sources as the online branch, but read from the billing, local
                    // and local e-shipment tables.
                    query = @"select b.cn_number, b.book_date,dest_city_id,book_type_code,c.city_name as Destination
                    from elrolia_billing.booking_info b
                    left join elrolia.city c on cast(b.dest_city_id as unsigned) = cast(c.city_id as unsigned)
                    where cn_number=@cn and status='RC'
                    union
                    SELECT cn_number,date(book_date),dest_city_id,'COD' AS BOOK_TYPE_CODE,city_name as Destination
                    FROM elrolia.cod_download, oms_leopards.city
                    where cn_number= @cn and dest_city_id= city_id
                    union
                    SELECT cn_number,date(booking_date),destination_city_id,'ESHIP' AS BOOK_TYPE_CODE,city_name as Destination
                    FROM oms_leopards.eship_transaction_booking, oms_leopards.city
                    where cn_number = @cn and destination_city_id= city_id;";

                    var result = await _con.QueryAsync<BookingModel>(query, new { cn = Cn, BranchId = BranchId });
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    BookingModel model = result.FirstOrDefault();
                    return model;
                }
            }
            catch (Exception ex)
            {
                MySqlConnection.ClearPool(_con);
                throw ex;
            }

        }

        /// <summary>
        /// Returns true when the short CN falls inside any local COD range or any range in the
        /// second range table.
        /// </summary>
        public async Task<bool> IsCodLocal(string Short_CN, string fullCn, bool IsLoginBarcode)
        {
            try
            {
                string query = "";
                await _con.OpenAsync();
                // SHORT_CN_LENGTH is built into the SQL text, not passed as a parameter.
                // SUBSTRING(start_cn, 3, n) skips the first two characters, so with n = 5, start
                // "AB12345" becomes "12345" before the BETWEEN check. The second table's ranges
                // are compared as stored.
                query = "SELECT start_cn, end_cn FROM elrolia.cod_ranges where @Short_CN between " +
                        " SUBSTRING(start_cn,3," + GConst.SHORT_CN_LENGTH + ") AND SUBSTRING(end_cn,3," + GConst.SHORT_CN_LENGTH + ") " +
                        " union " +
                        " SELECT start_cn, end_cn FROM elrolia.daraz_ranges where @Short_CN between start_cn and end_cn;";
                var result = await _con.QueryAsync<CODRange>(query, new { Short_CN });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                if (result.ToList().Count() > 0)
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
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Online version of the COD range check: true when the short CN lies in any online COD
        /// range or any range in the second range table.
        /// </summary>
        public async Task<bool> IsCod(string Short_CN)
        {
            try
            {

                await _conOnline.OpenAsync();
                string query = "SELECT start_range, end_range FROM elrolia_db.cod_ranges where @Short_CN between start_range and end_range " +
                " union " +
                " SELECT start_cn, end_cn FROM elrolia.daraz_ranges where @Short_CN between start_cn and end_cn;";
                var result = await _conOnline.QueryAsync<CODRange>(query, new { Short_CN });
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                if (result.ToList().Count() > 0)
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
        /// Returns the latest COD shipper advice row for a CN from the online schema, or null.
        /// </summary>
        public async Task<ShipperAdviceModel> ValidateShipperAdviceOnline(string Cn, uint BranchId)
        {
            try
            {
                string query = string.Empty;
                await _conOnline.OpenAsync();
                // The subquery finds the highest activity value for the CN. Without GROUP BY it
                // yields one row even when nothing matches, but its cn_number is then null, so the
                // join matches nothing and the method returns null. When several rows share the
                // latest activity, FirstOrDefault takes whichever comes first.
                query = @"select a.*,b.maxdate
                from elrolia_db.oms_shipper_advice a,
                     (SELECT cn_number, max(activity) as maxdate FROM elrolia_db.oms_shipper_advice where cn_number  = @cn and product = 'COD' )as b
                where a.cn_number = b.cn_number and a.activity = b.maxdate;";

                var result = await _conOnline.QueryAsync<ShipperAdviceModel>(query, new { cn = Cn, BranchId = BranchId.ToString().PadLeft(5, '0') });
                ShipperAdviceModel model = result.FirstOrDefault();
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return model;
            }
            catch (Exception ex)
            {
                MySqlConnection.ClearPool(_conOnline);
                throw ex;
            }
        }

        /// <summary>
        /// Same lookup as ValidateShipperAdviceOnline, but against the local schema over _con.
        /// </summary>
        public async Task<ShipperAdviceModel> ValidateShipperAdviceLocal(string Cn, uint BranchId)
        {
            try
            {
                string query = string.Empty;
                await _con.OpenAsync();
                query = @"select a.*,b.maxdate
                from elrolia.oms_shipper_advice a,
                     (SELECT cn_number, max(activity) as maxdate FROM elrolia.oms_shipper_advice where cn_number  = @cn and product = 'COD' )as b
                where a.cn_number = b.cn_number and a.activity = b.maxdate;";

                var result = await _con.QueryAsync<ShipperAdviceModel>(query, new { cn = Cn, BranchId = BranchId.ToString().PadLeft(5, '0') });
                ShipperAdviceModel model = result.FirstOrDefault();
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return model;
            }
            catch (Exception ex)
            {
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the newest COD download record for a CN from the online schema, including return
        /// location and address, or null when the CN is absent.
        /// </summary>
        public async Task<CodDownloadModel> ValidateReturnLocationOnline(string Cn, uint BranchId)
        {
            try
            {
                string query = string.Empty;
                await _conOnline.OpenAsync();
                // origin_city_id is the city whose barcode equals the first two characters of the
                // CN: for "AB1234567" the subquery looks up barcode "AB". More than one city with
                // that barcode would make the subquery fail.
                query = @"SELECT cn_number, consignment_name, consignment_phone, consignment_address, shipment_name, brand_name, shipment_phone, shipment_address, collect_amount,
                                 book_date, activity, is_sms_send, dest_city_id, shipment_type_id, booked_packet_no_piece, booked_packet_weight, company_id, Booked_Packet_Id, client_id,
                                 return_location, return_address, vendor_flg, order_id, short_cn, (select city_id from oms_leopards.city where barcode = substring( @Cn,1,2)) as origin_city_id 
                          FROM elrolia_db.cod_download where cn_number  = @Cn order by activity desc limit 1; ";

                var result = await _conOnline.QueryAsync<CodDownloadModel>(query, new { Cn = Cn });
                CodDownloadModel model = result.FirstOrDefault();
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return model;
            }
            catch (Exception ex)
            {
                MySqlConnection.ClearPool(_conOnline);
                throw ex;
            }
        }

        /// <summary>
        /// Local version with fewer columns; properties of CodDownloadModel not selected here keep
        /// their default values.
        /// </summary>
        public async Task<CodDownloadModel> ValidateReturnLocationLocal(string Cn, uint BranchId)
        {
            try
            {
                string query = string.Empty;
                await _con.OpenAsync();
                query = @"SELECT cn_number, consignment_name, consignment_phone, consignment_address, shipment_name, shipment_phone, shipment_address, collect_amount,
                                 book_date, activity,  dest_city_id,  company_id, client_id,
                                 return_location, (select city_id from oms_leopards.city where barcode = substring( @Cn,1,2)) as origin_city_id
                
                        FROM elrolia.cod_download where cn_number  = @Cn order by activity desc limit 1; ";

                var result = await _con.QueryAsync<CodDownloadModel>(query, new { Cn });
                CodDownloadModel model = result.FirstOrDefault();
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return model;
            }
            catch (Exception ex)
            {
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the personal details row for one employee number, or null.
        /// </summary>
        public async Task<EmployeeModel> GetByEmployeeNo(string EmpNo, uint BranchId)
        {
            try
            {
                string query = string.Empty;
                await _con.OpenAsync();
                query = "SELECT *, emp_no as empno FROM elrolia_eshipment.hr_employeepersonaldetail where emp_no=@empno";

                // The employee number is padded to 14 digits, so "123" is matched as
                // "00000000000123".
                var result = await _con.QueryAsync<EmployeeModel>(query, new { empno = EmpNo.PadLeft(14, '0'), branchid = BranchId.ToString().PadLeft(5, '0') });
                EmployeeModel model = result.FirstOrDefault();
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return model;
            }
            catch (Exception ex)
            {
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
        }

        /// <summary>
        /// Returns every COD range from both range tables in one list. Unlike most lookups here, an
        /// empty result comes back as an empty list, not null.
        /// </summary>
        public async Task<List<CODRange>> GetCodRanges()
        {
            try
            {
                string query = "";
                await _con.OpenAsync();
                // The second table's start_cn and end_cn are renamed so both halves map onto the
                // same CODRange properties. Both tables are read through the local connection.
                query = @"SELECT start_cn as start_range, end_cn as end_range FROM elrolia.daraz_ranges
                                union
                                SELECT start_range, end_range FROM elrolia_db.cod_ranges";
                var result = await _con.QueryAsync<CODRange>(query, new { });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return result.ToList();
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
        /// Returns, per user at one branch on one date, the number of items they dispatched and the
        /// number they received in on arrival.
        /// </summary>
        public async Task<List<UserCounterModel>> getUserCounter(uint Branch_id, string eDate)
        {
            try
            {
                string query = "";
                await _con.OpenAsync();
                // Receipts, bag and detail dispatches and van loading add to dsp_counter; bag,
                // detail and van arrivals add to arvl_counter. UNION ALL keeps rows that look the
                // same: if a user has 3 receipts and 3 bag dispatches, both (branch, user, 3, 0)
                // rows stay and sum to 6, where UNION would keep one and give 3. The outer GROUP
                // BY adds each user's rows together. The user name comes from a left join, so
                // users without a matching oms_users row still appear, with a null name.
                query = @"select temp.user_id,user_name,sum(dsp_counter) as dsp_counter,sum(arvl_counter) as arvl_counter from(
                SELECT branch_id,user_id,count(cn_number)dsp_counter,0 as arvl_counter FROM oms_leopards.Courier_Receive  where Receive_date=@eDate and branch_id=@Branch_id
                group by branch_id,user_id

                union all

                SELECT branch_id,user_id,count(item_no)user_counter,0 FROM oms_leopards.dispatch_bag  where dispatch_date=@eDate and item_no<>'0' and branch_id=@Branch_id
                group by branch_id,user_id

                union all

                SELECT branch_id,user_id,count(item_no)user_counter,0 FROM oms_leopards.dispatch_details  where dispatch_date=@eDate and item_no<>'0' and branch_id=@Branch_id
                group by branch_id,user_id

                union all

                SELECT branch_id,created_by,count(item)user_counter,0 FROM oms_leopards.dispatch_van_loading  where dispatch_date=@eDate and item<>'0' and branch_id=@Branch_id
                group by branch_id,created_by

                union all

                SELECT branch_id,user_id,0,count(item_no)user_counter FROM oms_leopards.arrival_bag  where arrival_date=@eDate and item_no<>'0' and branch_id=@Branch_id
                group by branch_id,user_id

                union all

                SELECT branch_id,user_id,0,count(item_no)user_counter FROM oms_leopards.arrival_details  where arrival_date=@eDate and item_no<>'0' and branch_id=@Branch_id
                group by branch_id,user_id

                union all

                SELECT branch_id,user_id,0,count(item_no)user_counter FROM oms_leopards.van_arrival  where arrival_date=@eDate and item_no<>'0' and branch_id=@Branch_id
                group by branch_id,user_id) as temp left join oms_leopards.oms_users u on (temp.user_id=u.user_id and temp.branch_id=u.default_city_id)
                group by temp.user_id";
                var result = await _con.QueryAsync<UserCounterModel>(query, new { Branch_id, eDate });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return result.ToList();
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
        /// True when the online arrival table holds at least one row for the CN with any of the
        /// four listed statuses.
        /// </summary>
        public async Task<bool> CheckTerminalStatus(string CN)
        {
            try
            {
                await _conOnline.OpenAsync();
                string query = "SELECT COUNT(cn_number) FROM elrolia_db.arival WHERE cn_number = @CN AND STATUS IN ('DV','DS','DR','DW');";
                int result = await _conOnline.ExecuteScalarAsync<int>(query, new { CN });
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                if (result > 0)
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
        /// Fills in the Base64 form from Encrypt for every pin code that has none yet. It returns
        /// true if the last update changed a row, and false when nothing needed updating.
        /// </summary>
        public async Task<bool> UpdateNavPincode()
        {
            try
            {
                string query = string.Empty;
                int affectedrows = 0;
                await _conLocal.OpenAsync();

                // Dapper reads this result fully into memory before returning, so the reader is
                // closed before the update commands run on the same connection.
                query = "select * from oms_leopards.oms_nav_pincode where encrypted_code is null";
                var pincodes = await _conLocal.QueryAsync<PincodeModel>(query, new { });
                // Each update targets every row with that pin_code, so duplicate pin codes are all
                // set by the first matching pass.
                foreach (var item in pincodes)
                {
                    string encryptedCode = await Encrypt(item.Pin_Code);
                    query = @"UPDATE oms_leopards.oms_nav_pincode
                    SET Encrypted_Code = @encrypted_code where pin_code = @pin_code ;";

                    MySqlCommand cmd = _conLocal.CreateCommand();
                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@encrypted_code", encryptedCode);
                    cmd.Parameters.AddWithValue("@pin_code", item.Pin_Code);
                    affectedrows = await cmd.ExecuteNonQueryAsync();
                }

                // Only the last update's count is checked; with no pending pin codes the loop
                // never runs and the method returns false.
                if (affectedrows > 0)
                {
                    await _conLocal.CloseAsync();
                    MySqlConnection.ClearPool(_conLocal);
                    return true;
                }
                else
                {
                    await _conLocal.CloseAsync();
                    MySqlConnection.ClearPool(_conLocal);
                    return false;
                }
            }
            catch (Exception ex)
            {
                _conLocal.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conLocal);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the single app update row with id 1 from the online connection, or null when it
        /// is missing.
        /// </summary>
        public async Task<NavDeskUpdateModel> GetNavDeskUpdateURLs()
        {
            try
            {
                string query = "SELECT * FROM oms_leopards.app_update where id ='1'; ";
                await _conOnline.OpenAsync();
                var result = await _conOnline.QueryAsync<NavDeskUpdateModel>(query, new { });
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result.FirstOrDefault();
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
        /// Lists express centres from the billing connection, sorted by name, filtered by branch
        /// and by the Android flag. It returns null, not an empty list, when nothing matches.
        /// </summary>
        public async Task<List<ExpressCenterModel>> GetExpressCenters(ExpressCenterModel model)
        {

            try
            {
                // Branch_Id 0 turns the branch filter off, so all branches are listed; any other
                // value keeps only that city. Is_Android 0 keeps centres whose rms_android_status
                // is 0, and any other value keeps those with status 1. Deleted centres and those
                // without a city id above 0 are always excluded.
                string query = @"select expressCenter_id as express_id,express_Name, expressType_id, e.city_id as branch_id,c.city_name as Branch_name, remarks, c.barcode 
                from leopards.expresscenter e
                left join elrolia.city c on c.city_id = e.city_id
                where 1=1
                and case when @Branch_Id=0 then 1=1 else e.city_id=@Branch_Id end
                and case when @Is_Android=0 then e.rms_android_status = 0 else e.rms_android_status = 1 end
                and e.is_delete = 0 and e.city_id > 0  order by express_Name";

                await _conBilling.OpenAsync();
                var result = await _conBilling.QueryAsync<ExpressCenterModel>(query, new { Branch_Id = model.Branch_Id, Is_Android = model.Is_Android });
                await _conBilling.CloseAsync();
                MySqlConnection.ClearPool(_conBilling);
                if (result.ToList().Count() > 0)
                {
                    return result.ToList();
                }
                else
                {
                    return null;
                }
            }
            catch (MySqlException ex)
            {
                _conBilling.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conBilling.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Returns the distinct division values from the online connection, or null when there are
        /// none.
        /// </summary>
        public async Task<List<ProductModel>> GetDivisions()
        {
            try
            {
                // The table name has no schema prefix, so it is resolved in the default database
                // of the online connection string.
                string query = @"SELECT distinct(division) as division FROM oms_book_serial;";

                await _conOnline.OpenAsync();
                var result = await _conOnline.QueryAsync<ProductModel>(query, new { });
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                if (result.ToList().Count() > 0)
                {
                    return result.ToList();
                }
                else
                {
                    return null;
                }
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
        /// Returns the special instructions not flagged as deleted; an empty table gives an empty
        /// list, not null.
        /// </summary>
        public async Task<List<InstructionModel>> GetSpecialInstructions()
        {
            try
            {
                string query = "";
                await _con.OpenAsync();
                query = "SELECT * from oms_leopards.special_instructions where is_deleted = 0";
                var result = await _con.QueryAsync<InstructionModel>(query, new { });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return result.ToList();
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
        #endregion
    }
}

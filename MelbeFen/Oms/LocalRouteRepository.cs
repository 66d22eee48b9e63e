/*
 * Reads and writes local delivery routes in MySQL through Dapper: master routes in
 * local_route_head, child routes in local_route_details, the areas of each child route, and
 * employee assignments to child routes in leopard_route_assign. It also reads lookup lists of
 * route types, categories and area types. Each method opens the one connection made in the
 * constructor, runs its SQL, closes it and clears the pool, so calls on one instance must run one
 * after another. A child route's id and code come from its head's id and code, and areas point at
 * that child code. The assignment insert and the status changes run in a transaction.
 */
using Dapper;
using MySql.Data.MySqlClient;
using ELROLIA_Models.Oms;
using ELROLIA_Models.Global;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalroFen;
using ELROLIA_IRepositories.Oms;


namespace MelbeFen.Oms
{
    /// <summary>
    /// Every public method has the same shape: it opens _con, runs one or more statements, then
    /// closes the connection and clears the pool. Its catch blocks clear, close and rethrow.
    /// Because the connection is a single field, a call must finish before the next one on the same
    /// instance starts, since opening a connection that is already open throws.
    /// </summary>
    public class LocalRouteRepository : ILocalRouteRepository
    {
        /// <summary>
        /// All methods share this connection. Each call opens it at the start and closes it before
        /// returning, so it is closed between calls.
        /// </summary>
        private MySqlConnection _con;

        public LocalRouteRepository()
        {
            // Only the connection object is created here and nothing is opened, so building the
            // repository does not touch the database.
            _con =new MySqlConnection(GConst.conStringLocal);
        }

        public async Task<List<LocalRouteTypeModel>> GetLocalRouteType()
        {
            
            try
            {

                // Reads the whole lookup table with no filter. An empty table gives an empty list,
                // not null.
                string query = @"SELECT * FROM oms_leopards.local_route_type";

                await _con.OpenAsync();

                var rs = await _con.QueryAsync<LocalRouteTypeModel>(query);

                // ClearPool drops the pooled connections for this connection string, so the next
                // OpenAsync creates a new physical connection instead of reusing an idle one.
                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                return rs.ToList();

            }
            catch (MySqlException ex)
            {
                // Failure cleanup mirrors the success path. The pool is cleared and the connection
                // closed so the next call on this instance can open it again, and then the
                // exception goes back to the caller.
                MySqlConnection.ClearPool(_con);
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other exception, such as one raised while mapping rows to the model, gets
                // the same cleanup before it is rethrown.
                MySqlConnection.ClearPool(_con);
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        public async Task<List<LocalRouteCategoryModel>> GetLocalRouteCategory()
        {

            try
            {

                // Same flow as GetLocalRouteType; only the table and the row type differ.
                string query = @"SELECT * FROM oms_leopards.leopard_route_category";

                await _con.OpenAsync();

                var rs = await _con.QueryAsync<LocalRouteCategoryModel>(query);



                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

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

        public async Task<List<LocalAreaTypeModel>> GetLocalAreaType()
        {

            try
            {

                string query = @"SELECT * FROM oms_leopards.local_area_type";

                await _con.OpenAsync();

                var rs = await _con.QueryAsync<LocalAreaTypeModel>(query);

                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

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

        public async Task<List<LocalRouteHeadModel>> GetLocalMasterRouteList(uint Station_Id, uint Hub_Id)
        {
            try
            {
                // A zero id turns its CASE into 1 = 1, which drops that filter. For example,
                // Station_Id 0 with Hub_Id 7 returns every master route of hub 7 in all branches,
                // and both zero return the whole table. Station_Id is compared with the branch_id
                // column.
                string query = @"SELECT * FROM oms_leopards.local_route_head where  1=1 
                AND CASE WHEN @Station_Id = 0 THEN 1 = 1 ELSE Branch_id= @Station_Id END
                AND CASE WHEN @Hub_Id = 0 THEN 1 = 1 ELSE Hub_Id= @Hub_Id END;";

                await _con.OpenAsync();

                var rs = await _con.QueryAsync<LocalRouteHeadModel>(query, new { Station_Id, Hub_Id });

                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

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

        public async Task<LocalRouteHeadModel> GetLocalMasterRouteByName(string LocalRouteHead, uint Station_Id, uint Hub_Id)
        {
            try
            {
                // All three keys must match, so a master route name is looked up within one branch
                // and hub. Unlike GetLocalMasterRouteList, a zero here is matched literally and
                // does not drop the filter.
                string query = @"SELECT * FROM oms_leopards.local_route_head where local_route_head=@LocalRouteHead and branch_id=@Station_Id and hub_id=@Hub_Id";


                await _con.OpenAsync();

                var rs = await _con.QueryAsync<LocalRouteHeadModel>(query, new { LocalRouteHead = LocalRouteHead, Station_Id = Station_Id, Hub_Id = Hub_Id });

                // Details are loaded only when a head was found. Otherwise the method returns null
                // without running the second query.
                if (rs.Count() > 0)
                {
                    // Each details row is joined back to its head, so the head code and name come
                    // with every child route.
                    query= @"SELECT  h.local_route_head_code, h.local_route_head as local_route_head,d.*
                    FROM oms_leopards.local_route_details d
                    inner join oms_leopards.local_route_head  h on d.local_route_head_id = h.local_route_head_id 
                    where d.local_route_head_Id=@Local_Route_Head_Id";

                    // Only the first matching head gets its details. Dapper buffers rows by
                    // default, so FirstOrDefault gives back the same object here, on the next line
                    // and at the return, and the details list stays on the returned head.
                    var areadetails = await _con.QueryAsync<LocalRouteDetailsModel>(query, new { Local_Route_Head_Id = rs.FirstOrDefault().Local_Route_Head_Id });

                    rs.FirstOrDefault().LocalRouteDetails = areadetails.ToList();

                }

                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                return rs.FirstOrDefault();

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

        public async Task<LocalRouteHeadModel> GetLocalMasterRouteByCode(int LocalRouteHeadCode, uint Station_Id, uint Hub_Id)
        {
            try
            {
                // Same flow as GetLocalMasterRouteByName, keyed by the numeric master code instead
                // of the name.
                string query = @"SELECT r.* 
                FROM oms_leopards.local_route_head r
                where local_route_head_code=@LocalRouteHeadCode and r.branch_id=@Station_Id and r.hub_id=@Hub_Id";

                await _con.OpenAsync();

                var rs = await _con.QueryAsync<LocalRouteHeadModel>(query, new { LocalRouteHeadCode = LocalRouteHeadCode, Station_Id = Station_Id, Hub_Id = Hub_Id });

                if (rs.Count() > 0)
                {
                    // Besides the raw column brought in by d.*, Expiry_Date is selected a second
                    // time as year-month-day text through date_format.
                    query = @"SELECT h.local_route_head_code, h.local_route_head as local_route_head,d.*, date_format(d.Expiry_Date, '%Y-%m-%d') as Expiry_Date
                    FROM oms_leopards.local_route_details d
                    inner join oms_leopards.local_route_head  h on d.local_route_head_id = h.local_route_head_id 
                    where d.local_route_head_Id=@Local_Route_Head_Id";

                    var areadetails = await _con.QueryAsync<LocalRouteDetailsModel>(query, new { Local_Route_Head_Id = rs.FirstOrDefault().Local_Route_Head_Id });

                    rs.FirstOrDefault().LocalRouteDetails = areadetails.ToList();

                }

                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                return rs.FirstOrDefault();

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

        public async Task<LocalRouteDetailsModel> GetLocalDetailsRouteByName(LocalRouteDetailsModel model)
        {
            try
            {
                // Finds one child route by its name under a given head in a hub, and returns null
                // when none matches. The branch is not part of this match.
                string query = @"SELECT * FROM oms_leopards.local_route_details 
                where local_route_head_Id=@Local_Route_Head_Id and local_route_details=@Local_Route_Details and hub_id=@Hub_Id";

                await _con.OpenAsync();

                var rs = await _con.QueryAsync<LocalRouteDetailsModel>(query, new { 
                    Local_Route_Head_Id = model.Local_Route_Head_Id,
                    Local_Route_Details = model.Local_Route_Details,
                    Hub_Id = model.Hub_Id 
                });

                

                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                return rs.FirstOrDefault();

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

        public async Task<LocalRouteDetailsModel> GetLocalDetailsRouteById(int LocalRouteHeadId, int LocalRouteDetailsId, uint Branch_Id)
        {
            try
            {
                // The detail is matched by head id, its own id and branch. Its LocalAreas list is
                // filled only when the detail exists.
                string query = @"SELECT * FROM oms_leopards.local_route_details where local_route_head_Id=@LocalRouteHeadId and local_route_details_Id=@LocaRouteDetails and branch_id=@branch_id";

                await _con.OpenAsync();

                var rs = await _con.QueryAsync<LocalRouteDetailsModel>(query, new { LocalRouteHeadId = LocalRouteHeadId, 
                    LocaRouteDetails = LocalRouteDetailsId, branch_id = Branch_Id });

                if (rs.Count() > 0)
                {
                    // Areas are found by the detail's code. The left joins keep every area row
                    // even when no details or head row joins, and then the head and route name
                    // columns are null.
                    query= @"SELECT h.local_route_head_id, h.local_route_head as Local_Route_Head_Name,d.local_route_details,a.*
                    FROM oms_leopards.local_area a
                    left join oms_leopards.local_route_details d on a.local_route_details_code = d.local_route_details_code
                    left join oms_leopards.local_route_head h on d.local_route_head_id = h.local_route_head_id
                    where a.local_route_details_code=@local_route_details_code";

                    var localareas = await _con.QueryAsync<LocalAreaModel>(query, new { local_route_details_code = rs.FirstOrDefault().Local_Route_Details_Code, branch_id= Branch_Id});

                    rs.FirstOrDefault().LocalAreas = localareas.ToList();

                }

                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                return rs.FirstOrDefault();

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

        public async Task<int> AddLocalRouteHead(LocalRouteHeadModel model)
        {
            string query = string.Empty;

            try
            {
                // The head is stored active, with today's date as create_date and lut set to zero.
                // The name is uppercased first, so "north" is stored as "NORTH". LAST_INSERT_ID()
                // in the same batch returns the auto-increment id of this insert on this
                // connection, and ExecuteScalarAsync reads it back.
                query = @"INSERT INTO oms_leopards.local_route_head 
                         (local_route_head_code,local_route_head, division,Chief_Emp_No,Chief_Name, branch_id,hub_id, is_active, created_by, create_date, lut)
                         VALUES
                         (@local_route_head_code,@local_route_head, @division,@Chief_Emp_No,@Chief_Name,  @branch_id,@hub_id, 1 , @created_by, curdate(),  @lut);
                         SELECT LAST_INSERT_ID()";

                await _con.OpenAsync();

                object Route_Id = await _con.ExecuteScalarAsync(query, new
                {
                    local_route_head = model.Local_Route_Head.ToUpper(),
                    local_route_head_code = model.Local_Route_Head_Code,
                    division = model.Division,
                    hub_id = model.Hub_Id,
                    branch_id = model.Branch_Id,
                    is_active = model.Is_Active,
                    created_by = model.Created_By,
                    Chief_Emp_No = model.Chief_Emp_No,
                    Chief_Name = model.Chief_Name,
                    lut = 0
                });

                // The scalar is converted to int. An id above int.MaxValue makes Convert.ToInt32
                // throw an OverflowException, which the catch blocks clean up after and rethrow.
                var local_route_head_id = Convert.ToInt32(Route_Id);

                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);
                return local_route_head_id;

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

        public async Task<int> AddLocalRouteDetails(LocalRouteDetailsModel model)
        {
            string query = string.Empty;

            try
            {
                await _con.OpenAsync();

                // The next details id is one past the highest id already under this head. IFNULL
                // makes it 1 for a head with no details yet. The id counts per head, not across
                // the table.
                string query1 = "select IFNULL(MAX(local_route_details_id), 0) from oms_leopards.local_route_details where Local_Route_Head_Id = @Local_Route_Head_Id";

                int max_id = await _con.ExecuteScalarAsync<int>(query1, new { Local_Route_Head_Id =  (int)model.Local_Route_Head_Id });

                // The child code is the master code followed by the new id padded to three digits.
                // For example, head code 12 and max_id 4 give "12" + "005" = "12005". PadLeft
                // never cuts, so from id 1000 on a fourth digit appears: "12" + "1000" = "121000".
                string route_detail_code = model.Local_Route_Head_Code.ToString() + (max_id + 1).ToString().PadLeft(3, '0');

                // The row is stored active, and Incentive is written as 1 or 0. Old_Route_Code is
                // stored as empty text when missing; otherwise it is left-padded with zeros to
                // five characters, so "42" becomes "00042", and a longer code is kept whole.
                query = @"INSERT INTO oms_leopards.local_route_details 
                         (local_route_details_id, local_route_head_id,local_route_details_code, local_route_details,Old_Route_Code, hub_id, route_Type_id, route_Type,route_category,incentive, expiry_date, is_active, branch_id)
                         VALUES
                         (@local_route_details_id, @Local_Route_Head_Id,@local_route_details_code, @Local_Route_Details,@Old_Route_Code, @hub_id, @route_Type_id, @route_Type,@route_category,@Incentive, @expiry_date,1, @branch_id);
                         SELECT LAST_INSERT_ID()";

                // The count of affected rows decides the result, and the new row is identified by
                // the code built above rather than by a database id.
                int affectedrows = await _con.ExecuteAsync(query, new
                {
                    local_route_details_id = max_id + 1,
                    local_route_details_code = route_detail_code,
                    Local_Route_Head_Id=(int)model.Local_Route_Head_Id,
                    Local_Route_Details = model.Local_Route_Details.ToUpper(),
                    hub_id=(int)model.Hub_Id,
                    route_Type_id = model.Route_Type_Id,
                    route_Type = model.Route_Type,
                    route_category = model.Route_Category,
                    Incentive = model.Incentive ? 1: 0,
                    expiry_date = model.Expiry_Date,
                    Old_Route_Code = string.IsNullOrEmpty(model.Old_Route_Code)? "": model.Old_Route_Code.PadLeft(5, '0'),
                    is_active=model.Is_Active,
                    branch_id = (int)model.Branch_Id
                });

                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                // Returns the new child code as a number, for example 12005, or 0 when nothing was
                // inserted. A code too long for int makes Convert.ToInt32 throw.
                return affectedrows > 0 ? Convert.ToInt32(route_detail_code) : 0;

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

        public async Task<int> AddLocalRouteAreas(List<LocalAreaModel> lst)
        {
            string query = string.Empty;

            int affectedrows = 0;
            try
            {
                await _con.OpenAsync();
                // Each area is written by its own statement with no transaction around them, so
                // rows written before a failing one stay in the table.
                foreach (var la in lst)
                {
                    // ON DUPLICATE KEY UPDATE turns a repeated key into an update of the name and
                    // nature. MySQL counts 1 for a new row, 2 for an updated row and 0 when the
                    // values are unchanged.
                    query = @"INSERT INTO oms_leopards.local_area 
                             (area_name,area_nature, local_route_details_code,hub_id, branch_id, is_active)
                             VALUES
                             (@area_name,@area_nature, @local_route_details_code,@hub_id, @branch_id, 1)
                             on duplicate key update area_name=@area_name,area_nature=@area_nature;";

                    // The area name is uppercased. affectedrows is overwritten on each pass, so
                    // the result reflects only the last area. An empty list gives 0, and a list
                    // whose last area was new gives 1.
                    affectedrows = await _con.ExecuteAsync(query, new
                    {
                        local_route_details_code = la.Local_Route_Details_Code,
                        area_name = la.Area_Name.ToUpper(),
                        hub_id = la.Hub_Id,
                        branch_id = la.Branch_Id,
                        area_nature = la.Area_Nature,
                        is_active = la.Is_Active
                    });
                }



                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                return affectedrows > 0 ? affectedrows: 0;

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

        public async Task<int> AddLeopardRouteAssign(LocalRouteAssignModel model)
        {
            string query = string.Empty;

            int affectedrows = 0;
            MySqlTransaction myTrans;
            try
            {
                await _con.OpenAsync();
                // The insert runs inside a transaction. It is committed when a row was added and
                // rolled back otherwise.
                myTrans = _con.BeginTransaction();

                // The head code goes to master_route_code and the details code to
                // child_route_code. is_active is stored as 1, and both activity and created_date
                // take the database's now().
                query = @"INSERT INTO oms_leopards.leopard_route_assign 
                             (local_route_head_id, master_route_code, local_route_details_id,child_route_code,Hub_Id, Emp_No, Emp_Name, start_date, end_date, is_active, remarks, branch_id, activity,created_date, created_by, lut)
                             VALUES
                             (@local_route_head_id,@local_route_head_code,@local_route_details_id,@local_route_details_code,@Hub_Id, @Emp_No, @Emp_Name, @start_date, @end_date, 1, @remarks, @branch_id,now(),now(), @Created_By, @lut)";

                affectedrows = await _con.ExecuteAsync(query, new
                {
                    local_route_head_id = model.Local_Route_Head_Id,
                    local_route_head_code = model.Local_Route_Head_Code,
                    local_route_details_id = model.Local_Route_Details_Id,
                    local_route_details_code = model.Local_Route_Details_Code,
                    Old_Route_Code = model.Old_Route_Code,
                    Emp_No = model.Emp_No,
                    Emp_Name = model.Emp_Name,
                    category=model.Category,
                    purpose=model.Purpose,
                    route_type=model.Route_Type,
                    start_date = model.Start_Date,
                    end_date = model.End_Date,
                    remarks = model.Remarks,
                    is_active = model.Is_Active,
                    branch_id = (int)model.Branch_Id,
                    hub_id = model.Hub_Id,
                    model.Created_By,
                    model.lut                  
                });

                if (affectedrows > 0)
                {
                    myTrans.Commit();
                }
                else
                {
                    myTrans.Rollback();
                }

                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                // Returns the inserted row count, which is 1 when the assignment was added.
                return affectedrows > 0 ? affectedrows : 0;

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

        public async Task<LocalRouteAssignModel> GetLocalRouteAssignByEmployee(LocalRouteAssignModel model)
        {
            try
            {
                // Returns the first assignment of this employee to this child route in the hub, or
                // null. Ended assignments also match because is_active is not filtered.
                string query = @"SELECT * FROM oms_leopards.leopard_route_assign  
                where local_route_head_id =@Local_Route_Head_Id and local_route_details_id=@Local_Route_Details_Id and hub_id = @hub_id and emp_no = @Emp_No;";

                await _con.OpenAsync();

                var rs = await _con.QueryAsync<LocalRouteAssignModel>(query, new { 
                    Local_Route_Head_Id = model.Local_Route_Head_Id,
                    Local_Route_Details_Id = model.Local_Route_Details_Id,
                    Emp_No = model.Emp_No,
                    Hub_Id = model.Hub_Id      
                });



                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                return rs.FirstOrDefault();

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

        public async Task<bool> UpdateLeopardAssignedRoute(LocalRouteAssignModel model)
        {
            MySqlTransaction myTrans;
            try
            {
                int affectedrows = 0;
                await _con.OpenAsync();
                myTrans = _con.BeginTransaction();

                
                // Before the assignment changes, its current row is copied into
                // leopard_route_assign_log with activity set to now(), so the log keeps the values
                // from before the update. The row is picked by head, details, employee, hub and
                // start date, and limit 1 copies only one row even if several match.
                string log = "INSERT into oms_leopards.leopard_route_assign_log " +
                    "(local_route_head_id, master_route_code, local_route_details_id, child_route_code, hub_id, emp_no, emp_name, start_date, " +
                    "end_date, is_active, remarks, branch_id, created_by, created_date, modified_by, modified_date, activity) " +
                    "SELECT local_route_head_id, master_route_code, local_route_details_id, child_route_code, hub_id, emp_no, emp_name, start_date, " +
                    "end_date, is_active, remarks, branch_id, created_by, created_date,modified_by, modified_date, now() " +
                    " FROM oms_leopards.leopard_route_assign " +
                    " where local_route_head_id = " + model.Local_Route_Head_Id.ToString() + 
                    " and local_route_details_id = " + model.Local_Route_Details_Id.ToString() + 
                    " and emp_no = " + model.Emp_No.ToString() + 
                    " and hub_id = " + model.Hub_Id.ToString() + 
                    " and start_date = @Start_Date limit 1 ";
                // Start_Date is the only value sent as a parameter; the ids are written into the
                // statement text.
                var res = await _con.ExecuteAsync(log, new { model.Start_Date });

                // An empty copy means no assignment matched. In that case the update is skipped,
                // the transaction is rolled back and false is returned.
                if (res > 0)
                {
                    string query = "";
                    // Reactivating sets end_date to null; ending sets end_date to today. In both
                    // cases Created_By is written as modified_by and modified_date is set to
                    // now().
                    if(model.Is_Active)
                        query = "UPDATE oms_leopards.leopard_route_assign " +
                        "SET is_active = true, end_date = null, modified_by = " + model.Created_By.ToString() +
                        ", modified_date = now() " +
                        " where local_route_head_id = " + model.Local_Route_Head_Id.ToString() +
                        " and local_route_details_id = " + model.Local_Route_Details_Id.ToString() +
                        " and emp_no = " + model.Emp_No.ToString() +
                        " and hub_id = " + model.Hub_Id.ToString() +
                        " and start_date = @Start_Date limit 1 ";
                    else
                        query = "UPDATE oms_leopards.leopard_route_assign " +
                        "SET is_active = false, end_date = curdate()," +
                        "modified_by = " + model.Created_By.ToString() +
                        ", modified_date = now() " +
                        " where local_route_head_id = " + model.Local_Route_Head_Id.ToString() +
                        " and local_route_details_id = " + model.Local_Route_Details_Id.ToString() +
                        " and emp_no = " + model.Emp_No.ToString() +
                        " and hub_id = " + model.Hub_Id.ToString() +
                        " and start_date = @Start_Date limit 1 ";



                    // The commit covers both the log row and the update. When the update changes
                    // nothing, the rollback also removes the log row just written.
                    affectedrows = await _con.ExecuteAsync(query, new { model.Start_Date });

                    if (affectedrows > 0)
                    {
                        myTrans.Commit();
                    }
                    else
                    {
                        myTrans.Rollback();
                    }

                    await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                    return affectedrows > 0 ? true : false;

                }
                else
                {
                    myTrans.Rollback();
                    await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                    return false;
                }

                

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

        public async Task<List<LocalRouteAssignModel>> CheckRouteAlreadyAssigned(int Head_Id, int Details_Id, 
            int Branch_Id, int Hub_Id)
        {
            try
            {
                // Returns every assignment of the child route in this branch and hub, active and
                // ended. An empty list means it was never assigned there.
                string query = @"SELECT * FROM oms_leopards.leopard_route_assign  
                where local_route_head_id =@head_id and local_route_details_id=@Details_Id and branch_id=@branch_id and hub_id = @hub_id;";

                await _con.OpenAsync();

                var rs = await _con.QueryAsync<LocalRouteAssignModel>(query, new
                {
                    head_id = Head_Id,
                    Details_Id = Details_Id,
                    branch_id = Branch_Id,
                    hub_id = Hub_Id
                });



                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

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

        public async Task<List<LocalRouteDetailsModel>> GetLocalDetailsRouteByHead(int LocalRouteHead_Id,
            uint Branch_Id, uint Hub_Id)
        {
            try
            {
                // The head filter always applies, while a zero Branch_Id or Hub_Id removes that
                // filter. For example, head 5 with Branch_Id 0 and Hub_Id 3 returns head 5's child
                // routes in hub 3 from any branch.
                string query = @"SELECT * FROM oms_leopards.local_route_details 
                where local_route_head_Id=@LocalRouteHead_Id                               
                and CASE WHEN @Branch_Id = 0 THEN 1 = 1 ELSE Branch_Id = @Branch_Id END
                and CASE WHEN @Hub_Id = 0 THEN 1 = 1 ELSE Hub_Id = @Hub_Id END;";

                await _con.OpenAsync();

                var rs = await _con.QueryAsync<LocalRouteDetailsModel>(query, new
                {
                    LocalRouteHead_Id = LocalRouteHead_Id,
                    Branch_Id = Branch_Id > 0 ? Branch_Id : Branch_Id,
                    Hub_Id = Hub_Id > 0 ? Hub_Id : Hub_Id
                });

                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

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

        public async Task<List<LocalRouteAssignModel>> GetLeopardsAssigRoutesByChildCode(int Local_Route_Details_Code, uint Hub_Id)
        {
            try
            {
                // Assignments are joined to their head, details and hub branch on matching hub
                // ids, so names and route attributes come with each row. The WHERE on
                // d.local_route_details_code means only assignments with a matching details row
                // come back. Dates are returned as year-month-day text. Rows sort newest activity
                // first, and with equal activity, inactive rows (0) come before active ones (1).
                string query = @"SELECT c.branch_name AS Hub_Name,lr.local_route_head_id,m.local_route_head_code, m.local_route_head AS Local_Route_Head_Name, lr.local_route_details_id,d.local_route_details_code, d.local_route_details,d.route_type,d.incentive,
                 d.Route_category, lr.purpose,lr.Emp_No, lr.Emp_Name, lr.is_active,
                 DATE_FORMAT(lr.start_date, '%Y-%m-%d') AS start_date, DATE_FORMAT(lr.end_date, '%Y-%m-%d') AS end_date , lr.is_active, lr.remarks, lr.branch_id,lr.hub_id, lr.user_id, lr.activity
                FROM oms_leopards.leopard_route_assign lr
                LEFT JOIN oms_leopards.local_route_head m ON (lr.local_route_head_id = m.local_route_head_id and lr.hub_id = m.hub_id)
                LEFT JOIN oms_leopards.local_route_details d ON (lr.local_route_head_id = d.local_route_head_id AND lr.local_route_details_id = d.local_route_details_id and lr.hub_id = d.hub_id)
                LEFT JOIN oms_leopards.branch c ON lr.hub_id = c.branch_id 
                WHERE d.local_route_details_code = @Local_Route_Details_Code AND lr.hub_id = @Hub_Id 
                ORDER BY activity DESC, is_active";


                await _con.OpenAsync();

                var rs = await _con.QueryAsync<LocalRouteAssignModel>(query, new
                {
                    Local_Route_Details_Code = Local_Route_Details_Code,
                    Hub_Id = Hub_Id
                });



                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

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

        public async Task<bool> ChangeMasterRouteStatus(LocalRouteAssignModel model)
        {
            MySqlTransaction myTrans;
            try
            {
                await _con.OpenAsync();
                myTrans = _con.BeginTransaction();



                // Marks the master route inactive within its hub, and limit 1 caps this at one
                // row.
                string query = "UPDATE oms_leopards.local_route_head " +
                    "SET is_active = false,  modified_by = " + model.Created_By.ToString() +
                    ", modified_date = now() " +
                    " where local_route_head_id = " + model.Local_Route_Head_Id.ToString() +
                    " and hub_id = " + model.Hub_Id.ToString() + " limit 1 ";
                int affectedrows = await _con.ExecuteAsync(query, new { });

                // All child routes and assignments of the head are closed, each with a fixed
                // remark, only when the head row changed. Their row counts do not affect the
                // result, so a head without children still commits.
                if (affectedrows > 0)
                {
                    query = "UPDATE oms_leopards.local_route_details " +
                     "SET is_active = false, modified_by = " + model.Created_By.ToString() +
                     ", modified_date = now(), remarks = 'AUTO DELETED ALONGWITH MASTER ROUTE' " +
                     " where local_route_head_id = " + model.Local_Route_Head_Id.ToString() +
                     " and hub_id = " + model.Hub_Id.ToString() + "  ";
                    await _con.ExecuteAsync(query, new { });

                    // Assignments under every child route of the head are matched by head and hub
                    // alone, and each gets today's date as end_date.
                    query = "UPDATE oms_leopards.leopard_route_assign " +
                       "SET is_active = false, end_date = curdate()," +
                       "modified_by = " + model.Created_By.ToString() +
                       ", modified_date = now(), remarks = 'AUTO DELETED ALONGWITH MASTER ROUTE' " +
                       " where local_route_head_id = " + model.Local_Route_Head_Id.ToString() +
                       " and hub_id = " + model.Hub_Id.ToString() + "  ";
                    await _con.ExecuteAsync(query, new { });
                }

                // Commit or rollback depends only on the head update. A missing head therefore
                // leaves every table untouched and the method returns false.
                if (affectedrows > 0)
                {
                    myTrans.Commit();
                }
                else
                {
                    myTrans.Rollback();
                }

                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                return affectedrows > 0 ? true : false;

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

        public async Task<bool> ChangeChildRouteStatus(LocalRouteAssignModel model)
        {
            MySqlTransaction myTrans;
            try
            {
                await _con.OpenAsync();
                myTrans = _con.BeginTransaction();


                string query = "";

                // Both branches update the same single child row and differ only in the is_active
                // value they write.
                if (model.Is_Active)
                {
                    query = "UPDATE oms_leopards.local_route_details " +
                    "SET is_active = true,  modified_by = " + model.Created_By.ToString() +
                    ", modified_date = now() " +
                   " where local_route_head_id = " + model.Local_Route_Head_Id.ToString() +
                   " and local_route_details_id = " + model.Local_Route_Details_Id.ToString() +
                   " and hub_id = " + model.Hub_Id.ToString() + " limit 1 ";
                }
                else
                {
                    query = "UPDATE oms_leopards.local_route_details " +
                     "SET is_active = false, modified_by = " + model.Created_By.ToString() +
                     ", modified_date = now() " +
                     " where local_route_head_id = " + model.Local_Route_Head_Id.ToString() +
                     " and local_route_details_id = " + model.Local_Route_Details_Id.ToString() +
                     " and hub_id = " + model.Hub_Id.ToString() + " limit 1 ";
                }

                   

                // res is the row count for the child route itself, and it is 0 when no row
                // matched.
                var res = await _con.ExecuteAsync(query, new { });

                if (res > 0 && !model.Is_Active)
                {

                    // When the child route is deactivated, its assignments end with today's date
                    // as end_date and a fixed remark marking them as closed along with the route.
                    query = "UPDATE oms_leopards.leopard_route_assign " +
                       "SET is_active = false, end_date = curdate()," +
                       "modified_by = " + model.Created_By.ToString() +
                       ", modified_date = now(), remarks = 'AUTO DELETED ALONGWITH CHILD ROUTE' " +
                       " where local_route_head_id = " + model.Local_Route_Head_Id.ToString() +
                       " and local_route_details_id = " + model.Local_Route_Details_Id.ToString() +
                       " and hub_id = " + model.Hub_Id.ToString() + "  ";
                    await _con.ExecuteAsync(query, new { });
                }

                

                // The outcome depends on the child row alone. When a deactivation also closed
                // assignments, they are committed with it.
                if (res > 0)
                {
                    myTrans.Commit();
                }
                else
                {
                    myTrans.Rollback();
                }

                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                return res > 0 ? true : false;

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

        public async Task<List<LocalAreaModel>> GetAreasByChildRoute(LocalRouteDetailsModel model)
        {
            try
            {
                

                await _con.OpenAsync();

                // Returns the areas of one child route in one hub. Each area is joined to its
                // details and head on both code and hub, so areas whose route sits in another hub
                // are left out. The branch row supplies Hub_Name through a left join, which is
                // null when no branch matches.
                string query = @"SELECT b.branch_name as Hub_Name,h.local_route_head_id,h.local_route_head_code, h.local_route_head as Local_Route_Head_Name,d.local_route_details,a.*
                    FROM oms_leopards.local_area a
                    INNER join oms_leopards.local_route_details d on a.local_route_details_code = d.local_route_details_code and a.hub_id = d.hub_id
                    INNER join oms_leopards.local_route_head h on d.local_route_head_id = h.local_route_head_id and d.hub_id = h.hub_id
                    LEFT JOIN oms_leopards.branch b on a.hub_id = b.branch_id
                    where a.local_route_details_code=@Local_Route_Details_Code and a.Hub_Id = @Hub_Id";

                var res = await _con.QueryAsync<LocalAreaModel>(query, new { 
                        Local_Route_Details_Code = model.Local_Route_Details_Code,
                        Hub_Id = model.Hub_Id
                    });


                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);

                return res.ToList();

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
        /// Assignments on the child route in this hub, together with any assignment of the
        /// employee there, active and ended.
        /// </summary>
        public async Task<List<LocalRouteAssignModel>> CheckLeopardRouteAlreadyAssigned(int Head_Id, int Details_Id, string Emp_No, int Hub_Id)
        {
            // The parentheses make the hub filter apply to both alternatives: rows for this child
            // route, and rows of this employee on any route, all within the hub.
            string query = @"SELECT * FROM oms_leopards.leopard_route_assign
                where hub_id = @hub_id and ((local_route_head_id = @head_id and local_route_details_id = @details_id) or emp_no = @emp_no);";
            return await QueryAssignments(query, new { head_id = Head_Id, details_id = Details_Id, emp_no = Emp_No, hub_id = Hub_Id });
        }

        /// <summary>
        /// Assignments of other employees in this hub that hold the legacy route code.
        /// </summary>
        public async Task<List<LocalRouteAssignModel>> CheckOldRouteAvailable(string Old_Route_Code, string Emp_No, int Hub_Id)
        {
            string query = @"SELECT * FROM oms_leopards.leopard_route_assign
                where hub_id = @hub_id and old_route_code = @old_route_code and emp_no <> @emp_no;";
            // The code is left-padded to five digits the same way AddLocalRouteDetails pads the
            // code it stores, so "42" is looked up as "00042". A null code throws here before the
            // connection is opened.
            return await QueryAssignments(query, new { old_route_code = Old_Route_Code.PadLeft(5, '0'), emp_no = Emp_No, hub_id = Hub_Id });
        }

        /// <summary>
        /// This is the shared open, query and close path for the two assignment lookups above. On
        /// any exception it clears the pool, closes the connection and rethrows with the original
        /// stack trace.
        /// </summary>
        private async Task<List<LocalRouteAssignModel>> QueryAssignments(string query, object param)
        {
            try
            {
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<LocalRouteAssignModel>(query, param);
                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);
                return rs.ToList();
            }
            catch (Exception)
            {
                MySqlConnection.ClearPool(_con);
                _con.CloseAsync().Wait();
                throw;
            }
        }

        /// <summary>
        /// The courier of the branch or hub whose code is the legacy route code; null when none.
        /// </summary>
        public async Task<CourierModel> GetOldRouteCode(string Old_Route_Code, string Branch_Id, string Hub_Id)
        {
            try
            {
                // Matches the courier code in either the branch or the hub and skips rows flagged
                // as deleted. When both have one, limit 1 returns whichever row the database
                // yields first.
                string query = @"SELECT * FROM oms_leopards.courier
                    where cour_code = @cour_code and branch_id in (@branch_id, @hub_id) and is_deleted = 0 limit 1;";
                await _con.OpenAsync();
                var rs = await _con.QueryFirstOrDefaultAsync<CourierModel>(query, new { cour_code = Old_Route_Code, branch_id = Branch_Id, hub_id = Hub_Id });
                await _con.CloseAsync(); MySqlConnection.ClearPool(_con);
                return rs;
            }
            catch (Exception)
            {
                MySqlConnection.ClearPool(_con);
                _con.CloseAsync().Wait();
                throw;
            }
        }
    }
}

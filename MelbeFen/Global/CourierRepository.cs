/*
 * Reads, adds and retires courier rows in oms_leopards.courier, joined to courier_type for the
 * type name. Each instance holds one connection built from GConst.conStringLocal for lookups and
 * status changes and one from GConst.conStringOnline for the global list and inserts. Every method
 * opens its connection, runs its statements, then closes it in both the success and the catch
 * paths. Calls on one instance therefore run one after another, since each reopens the same
 * connection object. Read methods report failure as null or false, while AddCourier rethrows.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelbeFen.Global
{
    public class CourierRepository : ICourierRepository
    {
        private MySqlConnection _con;
        private MySqlConnection _conOnline;

        public CourierRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
            _conOnline = new MySqlConnection(GConst.conStringOnline);
        }

        /// <summary>
        /// Returns every courier with its type name, ordered by cour_code. The status column is
        /// rewritten so 'A' reads 'Active' and any other code, including the 'L' written by
        /// DeleteCourierByID, reads 'Inactive'. Null means the query failed and an empty list means
        /// no rows, so callers must tell the two apart.
        /// </summary>
        public async Task<List<CourierModel>> GetAllCouriers(uint branch_id)
        {
            try
            {
                string query = @"SELECT c.courier_id, c.cour_code, c.cour_name, c.cour_address, c.mobile_1, c.mobile_2, c.emp_no, c.cour_type_id, c.branch_id, user_id, activity,
                if (c.Status = 'A','Active','Inactive') as status, t.Cour_Type
                FROM oms_leopards.courier c
                INNER JOIN oms_leopards.courier_type t on c.cour_type_id = t.cour_type_id
                order by cour_code;";
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<CourierModel>(query, new { branch_id = branch_id });
                await _con.CloseAsync();
                // ClearPool drops pooled connections for this connection string, so the next
                // OpenAsync starts a fresh physical connection.
                MySqlConnection.ClearPool(_con);

                return rs.ToList();
            }
            catch (MySqlException)
            {
                // Closing here lets the next call open the shared connection again; the failure
                // itself is reported only as null.
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
            catch (Exception)
            {
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
        }

        /// <summary>
        /// Same columns and status mapping as GetAllCouriers, but read through the connection built
        /// from GConst.conStringOnline, with no parameters.
        /// </summary>
        public async Task<List<CourierModel>> GetAllGlobalCouriers()
        {
            try
            {
                string query = @"SELECT c.courier_id, c.cour_code, c.cour_name, c.cour_address, c.mobile_1, c.mobile_2, c.emp_no, c.cour_type_id, c.branch_id, user_id, activity,
                if(c.Status='A','Active','Inactive') as status, t.Cour_Type
                FROM oms_leopards.courier c
                INNER JOIN oms_leopards.courier_type t on c.cour_type_id =  t.cour_type_id
                order by cour_code";
                await _conOnline.OpenAsync();
                var rs = await _conOnline.QueryAsync<CourierModel>(query);
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);

                return rs.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }

        /// <summary>
        /// Inserts one courier and then calls sp_Courier_for_hub in one transaction. Returns true
        /// after commit, or false after rollback when the insert touched no rows.
        /// </summary>
        public async Task<bool> AddCourier(CourierModel model)
        {
            MySqlTransaction trans;
            try
            {
                await _conOnline.OpenAsync();
                trans = await _conOnline.BeginTransactionAsync();

                // Milliseconds since the Unix epoch, taken from the local clock rather than UTC; a
                // clock one second past the epoch gives 1000. The same value goes into the courier
                // row and to the procedure, tying the two writes together.
                long lut = (long)((DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds);

                string query = "";
                query = @"INSERT INTO oms_leopards.courier
                        (cour_Code,Cour_Name,Cour_address,mobile_1,mobile_2,emp_no,cour_type_id,branch_id,status,user_Id, Lut)
                        VALUES
                        (@cour_Code,@Cour_Name,@Cour_address,@mobile_1,@mobile_2,@emp_no,@cour_type_id,@branch_id,@status,@user_Id, @Lut)";
                MySqlCommand cmd = _conOnline.CreateCommand();
                cmd.CommandText = query;
                cmd.Parameters.AddWithValue("@cour_Code", model.Cour_Code);
                // Name and address are stored in upper case. A null or empty address becomes an
                // empty string, but a null name throws here and the exception reaches the caller.
                cmd.Parameters.AddWithValue("@Cour_Name", model.Cour_Name.ToUpper());
                cmd.Parameters.AddWithValue("@Cour_address", string.IsNullOrEmpty(model.Cour_Address) ? "" : model.Cour_Address.ToUpper());
                cmd.Parameters.AddWithValue("@mobile_1", model.Mobile_1);
                cmd.Parameters.AddWithValue("@mobile_2", model.Mobile_2);
                cmd.Parameters.AddWithValue("@emp_no", model.Emp_No);
                cmd.Parameters.AddWithValue("@cour_type_id", model.Cour_Type_Id);
                cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                // New couriers start with status 'A', which GetAllCouriers shows as 'Active'.
                cmd.Parameters.AddWithValue("@status", 'A');
                cmd.Parameters.AddWithValue("@user_Id", model.User_Id);
                cmd.Parameters.AddWithValue("@Lut", lut);
                int affectedrows = await cmd.ExecuteNonQueryAsync();
                if (affectedrows > 0)
                {
                    // The command object is reused for the procedure, so its parameter collection
                    // still holds the insert parameters next to the three added below.
                    cmd.CommandText = "oms_leopards.sp_Courier_for_hub";
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@p_billing_branch_id", model.Branch_Id);
                    cmd.Parameters.AddWithValue("@p_courcode", model.Cour_Code);
                    cmd.Parameters.AddWithValue("@p_lut", lut);
                    affectedrows = await cmd.ExecuteNonQueryAsync();
                    trans.Commit();
                    await _conOnline.CloseAsync();
                    return true;
                }
                // Reached only when the insert affected no rows.
                trans.Rollback();
                await _conOnline.CloseAsync();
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
        /// Counts couriers with this code at this branch and returns true for one or more. Any
        /// error also returns false, so a failed check reads the same as an unused code.
        /// </summary>
        public async Task<bool> CheckCourierCodeExists(int Station_ID, string Cour_Code)
        {
            try
            {

                string query = "Select count(courier_id) from oms_leopards.courier where branch_Id=@Station_ID and cour_code=@Cour_Code";
                await _con.OpenAsync();
                // Station_ID is sent as text and MySQL converts it when comparing with branch_Id.
                // A count query yields one row, so SingleOrDefault gives that count.
                var rows = await _con.QueryAsync<int>(query, new { Station_ID = Station_ID.ToString(), Cour_Code = Cour_Code });
                await _con.CloseAsync();
                int row = rows.SingleOrDefault();

                if (row > 0) { return true; }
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
        /// Sets status 'L' instead of removing the row, so the courier still appears in the lists
        /// as 'Inactive'. Returns false for an unknown id, because no row changes, and also for any
        /// error.
        /// </summary>
        public async Task<bool> DeleteCourierByID(int Cour_ID)
        {
            try
            {
                await _con.OpenAsync();
                string query = @"update oms_leopards.courier c
                                set
                                status='L'
                                where courier_id=@Cour_ID";
                var rs = await _con.ExecuteAsync(query, new { Cour_ID = Cour_ID });
                await _con.CloseAsync();
                if (rs > 0) { return true; }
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
    }
}

/*
 * Reads and adds vans. Reads go through a connection to the local connection string and writes
 * through one to the online connection string; both are created once for each instance.
 * GetOpenVans combines gatepass rows from two schemas, AddTransport inserts one van in a
 * transaction, and CheckVanNoAlreadyExistWithBranhID counts vans with a given number. Each method
 * opens its connection, closes it and clears its pool before returning. Read methods return null
 * or false on failure, while AddTransport rethrows.
 */
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using System;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using System.Threading.Tasks;
using Dapper;

namespace MelbeFen.Global
{
    public class VanRepository : IVanRepository
    {
        MySqlConnection _con = null;
        /// <summary>
        /// The online connection is used only by AddTransport and
        /// CheckVanNoAlreadyExistWithBranhID.
        /// </summary>
        MySqlConnection _conOnline = null;
        #region Constructor
        public VanRepository()
        {
            this._con = new MySqlConnection(TalroFen.GConst.conStringLocal);
            this._conOnline = new MySqlConnection(TalroFen.GConst.conStringOnline);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Returns the vans whose is_deleted is 0, sorted by van_name.
        /// </summary>
        public async Task<List<VanModel>> GetAllVans(int BranchId)
        {
            try
            {
                string query = @"select *
                from oms_leopards.van where is_deleted  = 0  order by van_name";

                await this._con.OpenAsync();
                var rs = await this._con.QueryAsync<VanModel>(query, new { BranchId });

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                return rs.ToList();
            }
            catch (MySqlException ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
            catch (Exception ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
        }



        /// <summary>
        /// Returns vans joined to their gatepass rows in both oms_leopards and oms_leopards_online,
        /// keeping only gatepasses for the given branch that were opened today or are still marked
        /// open.
        /// </summary>
        public async Task<List<VanModel>> GetOpenVans(uint BranchId, Int64 TransId = 0)
        {
            try
            {
                string query = "";

                    // TransId 0 means no gatepass filter; any other value also requires b.trans_id
                    // to match it.
                    if(TransId == 0)
                    {
                        query = @"select a.*,b.trans_id,open_date,b.route_id,is_open,Is_Combined from oms_leopards.van a,oms_leopards.dispatch_gatepass b
                    where a.is_deleted  = 0 and a.van_no=b.van_no and (date(open_date)=curdate() or is_open=1) and b.branch_id=@branchid
                    union
                    select a.*,b.trans_id,open_date,b.route_id,is_open,Is_Combined from oms_leopards.van a,oms_leopards_online.dispatch_gatepass b
                    where a.is_deleted  = 0 and  a.van_no=b.van_no and (date(open_date)=curdate() or is_open=1) and b.branch_id=@branchid";

                    }
                    else
                    {
                        query = @"select a.*,b.trans_id,open_date,b.route_id,is_open,Is_Combined from oms_leopards.van a,oms_leopards.dispatch_gatepass b
                    where a.is_deleted  = 0 and a.van_no=b.van_no and (date(open_date)=curdate() or is_open=1) and b.branch_id=@branchid and b.trans_id=@transid
                    union
                    select a.*,b.trans_id,open_date,b.route_id,is_open,Is_Combined from oms_leopards.van a,oms_leopards_online.dispatch_gatepass b
                    where a.is_deleted  = 0 and  a.van_no=b.van_no and (date(open_date)=curdate() or is_open=1) and b.branch_id=@branchid and b.trans_id=@transid";

                    }


                // Both halves of the union run on the local connection, naming each schema
                // explicitly.
                await this._con.OpenAsync();
                var rs = await this._con.QueryAsync<VanModel>(query,
                    new
                    {
                        BranchId,
                        TransId
                    });

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                return rs.ToList();
            }
            catch (MySqlException ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
            catch (Exception ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
        }


        #region Transactions
        /// <summary>
        /// Inserts one van through a plain MySqlCommand on the online connection inside a
        /// transaction. It commits and returns true when a row is inserted and rolls back and
        /// returns false otherwise.
        /// </summary>
        public async Task<bool> AddTransport(VanModel model)
        {
            // Milliseconds since 1970-01-01 by the local clock, in the same form Add in
            // RouteRepository uses for Lut.
            long lut = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;

            MySqlTransaction tran;
            try
            {
                await this._conOnline.OpenAsync();
                tran = await this._conOnline.BeginTransactionAsync();


                string query = "";
                query = @"INSERT INTO oms_leopards.VAN
                        (van_no,van_name,reg_no,van_model,van_type,vehical_type,branch_id,Created_date,user_Id, Lut)
                        VALUES
                        (@van_no,@van_name,@reg_no,@van_model,@van_type,@vehical_type,@branch_id,@Created_date,@user_Id, @Lut)";

                MySqlCommand cmd = _conOnline.CreateCommand();
                cmd.CommandText = query;
                cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                // Van_Name and Reg_No are stored in upper case. A null in either throws before the
                // insert and reaches the general catch below.
                cmd.Parameters.AddWithValue("@van_name", model.Van_Name.ToUpper());
                cmd.Parameters.AddWithValue("@reg_no", model.Reg_No.ToUpper());
                cmd.Parameters.AddWithValue("@van_model", model.Van_Model);
                cmd.Parameters.AddWithValue("@van_type", model.Van_Type);
                cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                // The creation date is sent as a yyyy-MM-dd string, with no time part.
                cmd.Parameters.AddWithValue("@Created_date", DateTime.Now.ToString("yyyy-MM-dd"));
                cmd.Parameters.AddWithValue("@user_Id", model.User_Id);
                cmd.Parameters.AddWithValue("@vehical_type", model.Vehical_Type);
                cmd.Parameters.AddWithValue("@Lut", lut);
                var affectedrows = await cmd.ExecuteNonQueryAsync();

                if (affectedrows > 0)
                {
                    tran.Commit();
                    await _conOnline.CloseAsync();
                    MySqlConnection.ClearPool(_conOnline);
                    return true;
                }
                tran.Rollback();
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return false;

            }
            catch (MySqlException ex)
            {
                // Unlike the read methods, failures are rethrown after the connection is closed
                // and its pool cleared.
                this._conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                throw ex;
            }
            catch (Exception ex)
            {
                this._conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// Returns true when at least one van row has this van_no, whatever its is_deleted value.
        /// The number is sent as a string. A failed query also returns false.
        /// </summary>
        public async Task<bool> CheckVanNoAlreadyExistWithBranhID(int Van_No, int Station_ID)
        {
            try
            {
                string query = " SELECT count(van_no) FROM oms_leopards.van v where van_no=@van_no" +
                        "  ";

                await this._conOnline.OpenAsync();
                var rows = await this._conOnline.QueryAsync<int>(query, new { van_no = Van_No.ToString() });

                await _conOnline.CloseAsync();

                MySqlConnection.ClearPool(_conOnline);

                // COUNT always returns exactly one row, so SingleOrDefault yields the count
                // itself.
                var row = rows.SingleOrDefault();
                if (row > 0)
                {
                    return true;
                }
                return false;
            }
            catch (MySqlException ex)
            {
                this._conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return false;
            }
            catch (Exception ex)
            {
                this._conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return false;
            }
        }
        #endregion
    }
}

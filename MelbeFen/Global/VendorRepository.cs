/*
 * Returns the vendors of one branch from the oms_leopards schema, sorted by vendor_name, through
 * the local connection string. The instance-held connection is opened and closed for each call and
 * its pool cleared, and any failure gives null rather than an exception.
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
    public class VendorRepository : IVendorRepository
    {
        MySqlConnection _con = null;

        #region Constructor
        public VendorRepository()
        {
            this._con = new MySqlConnection(TalroFen.GConst.conStringLocal);           
        }
        #endregion
        #region Methods   
        public async Task<List<VendorModel>> GetAllVendors(uint BranchId)
        {
            try
            {
                // The branch filter and the ORDER BY are appended as separate strings, with spaces
                // at the joins so the SQL stays valid.
                string query = "select * from oms_leopards.Vendor " +
                    " where branch_id=@branchid ";

                 query += " order by vendor_name";

                await this._con.OpenAsync();
                var rs = await this._con.QueryAsync<VendorModel>(query,
                    new
                    {
                        branchid = BranchId
                    });

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                return rs.ToList();
            }
            catch (MySqlException ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                // Null means the query failed; a branch with no vendors gives an empty list.
                return null;
            }
            catch (Exception ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
        }
        #endregion
    }
}

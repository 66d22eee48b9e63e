/*
 * Returns the newest row of oms_leopards.oms_app_version, the one with the highest id, through the
 * online connection string. The connection is opened and closed for each call and its pool
 * cleared. Null is returned both when the table is empty and when the query fails, so callers
 * cannot tell the two apart.
 */
using ELROLIA_Models.Global;
using System;
using System.Linq;
using System.Threading.Tasks;

using Dapper;
using MySql.Data.MySqlClient;

namespace MelbeFen.Global
{
    public class VersionRepository
    {
        MySqlConnection _con = null;
        MySqlConnection _conOnline = null;
        #region Constructor
        public VersionRepository()
        {
            this._con = new MySqlConnection(TalroFen.GConst.conStringLocal);
            this._conOnline = new MySqlConnection(TalroFen.GConst.conStringOnline);
        }
        #endregion
        #region Methods
        public async Task<VersionModel> GetOmsAppVersion()
        {
            try
            {
                // Sorting by id descending with LIMIT 1 picks the row with the largest id, not the
                // row with the latest date.
                string query = @"SELECT * FROM oms_leopards.oms_app_version order by id desc limit 1";

                await this._conOnline.OpenAsync();
                var rs = await this._conOnline.QueryAsync<VersionModel>(query);

                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);

                // FirstOrDefault gives null when the table has no rows.
                return rs.FirstOrDefault();
            }
            catch (MySqlException ex)
            {
                this._conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
            catch (Exception ex)
            {
                this._conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }
        #endregion
    }
}

/*
 * Lists every transport mode in the oms_leopards schema, sorted by tm_desc, through the local
 * connection string. Each call opens and closes the connection held by the instance and clears its
 * pool, and a failed query yields null instead of an exception.
 */
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using System.Threading.Tasks;

using MySql.Data.MySqlClient;

namespace MelbeFen.Global
{
    public class TransportmodeRepository : ITransModeRepository
    {
        MySqlConnection _con = null;
        #region Constructor
        public TransportmodeRepository()
        {
            this._con = new MySqlConnection(TalroFen.GConst.conStringLocal);


        }
        #endregion
        #region Methods
        public async Task<List<TransportmodeModel>> GetAllTransportMode()
        {
            try
            {
                // Every row is returned, with no is_deleted or branch filter, sorted by tm_desc.
                string query = @"select *
                from oms_leopards.transport_mode order by tm_desc";

                await this._con.OpenAsync();
                var rs = await this._con.QueryAsync<TransportmodeModel>(query);

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                return rs.ToList();
            }
            catch (MySqlException ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                // Null here tells the caller the query failed; an empty list means the table has
                // no rows.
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

/*
 * Loads the courier type list from oms_leopards.courier_type, keeping rows whose is_deleted is 0.
 * It uses a connection built from GConst.conStringLocal, opened and closed around the one query.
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
    public class CourierTypeRepository : ICourierTypeRepository
    {
        private MySqlConnection _con;

        public CourierTypeRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
        }

        /// <summary>
        /// Returns null when the query fails and an empty list when no types remain. The connection
        /// pool is cleared after every call, whether it succeeded or not.
        /// </summary>
        public async Task<List<CourierTypeModel>> GetAllCourierType()
        {
            try
            {
                string query = @"SELECT * FROM oms_leopards.courier_type  where is_deleted = 0;";
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<CourierTypeModel>(query);
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                return rs.ToList();
            }
            catch (MySqlException)
            {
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
    }
}

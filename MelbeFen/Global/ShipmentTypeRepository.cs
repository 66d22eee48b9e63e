/*
 * Lists all shipment codes from the elrolia_billing schema through the online connection string,
 * opening and closing one instance-held connection for each call, and returns null if the query
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MySql.Data.MySqlClient;
using Dapper;

namespace MelbeFen.Global
{
    public class ShipmentTypeRepository : IShipmentTypeRepository
    {
        MySqlConnection _Onlinecon = null;
        #region Constructor
        public ShipmentTypeRepository()
        {
            this._Onlinecon = new MySqlConnection(TalroFen.GConst.conStringOnline);
        }
        #endregion
        #region Methods
        public async Task<List<ShipmentTypeModel>> GetAllShipmentTypes()
        {
            try
            {
                // shipment_code_id is also selected under the alias Shipment_Type_Id so that
                // Dapper fills that model property, and s.* fills the rest by column name.
                string query = @"SELECT
                shipment_code_id as Shipment_Type_Id, s.*
                FROM elrolia_billing.shipment_codes s;";

                await this._Onlinecon.OpenAsync();
                var rs = await this._Onlinecon.QueryAsync<ShipmentTypeModel>(query);

                await _Onlinecon.CloseAsync();
                // Clearing the pool makes the next call on this instance open a new physical
                // connection.
                MySqlConnection.ClearPool(_Onlinecon);

                return rs.ToList();
            }
            catch (MySqlException ex)
            {
                this._Onlinecon.CloseAsync().Wait();
                MySqlConnection.ClearPool(_Onlinecon);
                return null;
            }
            catch (Exception ex)
            {
                this._Onlinecon.CloseAsync().Wait();
                MySqlConnection.ClearPool(_Onlinecon);
                return null;
            }
        }
        #endregion
    }
}

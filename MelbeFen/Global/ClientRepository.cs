/*
 * Loads active clients: all of them from oms_leopards, or one city's clients from the
 * elrolia_billing schema. Both queries alias the upper-case CLNT_ columns to client_id and
 * client_name. Both methods use the same open, query, close and pool-clear pattern on one shared
 * connection and return null on any error.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;

namespace MelbeFen.Global
{
	public class ClientRepository : IClientRepository
	{
		MySqlConnection _con;
		public ClientRepository()
		{
			_con = new MySqlConnection(GConst.conStringLocal);
		}
		public async Task<List<ClientModel>> GetAllClients()
		{
			try
			{
				await _con.OpenAsync();

				// Only rows whose status code equals ACTIVE are returned; the aliases let Dapper
				// match the renamed columns to ClientModel by name.
				string query = @"SELECT  CLNT_ID as client_id, CLNT_NAME as client_name, City_id, Cell1, Cell2, Cell3
                FROM oms_leopards.`client` n
                where clnt_status_code = 'ACTIVE';";

				var rs = await _con.QueryAsync<ClientModel>(query,new { }).ConfigureAwait(false);
				await _con.CloseAsync();
				MySqlConnection.ClearPool(_con);
				return rs.ToList();

			
			}
			catch (MySqlException msqle)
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
		/// Reads the client table from the elrolia_billing schema, not oms_leopards as
		/// GetAllClients does, so the two lists can differ.
		/// </summary>
		public async Task<List<ClientModel>> GetClientsByCity(int City_Id)
		{
			try
			{
                string query = @"SELECT CLNT_ID as 'client_id', CLNT_NAME as 'client_name', City_id, Cell1, Cell2, Cell3
                FROM elrolia_billing.`client`
                WHERE city_id = @City_Id and CLNT_STATUS_CODE = 'ACTIVE';";
				await _con.OpenAsync();
				// The anonymous object's City_Id property binds the @City_Id parameter by name.
				var rs = await _con.QueryAsync<ClientModel>(query, new { City_Id = City_Id }).ConfigureAwait(false);
				await _con.CloseAsync();
				MySqlConnection.ClearPool(_con);
                return rs.ToList();
			}
			catch (MySqlException msqle)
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

	}
}

/*
 * Returns the non-deleted cities ordered by name and every department row, using one shared
 * MySqlConnection that each call opens, closes and follows with a pool clear. Errors yield null
 * rather than an exception, so null means the read failed.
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
	public class CityRepository : ICityRepository
	{
		MySqlConnection _con;
		public CityRepository()
		{
			_con = new MySqlConnection(GConst.conStringLocal);
		}
		public async Task<List<CityModel>> GetAllCities()
		{
			try
			{
				string query = "select * from oms_leopards.city  where is_deleted = 0  order by city_name";
				await _con.OpenAsync();
				var rs = await _con.QueryAsync<CityModel>(query).ConfigureAwait(false);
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

		public async Task<List<DepartmentModel>> GetAllDepartments()
		{
			try
			{
				// No schema prefix, so the department table is resolved in the connection string's
				// default database, unlike the oms_leopards queries.
				string query = @"SELECT * FROM department d;";
				await _con.OpenAsync();
				var rs = await _con.QueryAsync<DepartmentModel>(query).ConfigureAwait(false);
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

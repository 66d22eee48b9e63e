/*
 * Reads branch and city lists from the oms_leopards schema through Dapper over one MySqlConnection
 * held per repository instance. Each method opens that shared connection, runs one query, closes
 * it and returns the rows, so calls on the same instance must run one after another, never
 * overlapping. Errors are swallowed and returned as null, so callers must tell null (failure)
 * apart from an empty list (no rows).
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
	public class BranchRepository : IBranchRepository
	{
		/// <summary>
		/// Created once in the constructor and reopened by every call; it is not disposed here.
		/// </summary>
		MySqlConnection _con;
		public BranchRepository()
		{
			_con = new MySqlConnection(GConst.conStringLocal);
		}

		public async Task<List<BranchModel>> GetAllBranches()
		{
			try
			{
				string query = "select * from oms_leopards.branch where is_deleted = 0 order by branch_name";
				await _con.OpenAsync();
				var rs = await _con.QueryAsync<BranchModel>(query).ConfigureAwait(false);
				await _con.CloseAsync();
				// Clears the pooled connections for this connection string after the read, so the
				// next open starts a fresh physical connection.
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
		public async Task<List<BranchModel>> GetAllBranchesGroupByName()
		{
			try
			{
				// Grouping by name gives one row per branch name; when a name has several rows,
				// the id and zone come from one of them.
				string query = @"SELECT branch_id,branch_name,zone
                                    FROM oms_leopards.branch b 
                                    where is_deleted = 0 
                                    group by branch_name
                                    order by zone asc";
				await _con.OpenAsync();
				var rs = await _con.QueryAsync<BranchModel>(query).ConfigureAwait(false);
				await _con.CloseAsync();
				return rs.ToList();
			}
			catch (MySqlException msqle)
			{
				_con.CloseAsync().Wait();
				return null;
			}
			catch (Exception ex)
			{
				_con.CloseAsync().Wait();
				return null;

			}
		}
		public async Task<List<CityModel>> GetAllCitiesGroupByName()
		{
			try
			{
				string query = @"SELECT city_id,city_name,zone
                                    FROM oms_leopards.city b 
                                    where is_deleted = 0 
                                    group by city_name
                                    order by zone asc";
				await _con.OpenAsync();
				var rs = await _con.QueryAsync<CityModel>(query).ConfigureAwait(false);
				await _con.CloseAsync();
				return rs.ToList();
			}
			catch (MySqlException msqle)
			{
				_con.CloseAsync().Wait();
				return null;
			}
			catch (Exception ex)
			{
				_con.CloseAsync().Wait();
				return null;

			}
		}
	}
}

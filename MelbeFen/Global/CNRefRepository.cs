/*
 * Reads, saves and deletes consignment reference rows in oms_leopards.cn_reference, and looks up
 * the latest receive or arrival record for a consignment at a branch. All methods share one
 * MySqlConnection that each call opens and closes. Unlike the other repositories, failures are
 * rethrown after closing rather than turned into null.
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
	public class CNRefRepository : ICNRefRepository
	{
		MySqlConnection _con;
		public CNRefRepository()
		{
			_con = new MySqlConnection(GConst.conStringLocal);
		}


		/// <summary>
		/// Returns null, not an empty list, when the consignment number has no reference rows.
		/// </summary>
		public async Task<List<CNRefModel>> GetReferenceCN(CNRefModel model)
		{
			try
			{
				string query = "select * from oms_leopards.cn_reference where cn_number = @CN ";
				await _con.OpenAsync();
				var rs = await _con.QueryAsync<CNRefModel>(query, new { CN = model.CN_Number }).ConfigureAwait(false);
				await _con.CloseAsync();
				_con.Dispose();
				if (rs.ToList().Count == 0)
				{
					return null;
				}
				else
				{
					return rs.ToList();
				}
			}
			catch (MySqlException msqle)
			{
				_con.CloseAsync().Wait();
				throw msqle;
			}
			catch (Exception ex)
			{
				_con.CloseAsync().Wait();
				throw ex;

			}
		}
		/// <summary>
		/// Inserts every item in one transaction; pcs is written as the literal 1 and the date as
		/// the server's current date, so the Pcs value bound below does not reach the row.
		/// </summary>
		public async Task<bool> SaveReferenceCN(List<CNRefModel> lst)
		{
			try
			{

				await _con.OpenAsync();
				MySqlTransaction trans = await _con.BeginTransactionAsync();
				string query = "";

				query = @"INSERT INTO oms_leopards.cn_reference 
                (cn_number, pcs, weight, cn_ref, branch_id, is_generated, user_id, sync, date_created)
                VALUES
                (@cn_number, 1 , @weight, @cn_ref, @branch_id, 1, @user_id, 0, curdate())";
				MySqlCommand cmd = _con.CreateCommand();
				int affectedrows = 0;
				foreach (CNRefModel item in lst)
				{
					cmd.CommandText = query;
					// Consignment and reference numbers are upper-cased before binding, so
					// mixed-case input is stored upper-case.
					cmd.Parameters.AddWithValue("@CN_Number", item.CN_Number.ToUpper());
					cmd.Parameters.AddWithValue("@CN_Ref", item.CN_Ref.ToUpper());
					cmd.Parameters.AddWithValue("@pcs", item.Pcs);
					cmd.Parameters.AddWithValue("@weight", item.Weight);
					cmd.Parameters.AddWithValue("@Branch_Id", item.Branch_Id);
					cmd.Parameters.AddWithValue("@User_Id", item.User_Id);
					affectedrows = await cmd.ExecuteNonQueryAsync();
					// Clearing the parameters lets the same command be reused for the next item
					// without duplicate names.
					cmd.Parameters.Clear();
				}
				// Only the last insert's row count is checked: with three items where the last
				// inserts one row, the batch commits. An empty list leaves the count at 0, rolls
				// back and returns false.
				if (affectedrows > 0)
				{
					trans.Commit();
					await _con.CloseAsync();
					return true;
				}
				else
				{
					trans.Rollback();
					await _con.CloseAsync();
					MySqlConnection.ClearPool(_con);
					return false;
				}

			}
			catch (MySqlException msqle)
			{
				_con.CloseAsync().Wait();
				throw msqle;
			}
			catch (Exception ex)
			{
				_con.CloseAsync().Wait();
				throw ex;

			}


		}
		public async Task<bool> DeleteReferenceCN(string Cn_Number, uint Branch_Id)
		{
			try
			{
				string query = "";
				query = @"delete from oms_leopards.cn_reference 
                where cn_number = @CN_Number and branch_id=@branch_id";
				await _con.OpenAsync();
				// Matches on both consignment number and branch, so rows for the same number at
				// other branches stay.
				int affectedrows = await _con.ExecuteAsync(query, new { CN_Number = Cn_Number, Branch_Id = Branch_Id }).ConfigureAwait(false);
				await _con.CloseAsync();
				MySqlConnection.ClearPool(_con);
				// True when at least one row was deleted; false when nothing matched.
				return affectedrows > 0 ? true : false;
			}
			catch (MySqlException msqle)
			{
				_con.CloseAsync().Wait();
				throw msqle;
			}
			catch (Exception ex)
			{
				_con.CloseAsync().Wait();
				throw ex;

			}


		}
		public async Task<CNRefModel> GetReceivedRefCn(string Cn_Number, uint Branch_Id)
		{
			try
			{
				string query = @"SELECT CN_Number, Origin_Id, Receive_Date,  Pcs, Weight, Status,  branch_id 
                FROM oms_leopards.courier_receive  
                where cn_number= @Cn_Number and branch_id= @branch_id order by activity desc";
				await _con.OpenAsync();
				var rs = await _con.QueryAsync<CNRefModel>(query, new { Cn_Number = Cn_Number, Branch_Id = Branch_Id }).ConfigureAwait(false);
				await _con.CloseAsync();
				_con.Dispose();
				// The query orders by activity descending, so this is the most recent receive
				// record, or null when none exists.
				return rs.FirstOrDefault();
			}
			catch (MySqlException msqle)
			{
				_con.CloseAsync().Wait();
				throw msqle;
			}
			catch (Exception ex)
			{
				_con.CloseAsync().Wait();
				throw ex;

			}
		}
		public async Task<CNRefModel> GetArrivedRefCn(string Cn_Number, uint Branch_Id)
		{
			try
			{
				// Union merges bag and detail arrival rows for the number at the branch, drops
				// exact duplicate rows, and the final order by activity descending sorts the
				// combined set.
				string query = @"SELECT item_no, Origin_Id, Status, Pcs, Weight, Activity
                FROM oms_leopards.arrival_bag  where item_no = @cn and branch_id=@branch_id
                union
                SELECT item_no, Origin_Id, Status, Pcs, Weight, Activity
                FROM oms_leopards.arrival_details  where item_no = @cn and branch_id=@branch_id
                order by activity desc";
				await _con.OpenAsync();
				var rs = await _con.QueryAsync<CNRefModel>(query, new { Cn = Cn_Number, Branch_Id = Branch_Id }).ConfigureAwait(false);
				await _con.CloseAsync();
				_con.Dispose();
				// Most recent arrival across both tables, or null when the item has no arrival at
				// this branch.
				return rs.FirstOrDefault();
			}
			catch (MySqlException msqle)
			{
				_con.CloseAsync().Wait();
				throw msqle;
			}
			catch (Exception ex)
			{
				_con.CloseAsync().Wait();
				throw ex;

			}
		}

	}
}

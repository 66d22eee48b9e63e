/*
 * Moves loaded items from one van and dispatch trans id to another, and reads van loading and
 * gatepass details for a dispatch trans id at a branch. SaveVanTransfer runs all updates for a
 * transfer inside one transaction on the shared connection; after any failure it rolls back and
 * returns false. The two readers close the connection and rethrow. Each public method opens the
 * shared connection itself, so calls on one instance must not overlap.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using ELROLIA_Models.ViewModels;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace MelbeFen.Oms
{
    public class VanTransferRepository : IVanTransferRepository
	{
		MySqlConnection _con;
		public VanTransferRepository()
		{
			_con = new MySqlConnection(GConst.conStringLocal);
		}
		public async Task<bool> SaveVanTransfer(VanTransferViewModel model)
		{
			string query = string.Empty;
			await _con.OpenAsync();
			// The transaction is begun before the try block, so a failure to open or begin escapes
			// as an exception instead of returning false.
			MySqlTransaction trans = _con.BeginTransaction();
			try
			{
				// An item whose bag or consignment update matches no row stops the loop with a
				// count of 0, so the whole transfer is rolled back.
				int affectedrows = 0;
				//UPDATE TRANS_ID,VAN_NO FROM EVERY TABLE
				foreach (VanTransferModel md in model.ListTranferTo)
				{
					////UPDATE VAN LOADING
					query = @"update oms_leopards.dispatch_van_loading 
                    set trans_id=@trans_id_to,van_no=@van_no_to,
                    Dispatch_date=@dispatch_date,dispatch_time=@dispatch_time,screen_id=@screen_id,sync=0
                    where item=@Item and trans_id=@trans_id_from and van_no=@van_no_from";
					// A new command per item, reused for the second update so it keeps the same
					// bound parameters.
					MySqlCommand cmd = _con.CreateCommand();
					cmd.Transaction = trans;
					cmd.CommandText = query;
					cmd.Parameters.AddWithValue("@van_no_to", md.To_Van_No);
					cmd.Parameters.AddWithValue("@trans_id_to", md.To_Trans_Id);
					cmd.Parameters.AddWithValue("@van_no_From", md.From_Van_No);
					cmd.Parameters.AddWithValue("@trans_id_From", md.From_Trans_Id);
					cmd.Parameters.AddWithValue("@Item", md.Item);
					// Date and time come from the application server's local clock at the moment
					// each item is processed, not from the database.
					cmd.Parameters.AddWithValue("@dispatch_date", DateTime.Now.ToString("yyyy-MM-dd"));
					cmd.Parameters.AddWithValue("@dispatch_time", DateTime.Now.ToString("HH:mm:ss"));
					cmd.Parameters.AddWithValue("@remarks", "VanTransfrom " + md.From_Trans_Id.ToString());
					cmd.Parameters.AddWithValue("@screen_id", model.Screen_Id);
					affectedrows = await cmd.ExecuteNonQueryAsync();
					// The third character of the item code picks the table. For "ABM12" index 2 is
					// M, so dispatch_bag is updated; other codes update dispatch_details. A code
					// shorter than three characters throws, and the transfer rolls back.
					if (md.Item.Substring(2, 1).ToUpper() == "M")
					{
					////UPDATE BAG

					query = @"update dispatch_bag set trans_id=@trans_id_to , van_no=@van_no_to,
                        Dispatch_date=@dispatch_date,dispatch_time=@dispatch_time,screen_id=@screen_id,sync=0
                        where mbag=@Item and trans_id=@trans_id_from and van_no=@van_no_from";
						cmd.CommandText = query; cmd.Transaction = trans;
						// This count replaces the van-loading count, so only the bag or detail
						// update decides whether the loop continues.
						affectedrows = await cmd.ExecuteNonQueryAsync();

					}
					else
					{
					///UPDATE CN
					query = @"update dispatch_details set trans_id=@trans_id_to , van_no=@van_no_to,
                        Dispatch_date=@dispatch_date,dispatch_time=@dispatch_time,screen_id=@screen_id,sync=0
                        where item_no=@Item and trans_id=@trans_id_from and van_no=@van_no_from";
						cmd.CommandText = query; cmd.Transaction = trans;
						affectedrows = await cmd.ExecuteNonQueryAsync();
					}
					if (affectedrows == 0) break;
				}
				// An empty ListTranferTo never enters the loop, leaves the count at 0 and returns
				// false after rollback.
				if (affectedrows > 0)
				{
					trans.Commit();
				}
				else
				{
					trans.Rollback();
					await _con.CloseAsync();
					MySqlConnection.ClearPool(_con);
					return false;
				}
				await _con.CloseAsync();
				MySqlConnection.ClearPool(_con);
				return true;
			}
			catch (MySqlException msqle)
			{
				// Any database or other error rolls back every update already made for earlier
				// items.
				trans.Rollback();
				await _con.CloseAsync();
				return false;
			}
			catch (Exception ex)
			{
				trans.Rollback();
				await _con.CloseAsync();
				return false;
			}

		}
		public async Task<List<VanLoadingModel>> GetByTransId(double Trans_Id, int Branch_Id)
		{
			try
			{
				// Joins city on route_dest_id to add the destination name and short name; loading
				// rows without a matching city are dropped.
				string query = @"select a.*,c.city_name as Item_Destination, c.city_short_name as Item_Short_Dest  
                from oms_leopards.dispatch_van_loading a, oms_leopards.city c 
                where trans_id=@trans_Id and branch_id=@branch_id and a.route_dest_id = c.city_id";
				await _con.OpenAsync();
				var res = await _con.QueryAsync<VanLoadingModel>(query, new { Trans_Id = Trans_Id, Branch_Id = Branch_Id }).ConfigureAwait(false);
				await _con.CloseAsync();
				MySqlConnection.ClearPool(_con);
				if (res != null)
				{
					return res.ToList();
				}
				else
				{
					return null;
				}
			}
			catch (Exception ex)
			{

				await _con.CloseAsync();
				// Rethrowing this way resets the stack trace to this line.
				throw ex;
			}
		}

		public async Task<List<GatepassModel>> getGatepassDetail(double Trans_Id, int Branch_Id)
		{
			try
			{
				// Inner joins on route, branch, van and destination city, so a gatepass lacking
				// any of these matches is not returned. The route's origin must also equal the
				// gatepass branch.
				string query = @"SELECT a.*, d.van_name,route_desc as route_name,c.branch_name,des.city_short_name as Dest_Short_Name, des.city_name as Dest_Name, open_date, is_open 
                FROM oms_leopards.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.branch c,oms_leopards.van d,oms_leopards.city des
                where trans_id=@Trans_Id and a.Branch_id = @Branch_Id and a.route_id=b.route_id and a.branch_id=b.route_origin_id and a.dest_city_id = des.city_id
                and a.branch_id=c.branch_id and a.van_no=d.van_no";
				await _con.OpenAsync();
				var list= await _con.QueryAsync<GatepassModel>(query, new { Trans_Id = Trans_Id, Branch_Id = Branch_Id }).ConfigureAwait(false);
				await _con.CloseAsync();
				MySqlConnection.ClearPool(_con);
				return (List<GatepassModel>)list;
			}
			catch (Exception ex)
			{
				await _con.CloseAsync();
				throw ex;
			}
		}
	}

}

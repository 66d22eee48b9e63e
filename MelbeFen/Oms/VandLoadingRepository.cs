/*
 * Records items loaded onto a dispatch van against a gatepass in MySQL, and reads and removes
 * those loadings. Add and DeleteCN first confirm the gatepass is still open, then write to the van
 * loading table and to either the bag table or the item details table. The choice depends on
 * whether the third character of the item code is "M". Every method opens and closes the single
 * connection held in `_con`, so calls on one instance have to run one after another, not
 * overlapping. After a successful close, most paths also clear the connection pool.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MySql.Data.MySqlClient;

namespace MelbeFen.Oms
{
    /// <summary>
    /// Dapper is used for the simple queries and deletes; raw MySqlCommand objects are used where
    /// the statements run inside a transaction.
    /// </summary>
    public class VandLoadingRepository : IVandLoadingRepository
    {
        /// <summary>
        /// One connection per repository instance, shared by all methods; it is opened at the start
        /// of each operation and closed before returning.
        /// </summary>
        MySqlConnection _con;
        /// <summary>
        /// Only builds the connection from the local connection string; nothing is opened until a
        /// method runs.
        /// </summary>
        public VandLoadingRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
        }

        /// <summary>
        /// Returns "Save" on commit, "Gatepass Closed" when no open gatepass matches, an empty
        /// string when the final write changed no rows, or the exception message on failure. It
        /// returns a status string instead of throwing, except for errors in OpenAsync or
        /// BeginTransaction, which sit outside the try block and reach the caller.
        /// </summary>
        public async Task<String> Add(VanLoadingModel model)
        {
            string query = string.Empty;
            await _con.OpenAsync();
            MySqlTransaction tran = _con.BeginTransaction();
            try
            {

                // Drops the last nine digits of the trans id to get the branch prefix, e.g. trans
                // id 12000000123 gives "12". A trans id with fewer than nine digits makes
                // Substring throw, which the general catch turns into its message.
                string gpbranch = Convert.ToString(model.Trans_Id).Substring(0, Convert.ToString(model.Trans_Id).Length - 9);
                // A prefix equal to the caller's branch means the gatepass is looked up in the
                // oms_courier schema; any other prefix means oms_courier_online.
                if (gpbranch == model.Branch_Id.ToString())
                    query = @"select count(*) from oms_courier.dispatch_gatepass where trans_id=@trans_id and branch_id=@branch_id and is_open=true";
                else
                    query = @"select count(*) from oms_courier_online.dispatch_gatepass where trans_id=@trans_id and branch_id=@branch_id and is_open=true";
                MySqlCommand cmdgp = _con.CreateCommand();
                cmdgp.CommandText = query;
                cmdgp.Parameters.AddWithValue("@trans_id", model.Trans_Id);
                cmdgp.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                object gpresult = await cmdgp.ExecuteScalarAsync();
                // A count of zero means no open gatepass exists for this trans id and branch, so
                // nothing is written.
                if (Convert.ToInt32(gpresult) == 0)
                {
                    tran.Rollback();
                    await _con.CloseAsync();
                    return "Gatepass Closed";
                }


                // Upsert keyed on the table's unique key: a repeat scan updates the existing row
                // and resets sync to 0 instead of failing on a duplicate.
                query = @"INSERT INTO oms_courier.dispatch_van_loading
                        (van_no, Item, short_no, pcs, weight, dispatch_date, dispatch_time, trans_id, branch_id, Route_Dest_Id,item_origin_id, item_destination_id, remarks, bag_serial, created_by, created_date,trans_id_from,screen_id,status)
                        VALUES
                        (@van_no, @Item, @short_no, @pcs, @weight, @dispatch_date, @dispatch_time, @trans_id, @branch_id, @Route_Dest_Id,@item_origin_id, @item_destination_id, @remarks, @bag_serial, @created_by, @created_date,@trans_id_from,@screen_id,@status)
                        on duplicate key update sync=0,pcs=@pcs, weight=@weight, dispatch_date=@dispatch_date, dispatch_time=@dispatch_time, trans_id=@trans_id, branch_id=@branch_id,Route_Dest_Id= @Route_Dest_Id,item_destination_id=@item_destination_id, remarks=@remarks, bag_serial=@bag_serial,trans_id_from=@trans_id_from,screen_id=@screen_id,status=@status;";
                MySqlCommand cmd = _con.CreateCommand();
                cmd.Transaction = tran;
                cmd.CommandText = query;
                cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                cmd.Parameters.AddWithValue("@Item", model.Item.ToUpper());
                // An "M" in the third character marks a bag. Bags take SHORT_BAG_LENGTH characters
                // starting at index 3; other items take SHORT_CN_LENGTH characters starting at
                // index 2. Codes shorter than these lengths throw here.
                cmd.Parameters.AddWithValue("@short_no", model.Item.Substring(2, 1).ToUpper() == "M" ? model.Item.Substring(3, GConst.SHORT_BAG_LENGTH) : model.Item.Substring(2, GConst.SHORT_CN_LENGTH));
                // A bag always counts as one piece, whatever Pcs the model carries.
                cmd.Parameters.AddWithValue("@pcs", (model.Item.Substring(2, 1).ToUpper() == "M" ? 1 : model.Pcs));
                cmd.Parameters.AddWithValue("@weight", model.Weight);
                cmd.Parameters.AddWithValue("@dispatch_date", DateTime.Now.Date);
                // Time is stored separately as a 24-hour "HH:mm:ss" string, so the SQL below can
                // compare it to '23:59:59'.
                cmd.Parameters.AddWithValue("@dispatch_time", DateTime.Now.ToString("HH:mm:ss"));
                cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id);
                cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                cmd.Parameters.AddWithValue("@Route_Dest_Id", model.Route_Dest_Id);

                cmd.Parameters.AddWithValue("@item_destination_id", model.Item_Destination_Id);
                cmd.Parameters.AddWithValue("@item_origin_id", model.Item_Origin_Id);
                cmd.Parameters.AddWithValue("@remarks", !string.IsNullOrEmpty(model.Remarks) ? model.Remarks.Trim() : "");
                cmd.Parameters.AddWithValue("@bag_serial", model.Bag_Serial);
                cmd.Parameters.AddWithValue("@created_by", model.Created_By);
                cmd.Parameters.AddWithValue("@created_date", DateTime.Now);
                cmd.Parameters.AddWithValue("@trans_id_from", model.Trans_Id_From);
                cmd.Parameters.AddWithValue("@screen_id", model.Screen_Id);
                cmd.Parameters.AddWithValue("@status", model.Status);
                // This count is overwritten by each branch below, so only the last statement run
                // decides commit or rollback.
                int affectedrows = await cmd.ExecuteNonQueryAsync();
                // Clearing lets the same command, still bound to the transaction, be reused with a
                // new parameter set.
                cmd.Parameters.Clear();


                if (model.Item.Substring(2, 1).ToUpper() == "M")
                {
                    // Attaches an existing bag to this van and gatepass, but only when its
                    // trans_id is 0, i.e. it is not yet on any gatepass.
                    query = @"update oms_courier.dispatch_bag set van_no=@van_no,Trans_Id=@trans_id,mbag_weight=@mbag_weight,sync=0,bag_seal=@bag_seal,route_dest_id=@route_dest_id,screen_id=@screen_id
                    where mbag=@bag_no and branch_id=@branch_id and trans_id=0";
                    cmd.CommandText = query;
                    cmd.Transaction = tran;
                    // Several parameters below are unused by the update; they are here because the
                    // fallback insert reuses this command without clearing it.
                    cmd.Parameters.AddWithValue("@bag_no", model.Item.ToUpper());

                    cmd.Parameters.AddWithValue("@dispatch_date", DateTime.Now.Date);
                    cmd.Parameters.AddWithValue("@dispatch_time", DateTime.Now.ToString("HH:mm:ss"));
                    cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                    cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                    cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id);

                    cmd.Parameters.AddWithValue("@Bag_Dest_Id", model.Item_Destination_Id);
                    cmd.Parameters.AddWithValue("@Bag_Origin_Id", model.Item_Origin_Id);
                    cmd.Parameters.AddWithValue("@Status", model.Status);
                    cmd.Parameters.AddWithValue("@route_dest_id", model.Route_Dest_Id);
                    cmd.Parameters.AddWithValue("@User_Id", model.Created_By);
                    cmd.Parameters.AddWithValue("@bag_seal", model.Bag_Serial);
                    cmd.Parameters.AddWithValue("@mbag_weight", model.Weight);
                    cmd.Parameters.AddWithValue("@screen_id", model.Screen_Id);
                    affectedrows = await cmd.ExecuteNonQueryAsync();
                    // Zero rows means the bag had no unassigned row for this branch, so one is
                    // created instead.
                    if (affectedrows == 0)
                    {

                        // Inserted bag rows get item_no '0' and item_type 1; DeleteCN relies on
                        // item_no '0' to tell these rows apart. The dispatch time is set two
                        // seconds earlier unless it is exactly 23:59:59, e.g. 10:15:30 becomes
                        // 10:15:28.
                        query = @"INSERT INTO oms_courier.dispatch_bag
                        (mbag, item_no,item_type, dispatch_date, dispatch_time, branch_id, Status, Pcs, Weight,Vol_Weight, bag_dest_id, bag_origin_id,origin_id,dest_id, bag_seal, transit_type, bag_division, van_no, trans_id, is_print, user_id, sync, is_deleted,Handling_Instruction,Special_Instruction,mbag_weight,route_dest_id,screen_id)
                        VALUES
                       (@bag_no,'0',1, @Dispatch_Date, if(@dispatch_time='23:59:59',@dispatch_time, addtime(@dispatch_time,'-00:00:02')), @Branch_Id,@status,0, 0,0, @Bag_Dest_Id, @Bag_Origin_Id,0,0, @Bag_Seal, '', '',@van_no, @trans_id, 0, @User_Id, 0, 0,'','',@mbag_weight,@route_dest_id,@screen_id)
                       on duplicate key update sync=0,dispatch_date=@Dispatch_Date,dispatch_time=if(@dispatch_time='23:59:59',@dispatch_time, addtime(@dispatch_time,'-00:00:02')),Bag_Dest_Id=@Bag_Dest_Id,Bag_Seal=@Bag_Seal,van_no=@van_no,trans_id=@trans_id,mbag_weight=@mbag_weight,route_dest_id=@route_dest_id,screen_id=@screen_id";
                        cmd.CommandText = query;
                        affectedrows = await cmd.ExecuteNonQueryAsync();
                    }
                }
                else
                {


                    // Non-bag items go to dispatch_details with fixed defaults: item type 0, book
                    // type 0, courier 0 and Heavy true. A repeat uses the same two-second time
                    // shift and updates the row in place.
                    query = @"INSERT INTO oms_courier.dispatch_details
                        (Item_No,Item_Type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, Dispatch_Date, Dispatch_Time, Weight, Pcs, Courier_Id,  Remarks, Heavy,van_no, Trans_Id, User_Id,branch_id,route_dest_id,screen_id)
                        VALUES
                        (@Item_No,@Item_Type, @Short_CN, @Book_Type_Id, @Origin_Id, @Dest_Id, @Status, @Dispatch_Date, if(@dispatch_time='23:59:59',@dispatch_time, addtime(@dispatch_time,'-00:00:02')), @Weight, @Pcs, @Courier_Id, @Remarks, @Heavy,@van_no, @Trans_Id, @User_Id,@branch_id,@route_dest_id,@screen_id)
                        on duplicate key update dest_id=@Dest_Id, dispatch_date=@Dispatch_Date, dispatch_time=if(@dispatch_time='23:59:59',@dispatch_time, addtime(@dispatch_time,'-00:00:02')), weight=@Weight, pcs=@Pcs, courier_id=@Courier_Id, remarks=@Remarks, heavy= @Heavy,van_no=@van_no, trans_id=@Trans_Id,route_dest_id=@route_dest_id,screen_id=@screen_id";
                    cmd.CommandText = query;
                    cmd.Transaction = tran;
                    cmd.Parameters.AddWithValue("@Item_No", model.Item.ToUpper());
                    cmd.Parameters.AddWithValue("@Item_Type", 0);
                    // In this branch the "M" test is always false, so the short number is always
                    // SHORT_CN_LENGTH characters starting at index 2.
                    cmd.Parameters.AddWithValue("@Short_CN", model.Item.Substring(2, 1).ToUpper() == "M" ? model.Item.Substring(3, GConst.SHORT_BAG_LENGTH) : model.Item.Substring(2, GConst.SHORT_CN_LENGTH));
                    cmd.Parameters.AddWithValue("@Book_Type_Id", 0);
                    cmd.Parameters.AddWithValue("@Origin_Id", model.Item_Origin_Id);
                    cmd.Parameters.AddWithValue("@Dest_Id", model.Item_Destination_Id);
                    cmd.Parameters.AddWithValue("@Status", model.Status);
                    cmd.Parameters.AddWithValue("@dispatch_date", DateTime.Now.Date);
                    cmd.Parameters.AddWithValue("@dispatch_time", DateTime.Now.ToString("HH:mm:ss"));
                    // Only a "P" in the third character can take effect here and forces one piece;
                    // otherwise the model's Pcs is used.
                    cmd.Parameters.AddWithValue("@pcs", (model.Item.Substring(2, 1).ToUpper() == "M" || model.Item.Substring(2, 1).ToUpper() == "P" ? 1 : model.Pcs));
                    cmd.Parameters.AddWithValue("@weight", model.Weight);
                    cmd.Parameters.AddWithValue("@Courier_Id", 0);
                    cmd.Parameters.AddWithValue("@remarks", !string.IsNullOrEmpty(model.Remarks) ? model.Remarks.Trim() : "");
                    cmd.Parameters.AddWithValue("@Heavy", true);
                    cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                    cmd.Parameters.AddWithValue("@Trans_Id", model.Trans_Id);
                    cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                    cmd.Parameters.AddWithValue("@route_dest_id", model.Route_Dest_Id);
                    cmd.Parameters.AddWithValue("@User_Id", model.Created_By);
                    cmd.Parameters.AddWithValue("@screen_id", model.Screen_Id);
                    affectedrows = await cmd.ExecuteNonQueryAsync();
                }

                // MySQL reports 1 for an insert, 2 for an upsert that changed a row and 0 for one
                // that changed nothing. So a repeat with identical values rolls back and returns
                // an empty string.
                if (affectedrows > 0)
                {
                    tran.Commit();
                }
                else
                {
                    tran.Rollback();
                    await _con.CloseAsync();
                    // Clearing the pool after closing keeps no idle pooled connection for this
                    // connection string.
                    MySqlConnection.ClearPool(_con);
                    return "";
                }
              
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return "Save";


            }
            catch (MySqlException ex)
            {
                // Rolls back every write made so far in the transaction, so none of the tables is
                // left half-updated.
                tran.Rollback();
                await _con.CloseAsync();
                return ex.Message;
            }
            catch (Exception ex)
            {
                tran.Rollback();
                await _con.CloseAsync();
                return ex.Message;
            }
        }
        /// <summary>
        /// Returns the most recent record of a bag at a branch, taken from both dispatched and
        /// arrived bags. GenericObject is null when the bag is unknown, and the whole response is
        /// null on any error.
        /// </summary>
        public async Task<GenericResponse> GetBag(string BagNo, uint Branch_id)
        {
            try
            {

                // Dispatch rows always report 1 piece and is_extra 0. UNION drops identical rows,
                // and the ORDER BY applies to the combined result, so the highest activity value
                // from either table comes first.
                string query = @"select mbag,1 as pcs,mbag_weight as weight,bag_dest_id,trans_id,is_print,item_no,status,activity,0 as is_extra from
                oms_courier.dispatch_bag where mbag=@bag and branch_id=@branch_id 
                union
                select mbag,pcs,mbag_weight,bag_dest_id,trans_id,is_print,item_no,status,activity,is_extra from oms_courier.arrival_bag where mbag=@bag and branch_id=@branch_id order by activity desc";

                await _con.OpenAsync();
                var rs = await _con.QueryAsync<DispatchModel>(query, new { bag = BagNo, branch_id = Branch_id }, null, null, null);
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                GenericResponse result = new GenericResponse();
                // Only the first row is kept; older activity rows are discarded.
                result.GenericObject = rs.FirstOrDefault();
                return result;
            }
            catch (MySqlException)
            {
                _con.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _con.CloseAsync().Wait();
                return null;
            }
        }

        /// <summary>
        /// Takes an item off a van for an open gatepass and returns true only if the last statement
        /// run changed rows. It runs without a transaction, so each delete commits on its own. The
        /// van loading delete stays even when the later statement finds nothing.
        /// </summary>
        public async Task<bool> DeleteCN(string Cn, double TransId, uint BranchId)
        {

            try
            {
                await _con.OpenAsync();
                
                MySqlCommand cmdgp = _con.CreateCommand();
                // Unlike Add, this checks both schemas at once, so a gatepass that is open in
                // either one allows the delete.
                cmdgp.CommandText = @"select count(*) from (select trans_id,branch_id from oms_courier.dispatch_gatepass where trans_id=@trans_id and branch_id=@branch_id and is_open=true union select trans_id,branch_id from oms_courier_online.dispatch_gatepass where trans_id=@trans_id and branch_id=@branch_id and is_open=true) as t";
                cmdgp.Parameters.AddWithValue("@trans_id", TransId);
                cmdgp.Parameters.AddWithValue("@branch_id", BranchId);
                object gpresult = await cmdgp.ExecuteScalarAsync();
                // A closed or missing gatepass returns false before anything is removed.
                if (Convert.ToInt32(gpresult) == 0)
                {
                    await _con.CloseAsync();
                    return false;
                }
                string query = "delete from oms_courier.dispatch_van_loading where item=@item and trans_id=@trans_id and branch_id=@branch_id";
                var rs = await _con.ExecuteAsync(query, new { item = Cn, trans_id = TransId, branch_id = BranchId });
                if (Cn.Substring(2, 1).ToUpper() == "M")
                {
                    // Removes only bag rows that Add created itself, identified by item_no '0'.
                    query = "delete from oms_courier.dispatch_bag where mbag=@item and trans_id=@trans_id and branch_id=@branch_id and item_no='0'";
                    rs = await _con.ExecuteAsync(query, new { item = Cn, trans_id = TransId, branch_id = BranchId });
                    // A bag that already had its own row is kept but unlinked. Setting trans_id
                    // back to 0 makes it match Add's update condition again.
                    if (rs == 0)
                    {
                        query = "update oms_courier.dispatch_bag set van_no=0,trans_id=0 where mbag=@item and trans_id=@trans_id and branch_id=@branch_id";
                        rs = await _con.ExecuteAsync(query, new { item = Cn, trans_id = TransId, branch_id = BranchId });
                    }
                }
                else
                {
                    // Items already placed in a bag (bag_no set) are left in dispatch_details.
                    query = "delete from oms_courier.dispatch_details where item_no=@item and trans_id=@trans_id and branch_id=@branch_id and bag_no is null ";
                    rs = await _con.ExecuteAsync(query, new { item = Cn, trans_id = TransId, branch_id = BranchId });
                }
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                if (rs > 0)
                {
                    return true;
                }
                else
                { return false; }
            }
            catch (MySqlException)
            {
                _con.CloseAsync().Wait();
                return false;
            }
            catch (Exception)
            {
                _con.CloseAsync().Wait();
                return false;
            }
        }

        /// <summary>
        /// Lists all van loadings for one gatepass at a branch, adding the route branch name and
        /// the item's destination city name. It returns an empty list when none match and null on
        /// any error.
        /// </summary>
        public async Task<List<VanLoadingModel>> GetVandLoadingByTransId(long Trans_Id, UInt32 branch_id)
        {
            string query = string.Empty;
            try
            {
                // Left joins keep loadings whose branch or city id has no match; the name columns
                // are then null. Dispatch_Date is formatted as a day-month-year string with
                // "%d-%m-%Y".
                query = @"select g.*,o.branch_name as Route_Destination, d.city_name as Item_Destination,date_format(Dispatch_Date,'%d-%m-%Y') as Dispatch_Date
                from oms_courier.dispatch_van_loading g
                Left join oms_courier.branch o on  g.route_dest_id = o.branch_id
                Left join oms_courier.city d on g.item_destination_id = d.city_id
                where g.trans_id=@Trans_Id and g.branch_id=@branch_id";

                // Dapper opens the closed connection itself for this query.
                var rsd = await _con.QueryAsync<VanLoadingModel>(query,
                   new
                   {
                       Trans_Id = Trans_Id,
                       branch_id = branch_id
                   });

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                // The result is materialized into a List before returning.
                return rsd.ToList();
            }
            catch (Exception)
            {
                await _con.CloseAsync();
                return null;
            }
        }

    }
}

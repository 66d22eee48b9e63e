/*
 * Records a scanned item being loaded onto a van under an open gatepass, and reads loading,
 * arrival and gatepass data back from MySQL. An item is a bag when its third character is 'M'; any
 * other item is treated as a consignment. Every method uses the one MySqlConnection made in the
 * constructor: it opens it, or lets Dapper open it, runs its statements, closes it and often
 * clears the pool, so one instance can serve only one call at a time. Add checks the gatepass
 * first, then writes dispatch_bag or dispatch_details, then van_arrival, then
 * dispatch_van_loading, all in one transaction. DeleteCN undoes a load by copying rows into log
 * tables before it resets or deletes them.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using MelbeFen;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelbeFen.Oms
{

    /// <summary>
    /// The queries span two schemas, oms_main and oms_main_online, and rely on the third character
    /// of an item code to tell bags from other items.
    /// </summary>
    public class VanLoadingCombinedRepository : IVanLoadingCombinedRepository
    {
        /// <summary>
        /// A single shared connection that every method opens and closes again, so the instance
        /// keeps no open state between calls.
        /// </summary>
        MySqlConnection _con;

        public VanLoadingCombinedRepository()
        {
            // The connection is only built here and is not opened; each method opens it when it
            // needs it.
            _con = new MySqlConnection(GConst.conStringLocal);
        }
        /// <summary>
        /// Returns "Gatepass Closed" when the gatepass check fails, "Save" when every write
        /// succeeds, "" when the arrival or loading write reports no rows, and the exception
        /// message on any error; callers can detect success only by the exact text "Save".
        /// </summary>
        public async Task<string> Add(VanLoadingModel model)
        {
            string query = string.Empty;
            await _con.OpenAsync();
            // The update or insert into dispatch tables, van_arrival and dispatch_van_loading all
            // run under this transaction, so a failure at any step undoes the earlier writes.
            MySqlTransaction transaction = _con.BeginTransaction();
            try
            {
                MySqlCommand cmd = _con.CreateCommand();
                cmd.Transaction = transaction;
                int affectedrows = 0;
               
                #region Gatepass Check
                // UNION removes duplicate rows, so an open gatepass found in both oms_main and
                // oms_main_online counts once; any count above zero lets the load go ahead.
                query = "select count(*) from (select trans_id,branch_id from  oms_main.dispatch_gatepass where trans_id=@trans_id and branch_id=@branch_id and is_open=true union select trans_id,branch_id from  oms_main_online.dispatch_gatepass where trans_id = @trans_id and branch_id = @branch_id and is_open = true) as temp";

                MySqlCommand cmdgp = _con.CreateCommand();
                cmdgp.CommandText = query;
                cmdgp.Parameters.AddWithValue("@trans_id", model.Trans_Id);
                cmdgp.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                object gpresult = await cmdgp.ExecuteScalarAsync();
                // No open gatepass with this trans_id and branch in either schema means nothing
                // has been written yet, so the method rolls back and stops.
                if (Convert.ToInt32(gpresult) == 0)
                {
                    transaction.Rollback();
                    await _con.CloseAsync();
                    return "Gatepass Closed";

                }
                #endregion

                #region UpdateOrInsert Dispatch_Bag/Details With TransId and Vanno
                // The third character picks the path. For example "ABM0001" is a bag and goes to
                // dispatch_bag, while "AB10001" goes to dispatch_details. Substring throws when
                // Item is shorter than three characters, and the generic catch then returns the
                // message.
                if (model.Item.Substring(2, 1).ToUpper() == "M")
                {
                    // The update tries first to attach an existing bag row to this van and
                    // gatepass, and it also sets sync back to 0.
                    query = @"update dispatch_bag set van_no=@van_no,Trans_Id=@trans_id,mbag_weight=@mbag_weight,user_id=@user_id,sync=0,bag_seal=@bag_seal,route_dest_id=@route_dest_id,screen_id=@screen_id
                        where mbag=@bag_no and branch_id=@branch_id";
                    cmd.CommandText = query;
                    cmd.Transaction = transaction;
                    cmd.Parameters.AddWithValue("@bag_no", model.Item.ToUpper());
                    // The update does not use @dispatch_date, @dispatch_time, @Bag_Dest_Id or
                    // @Bag_Origin_Id, but they sit in the same collection so the fallback insert
                    // below can reuse it without adding parameters again.
                    cmd.Parameters.AddWithValue("@dispatch_date", DateTime.Now.Date);
                    cmd.Parameters.AddWithValue("@dispatch_time", DateTime.Now.ToString("HH:mm:ss"));
                    cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                    cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                    cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id);
                    cmd.Parameters.AddWithValue("@Bag_Dest_Id", model.Item_Destination_Id);
                    cmd.Parameters.AddWithValue("@Bag_Origin_Id", model.Item_Origin_Id);
                    cmd.Parameters.AddWithValue("@route_dest_id", model.Route_Dest_Id);
                    cmd.Parameters.AddWithValue("@User_Id", model.Created_By);
                    cmd.Parameters.AddWithValue("@bag_seal", model.Bag_Serial);
                    cmd.Parameters.AddWithValue("@mbag_weight", model.Weight);
                    cmd.Parameters.AddWithValue("@screen_id", model.Screen_Id);
                    affectedrows = await cmd.ExecuteNonQueryAsync();

                    // Zero reported rows means the update found no bag row for this mbag and
                    // branch, so the upsert below creates one, or refreshes it if a duplicate key
                    // exists.
                    if (affectedrows == 0)
                    {
                        // New bag rows get item_no '0', item_type 1, status 'DP' and one piece.
                        // The dispatch time is the server's current time moved back two seconds
                        // unless it is exactly 23:59:59; for example 10:15:30 becomes 10:15:28.
                        query = @"INSERT INTO oms_main.dispatch_bag
                          (mbag, item_no,item_type, dispatch_date, dispatch_time, branch_id, Status, Pcs, Weight,Vol_Weight, bag_dest_id, bag_origin_id,origin_id,dest_id, bag_seal, transit_type, bag_division, van_no, trans_id, is_print, user_id, sync, is_deleted,Handling_Instruction,Special_Instruction,mbag_weight,route_dest_id,screen_id)
                          VALUES
                          (@bag_no,'0',1, @Dispatch_Date, if(curtime()='23:59:59',curtime(), addtime(curtime(),'-00:00:02')), @Branch_Id,'DP',1, 0,0, @Bag_Dest_Id, @Bag_Origin_Id,0,0, @Bag_Seal, '', '',@van_no, @trans_id, 0, @User_Id, 0, 0,'','',@mbag_weight,@route_dest_id,@screen_id)
                           on duplicate key update sync=0,dispatch_date=@Dispatch_Date,dispatch_time=if(curtime()='23:59:59',curtime(), addtime(curtime(),'-00:00:02')),Bag_Dest_Id=@Bag_Dest_Id,Bag_Seal=@Bag_Seal,van_no=@van_no,trans_id=@trans_id,mbag_weight=@mbag_weight,route_dest_id=@route_dest_id,screen_id=@screen_id";
                        cmd.CommandText = query;
                        affectedrows = await cmd.ExecuteNonQueryAsync();
                    }
                }
                else
                {
                    // Non-bag items are upserted straight into dispatch_details. On a duplicate
                    // key the row's destination, timing, weight, pieces, van and gatepass are
                    // overwritten with this scan.
                    query = @"INSERT INTO oms_main.dispatch_details
                        (Item_No,Item_Type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, Dispatch_Date, Dispatch_Time, Weight, Pcs, Courier_Id,  Remarks, Heavy,van_no, Trans_Id, User_Id,branch_id,route_dest_id,screen_id)
                        VALUES
                        (@Item_No,@Item_Type, @Short_CN, @Book_Type_Id, @Origin_Id, @Dest_Id, @Status, @Dispatch_Date, if(curtime()='23:59:59',curtime(), addtime(curtime(),'-00:00:02')), @Weight, @Pcs, @Courier_Id, @Remarks, @Heavy,@van_no, @Trans_Id, @User_Id,@branch_id,@route_dest_id,@screen_id)
                        on duplicate key update dest_id=@Dest_Id, dispatch_date=@Dispatch_Date, dispatch_time=if(curtime()='23:59:59',curtime(), addtime(curtime(),'-00:00:02')), weight=@Weight, pcs=@Pcs, courier_id=@Courier_Id, remarks=@Remarks, heavy= @Heavy,van_no=@van_no, trans_id=@Trans_Id,route_dest_id=@route_dest_id,screen_id=@screen_id";
                    cmd.CommandText = query;
                    cmd.Transaction = transaction;
                    cmd.Parameters.AddWithValue("@Item_No", model.Item.ToUpper());
                    cmd.Parameters.AddWithValue("@Item_Type", 0);
                    // On this branch the item is not a bag, so the short number is SHORT_CN_LENGTH
                    // characters starting at the third character of the item code; Substring
                    // throws if the code is too short.
                    cmd.Parameters.AddWithValue("@Short_CN", model.Item.Substring(2, 1).ToUpper() == "M" ? model.Item.Substring(3, GConst.SHORT_BAG_LENGTH) : model.Item.Substring(2, GConst.SHORT_CN_LENGTH));
                    cmd.Parameters.AddWithValue("@Book_Type_Id", 0);
                    cmd.Parameters.AddWithValue("@Origin_Id", model.Item_Origin_Id);
                    cmd.Parameters.AddWithValue("@Dest_Id", model.Item_Destination_Id);
                    cmd.Parameters.AddWithValue("@Status", model.Status);
                    cmd.Parameters.AddWithValue("@dispatch_date", DateTime.Now.Date);
                    // Items whose third character is 'P' always count as one piece; for example
                    // "ABP0005" stores pcs 1 whatever model.Pcs says.
                    cmd.Parameters.AddWithValue("@pcs", model.Item.Substring(2, 1).ToUpper() == "P" ? 1 : model.Pcs);
                    cmd.Parameters.AddWithValue("@weight", model.Weight);
                    cmd.Parameters.AddWithValue("@Courier_Id", 0);
                    // A null or empty Remarks value is stored as an empty string, and any other
                    // value is trimmed.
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
                // The same command object is reused for the next statement, and adding a parameter
                // name that is already in the collection would fail, so the collection is emptied
                // first.
                cmd.Parameters.Clear();
                #endregion

                #region Insert into Van Arrival

                // The item is also recorded as arrived ('AR') at this branch. A duplicate key
                // refreshes the row and resets sync and is_deleted to 0.
                query = @"insert INTO oms_main.van_arrival
                    (item_no, item_type, arrival_date, arrival_time, branch_id, pcs, status, weight, vol_weight, origin_id, dest_id, Handling_Instruction, Special_Instruction, bag_seal, transit_type, bag_division, van_no, trans_id, route_dest_id, mbag_weight, user_id, is_print, sync, is_deleted, is_extra, is_none_gp)
                    VALUES
                    (@item_no, @item_type, @arrival_date, @arrival_time, @branch_id, @pcs, @status, @weight, @vol_weight, @origin_id, @dest_id, @Handling_Instruction, @Special_Instruction, @bag_seal, @transit_type, @bag_division, @van_no, @trans_id, @route_dest_id, @mbag_weight, @user_id, 0, 0, 0, @is_extra, @is_none_gp)
                    on duplicate key update arrival_date = @arrival_date, arrival_time = @arrival_time,  pcs = @pcs, weight = @weight, vol_weight = @vol_weight, origin_id = @origin_id, dest_id = @dest_id, Handling_Instruction = @Handling_Instruction, Special_Instruction = @Special_Instruction, bag_seal = @bag_seal, transit_type = @transit_type
                    ,bag_division = @bag_division, van_no = @van_no, trans_id = @trans_id, route_dest_id = @route_dest_id, mbag_weight = @mbag_weight, user_id = @user_id, is_print = @is_print, sync = 0, is_deleted = 0, is_extra = @is_extra,is_none_gp = @is_none_gp";
                cmd.CommandText = query;
                cmd.Parameters.AddWithValue("@item_no", model.Item.ToUpper());
                // The item type is 1 for bags and 0 otherwise, matching the 'M' test used above.
                cmd.Parameters.AddWithValue("@item_type", model.Item.Substring(2, 1).ToUpper() == "M" ? 1 : 0);
                cmd.Parameters.AddWithValue("@arrival_date", DateTime.Now.Date);
                cmd.Parameters.AddWithValue("@arrival_time", DateTime.Now.ToString("HH:mm:ss"));
                cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                cmd.Parameters.AddWithValue("@pcs", model.Item.Substring(2, 1).ToUpper() == "M" ? 1 : model.Pcs);
                cmd.Parameters.AddWithValue("@status", "AR");
                cmd.Parameters.AddWithValue("@weight", model.Weight);
                cmd.Parameters.AddWithValue("@vol_weight", 0);
                cmd.Parameters.AddWithValue("@origin_id", model.Item_Origin_Id);
                cmd.Parameters.AddWithValue("@dest_id", model.Item_Destination_Id);
                cmd.Parameters.AddWithValue("@Handling_Instruction", "");
                cmd.Parameters.AddWithValue("@Special_Instruction", model.Remarks);
                cmd.Parameters.AddWithValue("@bag_seal", model.Bag_Serial);
                cmd.Parameters.AddWithValue("@transit_type", "");
                cmd.Parameters.AddWithValue("@bag_division", "");
                cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                cmd.Parameters.AddWithValue("@is_print", 0);
                // The arrival is filed under the incoming gatepass (Trans_Id_From), while the
                // dispatch rows above use the outgoing Trans_Id.
                cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id_From);
                // For an arrival the route destination is the branch doing the scan, not
                // model.Route_Dest_Id.
                cmd.Parameters.AddWithValue("@route_dest_id", model.Branch_Id);
                cmd.Parameters.AddWithValue("@mbag_weight", model.Mbag_Weight);
                cmd.Parameters.AddWithValue("@user_id", model.Created_By);
                cmd.Parameters.AddWithValue("@is_extra", model.Is_Extra);
                cmd.Parameters.AddWithValue("@is_none_gp", 0);
                cmd.Parameters.AddWithValue("@screen_id", model.Screen_Id);
                // This count decides whether the loading row is written; zero skips it, and the
                // commit check below then rolls everything back.
                affectedrows = await cmd.ExecuteNonQueryAsync();
                cmd.Parameters.Clear();
                #endregion
                #region Combined Insert into Dispatch_Van_Loading for Auto-ReTrip
                // The loading row is written only when the van_arrival upsert reported at least
                // one affected row.
                if (affectedrows > 0)
                {
                    // On a duplicate key the existing loading row is moved to this gatepass,
                    // branch and route, with sync reset to 0.
                    query = @"INSERT INTO oms_main.dispatch_van_loading
                        (van_no, Item, short_no, pcs, weight, dispatch_date, dispatch_time, trans_id, branch_id, Route_Dest_Id,item_origin_id, item_destination_id, remarks, bag_serial, created_by, created_date,trans_id_from ,is_extra,screen_id,status)
                        VALUES
                        (@van_no, @Item, @short_no, @pcs, @weight, @dispatch_date, @dispatch_time, @trans_id, @branch_id, @Route_Dest_Id,@item_origin_id, @item_destination_id, @remarks, @bag_serial, @created_by, @created_date,@trans_id_from, @is_extra,@screen_id,@status)
                        on duplicate key update sync=0, pcs=@pcs, weight=@weight, dispatch_date=@dispatch_date, dispatch_time=@dispatch_time, trans_id=@trans_id, branch_id=@branch_id,Route_Dest_Id= @Route_Dest_Id,item_destination_id=@item_destination_id, remarks=@remarks, bag_serial=@bag_serial,trans_id_from=@trans_id_from, is_extra=@is_extra,screen_id=@screen_id,status=@status;";

                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                    cmd.Parameters.AddWithValue("@Item", model.Item.ToUpper());
                    cmd.Parameters.AddWithValue("@short_no", model.Item.Substring(2, 1).ToUpper() == "M" ? model.Item.Substring(3, GConst.SHORT_BAG_LENGTH) : model.Item.Substring(2, GConst.SHORT_CN_LENGTH));
                    cmd.Parameters.AddWithValue("@pcs", model.Item.Substring(2, 1).ToUpper() == "M" ? 1 : model.Pcs);
                    cmd.Parameters.AddWithValue("@weight", model.Weight);
                    cmd.Parameters.AddWithValue("@dispatch_date", DateTime.Now.Date);
                    // The loading time is set two seconds ahead of now, so GetBag, which sorts
                    // both tables by date and time descending, lists this loading row ahead of the
                    // van_arrival row written by the same call.
                    cmd.Parameters.AddWithValue("@dispatch_time", DateTime.Now.AddSeconds(2).ToString("HH:mm:ss"));
                    cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id);
                    cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                    cmd.Parameters.AddWithValue("@Route_Dest_Id", model.Route_Dest_Id);
                    cmd.Parameters.AddWithValue("@item_destination_id", model.Item_Destination_Id);
                    cmd.Parameters.AddWithValue("@item_origin_id", model.Item_Origin_Id);
                    cmd.Parameters.AddWithValue("@remarks", model.Remarks);
                    cmd.Parameters.AddWithValue("@bag_serial", model.Bag_Serial);
                    cmd.Parameters.AddWithValue("@created_by", model.Created_By);
                    cmd.Parameters.AddWithValue("@created_date", DateTime.Now);
                    cmd.Parameters.AddWithValue("@trans_id_from", model.Trans_Id_From);
                    cmd.Parameters.AddWithValue("@is_extra", model.Is_Extra);
                    cmd.Parameters.AddWithValue("@screen_id", model.Screen_Id);
                    // Items that did not start at this branch are marked forwarded ('FW'), and
                    // others dispatched ('DP'); for example origin 12 scanned at branch 7 gives
                    // "FW".
                    cmd.Parameters.AddWithValue("@status", model.Item_Origin_Id != model.Branch_Id ? "FW" : "DP");
                    affectedrows = await cmd.ExecuteNonQueryAsync();
                }
                #endregion

                // affectedrows holds the count from the last statement that ran. If van_arrival
                // reported 0, the loading insert was skipped, the value is still 0, and the whole
                // transaction is rolled back.
                if (affectedrows > 0)
                {
                    transaction.Commit();
                }
                else
                {
                    transaction.Rollback();
                    await _con.CloseAsync();
                    // Clearing the pool after closing drops the pooled physical connections, so
                    // the next open starts a fresh one.
                    MySqlConnection.ClearPool(_con);
                    return "";
                }
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return "Save";
            }
            catch (MySqlException ex)
            {
                transaction.Rollback();
                await _con.CloseAsync();
                return ex.Message;
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                await _con.CloseAsync();
                return ex.Message;
            }
        }
        /// <summary>
        /// Looks up the first matching dispatch row for an item. It returns a response whose
        /// GenericObject is null when nothing matches, and returns null itself on any error, so
        /// callers must check both.
        /// </summary>
        public async Task<GenericResponse> GetItem(string ItemNo)
        {
            try
            {
                // Codes with 'P' or 'M' as the third character are not open items, and any other
                // code is. For example "ABX12" gives IsOpenBox true, and "ABP12" gives false.
                bool IsOpenBox = (ItemNo.Substring(2, 1).ToUpper() == "P" || ItemNo.Substring(2, 1).ToUpper() == "M") ? false : true;
                string query = "";
                if (IsOpenBox)
                {
                    // Open items are searched in three sources. courier_receive rows fill
                    // destination and gatepass with 0. Column names in a UNION come from the first
                    // SELECT, so Dapper sees item_no, dest_id and the rest.
                    query = @"SELECT item_no,pcs,weight,dest_id,trans_id,branch_id, dest_id,status FROM oms_main.dispatch_bag where item_no=@ItemNo
                    union
                    SELECT item,pcs,weight,item_destination_id,trans_id,branch_id,item_destination_id as dest_id,status FROM oms_main_online.dispatch_van_loading where item = @ItemNo
                    union
                    SELECT cn_number as item,pcs,weight,0 ,0,branch_id,0,status  FROM oms_main.courier_receive where cn_number = @ItemNo ";
                }
                else
                {
                    // Bags and 'P' items are matched on the mbag column of dispatch_bag and on
                    // item in the online loading table.
                    query = @"SELECT mbag,pcs,weight, bag_dest_id,trans_id,branch_id, dest_id,status FROM oms_main.dispatch_bag where mbag=@ItemNo
                    union
                    SELECT item,pcs,weight,item_destination_id,trans_id,branch_id,item_destination_id as dest_id,status FROM oms_main_online.dispatch_van_loading  where item=@ItemNo;";
                }
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<DispatchModel>(query, new { ItemNo });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                GenericResponse result = new GenericResponse();
                // The query has no ORDER BY, so when several sources match, the row kept is
                // whichever the server returns first.
                result.GenericObject = rs.FirstOrDefault();
                return result;
            }
            catch (MySqlException)
            {
                // The catch blocks wait on the close synchronously, then report failure as a null
                // response.
                _con.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _con.CloseAsync().Wait();
                return null;
            }
        }
        public Task<long> Update(VanLoadingModel model)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Removes an item from a gatepass. It returns false when the gatepass is not open, when
        /// the batch reports no rows, or when an error occurs.
        /// </summary>
        public async Task<bool> DeleteCN(string Cn, double TransId, double TransIdFrom, uint BranchId)
        {
            try
            {
                await _con.OpenAsync();
                bool Local = true;
                // The branch is whatever precedes the last nine digits of the gatepass id. For
                // example 123000000045 gives "123", so branch 123 counts as local. Ids shorter
                // than ten digits make Substring throw, and the method then returns false.
                string gpbranch = TransId.ToString().Substring(0, TransId.ToString().Length - 9);
                if (gpbranch != BranchId.ToString())
                {
                    Local = false;
                }
                MySqlCommand cmdgp = _con.CreateCommand();
                // A gatepass issued by this branch is checked in oms_main, and one issued by
                // another branch is checked in oms_main_online.
                if (Local)
                {
                    cmdgp.CommandText = "select count(*) from oms_main.dispatch_gatepass where trans_id=@trans_id and branch_id=@branch_id and is_open=true";
                }
                else
                {
                    cmdgp.CommandText = "select count(*) from oms_main_online.dispatch_gatepass where trans_id = @trans_id and branch_id=@branch_id and is_open = true";
                }
                cmdgp.Parameters.AddWithValue("@trans_id", TransId);
                cmdgp.Parameters.AddWithValue("@branch_id", BranchId);
                object gpresult = await cmdgp.ExecuteScalarAsync();
                // An item can be removed only while its gatepass is open; otherwise nothing is
                // changed.
                if (Convert.ToInt32(gpresult) == 0)
                {
                    await _con.CloseAsync();
                    return false;
                }
                if (Cn.Substring(2, 1).ToUpper() == "M")
                {
                    #region Combined 
                    // The bag row is copied to the log before van_no and trans_id are reset to 0.
                    // Because the copy uses select *, the log table must have the same columns in
                    // the same order as dispatch_bag.
                    string resetQuery = @"insert into oms_main.dispatch_bag_log select * from oms_main.dispatch_bag where mbag=@item and trans_id=@trans_id and branch_id=@branch_id;
                                    update oms_main.dispatch_bag set van_no=0,trans_id=0 where mbag=@item and trans_id=@trans_id and branch_id=@branch_id";
                    // These statements run without a transaction, so each one takes effect on its
                    // own even if a later step fails.
                    await _con.ExecuteAsync(resetQuery, new { item = Cn, trans_id = TransId, branch_id = BranchId });
                    #endregion
                }
                else
                {
                    #region Combined 
                    // Consignments get the same treatment in dispatch_details: the row is logged
                    // first, then detached from the van and gatepass.
                    string resetQuery = @"insert into oms_main.dispatch_details_log select * from oms_main.dispatch_details where item_no=@item and trans_id=@trans_id and branch_id=@branch_id;
                                    update oms_main.dispatch_details set van_no=0,trans_id=0 where item_no=@item and trans_id=@trans_id and branch_id=@branch_id";
                    await _con.ExecuteAsync(resetQuery, new { item = Cn, trans_id = TransId, branch_id = BranchId });
                    #endregion
                }
                // The loading row is archived to dispatch_van_loading_log and then deleted; only
                // this batch's row count decides the returned value.
                string query = @"insert into oms_main.dispatch_van_loading_log select * from oms_main.dispatch_van_loading where item=@item and trans_id=@trans_id and branch_id=@branch_id;
                                    delete from oms_main.dispatch_van_loading where item=@item and trans_id=@trans_id and branch_id=@branch_id";
                int rs = await _con.ExecuteAsync(query, new { item = Cn, trans_id = TransId, branch_id = BranchId });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                if (rs > 0)
                {
                    return true;
                }
                return false;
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
        /// Lists the loading rows for a gatepass pair at a branch. It returns an empty list when
        /// none match and null on error.
        /// </summary>
        public async Task<List<VanLoadingModel>> GetVandLoadingByTransId(long Trans_Id, long Trans_Id_From, uint branch_id)
        {
            string query = string.Empty;
            try
            {
                #region Query
                // Left joins keep loading rows that have no matching branch or city, with null
                // names. Dispatch_Date is filled with today's date formatted day-month-year, not
                // the stored date.
                query = @"select g.*,o.branch_name as Route_Destination, d.city_name as Item_Destination,date_format(curdate(),'%d-%m-%Y') as Dispatch_Date
                from oms_main.dispatch_van_loading g
                Left join oms_main.branch o on  g.route_dest_id = o.branch_id
                Left join oms_main.city d on g.item_destination_id = d.city_id
                where g.trans_id=@Trans_Id and g.branch_id=@branch_id and g.trans_id_from=@Trans_Id_From";
                #endregion
                // The connection is not opened here: Dapper opens a closed connection for the
                // query and closes it again, so the CloseAsync below finds it already closed.
                var rsd = await _con.QueryAsync<VanLoadingModel>(query, new { Trans_Id, Trans_Id_From, branch_id });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return rsd.ToList();
            }
            catch (Exception)
            {
                await _con.CloseAsync();
                return null;
            }
        }
        /// <summary>
        /// Returns the most recent movement of an item at a branch, taken from both loading and
        /// arrival rows. An empty result gives a response with a null object, and an error gives
        /// null.
        /// </summary>
        public async Task<GenericResponse> GetBag(string BagNo, uint Branch_id)
        {
            try
            {
                // Loading rows always report one piece. Because UNION names columns after the
                // first SELECT, arrival dates and times sort under dispatch_date and
                // dispatch_time, newest first.
                string query = @"select item,1 as pcs,weight,trans_id,status,dispatch_date,dispatch_time from
                oms_main.dispatch_van_loading where item=@Bag and branch_id=@Branch_id
                union
                select item_no,pcs,weight,trans_id,status,arrival_date,arrival_time from oms_main.van_arrival where item_no=@Bag and branch_id=@Branch_id
                order by timestamp(dispatch_date,cast(dispatch_time as time))desc";
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<DispatchModel>(query, new { Bag = BagNo, Branch_id });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                GenericResponse result = new GenericResponse();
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
        /// Summarises an online gatepass bound for this branch: how many bags and other items are
        /// on it, together with its route id and description.
        /// </summary>
        public async Task<List<VanArrivalCombinedModel>> GetOnlineVandLoadingbyTransId(long Trans_Id, uint branch_id)
        {
            string query = string.Empty;
            try
            {
                #region Query
                // MySQL substr is 1-based, so position 3 is the same character that Substring(2,
                // 1) tests. For example 3 'M' codes and 5 others give mbags 3 and items 5; the
                // counts are joined to each matching gatepass and route row.
                query = @"select t.*,dg.route_id,route_desc from (
                select count(if(substr(item,3,1)='M',1,null))mbags,count(if(substr(item,3,1)!='M',1,null))items
                from oms_main_online.dispatch_van_loading g
                where g.trans_id=@Trans_Id and route_dest_id=@branch_id
                ) as t,oms_main_online.dispatch_gatepass dg, oms_main.route_head rh
                where dg.trans_id=@Trans_Id and route_dest_id=@branch_id and dg.route_id=rh.route_id";
                #endregion
                var rsd = await _con.QueryAsync<VanArrivalCombinedModel>(query, new { Trans_Id, branch_id });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return rsd.ToList();
            }
            catch (Exception)
            {
                await _con.CloseAsync();
                return null;
            }
        }
        /// <summary>
        /// Reports whether this branch's gatepass is flagged is_combined. Errors also return false,
        /// so a failed check looks the same as a gatepass that is not combined.
        /// </summary>
        public async Task<bool> GatepassIsCombined(long Trans_Id, uint branch_id)
        {
            string query = string.Empty;
            try
            {
                #region Query
                query = @"select count(*) from oms_main.dispatch_gatepass where trans_id=@trans_id and branch_id=@branch_id and is_combined=1";
                #endregion
                // Dapper opens the closed connection for the scalar query, and a count above zero
                // means at least one matching gatepass row exists.
                var rsd = await _con.ExecuteScalarAsync(query, new { Trans_Id, branch_id });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                if (Convert.ToInt32(rsd) > 0) {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                await _con.CloseAsync();
                return false;
            }
        }

    }
}

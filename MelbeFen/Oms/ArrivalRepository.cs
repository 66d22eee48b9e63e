/*
 * Records, lists, reverses and reports the arrival of dispatched bags and the items inside them at
 * a branch, using a local MySQL database and an online one. Each arrival write inserts into a
 * local arrival table and, unless the arrival is marked extra, sets a numeric is_arrived flag on
 * the matching online dispatch row. The two Get methods rebuild a bag's header and its items by
 * joining dispatch rows with arrival rows. The two Delete methods undo an arrival by resetting
 * that flag, copying the row to a log table and deleting it. Every method opens one shared
 * connection field, works on it and closes it before returning, so calls on one instance must run
 * one after another.
 */
using Dapper;
using ELROLIA_IRepositories.Oms;
using TalroFen;
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MySql.Data.MySqlClient;

namespace MelbeFen.Oms
{
    /// <summary>
    /// Implements IArrivalRepository with hand-written SQL over Dapper and MySql.Data; "M" methods
    /// work on arrival_bag and dispatch_bag, "P" methods on arrival_details and dispatch_details.
    /// </summary>
    public class ArrivalRepository : IArrivalRepository
    {
        /// <summary>
        /// Connection to the local database built from GConst.conStringLocal; used by every method
        /// except the online branches of the two report methods.
        /// </summary>
        MySqlConnection _con;
        /// <summary>
        /// Connection built from GConst.conStringOnline; used only when MBagReport or PBagReport is
        /// called with IsOnline set.
        /// </summary>
        MySqlConnection _conOnline;
        
        /// <summary>
        /// Only builds the two connection objects; nothing is opened until a method runs, and each
        /// method opens and closes the connection it uses.
        /// </summary>
        public ArrivalRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
            _conOnline = new MySqlConnection(GConst.conStringOnline);
        }

        /// <summary>
        /// Records the arrival of one item of a bag in arrival_bag; returns true when the insert
        /// wrote a row, false when it wrote none, and rethrows any exception after closing the
        /// connection.
        /// </summary>
        public async Task<bool> AddMBagArrival(ArrivalModel model)
        {
            try
            {
                await _con.OpenAsync();
                // The transaction is committed or rolled back below depending only on the insert's
                // row count.
                var Tran = await _con.BeginTransactionAsync();

                string query = "";

                // An extra arrival (Is_Extra not 0) leaves dispatch_bag untouched; otherwise the
                // dispatched item is flagged with is_arrived = 2, the value GetArrivalByMBagNo
                // reports for arrived rows.
                if(model.Is_Extra== 0)
                {
                    query = "update oms_leopards_online.dispatch_bag set is_arrived = 2 where item_no = @item_no;";
                    await _con.ExecuteAsync(query, new
                    {
                        item_no = model.Item_No
                    });
                }

                // sync, update_to_local, is_deleted and lut are written as literal 0, so a new
                // arrival row always starts with those flags cleared.
                query = @"INSERT INTO oms_leopards.arrival_bag
                (mbag, item_no, item_type, arrival_date, arrival_time, branch_id, pcs, status, weight,amount, vol_weight, bag_origin_id, bag_dest_id, origin_id, dest_id, Handling_Instruction, Special_Instruction, bag_seal, transit_type, bag_division, van_no, trans_id, route_dest_id, mbag_weight, is_print, user_id, sync, update_to_local, is_deleted, lut, is_extra,Screen_Id)
                VALUES
                (@mbag, @item_no, @item_type, @arrival_date, @arrival_time, @branch_id, @pcs, @status, @weight,@amount, @vol_weight, @bag_origin_id, @bag_dest_id, @origin_id, @dest_id, @Handling_Instruction, @Special_Instruction, @bag_seal, @transit_type, @bag_division, @van_no, @trans_id, @route_dest_id, @mbag_weight, @is_print, @user_id, 0, 0, 0, 0, @is_extra,@Screen_Id)";
                var cmd = _con.CreateCommand();

                cmd.CommandText = query;
                // Bag and item numbers are stored upper-cased; a null Bag_No or Item_No throws
                // here and goes to the catch blocks, so nothing is committed.
                cmd.Parameters.AddWithValue("@mbag", model.Bag_No.ToUpper());
                cmd.Parameters.AddWithValue("@item_no", model.Item_No.ToUpper());
                cmd.Parameters.AddWithValue("@item_type", model.Item_Type);
                cmd.Parameters.AddWithValue("@arrival_date", model.Arrival_Date);
                cmd.Parameters.AddWithValue("@arrival_time", model.Arrival_Time);
                cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                cmd.Parameters.AddWithValue("@pcs", model.Pcs);
                cmd.Parameters.AddWithValue("@status", model.Status);
                cmd.Parameters.AddWithValue("@weight", model.Weight);
                // A null Amount is stored as 0.0 rather than NULL.
                cmd.Parameters.AddWithValue("@amount", (model.Amount == null)? 0.0: model.Amount);
                cmd.Parameters.AddWithValue("@vol_weight", model.Vol_Weight);
                cmd.Parameters.AddWithValue("@bag_origin_id", model.Bag_Origin_Id);
                cmd.Parameters.AddWithValue("@bag_dest_id", model.Bag_Dest_Id);
                cmd.Parameters.AddWithValue("@origin_id", model.Origin_Id);
                cmd.Parameters.AddWithValue("@dest_id", model.Dest_Id);
                cmd.Parameters.AddWithValue("@Handling_Instruction", model.Handling_Instruction);
                cmd.Parameters.AddWithValue("@Special_Instruction", model.Special_Instruction);
                cmd.Parameters.AddWithValue("@bag_seal", model.Bag_Seal);
                // The transit_type column is filled from BH_Remarks, not from a transit field of
                // the model.
                cmd.Parameters.AddWithValue("@transit_type", model.BH_Remarks);
                cmd.Parameters.AddWithValue("@bag_division", "");
                cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                cmd.Parameters.AddWithValue("@is_print", 0);
                cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id);
                // route_dest_id is set to the arriving branch, the same value as branch_id; the
                // lookups in the Get and Delete methods depend on this.
                cmd.Parameters.AddWithValue("@route_dest_id", model.Branch_Id);
                cmd.Parameters.AddWithValue("@mbag_weight", model.Mbag_Weight);
                cmd.Parameters.AddWithValue("@user_id", model.User_Id);
                cmd.Parameters.AddWithValue("@is_extra", model.Is_Extra);
                cmd.Parameters.AddWithValue("@Screen_Id", model.Screen_Id);

                // For a single-row INSERT this is 1 on success; 0 takes the rollback path.
                int affectedrows = await cmd.ExecuteNonQueryAsync();

                if (affectedrows > 0)
                {
                    Tran.Commit();
                    await _con.CloseAsync();
                    return true;
                }
                else
                {
                    Tran.Rollback();
                    await _con.CloseAsync();
                    // Clears the pool for this connection string so the next open gets a fresh
                    // physical connection.
                    MySqlConnection.ClearPool(_con);
                    return false;
                }
            }
            catch (MySqlException ex)
            {
                // Closes synchronously inside the catch and rethrows the same exception; the
                // transaction is never committed on this path.
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Builds the view of a master bag at a branch: BagDetail holds the bag header and
        /// ListBagItems holds its expected and arrived items; returns null if any query fails.
        /// </summary>
        public async Task<ArrivalViewModel> GetArrivalByMBagNo(string bag_no, uint branch_id)
        {
            string query = string.Empty;
            ArrivalViewModel model = new ArrivalViewModel();
            try
            {
                // Runs before OpenAsync, so Dapper opens and closes the connection itself for this
                // one command. It clears is_extra (and sets sync = 0) on arrival rows of this bag
                // that now have a matching dispatch_bag row with the same mbag, item and
                // destination branch, so items first scanned as extra become normal arrivals.
                query = "update oms_leopards.arrival_bag a,oms_leopards_online.dispatch_bag b set a.is_extra =0,a.sync=0 where a.mbag=b.mbag and a.item_no=b.item_no and b.bag_dest_id=a.branch_id and a.mbag=@mbag and a.branch_id=@branch_id and a.is_extra=1";
                await _con.ExecuteAsync(query, new
                {
                    mbag = bag_no,
                    branch_id = branch_id
                });
                // The header comes either from dispatch_bag (matched on mbag) or from van_arrival
                // (matched on item_no); van_arrival rows carry a constant is_arrived of 1, so only
                // the route_dest_id filter can drop them. GROUP BY mbag leaves one row per bag
                // number.
                query = @"select a.*,route_code,route_desc as Route_Name, o.branch_name as Bag_Origin,d.city_name as Bag_Destination, status from
                (select g.mbag, g.trans_id, g.bag_origin_id, g.bag_dest_id, mbag_weight, bag_division, transit_type, bag_seal, van_no, route_dest_id,status, user_id, is_arrived, 0 as is_none_gp
                from oms_leopards_online.dispatch_bag g where mbag =@bag
                union
                select item_no, trans_id, origin_id, dest_id, Weight as mbag_weight, bag_division, transit_type, bag_seal, van_no, route_dest_id,status, user_id, 1 as is_arrived, is_none_gp
                from oms_leopards.van_arrival where item_no =@bag)a
                Left join oms_leopards.route_head r on(a.route_dest_id = r.route_id)
                left join oms_leopards.branch o on(a.bag_origin_id = o.branch_id)
                left join oms_leopards.city d on(a.bag_dest_id = d.city_id)
                where a.route_dest_id = @branchid and a.is_arrived >= 1
                group by a.mbag";
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<ArrivalModel>(query, new
                {
                    bag = bag_no,
                    branchid = branch_id
                });

                // No matching header leaves BagDetail null while the item list is still loaded
                // below.
                model.BagDetail = rs.FirstOrDefault();

                // The first SELECT returns dispatched items with no arrival row yet (the LEFT JOIN
                // with c.item_no is null); the second returns items already in arrival_bag with
                // is_arrived fixed at 2. UNION takes column names from the first SELECT, so for
                // arrived rows arrival_Date comes back as Dispatch_Date and origin_id/dest_id as
                // bag_origin_id/bag_dest_id. Items numbered '0' are excluded.
                query = @"select distinct c.*,o.branch_name as origin, d.city_name as Destination from
                        (select b.item_no, if(b.item_type=1,'BAG','OPEN BOX') as item_type, b.Origin_Id, b.Dest_Id, b.Status, b.Dispatch_Date, b.Dispatch_Time, b.Weight, b.Weight as Dispatch_Weight, b.vol_weight, b.Pcs, b.Pcs as Dispatch_Pcs, b.Handling_Instruction, b.Special_Instruction, b.Van_No, b.Trans_Id, b.Branch_Id, b.Transit_Type, b.bag_seal, b.bag_origin_id, b.bag_dest_id,b.route_dest_id, b.bag_division,b.mbag_weight, b.is_arrived, 0 as is_extra,0 as is_print
                        from oms_leopards_online.dispatch_bag b left join oms_leopards.arrival_bag c on (b.mbag=c.mbag and b.item_no=c.item_no and b.bag_dest_id=c.branch_id)
                        where b.mbag = @bag and b.bag_dest_id = @branchid and b.item_no<>'0' and c.item_no is null
                        union
                        select item_no, if(item_type=1,'BAG','OPEN BOX') as item_type, Origin_Id, Dest_Id, Status, arrival_Date, arrival_Time, Weight, Weight as Dispatch_Weight, vol_weight, Pcs,Pcs as Dispatch_Pcs, Handling_Instruction, Special_Instruction, Van_No, Trans_Id, b.route_dest_id, Transit_Type, bag_seal, origin_id, dest_id,branch_id, bag_division,0 as mbag_weight, 2 as is_arrived,is_extra,b.is_print
                        from oms_leopards.arrival_bag b
                        where mbag=@bag and branch_id = @branchid  and item_no<>'0') c
                        Left join oms_leopards.branch o on  c.origin_id = o.branch_id
                        Left join oms_leopards.city d on c.dest_id = d.city_id
                        where item_no<>'0'";

                var rsd = await _con.QueryAsync<ArrivalModel>(query, new
                {
                    bag = bag_no,
                    branchid = branch_id
                });

                model.ListBagItems = rsd.ToList();
                await _con.CloseAsync();
                // The connection is closed before the pool is cleared, so the cleared pool drops
                // it instead of reusing it.
                MySqlConnection.ClearPool(_con);

                return model;
            }
            catch (Exception ex)
            {
                // Any failure is swallowed and reported to the caller only as a null result.
                await _con.CloseAsync();
                return null;
            }
        }

        /// <summary>
        /// Same flow as AddMBagArrival for a single item inside a bag: flags dispatch_details and
        /// inserts into arrival_details within one transaction, returning true only when the insert
        /// wrote a row.
        /// </summary>
        public async Task<bool> AddPBagArrival(ArrivalModel model)
        {
            try
            {
                await _con.OpenAsync();
                var Tran = await _con.BeginTransactionAsync();
                string query = "";

                // Non-extra arrivals set dispatch_details.is_arrived to 3; DeletePbagArrival later
                // resets it to 0.
                if (model.Is_Extra == 0)
                {
                    query = "update oms_leopards_online.dispatch_details set is_arrived = 3 where item_no = @item_no;";
                    await _con.ExecuteAsync(query, new
                    {
                        item_no = model.Item_No
                    });
                }

                query = @"INSERT INTO oms_leopards.arrival_details
                (item_no, item_type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, arrival_Date, arrival_Time, Weight, vol_weight, Pcs, Amount, Courier_Id, Client_Id, Remarks, Handling_Instruction, Heavy, Special_Instruction, Van_No, Trans_Id, route_dest_id, Branch_Id, Transit_Type, bag_no, bag_seal, bag_origin_id, bag_dest_id, bag_division, Is_Print, User_Id, Sync, update_to_local, Is_Deleted, Activity, lut, is_extra,Screen_Id)
                VALUES
                (@item_no, @item_type, @Short_CN, @Book_Type_Id, @Origin_Id, @Dest_Id, @Status, @arrival_Date, @arrival_Time, @Weight, @vol_weight, @Pcs, @Amount, @Courier_Id, @Client_Id, @Remarks, @Handling_Instruction, @Heavy, @Special_Instruction, @Van_No, @Trans_Id, @route_dest_id, @Branch_Id, @Transit_Type, @bag_no, @bag_seal, @bag_origin_id, @bag_dest_id, @bag_division, 0, @User_Id, @sync, @update_to_local, 0, NOW(), @lut, @is_extra,@Screen_Id)";
                var cmd = _con.CreateCommand();

                cmd.CommandText = query;
                // A null Item_No throws here, so the "0" fallback for Short_CN below is reached
                // only for an empty Item_No.
                cmd.Parameters.AddWithValue("@item_no", model.Item_No.ToUpper());
                cmd.Parameters.AddWithValue("@item_type", model.Item_Type);

                // For Bag_Type "M" or "P" the short value skips the first three characters and
                // takes GConst.SHORT_BAG_LENGTH characters; any other type skips two and takes
                // GConst.SHORT_CN_LENGTH. An item number too short for the chosen range makes
                // Substring throw, which ends in the rethrow below.
                cmd.Parameters.AddWithValue("@short_cn", string.IsNullOrEmpty(model.Item_No) ? "0" : (model.Bag_Type == "M" || model.Bag_Type == "P") ? model.Item_No.Substring(3, GConst.SHORT_BAG_LENGTH) : model.Item_No.Substring(2, GConst.SHORT_CN_LENGTH));

                cmd.Parameters.AddWithValue("@Book_Type_Id", model.Book_Type_Id);
                cmd.Parameters.AddWithValue("@origin_id", model.Origin_Id);
                cmd.Parameters.AddWithValue("@dest_id", model.Dest_Id);
                cmd.Parameters.AddWithValue("@status", model.Status);
                cmd.Parameters.AddWithValue("@arrival_date", model.Arrival_Date);
                cmd.Parameters.AddWithValue("@arrival_time", model.Arrival_Time);
                cmd.Parameters.AddWithValue("@weight", model.Weight);
                cmd.Parameters.AddWithValue("@vol_weight", model.Vol_Weight);
                cmd.Parameters.AddWithValue("@pcs", model.Pcs);
                cmd.Parameters.AddWithValue("@amount", (model.Amount == null) ? 0.0 : model.Amount);
                cmd.Parameters.AddWithValue("@courier_id", model.Courier_Id);
                cmd.Parameters.AddWithValue("@client_id", model.Client_Id);
                // Remarks are trimmed, and null or empty remarks are stored as an empty string.
                cmd.Parameters.AddWithValue("@remarks", (!string.IsNullOrEmpty(model.Remarks)) ? model.Remarks.Trim() : "");
                cmd.Parameters.AddWithValue("@Handling_Instruction", model.Handling_Instruction);
                cmd.Parameters.AddWithValue("@heavy", model.Heavy);
                cmd.Parameters.AddWithValue("@Special_Instruction", model.Special_Instruction);
                cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id);
                // As in AddMBagArrival, route_dest_id and branch_id both receive Branch_Id;
                // DeletePbagArrival copies rows by route_dest_id and deletes them by branch_id,
                // which select the same rows only because of this.
                cmd.Parameters.AddWithValue("@route_dest_id", model.Branch_Id);
                cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                cmd.Parameters.AddWithValue("@transit_type", model.BH_Remarks);
                // Unlike Item_No, a null or empty Bag_No is allowed and stored as an empty string.
                cmd.Parameters.AddWithValue("@bag_no", (!string.IsNullOrEmpty(model.Bag_No))? model.Bag_No.ToUpper():"");
                cmd.Parameters.AddWithValue("@bag_seal", model.Bag_Seal);
                cmd.Parameters.AddWithValue("@bag_origin_id", model.Bag_Origin_Id);
                cmd.Parameters.AddWithValue("@bag_dest_id", model.Bag_Dest_Id);
                cmd.Parameters.AddWithValue("@bag_division", model.Bag_Division);
                cmd.Parameters.AddWithValue("@is_print", 1);
                cmd.Parameters.AddWithValue("@user_id", model.User_Id);
                cmd.Parameters.AddWithValue("@sync", 0);
                cmd.Parameters.AddWithValue("@update_to_local", 0);
                // The insert writes Activity as NOW() on the server; lut starts at 1 and sync and
                // update_to_local at 0.
                cmd.Parameters.AddWithValue("@lut", 1);
                cmd.Parameters.AddWithValue("@is_extra", model.Is_Extra);
                cmd.Parameters.AddWithValue("@Screen_Id", model.Screen_Id);

                int affectedrows = await cmd.ExecuteNonQueryAsync();

                // A single-row insert gives 1 here; only then is the transaction committed.
                if (affectedrows > 0)
                {
                    Tran.Commit();
                    await _con.CloseAsync();
                    return true;
                }
                else
                {
                    Tran.Rollback();
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    return false;
                }
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Item-bag counterpart of GetArrivalByMBagNo: the header is looked up by the bag's item_no
        /// in dispatch_bag and arrival_bag, and the items come from dispatch_details and
        /// arrival_details by bag_no.
        /// </summary>
        public async Task<ArrivalViewModel> GetArrivalByPBagNo(string bag_no, uint branch_id)
        {
            string query = string.Empty;
            ArrivalViewModel model = new ArrivalViewModel();
            try
            {
                // Runs on the still-closed connection via Dapper, turning extra arrival_details
                // rows of this bag into normal ones once a matching dispatch_details row exists
                // for the same bag, item and destination branch.
                query = "update oms_leopards.arrival_details a,oms_leopards_online.dispatch_details b set a.is_extra =0,a.sync=0 where a.bag_no=b.bag_no and a.item_no=b.item_no and b.bag_dest_id=a.branch_id and a.bag_no=@bag and a.branch_id=@branch and a.is_extra=1";
                await _con.ExecuteAsync(query, new
                {
                    bag = bag_no,
                    branch = branch_id
                });
                // This bag is looked up as an item of a master bag: first as dispatched in
                // dispatch_bag, else as already arrived in arrival_bag with a constant is_arrived
                // of 1.
                query = @"select a.*,route_code,route_desc as Route_Name, o.branch_name as Bag_Origin,d.city_name as Bag_Destination, status from
                (select g.item_no, g.trans_id, g.bag_origin_id, g.bag_dest_id, mbag_weight, bag_division, transit_type, bag_seal, van_no, route_dest_id,status, user_id, is_arrived
                from oms_leopards_online.dispatch_bag g where item_no=@bag
                union
                select item_no, trans_id, origin_id, dest_id, Weight as mbag_weight, bag_division, transit_type, bag_seal, van_no, route_dest_id,status, user_id, 1 as is_arrived
                from oms_leopards.arrival_bag  where item_no=@bag)a
                Left join oms_leopards.route_head r on(a.route_dest_id = r.route_id)
                left join oms_leopards.branch o on(a.bag_origin_id = o.branch_id)
                left join oms_leopards.city d on(a.bag_dest_id = d.city_id)
                where a.route_dest_id = @branchid and a.is_arrived >= 1
                group by a.item_no";
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<ArrivalModel>(query, new
                {
                    bag = bag_no,
                    branchid = branch_id
                });

                // BagDetail stays null when the bag is neither dispatched nor arrived for this
                // route branch.
                model.BagDetail = rs.FirstOrDefault();

                // Same pattern as the master-bag item query: dispatched items with no arrival row
                // plus arrived items with is_arrived fixed at 2, with column names taken from the
                // first SELECT.
                query = @"select distinct c.*,o.branch_name as origin, d.city_name as Destination from
                        (select b.item_no, if (b.item_type = 1,'BAG','OPEN BOX') as item_type, b.Origin_Id, b.Dest_Id, b.Status, b.Dispatch_Date, b.Dispatch_Time, b.Weight, b.Weight as Dispatch_Weight, b.vol_weight, b.Pcs, b.Pcs as Dispatch_Pcs, b.Handling_Instruction, b.Special_Instruction, b.Van_No, b.Trans_Id, b.Branch_Id, b.Transit_Type, b.bag_seal, b.bag_origin_id, b.bag_dest_id,b.route_dest_id, b.bag_division,0 as mbag_weight, b.is_arrived, 0 as is_extra,0 as is_print
                        from oms_leopards_online.dispatch_Details b left join oms_leopards.arrival_details c on (b.bag_no = c.bag_no and b.item_no = c.item_no and b.bag_dest_id = c.branch_id)
                        where b.bag_no = @bag_no and b.bag_dest_id = @branch_id and b.item_no <> '0' and c.item_no is null
                        union
                        select item_no, if (item_type = 1,'BAG','OPEN BOX') as item_type, Origin_Id, Dest_Id, Status, arrival_Date, arrival_Time, Weight, Weight as Dispatch_Weight, vol_weight, Pcs,Pcs as Dispatch_Pcs, Handling_Instruction, Special_Instruction, Van_No, Trans_Id, b.route_dest_id, Transit_Type, bag_seal, origin_id, dest_id,branch_id, bag_division,0 as mbag_weight, 2 as is_arrived,is_extra,b.is_print
                        from oms_leopards.arrival_details b
                        where bag_no = @bag_no and branch_id = @branch_id  and item_no<>'0') c
                        Left join oms_leopards.branch o on c.origin_id = o.branch_id
                        Left join oms_leopards.city d on c.dest_id = d.city_id
                        where item_no<>'0'";

                var rsd = await _con.QueryAsync<ArrivalModel>(query, new
                {
                    bag_no = bag_no,
                    branch_id = branch_id
                });

                model.ListBagItems = rsd.ToList();
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                return model;
            }
            catch (Exception ex)
            {
                await _con.CloseAsync();
                return null;
            }
        }

        /// <summary>
        /// Undoes one item's arrival in a master bag: resets the dispatch flag, copies the arrival
        /// row to arrival_bag_log, then deletes it. Returns true only if the delete removed a row,
        /// and false on any error.
        /// </summary>
        public async Task<bool> DeleteMbagArrival(string Bag, string Item,uint BranchId)
        {
            try
            {
                await _con.OpenAsync();

                //update
                string query = "update oms_leopards_online.dispatch_bag set is_arrived=1 where mbag=@bag and item_no=@item and (route_dest_id=@BranchId or bag_dest_id=@BranchId)";
                
                // Resets is_arrived to 1, the value set at dispatch time; the update matches the
                // branch as either route or bag destination, so it can still affect a row when no
                // arrival row exists.
                await _con.ExecuteAsync(query, new
                {
                    item=Item,
                    bag=Bag,
                    BranchId=BranchId
                });


                //copy data    
                query = @"                  
                INSERT INTO oms_leopards.arrival_bag_log 
                (mbag, item_no, item_type, arrival_date, arrival_time, branch_id, pcs, status, weight, vol_weight, bag_origin_id, bag_dest_id, origin_id, dest_id, Handling_Instruction, Special_Instruction, bag_seal, transit_type, bag_division, van_no, trans_id, route_dest_id, mbag_weight, is_print, user_id, sync, update_to_local, is_deleted, lut, is_extra)
                Select mbag, item_no, item_type, arrival_date, arrival_time, branch_id, pcs, status, weight, vol_weight, bag_origin_id, bag_dest_id, origin_id, dest_id, Handling_Instruction, Special_Instruction, bag_seal, transit_type, bag_division, van_no, trans_id, route_dest_id, mbag_weight, is_print, user_id, sync, update_to_local, is_deleted, lut, is_extra 
                from oms_leopards.arrival_bag 
                where mbag=@bag and item_no=@item and branch_id=@BranchId";


                // The copy must run before the delete below, since it reads the row being removed;
                // the log insert leaves out amount and Screen_Id.
                await _con.ExecuteAsync(query, new
                {
                    item = Item,
                    bag = Bag,
                    BranchId = BranchId
                });


                //delete
                query = "delete from oms_leopards.arrival_bag where mbag=@bag and item_no=@item and branch_id=@BranchId";

                // The three statements run without a transaction, so a failure partway leaves the
                // earlier steps applied.
                var rs2 = await _con.ExecuteAsync(query, new
                {
                    item = Item,
                    bag = Bag,
                    BranchId = BranchId
                });

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                // Zero deleted rows (no arrival for this bag, item and branch) returns false,
                // though the dispatch flag has already been reset.
                if (rs2 > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                return false;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                return false;
            }
        }

        /// <summary>
        /// Undoes one item's arrival in an item bag: sets dispatch_details.is_arrived back to 0,
        /// logs the arrival row to arrival_details_log, then deletes it; returns true only when a
        /// row was deleted.
        /// </summary>
        public async Task<bool> DeletePbagArrival(string Bag, string Item, uint BranchId)
        {
            try
            {
                await _con.OpenAsync();

                //update
                string query = "update oms_leopards_online.dispatch_details set is_arrived=0 where bag_no=@bag and item_no=@item and bag_dest_id=@BranchId";

                // The row count from this update is overwritten by the delete's count below and
                // does not affect the result.
                var rs = await _con.ExecuteAsync(query, new
                {
                    item = Item,
                    bag = Bag,
                    BranchId = BranchId
                });


                //copy data    
                query = @"                  
                INSERT INTO oms_leopards.arrival_details_log 
                (item_no, item_type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, arrival_Date, arrival_Time, Weight, vol_weight, Pcs, Amount, Courier_Id, Client_Id, Remarks, Handling_Instruction, Heavy, Special_Instruction, Van_No, Trans_Id, route_dest_id, Branch_Id, Transit_Type, bag_no, bag_seal, bag_origin_id, bag_dest_id, bag_division, Is_Print, User_Id, Sync, update_to_local, Is_Deleted, Activity, lut, is_extra)
                Select item_no, item_type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, arrival_Date, arrival_Time, Weight, vol_weight, Pcs, Amount, Courier_Id, Client_Id, Remarks, Handling_Instruction, Heavy, Special_Instruction, Van_No, Trans_Id, route_dest_id, Branch_Id, Transit_Type, bag_no, bag_seal, bag_origin_id, bag_dest_id, bag_division, Is_Print, User_Id, Sync, update_to_local, Is_Deleted, Activity, lut, is_extra 
                FROM oms_leopards.arrival_details 
                WHERE bag_no=@bag and item_no=@item and route_dest_id=@BranchId";


                // Selects by route_dest_id, which AddPBagArrival sets equal to branch_id, so it
                // copies the same row the delete removes.
                await _con.ExecuteAsync(query, new
                {
                    item = Item,
                    bag = Bag,
                    BranchId = BranchId
                });


                //delete
                query = "delete from oms_leopards.arrival_details where bag_no=@bag and item_no=@item and branch_id=@BranchId";

                // Removes the arrival row; its affected count decides the return value.
                rs = await _con.ExecuteAsync(query, new
                {
                    item = Item,
                    bag = Bag,
                    BranchId = BranchId
                });

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                // False also covers an item that was never recorded as arrived.
                if (rs > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                return false;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                return false;
            }
        }

        /// <summary>
        /// Lists the arrival rows of a master bag for printing, from the online database when
        /// IsOnline is true and otherwise from the local one; returns null on any error.
        /// </summary>
        public async Task<List<ArrivalModel>> MBagReport(string cn, bool IsOnline)
        {
            try
            {
                // The online path only reads, while the local path also marks the bag's rows as
                // printed.
                if (IsOnline)
                {
                    // trans_id is returned under the name remarks and Bh_remarks is always an
                    // empty string, so callers see these fields renamed.
                    string query = @"
                            SELECT d.mbag as bag_no, d.item_no, o.branch_name as origin, cd.city_name as destination,
                            bd.branch_name as bag_destination,weight, pcs,'' as Bh_remarks,trans_id as remarks, transit_type, arrival_date, arrival_time, d.is_extra,d.Special_Instruction
                            FROM oms_leopards_online.arrival_bag d
                            Left Join oms_leopards.branch o on d.bag_origin_id = o.branch_id
                            Left Join oms_leopards.city cd on d.dest_id = cd.city_id
                            Left Join oms_leopards.branch bd on d.bag_dest_id = bd.branch_id   
                            where mbag = @bag and item_no<>'0'";
                    // Uses the separate online connection; _con is not touched on this path.
                    await _conOnline.OpenAsync();

                    var rs = await _conOnline.QueryAsync<ArrivalModel>(query, new
                    {
                        bag = cn.ToString()
                    });

                    await _conOnline.CloseAsync();
                    MySqlConnection.ClearPool(_conOnline);

                    return rs.ToList();
                }
                else
                {
                    string query1 = @"
                            SELECT d.mbag as bag_no, d.item_no, o.branch_name as origin, cd.city_name as destination,
                            bd.branch_name as bag_destination,weight, pcs,'' as Bh_remarks,trans_id as remarks, transit_type, arrival_date, arrival_time, d.is_extra,d.Special_Instruction
                            FROM oms_leopards.arrival_bag d
                            Left Join oms_leopards.branch o on d.bag_origin_id = o.branch_id
                            Left Join oms_leopards.city cd on d.dest_id = cd.city_id
                            Left Join oms_leopards.branch bd on d.bag_dest_id = bd.branch_id   
                            where mbag = @bag ";

                    // Unlike the online query, this one keeps items numbered '0'.
                    await _con.OpenAsync();

                    var rs = await _con.QueryAsync<ArrivalModel>(query1, new
                    {
                        bag = cn.ToString()
                    });

                    await _con.CloseAsync();

                    // is_print is set to 1 only when at least one row was found, so an unknown bag
                    // number causes no update.
                    if (rs.ToList().Count > 0)
                    {
                        string query = @"
                    UPDATE oms_leopards.arrival_bag 
                    SET is_print = 1
                    where mbag = @bag1 ";
                        await _con.OpenAsync();
                        // The UPDATE is sent through QueryAsync; it returns no rows, and the
                        // result is discarded.
                        await _con.QueryAsync<ArrivalModel>(query, new
                        {
                            bag1 = cn.ToString()
                        });
                        await _con.CloseAsync();
                    }

                    // The returned rows were read before the update, so they still show the old
                    // is_print values.
                    MySqlConnection.ClearPool(_con);
                    return rs.ToList();

                }
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }

        /// <summary>
        /// Item-bag version of MBagReport: reads arrival_details by bag_no from the online or local
        /// database, and on the local path marks the rows as printed once found.
        /// </summary>
        public async Task<List<ArrivalModel>> PBagReport(string cn, bool IsOnline)
        {
            try
            {
                if (IsOnline)
                {
                    // Origin here is resolved from origin_id, while MBagReport uses bag_origin_id.
                    string query = @"
                                SELECT d.bag_no , d.item_no, o.branch_name as origin, cd.City_name as destination,
                                bd.branch_name as bag_destination,weight, pcs, Handling_Instruction, transit_type, arrival_date, arrival_time, d.is_extra,d.Special_Instruction
                                FROM oms_leopards_online.arrival_details d
                                Left Join oms_leopards.branch o on d.origin_id = o.branch_id
                                Left Join oms_leopards.city cd on d.dest_id = cd.city_id
                                Left Join oms_leopards.branch bd on d.bag_dest_id = bd.branch_id  
                                where bag_no = @bag ";
                    await _conOnline.OpenAsync();

                    var rs = await _conOnline.QueryAsync<ArrivalModel>(query, new
                    {
                        bag = cn.ToString()
                    });

                    await _conOnline.CloseAsync();
                    MySqlConnection.ClearPool(_conOnline);

                    return rs.ToList();
                }
                else
                {
                    string query1 = @"
                                SELECT d.bag_no , d.item_no, o.branch_name as origin, cd.City_name as destination,
                                bd.branch_name as bag_destination,weight, pcs, Handling_Instruction, transit_type, arrival_date, arrival_time, d.is_extra,d.Special_Instruction
                                FROM oms_leopards.arrival_details d
                                Left Join oms_leopards.branch o on d.origin_id = o.branch_id
                                Left Join oms_leopards.city cd on d.dest_id = cd.city_id
                                Left Join oms_leopards.branch bd on d.bag_dest_id = bd.branch_id  
                                where bag_no = @bag ";

                    await _con.OpenAsync();

                    var rs = await _con.QueryAsync<ArrivalModel>(query1, new
                    {
                        bag = cn.ToString()
                    });

                    await _con.CloseAsync();

                    // Same rule as in MBagReport: the bag's rows are flagged as printed only when
                    // the read found some.
                    if (rs.ToList().Count > 0)
                    {
                        string query = @"
                    UPDATE oms_leopards.arrival_details 
                    SET is_print = 1
                    where bag_no = @bag1 ";
                        await _con.OpenAsync();
                        await _con.QueryAsync<ArrivalModel>(query, new
                        {
                            bag1 = cn.ToString()
                        });
                        await _con.CloseAsync();
                    }

                    MySqlConnection.ClearPool(_con);
                    return rs.ToList();

                }
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }

        /// <summary>
        /// Summarises a branch's arrivals on one date, combining item arrivals and master-bag
        /// arrivals into one row per origin.
        /// </summary>
        public async Task<List<ArrivalModel>> ArrivalReportByDate(string date, uint branch_id)
        {
            try
            {
                // date is passed as a string and compared directly with arrival_date.
                // Total_Packets counts rows with item_type 0 in each origin group; for example,
                // three such items and one bag from one origin give 3. The other a.* columns come
                // from one row of that group.
                string query = @"select a.*,sum(case when item_type = 0 then 1 else 0 end) as Total_Packets, o.branch_name as Origin, cd.city_name as Destination, bd.branch_name as Bag_Destination
                from(SELECT d.item_no,item_type,origin_id,dest_id, weight, pcs, Handling_Instruction, transit_type, arrival_date, arrival_time,d.bag_no, bag_origin_id, bag_dest_id
                    FROM oms_leopards.arrival_details d
                    where d.arrival_date = @dt and branch_id = @branch
                    union
                    SELECT item_no,item_type,origin_id,dest_id,  weight, pcs, Handling_Instruction, transit_type, arrival_date, arrival_time,mbag as bag_no, bag_origin_id, bag_dest_id
                    FROM oms_leopards.arrival_bag m
                    where m.arrival_date = @dt and branch_id = @branch)a
                Left Join oms_leopards.branch o on a.origin_id = o.branch_id
                Left Join oms_leopards.city cd on a.dest_id = cd.city_id
                Left Join oms_leopards.branch bd on a.bag_dest_id = bd.branch_id 
                group by a.origin_id";
                await _con.OpenAsync();

                var rs = await _con.QueryAsync<ArrivalModel>(query, new
                {
                    dt = date,
                    branch = branch_id
                });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                return rs.ToList();
            }
            catch (MySqlException ex)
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

        /// <summary>
        /// Lists master bags that arrived by a given van on a given date at a branch, read from
        /// van_arrival.
        /// </summary>
        public async Task<List<ArrivalModel>> MBagArrivalByVanReport(string van_no, string date, uint branch_id)
        {
            try
            {
                // The origin branch id is taken from trans_id by dropping its last nine
                // characters. For example, "045000000001" becomes "045", which converts to 45 and
                // is joined to branch 45. weight is divided by 1000, so 2500 is returned as 2.5.
                string query = @"SELECT d.van_no,d.item_no as mbag,o.branch_name as origin, cd.city_name as destination,
                (weight/1000) as weight, pcs,special_instruction,trans_id, transit_type, arrival_date, arrival_time, d.is_extra
                FROM oms_leopards.van_arrival d
                Left Join oms_leopards.branch o on convert(substr(trans_id,1,length(trans_id)-9), unsigned) = o.branch_id
                Left Join oms_leopards.city cd on d.dest_id = cd.city_id
                where van_no = @van_no and arrival_date =  @date and d.branch_id = @branch_id ;";
                await _con.OpenAsync();

                var rs = await _con.QueryAsync<ArrivalModel>(query, new
                {
                    van_no = van_no,
                    date = date,
                    branch_id = branch_id
                });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                // Returns an empty list when nothing matches, and null only when an exception was
                // caught.
                return rs.ToList();
            }
            catch (MySqlException ex)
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

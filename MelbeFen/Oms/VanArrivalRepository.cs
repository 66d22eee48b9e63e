/*
 * Records van arrivals against dispatch data in a MySQL database and reads them back, using Dapper
 * for most queries and a MySqlCommand for the arrival writes. AddVanArrival is the write path.
 * Inside one transaction it marks the matching dispatch row as arrived, archives and upserts the
 * van_arrival row, then adds a consignment or bag detail row. GetVanArrivalByTransId,
 * GetNgpArrivalByTransId and VanArrivalReport read those rows per transaction, and DeleteCn
 * removes them. All methods share the single connection in _con, so calls on one instance must not
 * overlap.
 */
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using TalroFen;
using static TalroFen.GConst;

namespace MelbeFen.Oms
{
    public class VanArrivalRepository : IVanArrivalRepository
    {
        /// <summary>
        /// One connection shared by every method. A close in one method would cut off any other
        /// method still using it on the same instance.
        /// </summary>
        MySqlConnection _con;
        public VanArrivalRepository()
        {
            // The connection is created here but not opened; each method opens and closes it as it
            // needs.
            _con = new MySqlConnection(GConst.conStringLocal);
        }
        /// <summary>
        /// Returns the gatepass header for one transaction and branch, plus one list mixing items
        /// already arrived and items loaded for this branch but not yet arrived. Gatepass is null
        /// when no gatepass row matches, and the whole result is null if any query throws.
        /// </summary>
        public async Task<ArrivalViewModel> GetVanArrivalByTransId(long Trans_Id, uint branch_id)
        {
            string query = string.Empty;
            ArrivalViewModel model = new ArrivalViewModel();
            try
            {
                // The left join keeps the gatepass even when its route_id has no route_head row;
                // route_code and Route_Name then come back null.
                query = @"select g.*,route_code,route_desc as Route_Name 
                from oms_leopards_online.dispatch_gatepass g 
                Left join oms_leopards.route_head r on g.route_id = r.route_id where trans_id=@trans_id and branch_id = @branch_id";
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<GatepassModel>(query, new { trans_id = Trans_Id, branch_id = branch_id });
                model.Gatepass = rs.FirstOrDefault();

                // The first half lists this branch's arrived items (is_arrived 1) and sets
                // is_extra 1 when no loading row exists for the same item and trans_id. The second
                // half lists loading rows routed to this branch whose status is null or not 'OL'
                // and that have no arrival row, tagged 'DP' with is_arrived 0. A third character
                // of 'M' makes them BAG. Short_cn takes SHORT_CN_LENGTH characters from the third
                // character for open boxes and is 0 for bags. UNION drops fully identical rows.
                query = @"select c.*,o.branch_name as origin, d.city_name as Destination from
                (select item_no, if(item_type=1,'BAG','OPEN BOX') as item_type, Origin_Id, Dest_Id, a.Status, arrival_Date, arrival_Time,  a.Weight, b.Weight as Dispatch_Weight, vol_weight, a.Pcs, b.Pcs as Dispatch_Pcs, Handling_Instruction, Special_Instruction, a.Van_No, a.Trans_Id, a.branch_id,a.Transit_Type,  a.bag_seal, a.route_dest_id, a.bag_division, 1 as is_arrived ,if(b.weight is null,1,0) as is_extra, if(a.item_type=0,substr(a.item_no,3,@SHORT_CN_LENGTH),0) as Short_cn
                from oms_leopards.van_arrival a left join oms_leopards_online.dispatch_van_loading b on (item_no=item and a.trans_id=b.trans_id)
                where a.trans_id=@Trans_Id and a.branch_id = @branch_id
                union
                select item, if(substr(item,3,1)='M','BAG','OPEN BOX') as item_type, item_Origin_Id, item_Destination_Id, 'DP', DISPATCH_Date, dispatch_Time,  a.Weight, a.Weight as Dispatch_Weight, 0, a.Pcs, a.Pcs as Dispatch_Pcs, '' as  Handling_Instruction, '' as Special_Instruction, a.Van_No, a.Trans_Id, a.branch_id,'' as Transit_Type,  bag_serial, a.route_dest_id, '' as bag_division, 0 as is_arrived ,a.is_extra,if(substr(item,3,1)<>'M',substr(item,3,@SHORT_CN_LENGTH),0) as Short_cn
                from oms_leopards_online.dispatch_van_loading a left join oms_leopards.van_arrival b on (item_no=item and a.trans_id=b.trans_id)
                where a.trans_id=@Trans_Id and a.route_dest_id = @branch_id and (a.status is null or a.status!='OL') and  b.item_no is null) c
                Left join oms_leopards.branch o on  c.origin_id = o.branch_id
                Left join oms_leopards.city d on c.dest_id = d.city_id";
                // SHORT_CN_LENGTH is passed in as a parameter so the SQL substr length matches the
                // Substring that AddVanArrival uses when it writes Short_CN.
                var rsd = await _con.QueryAsync<DispatchModel>(query, new { Trans_Id = Trans_Id, branch_id = branch_id, SHORT_CN_LENGTH = GConst.SHORT_CN_LENGTH});
                model.DpList = rsd.ToList();
                await _con.CloseAsync();
                // Clearing the pool discards the pooled physical connections for this connection
                // string, so the next OpenAsync gets a new one.
                MySqlConnection.ClearPool(_con);
                return model;
            }
            catch (Exception ex)
            {
                await _con.CloseAsync();
                return null;

            }
        }
        public async Task<bool> UpdateVanArrival(string item,long transid,int item_type)
        {
            try
            {
                return false;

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
        /// Records one scanned item's arrival in a transaction. Returns true only when the
        /// van_arrival write reports affected rows; exceptions close the connection and are
        /// rethrown.
        /// </summary>
        public async Task<bool> AddVanArrival(DispatchModel model)
        {
            try
            {
                await _con.OpenAsync();
                var sqlTransaction = await _con.BeginTransactionAsync();
                string query = "";
                // Items flagged extra have no dispatch row to mark, so they go straight to the
                // arrival insert.
                if (model.Is_Extra == 0)
                {
                    var itemParams = new { trans_id = model.Trans_Id, item_no = model.Item_No, branch_id = model.Branch_Id };
                    // Item_Type "0" is treated as a consignment in dispatch_details; any other
                    // value is treated as a bag, matched on mbag in dispatch_bag.
                    if (model.Item_Type == "0")
                        query = "update oms_leopards_online.dispatch_details set is_arrived = 1 where trans_id = @trans_id and item_no = @item_no ";
                    else
                    {
                        query = "select bag_dest_id from  oms_leopards_online.dispatch_bag where mbag =  @item_no  and bag_dest_id<>0 order by activity";
                        // ExecuteScalarAsync returns the first row, which is the earliest non-zero
                        // bag_dest_id by activity. If there is no such row it returns null,
                        // Convert.ToUInt32 turns that into 0, and the trans_id-based update below
                        // is used.
                        uint bag_dest_id = Convert.ToUInt32(await _con.ExecuteScalarAsync(query, itemParams));
                        // When this branch is the bag's destination, every dispatch_bag row for
                        // that mbag addressed here is marked, whatever its trans_id. For example,
                        // a bag sent on trans 100 to branch 7 and scanned at branch 7 on trans 200
                        // is still marked. Otherwise only this transaction's row is marked.
                        if (model.Branch_Id == bag_dest_id)
                            query = "update oms_leopards_online.dispatch_bag set is_arrived = 1 where  mbag = @item_no and bag_dest_id=@branch_id";
                        else
                            query = "update oms_leopards_online.dispatch_bag set is_arrived = 1 where trans_id = @trans_id and mbag = @item_no ";
                    }

                    var affectedrow = await _con.ExecuteAsync(query, itemParams);
                    // Zero rows can mean the item was already marked arrived, so that is checked
                    // before giving up.
                    if (affectedrow == 0)
                    {
                        if (model.Item_Type == "0")
                            query = "select * from  oms_leopards_online.dispatch_details where trans_id = @trans_id and item_no = @item_no and is_arrived=1 ";
                        else
                            query = "select * from  oms_leopards_online.dispatch_bag where trans_id = @trans_id and mbag = @item_no and is_arrived=1";
                        // The recheck always filters on trans_id, for bags as well. Only an item
                        // with no arrived row at all rolls back and returns false.
                        affectedrow = (await _con.QueryAsync(query, itemParams)).Count();

                        if (affectedrow == 0)
                        {
                            sqlTransaction.Rollback();
                            await _con.CloseAsync();
                            MySqlConnection.ClearPool(_con);
                            return false;
                        }
                    }
                }
                // The current arrival row for this item and branch is copied to van_arrival_log
                // before the upsert overwrites it, so a rescan keeps its earlier state in the log.
                // Both statements run as one batch. On a duplicate key the row is updated in
                // place, with sync and is_deleted reset to 0 and activity set to now().
                query = @"insert into oms_leopards.van_arrival_log select * from oms_leopards.van_arrival where item_no=@item_no and branch_id=@branch_id;
                insert INTO oms_leopards.van_arrival
                (item_no, item_type, arrival_date, arrival_time, branch_id, pcs, status, weight, vol_weight, origin_id, dest_id, Handling_Instruction, Special_Instruction, bag_seal, transit_type, bag_division, van_no, trans_id, route_dest_id, mbag_weight, user_id, is_print, sync, is_deleted, is_extra,is_none_gp,Screen_Id)
                VALUES
                (@item_no, @item_type, @arrival_date,curtime(), @branch_id, @pcs, @status, @weight, @vol_weight, @origin_id, @dest_id, @Handling_Instruction, @Special_Instruction, @bag_seal, @transit_type, @bag_division, @van_no, @trans_id, @route_dest_id,@mbag_weight, @user_id, 0, 0, 0, @is_extra,@is_none_gp, @Screen_Id)
                on duplicate key update arrival_date=@arrival_date, arrival_time=curtime(),  pcs=@pcs, weight=@weight, vol_weight=@vol_weight, origin_id=@origin_id, dest_id=@dest_id, Handling_Instruction=@Handling_Instruction, Special_Instruction=@Special_Instruction, bag_seal=@bag_seal, transit_type=@transit_type
                ,bag_division=@bag_division, van_no=@van_no, trans_id=@trans_id, route_dest_id=@route_dest_id, mbag_weight=@mbag_weight, user_id=@user_id, is_print=@is_print, sync=0, is_deleted=0, is_extra=@is_extra,is_none_gp=@is_none_gp, Screen_Id=@Screen_Id,activity=now()";
                // A MySqlCommand is kept so the detail insert below can reuse the parameters bound
                // here, only adding or changing a few.
                MySqlCommand cmd = _con.CreateCommand();
                
                cmd.CommandText = query;
                // Item numbers are upper-cased here and again for mbag, while the dispatch updates
                // above used Item_No as given.
                cmd.Parameters.AddWithValue("@item_no", model.Item_No.ToUpper());
                cmd.Parameters.AddWithValue("@item_type", model.Item_Type);
                // The arrival date comes from the model's Dispatch_Date; the arrival time comes
                // from the server's curtime().
                cmd.Parameters.AddWithValue("@arrival_date", model.Dispatch_Date);
                cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                cmd.Parameters.AddWithValue("@pcs", model.Pcs);                
                cmd.Parameters.AddWithValue("@status", model.Status);
                cmd.Parameters.AddWithValue("@weight", model.Weight);
                cmd.Parameters.AddWithValue("@vol_weight", model.Vol_Weight);
                cmd.Parameters.AddWithValue("@origin_id", model.Origin_Id);
                cmd.Parameters.AddWithValue("@dest_id", model.Dest_Id);
                cmd.Parameters.AddWithValue("@Handling_Instruction", model.Handling_Instruction);
                cmd.Parameters.AddWithValue("@Special_Instruction", model.Special_Instruction);
                cmd.Parameters.AddWithValue("@bag_seal", model.Bag_Seal);
                // This path always stores transit_type and bag_division as empty strings and
                // is_print as 0 in van_arrival.
                cmd.Parameters.AddWithValue("@transit_type", "");
                cmd.Parameters.AddWithValue("@bag_division", "");
                cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                cmd.Parameters.AddWithValue("@is_print", 0);
                cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id);
                // route_dest_id is set to the arriving branch rather than taken from the model.
                cmd.Parameters.AddWithValue("@route_dest_id", model.Branch_Id);
                cmd.Parameters.AddWithValue("@mbag_weight", model.Mbag_Weight);
                cmd.Parameters.AddWithValue("@user_id", model.User_Id);
                cmd.Parameters.AddWithValue("@is_extra", model.Is_Extra);
                cmd.Parameters.AddWithValue("@is_none_gp", model.Is_None_Gp);
                cmd.Parameters.AddWithValue("@Screen_Id", model.Screen_Id);
                // This batch's affected-row count alone decides the commit or rollback at the end;
                // the detail insert's count is not checked.
                var affectedrows = await cmd.ExecuteNonQueryAsync();
                if (model.Item_Type == "0")
                {
                    // Uses the same log-then-upsert pattern for consignment detail. The arrival
                    // time is stored two seconds before server time, except at exactly 23:59:59,
                    // which is kept as is. For example, at 10:15:30 the row gets 10:15:28. Remarks
                    // is bound to "Auto2secadd" just below.
                    query = @"insert into oms_leopards.arrival_details_log select * from oms_leopards.arrival_details where item_no=@item_no and branch_id=@branch_id;
                    insert INTO oms_leopards.arrival_details
                    (item_no, item_type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, arrival_Date, arrival_Time, Weight, vol_weight, Pcs, Amount, Courier_Id, Client_Id, Remarks, Handling_Instruction, Heavy, Special_Instruction, Van_No, Trans_Id, route_dest_id, Branch_Id, Transit_Type, Is_Print, User_Id, Sync, update_to_local, lut, is_extra,Screen_Id)
                    VALUES
                    (@item_no, @item_type, @Short_CN, 0, @Origin_Id, @Dest_Id, @Status, @arrival_Date,if(curtime()='23:59:59',curtime(), addtime(curtime(),'-00:00:02')), @Weight, @vol_weight, @Pcs, 0, 0, 0, @Remarks, @Handling_Instruction, 0, @Special_Instruction, @Van_No, @Trans_Id, @route_dest_id, @Branch_Id, @Transit_Type, 0, @User_Id, 0, 0, 0, @is_extra,@Screen_Id)
                    on duplicate key update item_type=@item_type, Origin_Id=@Origin_Id,Dest_Id= @Dest_Id,arrival_Date= @arrival_Date,arrival_Time=if(curtime()='23:59:59',curtime(), addtime(curtime(),'-00:00:02')), Weight=@Weight, vol_weight=@vol_weight, Pcs=@Pcs,Remarks=@Remarks, Handling_Instruction=@Handling_Instruction,Special_Instruction= @Special_Instruction, Van_No=@Van_No, Trans_Id=@Trans_Id, route_dest_id=@route_dest_id, Transit_Type=@Transit_Type, User_Id=@User_Id,is_extra=@is_extra,Screen_Id=@Screen_Id,activity=now()";
                    // Substring(2, SHORT_CN_LENGTH) starts at the third character, matching
                    // substr(item_no,3,...) in the read query. It throws if Item_No is shorter
                    // than 2 plus SHORT_CN_LENGTH, which lands in the catch and is rethrown.
                    cmd.Parameters.AddWithValue("@Short_CN", model.Item_No.Substring(2, SHORT_CN_LENGTH));
                    cmd.Parameters.AddWithValue("@Remarks", "Auto2secadd");
                    cmd.CommandText = query;
                    await cmd.ExecuteNonQueryAsync();
                }
                else
                {
                    // Bags go to arrival_bag as a plain insert, with no log copy and with is_print
                    // written as 1. The bag number goes in mbag and item_no is fixed at '0';
                    // DeleteCn finds the row by that pair.
                    query = @"INSERT INTO oms_leopards.arrival_bag
                    (mbag, item_no, item_type, arrival_date, arrival_time, branch_id, pcs, status, weight,amount, vol_weight, bag_origin_id, bag_dest_id, origin_id, dest_id, Handling_Instruction, Special_Instruction, bag_seal, transit_type, bag_division, van_no, trans_id, route_dest_id, mbag_weight, is_print, user_id, sync, update_to_local, is_deleted, lut, is_extra,Screen_Id)
                    VALUES
                    (@mbag, @item_no, @item_type, @arrival_date, curtime(), @branch_id, @pcs, @status, @weight,0, 0, @origin_id, 0, 0, @dest_id, @Handling_Instruction, @Special_Instruction, @bag_seal, @transit_type, @bag_division, @van_no, @trans_id, @route_dest_id, @mbag_weight, 1, @user_id, 0, 0, 0, 0, @is_extra,@Screen_Id)";

                    cmd.Parameters.AddWithValue("@Short_CN", "0");
                    cmd.Parameters.AddWithValue("@mbag", model.Item_No.ToUpper());
                    // @item_no is changed only after the van_arrival batch has run, so van_arrival
                    // keeps the real item number and only arrival_bag gets '0'.
                    cmd.Parameters["@item_no"].Value = "0";
                    cmd.Parameters.AddWithValue("@Remarks", model.Remarks);
                    cmd.CommandText = query;
                    await cmd.ExecuteNonQueryAsync();
                }

                if (affectedrows > 0)
                {
                    sqlTransaction.Commit();
                    await _con.CloseAsync();
                    return true;
                }
                // A zero count rolls back the dispatch mark and any detail row written above, then
                // returns false.
                sqlTransaction.Rollback();
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return false;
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
        /// Lists a transaction's non-gatepass arrivals (is_none_gp 1) with origin branch name and
        /// destination city name. Returns null if the query throws.
        /// </summary>
        public async Task<ArrivalViewModel> GetNgpArrivalByTransId(long Trans_Id, uint branch_id)
        {
            string query = string.Empty;
            ArrivalViewModel model = new ArrivalViewModel();
            try
            {
                query = @"select g.*,o.branch_name as origin, d.city_name as Destination
                from oms_leopards.van_arrival g
                Left join oms_leopards.branch o on  g.origin_id = o.branch_id
                Left join oms_leopards.city d on g.dest_id = d.city_id
                where g.trans_id=@Trans_Id and g.is_none_gp = 1";
                var rsd = await _con.QueryAsync<DispatchModel>(query, new { Trans_Id = Trans_Id, branch_id = branch_id });
                // Only DpList is filled; Gatepass stays null in this model.
                model.DpList = rsd.ToList();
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
        /// Deletes the item's arrival rows for this branch, first from van_arrival and then from
        /// arrival_details and arrival_bag, without a transaction. If a later delete fails, the earlier ones stay
        /// done and false is returned.
        /// </summary>
        public async Task<bool> DeleteCn(string item, uint branch)
        {
            try
            {
                await _con.OpenAsync();
                string query = @"delete from oms_leopards.van_arrival where item_no = @item and branch_id=@branch";
                var rs = await _con.ExecuteAsync(query, new { item = item, branch = branch });

                query = @"delete from oms_leopards.arrival_details where item_no = @item and branch_id=@branch";
                await _con.ExecuteAsync(query, new { item = item, branch = branch });

                query = @"delete from oms_leopards.arrival_bag where mbag = @item and item_no = '0' and branch_id=@branch";
                await _con.ExecuteAsync(query, new { item = item, branch = branch });

                // The information_schema lookup checks that the arrival_details table exists in
                // the online schema before anything is deleted from it.
                query = @"SELECT count(*)
                        FROM information_schema.tables
                        WHERE table_schema = 'oms_leopards_online'
                        AND table_name = 'arrival_details';";
                var result = await _con.ExecuteScalarAsync(query);

                // count(*) comes back as a 64-bit integer, so the cast to long matches; any value
                // above 0 means the table exists.
                if((long)result>0)
                {
                    query = @"delete from oms_leopards_online.arrival_details where item_no = @item and branch_id=@branch";
                    await _con.ExecuteAsync(query, new { item = item, branch = branch });
                }

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                // Success depends on the van_arrival delete alone. The other deletes can remove
                // rows even when false is returned.
                if (rs > 0)
                {
                    return true;
                }
                return false;
            }
            catch (MySqlException ex)
            {
                // Errors are swallowed and reported as false, unlike AddVanArrival, which
                // rethrows.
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
        /// Lists one branch's recorded arrivals for a transaction, filtered by is_none_gp.
        /// Dispatch_Weight and Dispatch_Pcs repeat the arrival's own weight and pieces, not the
        /// loading values. Returns an empty list when nothing matches and null when the query
        /// throws.
        /// </summary>
        public async Task<List<VanArrivalModel>> VanArrivalReport(long gatepass,bool is_none_gp,uint branch_id)
        {
            try
            {
                var query = "";
                // The two queries differ only in the is_none_gp filter: 1 when the flag is set, 0
                // otherwise.
                if(is_none_gp)
                {
                    query = @"select item_no, item_type, Origin_Id, Dest_Id, Status, arrival_Date, arrival_Time,  Weight, Weight as Dispatch_Weight, vol_weight, Pcs, Pcs as Dispatch_Pcs, Handling_Instruction, Special_Instruction, Van_No, Trans_Id, b.branch_id,Transit_Type,  bag_seal, b.route_dest_id, bag_division, 1 as is_arrived ,is_extra,is_none_gp,
                    o.branch_name as origin, d.city_name as Destination
                    from oms_leopards.van_arrival b
                    Left join oms_leopards.branch o on  b.origin_id = o.branch_id
                    Left join oms_leopards.city d on b.dest_id = d.city_id
                    where trans_id=@Trans_Id and b.branch_id = @Branch_Id and is_none_gp = 1";
                }
                else
                {
                    query = @"select item_no, item_type, Origin_Id, Dest_Id, Status, arrival_Date, arrival_Time,  Weight, Weight as Dispatch_Weight, vol_weight, Pcs, Pcs as Dispatch_Pcs, Handling_Instruction, Special_Instruction, Van_No, Trans_Id, b.branch_id,Transit_Type,  bag_seal, b.route_dest_id, bag_division, 1 as is_arrived ,is_extra,is_none_gp,
                    o.branch_name as origin, d.city_name as Destination
                    from oms_leopards.van_arrival b
                    Left join oms_leopards.branch o on  b.origin_id = o.branch_id
                    Left join oms_leopards.city d on b.dest_id = d.city_id
                    where trans_id=@Trans_Id and b.branch_id = @Branch_Id  and is_none_gp = 0";
                }
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<VanArrivalModel>(query,new { Trans_id = gatepass,Branch_Id = branch_id});
                 
                await _con.CloseAsync();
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

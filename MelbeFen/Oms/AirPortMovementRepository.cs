/*
 * Reads and writes the arrival and dispatch records for items moving through a branch, over one
 * MySQL connection held by each repository instance. GetByTransId and getGatepassDetail pick one
 * of several SQL texts from the transaction type and local flag, then map the rows with Dapper.
 * Add opens a transaction, has AddVanArrival record the item's arrival, and then, unless the
 * status is HL, writes a van loading row and a bag or detail dispatch row. It commits only when
 * the last of those writes reports affected rows. The third character of the item, M or not,
 * decides whether bag tables or detail tables are used.
 */
#region using directives
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using System.Threading.Tasks;
#endregion

namespace MelbeFen.Oms
{
   public class AirPortMovementRepository : IAirPortMovementRepository
    {
        /// <summary>
        /// Shared by every method. Each public method opens it on entry and closes it before
        /// returning, so calls on one instance must not overlap: opening an already open connection
        /// fails.
        /// </summary>
        private MySqlConnection _con;
        public AirPortMovementRepository()
        {
            // The connection is only created here, not opened, so constructing the repository does
            // no database work.
            _con = new MySqlConnection(TalroFen.GConst.conStringLocal);
        }

        /// <summary>
        /// Returns the items of one transaction together with their origin and destination city
        /// names. Trans_Type and isLocal choose which tables are read. Branch_Id is used only by
        /// the last branch, and the other two queries ignore it.
        /// </summary>
        public async Task<List<VanLoadingModel>> GetByTransId(double Trans_Id, int Branch_Id, string Trans_Type, bool isLocal)
        {
            try
            {
                string query = "";

                // Any call with isLocal true takes the second branch whatever Trans_Type is. A
                // FROM call needs isLocal false to reach this branch.
                if (Trans_Type == "FROM" && !isLocal)
                {
                    // Arrived rows come from arrival_bag and arrival_details. Items loaded on the
                    // online van but not yet arrived are added with status ' ' and is_extra 0.
                    // Bags are told apart by an M in the third character, so an item such as
                    // "ABM…" is a bag and "AB1…" is a detail. The plain UNION drops exact
                    // duplicate rows, and the order by sorts arrived and pending items by status
                    // and then by item.
                    query = @"select x.*, o.city_short_name as item_short_origin,o.city_name as item_origin, d.city_short_name as item_short_dest,d.city_name as item_destination
                    from(
                        select  mbag as item,a.pcs,a.weight,a.trans_id,a.branch_id,bag_origin_id as item_origin_id,bag_dest_id as item_destination_id,a.van_no,1 as item_type,a.status,a.is_extra
                        from oms_leopards.arrival_bag a 
                        left join  oms_leopards_online.dispatch_van_loading b on (a.mbag=b.item and  a.trans_id=b.trans_id)
                        where a.trans_id=@Trans_Id
                        union
                        SELECT a.item,a.pcs,a.weight,a.trans_id,a.branch_id,a.item_origin_id,a.item_destination_id,a.van_no,1 as item_type,' ' as status,0
                        FROM oms_leopards_online.dispatch_van_loading a 
                        left join oms_leopards.arrival_bag b on(b.mbag=a.item and  a.trans_id=b.trans_id)
                        where a.trans_id=@Trans_Id and substr(ITEM,3,1)='M' and b.mbag is null
                        union
                        select  item_no,a.pcs,a.weight,a.trans_id,a.branch_id,origin_id,dest_id,a.van_no,0 as item_type,a.status,a.is_extra
                        from oms_leopards.arrival_details a 
                        left join  oms_leopards_online.dispatch_van_loading b on (a.item_no=b.item and  a.trans_id=b.trans_id)
                        where a.trans_id=@Trans_Id
                        union
                        SELECT a.item,a.pcs,a.weight,a.trans_id,a.branch_id,a.item_origin_id,a.item_destination_id,a.van_no,0 as item_type,' ' as status,0
                        FROM oms_leopards_online.dispatch_van_loading a 
                        left join oms_leopards.arrival_details b on(b.item_no=a.item and  a.trans_id=b.trans_id)
                        where a.trans_id=@Trans_Id and substr(ITEM,3,1)<>'M' and b.item_no is null
                        order by status,item
                    )x
                    left join oms_leopards.city o on x.item_origin_id = o.city_id
                    left join oms_leopards.city d on x.item_destination_id = d.city_id";
                }
                else if(isLocal)
                {
                    // The same four-part shape as the FROM query, but the pending items come from
                    // the local dispatch_bag and dispatch_details tables, matched on the shared
                    // key columns. Those tables already separate bags from details, so no substr
                    // test on the item is needed.
                    query = @"select x.*, o.city_short_name as item_short_origin,o.city_name as item_origin, d.city_short_name as item_short_dest,d.city_name as item_destination
                    from(
                        select  a.mbag as item,a.pcs,a.weight,a.trans_id,a.branch_id,a.bag_origin_id as item_origin_id,a.bag_dest_id as item_destination_id,a.van_no,1 as item_type,a.status,a.is_extra
                        from oms_leopards.arrival_bag a
                        left join  oms_leopards.dispatch_bag b using (mbag,trans_id)
                        where a.trans_id=@Trans_Id
                        union
                        select  a.mbag as item,a.pcs,a.weight,a.trans_id,a.branch_id,a.bag_origin_id as item_origin_id,a.bag_dest_id as item_destination_id,a.van_no,1 as item_type,a.status,0 as is_extra
                        from oms_leopards.dispatch_bag a
                        left join  oms_leopards.arrival_bag b using (mbag,trans_id)
                        where a.trans_id=@Trans_Id and b.mbag is null
                        union
                        select  a.item_no,a.pcs,a.weight,a.trans_id,a.branch_id,a.origin_id,a.dest_id,a.van_no,0 as item_type,a.status,a.is_extra
                        from oms_leopards.arrival_details a
                        left join  oms_leopards.dispatch_details b using (item_no,trans_id)
                        where a.trans_id=@Trans_Id
                        union
                        select  a.item_no,a.pcs,a.weight,a.trans_id,a.branch_id,a.origin_id,a.dest_id,a.van_no,0 as item_type,a.status,0 as is_extra
                        from oms_leopards.dispatch_details a
                        left join  oms_leopards.arrival_details b using (item_no,trans_id)
                        where a.trans_id=@Trans_Id and b.item_no is null
                    )x
                    left join oms_leopards.city o on x.item_origin_id = o.city_id
                    left join oms_leopards.city d on x.item_destination_id = d.city_id";
                }
                else
                {
                    // Only dispatch rows that also appear in dispatch_van_loading for this
                    // transaction and branch are returned, because the comma joins are inner
                    // joins. Here the city columns are aliased origin_id and dest_id rather than
                    // item_origin_id and item_destination_id.
                    query = @"select x.*, o.city_short_name as item_short_origin,o.city_name as item_origin, d.city_short_name as item_short_dest,d.city_name as item_destination
                    from(
                        select  a.van_no,mbag as item,a.pcs,a.weight,b.trans_id_from,a.trans_id,a.branch_id,bag_origin_id as origin_id,bag_dest_id as dest_id,1 as item_type,a.status from dispatch_bag a ,(
                        SELECT item,pcs,weight,trans_id,trans_id_from,branch_id,item_origin_id,item_destination_id,van_no, status FROM dispatch_van_loading  where trans_id=@trans_Id and branch_id = @branch_id) as b
                        where a.mbag=b.item and a.branch_id=b.branch_id and a.trans_id=b.trans_id
                        union all
                        select  a.van_no,a.item_no,a.pcs,a.weight,b.trans_id_from,a.trans_id,a.branch_id,origin_id,dest_id,0 as item_type,a.status  from dispatch_details a ,(
                        SELECT item,pcs,weight,trans_id,trans_id_from,branch_id,item_origin_id,item_destination_id,van_no,status FROM dispatch_van_loading  where trans_id=@trans_Id  and branch_id = @branch_id) as b
                        where a.item_no=b.item and a.branch_id=b.branch_id and a.trans_id=b.trans_id
                    )x
                    left join oms_leopards.city o on x.origin_id = o.city_id
                    left join oms_leopards.city d on x.dest_id = d.city_id";
                }

                // The connection is opened explicitly so it can be closed again right after the
                // query, whichever SQL text was chosen.
                await _con.OpenAsync();
                // Dapper binds the properties of the anonymous object by name. This is why the SQL
                // refers to @Trans_Id and @Branch_Id.
                IEnumerable<VanLoadingModel> res = await _con.QueryAsync<VanLoadingModel>(query, new { Trans_Id = Trans_Id, Branch_Id = Branch_Id });
                await _con.CloseAsync();

                // Clearing the pool after each call drops idle pooled connections for this
                // connection string, so the next OpenAsync sets up a fresh physical connection.
                MySqlConnection.ClearPool(_con);
                // When the query matches nothing, the caller gets an empty list.
                return (res != null) ? res.ToList() : null;
            }
            catch (Exception ex)
            {
                // The connection is closed before the exception is rethrown, so the next call on
                // this instance can open it again.
                await _con.CloseAsync();
                throw ex;
            }
        }

        /// <summary>
        /// Returns the gatepass header rows of one transaction and branch, with van, route, branch
        /// and destination city names attached.
        /// </summary>
        public async Task<List<GatepassModel>> getGatepassDetail(double Trans_Id, int Branch_Id, string Trans_Type)
        {
            try
            {
                string query = "";
                // Any Trans_Type other than FROM reads only the local gatepass table.
                if (Trans_Type == "FROM")
                {
                    // Online and local gatepasses are merged, and the Local column says which side
                    // each row came from. The online part left joins the van, so it still returns
                    // rows whose van is missing; the local part requires a van match. The route
                    // origin is taken from the trans_id with its last nine characters removed. For
                    // example, an 11-digit trans_id 12000000045 gives route origin 12.
                    query = @"SELECT a.*, d.van_name,route_desc as route_name,c.branch_name,des.city_short_name as Dest_Short_Name, des.city_name as Dest_Name, open_date, is_open ,false as Local
                FROM oms_leopards_online.dispatch_gatepass a left join oms_leopards.van d on (a.van_no=d.van_no),oms_leopards.route_head b,oms_leopards.branch c,oms_leopards.city des
                where trans_id=@Trans_Id and a.Branch_Id = @Branch_Id and a.route_id=b.route_id and b.route_origin_id=substr(trans_id,1,length(trans_id)-9) and a.dest_city_id = des.city_id
                and a.branch_id=c.branch_id
                union
                SELECT a.*, d.van_name,route_desc as route_name,c.branch_name,des.city_short_name as Dest_Short_Name, des.city_name as Dest_Name, open_date, is_open ,true as Local
                FROM oms_leopards.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.branch c,oms_leopards.van d,oms_leopards.city des
                where trans_id=@Trans_Id and a.Branch_Id = @Branch_Id and a.route_id=b.route_id and b.route_origin_id=substr(trans_id,1,length(trans_id)-9) and a.dest_city_id = des.city_id
                and a.branch_id=c.branch_id and a.van_no=d.van_no";
                }
                else
                {
                    // For local transactions the route must start at the requesting branch itself.
                    // No Local column is selected in this branch.
                    query = @"SELECT a.*, d.van_name,route_desc as route_name,c.branch_name,des.city_short_name as Dest_Short_Name, des.city_name as Dest_Name, open_date, is_open 
                FROM oms_leopards.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.branch c,oms_leopards.van d,oms_leopards.city des
                where trans_id=@Trans_Id and a.branch_id = @Branch_Id and a.route_id=b.route_id and a.branch_id=b.route_origin_id and a.dest_city_id = des.city_id
                and a.branch_id=c.branch_id and a.van_no=d.van_no";
                }
                // Same open, query, close and pool-clear order as GetByTransId. Dapper's mapping
                // results are materialised before the connection is closed.
                await _con.OpenAsync();
                List<GatepassModel> list = (await _con.QueryAsync<GatepassModel>(query, new { Trans_Id = Trans_Id, Branch_Id = Branch_Id })).ToList();
                await _con.CloseAsync();

                MySqlConnection.ClearPool(_con);
                return list;
            }
            catch (Exception ex)
            {
                await _con.CloseAsync();
                throw ex;
            }
        }

        /// <summary>
        /// Records an item's arrival and, for statuses other than HL, its onward loading and
        /// dispatch, all under one transaction on the shared connection. Returns false when
        /// AddVanArrival or the final dispatch write reports no change. Exceptions raised inside
        /// the try block roll back, close and rethrow.
        /// </summary>
        public async Task<bool> Add(VanLoadingModel model)
        {
            string query = string.Empty;

            await _con.OpenAsync();
            // The transaction must begin after OpenAsync, because BeginTransaction requires an
            // open connection.
            MySqlTransaction transaction = _con.BeginTransaction();

            // The arrival is written first. If it reports no affected rows, nothing is dispatched
            // and the transaction is rolled back.
            bool result = await AddVanArrival(model, _con, transaction);
            if (!result)
            {
                transaction.Rollback();
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                return false;
            }

            // HL items stop after the arrival: nothing is written to van loading or dispatch.
            if(model.Status == "HL")
            {
                transaction.Commit();
                await _con.CloseAsync();

                MySqlConnection.ClearPool(_con);
                return true;
            }

            try
            {
                // The current van loading row for this item, branch and transaction is copied into
                // the log before the upsert. The log therefore keeps the version about to be
                // overwritten, and nothing is copied on a first insert. The update part resets
                // sync to 0 but leaves van_no, Item and short_no as they were.
                query = @"INSERT INTO oms_leopards.dispatch_van_loading_log SELECT *FROM oms_leopards.dispatch_van_loading WHERE ITEM=@Item AND BRANCH_ID=@branch_id AND TRANS_ID=@trans_id;
                         INSERT INTO oms_leopards.dispatch_van_loading
                        (van_no, Item, short_no, pcs, weight, dispatch_date, dispatch_time, trans_id, branch_id, Route_Dest_Id,item_origin_id, item_destination_id, remarks, bag_serial, created_by, created_date,trans_id_from,screen_id,status)
                        VALUES
                        (@van_no, @Item, @short_no, @pcs, @weight, @dispatch_date, @dispatch_time, @trans_id, @branch_id, @Route_Dest_Id,@item_origin_id, @item_destination_id, @remarks, @bag_serial, @created_by, @created_date,@trans_id_from,@screen_id,@status)
                        on duplicate key update sync=0,pcs=@pcs, weight=@weight, dispatch_date=@dispatch_date, dispatch_time=@dispatch_time, trans_id=@trans_id, branch_id=@branch_id,Route_Dest_Id= @Route_Dest_Id,item_destination_id=@item_destination_id, remarks=@remarks, bag_serial=@bag_serial,trans_id_from=@trans_id_from,screen_id=@screen_id,status=@status;";
                MySqlCommand cmd = _con.CreateCommand();

                cmd.Transaction = transaction;
                cmd.CommandText = query;
                cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                cmd.Parameters.AddWithValue("@Item", model.Item.ToUpper());
                // The short number comes from the item text. For a bag, such as "ABM…", it is
                // taken from index 3 with SHORT_BAG_LENGTH characters; for anything else it is
                // taken from index 2 with SHORT_CN_LENGTH characters. An item shorter than this
                // throws ArgumentOutOfRangeException, which the general catch rolls back and
                // rethrows.
                cmd.Parameters.AddWithValue("@short_no", (model.Item.Substring(2, 1).ToUpper() == "M") ? (model.Item.Substring(3, TalroFen.GConst.SHORT_BAG_LENGTH)) : (model.Item.Substring(2, TalroFen.GConst.SHORT_CN_LENGTH)));
                cmd.Parameters.AddWithValue("@pcs", model.Pcs);
                cmd.Parameters.AddWithValue("@weight", model.Weight);
                cmd.Parameters.AddWithValue("@dispatch_date", DateTime.Now.Date);
                cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                cmd.Parameters.AddWithValue("@item_destination_id", model.Item_Destination_Id);
                cmd.Parameters.AddWithValue("@item_origin_id", model.Item_Origin_Id);
                // The remarks column of the van loading row receives the status code, not
                // model.Remarks.
                cmd.Parameters.AddWithValue("@remarks", model.Status);
                cmd.Parameters.AddWithValue("@bag_serial", model.Bag_Serial);
                cmd.Parameters.AddWithValue("@created_by", model.Created_By);
                cmd.Parameters.AddWithValue("@created_date", DateTime.Now);
                // For OL the row is filed under the incoming transaction Trans_Id_From,
                // trans_id_from is set to 0, the route destination becomes the item's own branch,
                // and the time is set two seconds back. Any other status uses the model's own
                // transaction and route destination with the current time.
                if (model.Status == "OL")
                {
                    cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id_From);
                    cmd.Parameters.AddWithValue("@trans_id_from", 0);
                    cmd.Parameters.AddWithValue("@dispatch_time", DateTime.Now.AddSeconds(-2).ToString("HH:mm:ss"));
                    cmd.Parameters.AddWithValue("@Route_Dest_Id", model.Branch_Id);
                }
                else
                {
                    cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id);
                    cmd.Parameters.AddWithValue("@trans_id_from", model.Trans_Id_From);
                    cmd.Parameters.AddWithValue("@dispatch_time", DateTime.Now.ToString("HH:mm:ss"));
                    cmd.Parameters.AddWithValue("@Route_Dest_Id", model.Route_Dest_Id);
                }

                cmd.Parameters.AddWithValue("@screen_id", model.Screen_Id);
                // OLFW is stored as FW in the dispatch tables. Every other status is written
                // unchanged.
                cmd.Parameters.AddWithValue("@status", (model.Status == "OLFW") ? "FW" : model.Status);
                int affectedrows = await cmd.ExecuteNonQueryAsync();
                // The parameters are cleared because the next statement re-adds several of the
                // same names on this command, with different values.
                cmd.Parameters.Clear();


                // The same third-character test decides whether the dispatch row goes to
                // dispatch_bag or to dispatch_details.
                if (model.Item.Substring(2, 1).ToUpper() == "M")
                {
                    // Bag rows are keyed by mbag with item_no '0' and item_type 1, and always
                    // carry pcs 1. The update part refreshes the timing, destination, seal, van,
                    // transaction, user and route fields, and resets sync to 0.
                    query = @"INSERT INTO oms_leopards.dispatch_bag
                      (mbag, item_no,item_type, dispatch_date, dispatch_time, branch_id, Status, Pcs, Weight,Vol_Weight, bag_dest_id, bag_origin_id,origin_id,dest_id, bag_seal, transit_type, bag_division, van_no, trans_id, is_print, user_id, sync, is_deleted,Handling_Instruction,Special_Instruction,mbag_weight,route_dest_id,screen_id)
                      VALUES
                      (@bag_no,'0',1, @Dispatch_Date,@dispatch_time , @Branch_Id,@status,1, @Weight,0, @Bag_Dest_Id, @Bag_Origin_Id,0,0, @Bag_Seal, '', '',@van_no, @trans_id, 0, @User_Id, 0, 0,'','',@mbag_weight,@route_dest_id,@screen_id)
                       on duplicate key update sync=0,dispatch_date=@Dispatch_Date,dispatch_time=@dispatch_time,Bag_Dest_Id=@Bag_Dest_Id,Bag_Seal=@Bag_Seal,van_no=@van_no,trans_id=@trans_id,User_Id=@User_Id,mbag_weight=@mbag_weight,route_dest_id=@route_dest_id,screen_id=@screen_id";

                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@bag_no", model.Item.ToUpper());
                    cmd.Parameters.AddWithValue("@dispatch_date", DateTime.Now.Date);
                    cmd.Parameters.AddWithValue("@dispatch_time", DateTime.Now.AddSeconds(-2).ToString("HH:mm:ss"));
                    cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                    cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                    // The dispatch bag row follows the same transaction choice as the van loading
                    // row, so an OL bag is filed under Trans_Id_From.
                    if(model.Status == "OL")
                    {
                        cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id_From);
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id);
                    }
                    cmd.Parameters.AddWithValue("@Bag_Dest_Id", model.Item_Destination_Id);
                    cmd.Parameters.AddWithValue("@Bag_Origin_Id", model.Item_Origin_Id);
                    cmd.Parameters.AddWithValue("@Status", (model.Status == "OLFW") ? "FW" : model.Status);
                    cmd.Parameters.AddWithValue("@route_dest_id",model.Route_Dest_Id);
                    cmd.Parameters.AddWithValue("@User_Id", model.Created_By);
                    // The bag seal takes the model's Bag_Serial, and both weight parameters take
                    // model.Weight.
                    cmd.Parameters.AddWithValue("@bag_seal", model.Bag_Serial);
                    cmd.Parameters.AddWithValue("@mbag_weight", model.Weight);
                    cmd.Parameters.AddWithValue("@weight", model.Weight);
                    cmd.Parameters.AddWithValue("@screen_id", model.Screen_Id);

                    // affectedrows is overwritten here, so the commit decision depends only on
                    // this dispatch write, not on the van loading upsert.
                    affectedrows = await cmd.ExecuteNonQueryAsync();
                    cmd.Parameters.Clear();
                }
                else
                {
                    // Detail rows are written with Item_Type 0, Book_Type_Id 0, Courier_Id 0 and
                    // Heavy true. The update part leaves Status and Short_CN unchanged on an
                    // existing row.
                    query = @"INSERT INTO oms_leopards.dispatch_details
                        (Item_No,Item_Type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, Dispatch_Date, Dispatch_Time, Weight, Pcs, Courier_Id,  Remarks, Heavy,van_no, Trans_Id, User_Id,branch_id,route_dest_id,screen_id)
                        VALUES
                        (@Item_No,@Item_Type, @Short_CN, @Book_Type_Id, @Origin_Id, @Dest_Id, @Status, @Dispatch_Date, @dispatch_time, @Weight, @Pcs, @Courier_Id, @Remarks, @Heavy,@van_no, @Trans_Id, @User_Id,@branch_id,@route_dest_id,@screen_id)
                        on duplicate key update dest_id=@Dest_Id, dispatch_date=@Dispatch_Date, dispatch_time = @dispatch_time, weight=@Weight, pcs=@Pcs, courier_id=@Courier_Id, remarks=@Remarks, heavy= @Heavy,van_no=@van_no, trans_id=@Trans_Id, user_id=@User_Id,route_dest_id=@route_dest_id,screen_id=@screen_id";

                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@Item_No", model.Item.ToUpper());
                    cmd.Parameters.AddWithValue("@Item_Type", 0);
                    // Inside this branch the third character is never M, so this always takes the
                    // SHORT_CN_LENGTH substring from index 2.
                    cmd.Parameters.AddWithValue("@Short_CN", (model.Item.Substring(2, 1).ToUpper() == "M") ? (model.Item.Substring(3, TalroFen.GConst.SHORT_BAG_LENGTH)) : (model.Item.Substring(2, TalroFen.GConst.SHORT_CN_LENGTH)));
                    cmd.Parameters.AddWithValue("@Book_Type_Id", 0);
                    cmd.Parameters.AddWithValue("@Origin_Id", model.Item_Origin_Id);
                    cmd.Parameters.AddWithValue("@Dest_Id", model.Item_Destination_Id);
                    cmd.Parameters.AddWithValue("@dispatch_date", DateTime.Now.Date);
                    cmd.Parameters.AddWithValue("@dispatch_time", DateTime.Now.AddSeconds(-2).ToString("HH:mm:ss"));
                    cmd.Parameters.AddWithValue("@Status", (model.Status == "OLFW") ? "FW" : model.Status);
                    cmd.Parameters.AddWithValue("@pcs", model.Pcs);
                    cmd.Parameters.AddWithValue("@weight", model.Weight);
                    cmd.Parameters.AddWithValue("@Courier_Id", 0);
                    // A null or empty Remarks is stored as an empty string; any other value is
                    // trimmed.
                    cmd.Parameters.AddWithValue("@remarks", (!string.IsNullOrEmpty(model.Remarks) ? model.Remarks.Trim() : ""));
                    cmd.Parameters.AddWithValue("@Heavy", true);
                    cmd.Parameters.AddWithValue("@van_no", model.Van_No);
                    if (model.Status == "OL")
                    {
                        cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id_From);
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id);
                    }
                    cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                    cmd.Parameters.AddWithValue("@route_dest_id", model.Route_Dest_Id);
                    cmd.Parameters.AddWithValue("@User_Id", model.Created_By);
                    cmd.Parameters.AddWithValue("@screen_id", model.Screen_Id);

                    affectedrows = await cmd.ExecuteNonQueryAsync();
                }

                // Committing makes the arrival, the van loading row and the dispatch row durable
                // together. A zero count from the last write leads to the rollback path instead.
                if (affectedrows > 0)
                {
                  transaction.Commit();
                }
                else
                {
                    // This path rolls back, closes and clears the pool itself, because it returns
                    // false rather than throwing.
                    transaction.Rollback();
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    return false;
                }

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return true;
            }
            catch (MySqlException ex)
            {
                // MySQL errors and all other exceptions are handled the same way: roll back, close
                // the connection, rethrow to the caller.
                transaction.Rollback();
                await _con.CloseAsync();
                throw ex;
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                await _con.CloseAsync();
                throw ex;
            }
        }



        /// <summary>
        /// Writes the arrival side of a movement. It marks the online dispatch row as arrived,
        /// upserts van_arrival, then upserts arrival_details or arrival_bag. Only the count from
        /// the van_arrival upsert decides whether it returns true.
        /// </summary>
        private async Task<bool> AddVanArrival(VanLoadingModel model, MySqlConnection _cn, MySqlTransaction _transaction)
        {
            try
            {
                string query = "";

                // Extra items, those with Is_Extra other than 0, skip the arrived flag, so only
                // items expected on the online dispatch get is_arrived = 1.
                if (model.Is_Extra == 0)
                {
                    // An M in the third character selects the online bag table, matched on mbag.
                    // Any other item is matched on item_no in the online details table.
                    if (model.Item.Substring(2, 1).ToUpper() != "M")
                        query = "update oms_leopards_online.dispatch_details set is_arrived = 1 where trans_id = @Trans_Id and item_no = @Item ";
                    else
                        query = "update oms_leopards_online.dispatch_bag set is_arrived = 1 where trans_id = @Trans_Id and mbag = @Item ";

                    await _con.ExecuteAsync(query, new { Trans_Id = model.Trans_Id, Item = model.Item });
                }


                // The existing van_arrival row for this item and branch is copied to the log
                // before the upsert. The update part resets sync and is_deleted to 0 and sets
                // is_none_gp from the parameter.
                query = @"insert into oms_leopards.van_arrival_log select * from oms_leopards.van_arrival where item_no=@item_no and branch_id=@branch_id;
                insert INTO oms_leopards.van_arrival
                (item_no, item_type, arrival_date, arrival_time, branch_id, pcs, status, weight, vol_weight, origin_id, dest_id, Handling_Instruction, Special_Instruction, bag_seal, transit_type, bag_division, van_no, trans_id, route_dest_id, mbag_weight, user_id, is_print, sync, is_deleted, is_extra,is_none_gp,Screen_Id)
                VALUES
                (@item_no, @item_type, @arrival_date,@arrival_time, @branch_id, @pcs, @status, @weight, @vol_weight, @origin_id, @dest_id, @Handling_Instruction, @Special_Instruction, @bag_seal, @transit_type, @bag_division, @van_no, @trans_id, @route_dest_id,@mbag_weight, @user_id, 0, 0, 0, @is_extra,@is_none_gp, @Screen_Id)
                on duplicate key update arrival_date=@arrival_date, arrival_time=@arrival_time,  pcs=@pcs, weight=@weight, vol_weight=@vol_weight, origin_id=@origin_id, dest_id=@dest_id, Handling_Instruction=@Handling_Instruction, Special_Instruction=@Special_Instruction, bag_seal=@bag_seal, transit_type=@transit_type
                ,bag_division=@bag_division, van_no=@van_no, trans_id=@trans_id, route_dest_id=@route_dest_id, mbag_weight=@mbag_weight, user_id=@user_id, is_print=@is_print, sync=0, is_deleted=0, is_extra=@is_extra,is_none_gp=@is_none_gp, Screen_Id=@Screen_Id";

                MySqlCommand cmd = _con.CreateCommand();

                cmd.CommandText = query;
                cmd.Parameters.AddWithValue("@item_no", model.Item.ToUpper());
                cmd.Parameters.AddWithValue("@item_type", 0);
                cmd.Parameters.AddWithValue("@arrival_date", DateTime.Now.Date);
                // The van_arrival time is set three seconds back, and the arrival_details or
                // arrival_bag time further down two seconds back. The two rows therefore normally
                // differ by about one second.
                cmd.Parameters.AddWithValue("@arrival_time", DateTime.Now.AddSeconds(-3).ToString("HH:mm:ss"));
                cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                cmd.Parameters.AddWithValue("@pcs", model.Pcs);
                // Arrival status mapping: OLFW becomes OL, FW becomes AR, and any other status is
                // kept. For example, a model with FW is recorded as arrived (AR) here, and Add
                // later writes it as FW in the dispatch tables.
                cmd.Parameters.AddWithValue("@status",(model.Status =="OLFW")?"OL": ((model.Status =="FW")?"AR":model.Status));
                cmd.Parameters.AddWithValue("@weight", model.Weight);
                cmd.Parameters.AddWithValue("@vol_weight", 0);
                cmd.Parameters.AddWithValue("@origin_id", model.Item_Origin_Id);
                cmd.Parameters.AddWithValue("@dest_id", model.Item_Destination_Id);
                cmd.Parameters.AddWithValue("@Handling_Instruction", "");
                cmd.Parameters.AddWithValue("@Special_Instruction", "");
                cmd.Parameters.AddWithValue("@bag_seal", model.Bag_Serial);
                cmd.Parameters.AddWithValue("@transit_type", "");
                cmd.Parameters.AddWithValue("@bag_division", "");
                // The arrival side records the incoming movement, so the van, transaction and
                // route destination come from the *_From fields rather than from the onward ones.
                cmd.Parameters.AddWithValue("@van_no", model.Van_No_From);
                cmd.Parameters.AddWithValue("@is_print", 0);
                cmd.Parameters.AddWithValue("@trans_id", model.Trans_Id_From);
                cmd.Parameters.AddWithValue("@route_dest_id", model.Route_Dest_Id_From);
                cmd.Parameters.AddWithValue("@mbag_weight", model.Weight);
                cmd.Parameters.AddWithValue("@user_id", model.Created_By);
                cmd.Parameters.AddWithValue("@is_extra", model.Is_Extra);
                // Every van_arrival row written by this method has is_none_gp set to 1.
                cmd.Parameters.AddWithValue("@is_none_gp", 1);
                cmd.Parameters.AddWithValue("@Screen_Id", model.Screen_Id);

                // This count is kept for the return value. The result of the second write below is
                // not checked.
                int affectedrows = await cmd.ExecuteNonQueryAsync();

                // The second write reuses this command and its existing parameters. It only adds,
                // or for bags overrides, the values the second statement needs.
                if (model.Item.Substring(2, 1).ToUpper() != "M")
                {
                    query = @"insert into oms_leopards.arrival_details_log select * from oms_leopards.arrival_details where item_no=@item_no and branch_id=@branch_id;
                    insert INTO oms_leopards.arrival_details
                    (item_no, item_type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, arrival_Date, arrival_Time, Weight, vol_weight, Pcs, Amount, Courier_Id, Client_Id, Remarks, Handling_Instruction, Heavy, Special_Instruction, Van_No, Trans_Id, route_dest_id, Branch_Id, Transit_Type, Is_Print, User_Id, Sync, update_to_local, lut, is_extra,Screen_Id)
                    VALUES
                    (@item_no, @item_type, @Short_CN, 0, @Origin_Id, @Dest_Id, @Status, @arrival_Date,@arrival_t, @Weight, @vol_weight, @Pcs, 0, 0, 0, @Remarks, @Handling_Instruction, 0, @Special_Instruction, @Van_No, @Trans_Id, @route_dest_id, @Branch_Id, @Transit_Type, 0, @User_Id, 0, 0, 0, @is_extra,@Screen_Id)
                    on duplicate key update item_type=@item_type, Origin_Id=@Origin_Id,Dest_Id= @Dest_Id,arrival_Date= @arrival_Date,arrival_Time=@arrival_t, Weight=@Weight, vol_weight=@vol_weight, Pcs=@Pcs,Remarks=@Remarks, Handling_Instruction=@Handling_Instruction,Special_Instruction= @Special_Instruction, Van_No=@Van_No, Trans_Id=@Trans_Id, route_dest_id=@route_dest_id, Transit_Type=@Transit_Type, User_Id=@User_Id,is_extra=@is_extra,Screen_Id=@Screen_Id";

                    // Inside this branch the item is never a bag, so the short CN is always taken
                    // from index 2 with SHORT_CN_LENGTH characters.
                    cmd.Parameters.AddWithValue("@Short_CN", model.Item.Substring(2, TalroFen.GConst.SHORT_CN_LENGTH));
                    cmd.Parameters.AddWithValue("@Remarks", model.Remarks);
                    cmd.Parameters.AddWithValue("@arrival_t", DateTime.Now.AddSeconds(-2).ToString("HH:mm:ss"));

                    cmd.CommandText = query;
                    await cmd.ExecuteNonQueryAsync();
                }
                else
                {
                    // The bag arrival row stores the item origin in bag_origin_id and the item
                    // destination in both bag_dest_id and dest_id, with origin_id 0 and is_print
                    // 1. Its log copy matches on mbag and on item_no, which is '0' for bag rows.
                    query = @"insert into oms_leopards.arrival_bag_log select * from oms_leopards.arrival_bag where mbag=@mbag and item_no=@item_no and branch_id=@branch_id;
                     INSERT INTO oms_leopards.arrival_bag
                    (mbag, item_no, item_type, arrival_date, arrival_time, branch_id, pcs, status, weight,amount, vol_weight, bag_origin_id, bag_dest_id, origin_id, dest_id, Handling_Instruction, Special_Instruction, bag_seal, transit_type, bag_division, van_no, trans_id, route_dest_id, mbag_weight, is_print, user_id, sync, update_to_local, is_deleted, lut, is_extra,Screen_Id)
                    VALUES
                    (@mbag, @item_no, @item_type, @arrival_date, @arrival_t, @branch_id, @pcs, @status, @weight,0, 0,       @origin_id,  @dest_id,   0, @dest_id, @Handling_Instruction, @Special_Instruction, @bag_seal, @transit_type, @bag_division, @van_no, @trans_id, @route_dest_id, @Weight, 1, @user_id, 0, 0, 0, 0, @is_extra,@Screen_Id)
                    on duplicate key update  arrival_date=@arrival_date, arrival_time= @arrival_t, pcs=@pcs, status=@status, weight=@weight,bag_origin_id=@origin_id,  dest_id=@dest_id,  transit_type=@transit_type, bag_division=@bag_division, van_no=@van_no, trans_id=@trans_id, route_dest_id=@route_dest_id, mbag_weight=@mbag_weight, user_id=@user_id, sync=0, update_to_local=0, is_extra=@is_extra,Screen_Id=@screen_id";


                    cmd.Parameters.AddWithValue("@Short_CN", "0");
                    cmd.Parameters.AddWithValue("@mbag", model.Item.ToUpper());
                    // item_no was already bound to the item text for van_arrival. It is changed to
                    // "0" here so the bag row is keyed by mbag alone.
                    cmd.Parameters["@item_no"].Value = "0";
                    cmd.Parameters.AddWithValue("@Remarks", model.Remarks);
                    cmd.Parameters.AddWithValue("@arrival_t", DateTime.Now.AddSeconds(-2).ToString("HH:mm:ss"));

                    cmd.CommandText = query;
                    await cmd.ExecuteNonQueryAsync();
                }


                // Parameters are cleared only on the success path. The false path returns with
                // them still attached to the command.
                if (affectedrows > 0)
                {
                    cmd.Parameters.Clear();
                    return true;
                }

                // A false result makes Add roll back its transaction and return false without
                // writing any dispatch rows.
                return false;
            }
            catch (MySqlException ex)
            {
                // The connection is closed synchronously before rethrowing, so Add receives the
                // exception with the connection already closed.
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }
    }
}

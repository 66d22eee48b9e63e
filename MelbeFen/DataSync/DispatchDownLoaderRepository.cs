/*
 * Writes dispatch data received from elsewhere into the online dispatch tables, one parameterized
 * statement per row through Dapper, and records each manual sync run in a log table. Gatepasses
 * are written with REPLACE, and van loading, bags and dispatch details with INSERT ... ON
 * DUPLICATE KEY UPDATE, so sending the same row again overwrites it instead of failing.
 * SaveGatepass and SaveVanLoading use the instance's shared connection, built from
 * GConst.conStringLocal. The other three methods each open their own connection from a named
 * application connection string. No method uses a transaction, so rows written before a failing
 * row stay written and the exception is rethrown.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.DataSync;
using ELROLIA_Models.DataSync;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;

namespace MelbeFen.DataSync
{
    public class DispatchDownLoaderRepository
    {
        /// <summary>
        /// Shared by SaveGatepass and SaveVanLoading, which each open it at the start and close it
        /// at the end. Calls on one instance must not overlap, because a second OpenAsync on the
        /// already open connection would fail.
        /// </summary>
        MySqlConnection _con;
        public DispatchDownLoaderRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
        }
        /// <summary>
        /// Upserts a single gatepass and returns true once the statement completes. Any failure is
        /// rethrown after the connection is closed, so the method never returns false.
        /// </summary>
        public async Task<bool> SaveGatepass(GatepassAPIModel model)
        {
            var query = string.Empty;
            try
            {
                // REPLACE removes any existing row with the same unique key before inserting.
                // Columns not bound here fall back to their column defaults instead of keeping
                // their old values.
                query = @"replace INTO oms_leopards_online.dispatch_gatepass
                        (van_no,trans_id,route_id, division, driver_id, driver_name, gc_id, gc_name, branch_id, dest_city_id, seal_no, open_date, close_date, is_open, transport_mode, sync, is_deleted, created_by, created_date,remarks,is_combined)
                        VALUES
                        (@van_no,@trans_id,@route_id, @division, @driver_id, @driver_name, @gc_id, @gc_name, @branch_id, @dest_city_id, @seal_no, @open_date, @close_date, @is_open, @transport_mode, @sync, @is_deleted, @created_by, @created_date,@remarks,@is_combined);
                         ";
                await this._con.OpenAsync();
                // open_date and created_date are always set to the current local time of this
                // process, and remarks is always an empty string, whatever the model carries.
                await _con.ExecuteAsync(query, new
                {
                    van_no = model.Van_No,
                    trans_id = model.Trans_Id,
                    route_id = model.Route_Id,
                    division = model.Division,
                    driver_id = model.Driver_Id,
                    branch_id = model.Branch_Id,
                    driver_name = model.Driver_Name,
                    gc_id = model.Gc_Id,
                    gc_name = model.Gc_Name,
                    dest_city_id = model.Dest_City_Id,
                    seal_no = model.Seal_No,
                    open_date = DateTime.Now,
                    close_date = model.Close_Date,
                    is_open = model.Is_Open,
                    transport_mode = model.Transport_Mode,
                    sync = model.Sync,
                    is_deleted = model.Is_Deleted,
                    created_by = model.Created_By,
                    created_date = DateTime.Now,
                    remarks = "",
                    is_combined=model.Is_Combined
                });
                await this._con.CloseAsync();
                // Clears the pool for this connection string, so the next OpenAsync on any
                // connection with the same string creates a new physical connection.
                MySqlConnection.ClearPool(this._con);
                return true;
            }
            catch(Exception ex)
            {
                // Blocks until the close finishes, then rethrows.
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Upserts each van loading row in list order on the shared connection. An empty list opens
        /// and closes the connection and returns true.
        /// </summary>
        public async Task<bool> SaveVanLoading(List<VanLoadingAPIModel> vanLoadings)
        {
            var query = string.Empty;
            try
            {
                await this._con.OpenAsync();
                // Each row is its own statement. If the third of five rows fails, the first two
                // stay in the table and the rest are never sent.
                foreach (var model in vanLoadings)
                {
                    // On a key collision only the columns in the update clause change. Item,
                    // short_no, trans_id, branch_id and modified_date keep their stored values,
                    // and modified_date is set by now() only when the row is first inserted.
                    query = @"INSERT INTO oms_leopards_online.dispatch_van_loading
                        (van_no, Item, short_no, pcs, weight, dispatch_date, dispatch_time, trans_id, branch_id, Route_Dest_Id,item_origin_id, item_destination_id, remarks, bag_serial, created_by, created_date,is_deleted,lut,trans_id_from,Is_Extra,status,modified_date)
                        VALUES
                        (@van_no, @Item, @short_no, @pcs, @weight, @dispatch_date, @dispatch_time, @trans_id, @branch_id, @Route_Dest_Id,@item_origin_id, @item_destination_id, @remarks, @bag_serial, @created_by, @created_date,@is_deleted,@lut,@trans_id_from,@Is_Extra,@status,now())
                         on duplicate key update van_no=@van_no, pcs= @pcs, weight=@weight, dispatch_date=@dispatch_date, dispatch_time=@dispatch_time, Route_Dest_Id=@Route_Dest_Id,item_origin_id=@item_origin_id, item_destination_id=@item_destination_id, remarks=@remarks,bag_serial=@bag_serial, created_by=@created_by, created_date=@created_date,is_deleted=@is_deleted,lut=@lut,trans_id_from=@trans_id_from,Is_Extra=@Is_Extra,status=@status;";
                    // Properties without a matching placeholder in the query are bound but have no
                    // effect on the statement.
                    await _con.ExecuteAsync(query, new
                    {
                        bag_serial = model.Bag_Serial,
                        branch_id = model.Branch_Id,
                        courier_id = model.Courier_Id,
                        dispatch_date = model.Dispatch_Date,
                        dispatch_time = model.Dispatch_Time,
                        Item = model.Item,
                        item_destination_id = model.Item_Destination_Id,
                        item_origin_id = model.Item_Origin_Id,
                        pcs = model.Pcs,
                        remarks = model.Remarks,
                        short_no = model.Short_No,
                        trans_id = model.Trans_Id,
                        Route_Dest_Id = model.Route_Dest_Id,
                        van_no = model.Van_No,
                        weight = model.Weight,
                        is_deleted = model.Is_Deleted,
                        created_by = model.Created_By,
                        created_date = model.Created_Date,
                        lut = model.Lut,
                        trans_id_from = model.Trans_Id_From,
                        Is_Extra= model.Is_Extra,
                        status=model.Status

                    });
                }
                await this._con.CloseAsync();
                return true;

            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Upserts dispatch bags on a connection created for this call only, so it does not depend
        /// on the shared instance connection.
        /// </summary>
        public async Task<bool> SaveDispatchBag(List<BagDispatchAPIModel> bags)
        {
            var query = string.Empty;
            // Read from the application config by name, so a missing entry fails here, before the
            // try block.
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["LeopardConnectionString"].ConnectionString);
            try
            {
                await conn.OpenAsync();
                foreach (var model in bags)
                {
                    // On insert, Status is always 'DP' and sync and is_deleted are always 0,
                    // whatever the model holds. The update clause leaves Status, sync and
                    // is_deleted unchanged, so a bag already in the table keeps those values.
                    query = @"INSERT INTO oms_leopards_online.dispatch_bag
                            (mbag, item_no,short_no,item_type, dispatch_date, dispatch_time, branch_id, Status, Pcs, Weight,Vol_Weight, bag_dest_id, bag_origin_id,origin_id,dest_id, bag_seal, transit_type, bag_division, van_no, trans_id, is_print, user_id, sync, is_deleted,Handling_Instruction,Special_Instruction,lut,Route_Dest_Id,is_arrived)
                            VALUES
                            (@Mbag,@Item_No,@short_no,@item_type, @Dispatch_Date, @Dispatch_Time, @Branch_Id,'DP',@Pcs, @Weight,@Vol_Weight, @Bag_Dest_Id, @Bag_Origin_Id,@origin_id,@dest_id, @Bag_Seal, @Transit_Type, @Bag_Division,@van_no, @trans_id, @is_print, @User_Id, 0, 0,@Handling_Instruction,@Special_Instruction,@lut,@Route_Dest_Id,@is_arrived)
                            on duplicate key update Bag_Dest_Id=@Bag_Dest_Id, Dispatch_Date=@dispatch_date, Dispatch_Time=@Dispatch_Time, Weight=@weight, Pcs=@pcs,van_no=@van_no,
                            Trans_Id=@Trans_Id,Bag_Origin_Id=@Bag_Origin_Id,Transit_Type=@Transit_Type,bag_seal=@bag_seal,User_Id=@User_Id,bag_division=@bag_division,lut=@lut,Route_Dest_Id=@Route_Dest_Id";

                    await conn.ExecuteAsync(query, new
                    {
                        short_no = model.Short_No,
                        Bag_Dest_Id = model.Bag_Dest_Id,
                        Bag_Division = model.Bag_Division,
                        Mbag = model.Mbag,
                        Bag_Origin_Id = model.Bag_Origin_Id,
                        Bag_Seal = model.Bag_Seal,
                        Branch_Id = model.Branch_Id,
                        Dest_Id = model.Dest_Id,
                        Dispatch_Date = model.Dispatch_Date,
                        Dispatch_Time = model.Dispatch_Time,
                        Is_Deleted = model.Is_Deleted,
                        Is_Print = model.Is_Print,
                        Item_No = model.Item_No,
                        Item_Type = model.Item_Type,
                        Origin_Id = model.Origin_Id,
                        Pcs = model.Pcs,
                        Status = model.Status,
                        Trans_Id = model.Trans_Id,
                        Transit_Type = model.Transit_Type,
                        User_Id = model.User_Id,
                        van_no = model.Van_No,
                        Weight = model.Weight,
                        Vol_Weight=model.Vol_Weight,
                        Lut = model.Lut,
                        Route_Dest_Id = model.Route_Dest_Id,
                        Handling_Instruction = model.Handling_Instruction,
                        Special_Instruction = model.Special_Instruction,
                        Activity = model.Activity,
                        Is_Arrived=model.Is_Arrived
                    });
                }
                // Only reached when every row succeeded.
                await conn.CloseAsync();
                return true;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Upserts dispatch detail rows one at a time on a connection of its own, in the same
        /// pattern as SaveDispatchBag.
        /// </summary>
        public async Task<bool> SaveDispatchDetails(List<DispatchAPIModel> details)
        {
            var query = string.Empty;
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["LeopardConnectionString"].ConnectionString);
            try
            {
                await conn.OpenAsync();
                foreach (var model in details)
                {
                    // Unlike the bag upsert, Status comes from the model on insert. On a collision
                    // the update clause leaves Status, Item_Type, Short_CN, Book_Type_Id,
                    // Origin_Id and Handling_Instruction as stored and overwrites the listed
                    // columns.
                    query = @"INSERT INTO oms_leopards_online.dispatch_details
                      (Item_No,Item_Type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, Dispatch_Date, Dispatch_Time, Weight,Vol_Weight, Pcs, Amount, Courier_Id,  Client_Id, Remarks, Handling_Instruction, Heavy, Special_Instruction, Trans_Id, Bag_Origin_Id, Transit_Type,bag_no,bag_seal,bag_dest_id,Branch_Id, User_Id,bag_division,activity,lut,Route_Dest_Id,is_arrived,van_no)
                        VALUES
                        (@Item_No,@Item_Type, @Short_CN, @Book_Type_Id, @Origin_Id, @Dest_Id, @Status, @Dispatch_Date, @Dispatch_Time, @Weight,@Vol_Weight, @Pcs, @Amount, @Courier_Id, @Client_Id, @Remarks, @Handling_Instruction, @Heavy, @Special_Instruction, @Trans_Id, @Bag_Origin_Id, @Transit_Type,@bag_no,@bag_seal,@bag_dest_id,@Branch_Id, @User_Id,@bag_division,@activity,@lut,@Route_Dest_Id,@is_arrived,@van_no)
                        on duplicate key update Dest_Id=@dest_id, Dispatch_Date=@dispatch_date, Dispatch_Time=@Dispatch_Time, Weight=@weight, Pcs=@pcs, Amount=@amount, Courier_Id=@Courier_Id,  Client_Id=@Client_Id,
                        Remarks=@Remarks, Heavy=@Heavy,van_no=@van_no, Trans_Id=@Trans_Id,Bag_Origin_Id=@Bag_Origin_Id,Transit_Type=@Transit_Type,bag_no=@bag_no,bag_seal=@bag_seal,bag_dest_id=@bag_dest_id,User_Id=@User_Id,bag_division=@bag_division,lut=@lut,activity=@activity,Route_Dest_Id=@Route_Dest_Id";

                    await conn.ExecuteAsync(query, new
                    {
                        Amount = model.Amount,
                        Bag_Dest_Id = model.Bag_Dest_Id,
                        Bag_Division = model.Bag_Division,
                        Bag_No = model.Bag_No,
                        Bag_Origin_Id = model.Bag_Origin_Id,
                        Bag_Seal = model.Bag_Seal,
                        Bag_Type = model.Bag_Type,
                        Book_Type_Id = model.Book_Type_Id,
                        Branch_Id = model.Branch_Id,
                        Category = model.Category,
                        Client_Id = model.Client_Id,
                        Courier_Id = model.Courier_Id,
                        Dest_Id = model.Dest_Id,
                        Dispatch_Date = model.Dispatch_Date,
                        Dispatch_Time = model.Dispatch_Time,
                        Is_Deleted = model.Is_Deleted,
                        Is_Print = model.Is_Print,
                        Item_No = model.Item_No,
                        Item_Type = model.Item_Type,
                        Mbag = model.Mbag,
                        Origin_Id = model.Origin_Id,
                        Pbag = model.Pbag,
                        Pcs = model.Pcs,
                        Remarks = model.Remarks,
                        Route_Dest_Id = model.Route_Dest_Id,
                        Short_CN = model.Short_CN,
                        Station_Id = model.Station_Id,
                        Status = model.Status,
                        Trans_Id = model.Trans_Id,
                        Transit_Type = model.Transit_Type,
                        User_Id = model.User_Id,
                        van_no = model.Van_No,
                        Weight = model.Weight,
                        Handling_Instruction = model.Handling_Instruction,
                        Heavy = model.Heavy,
                        Special_Instruction = model.Special_Instruction,
                        Vol_Weight = model.Vol_Weight,
                        Activity = model.Activity,
                        Lut = model.Lut,
                        Is_Arrived=model.Is_Arrived
                    });
                }
                await conn.CloseAsync();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Adds one row describing a manual sync run. Callers can use the three downloaded fields
        /// to record which of van loading, bags and details were fetched for the given sync_key.
        /// </summary>
        public async Task<bool> SaveSyncLog(DataSyncLogModel model)
        {
            var query = string.Empty;
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["LeopardConnectionString"].ConnectionString);
            try
            {
                await conn.OpenAsync();

                // Targets the non-online schema and is a plain INSERT with no duplicate handling,
                // so a key collision surfaces as the rethrown exception.
                query = @"INSERT INTO oms_leopards.manual_sync_log
                      (sync_key, user_id, branch_id, sync, screen_id, van_loading_downloaded, bags_downloaded, details_downloaded)
                        VALUES
                        (@sync_key, @user_id, @branch_id, @sync, @screen_id, @van_loading_downloaded, @bags_downloaded, @details_downloaded)";

                await conn.ExecuteAsync(query, new
                {
                    sync_key = model.Sync_Key,
                    user_id = model.User_Id,
                    branch_id = model.Branch_Id,
                    screen_id = model.Screen_Id,
                    Sync = model.Sync,
                    van_loading_downloaded = model.Van_Loading_Downloaded,
                    bags_downloaded = model.Bags_Downloaded,
                    details_downloaded = model.Details_Downloaded
                });

                await conn.CloseAsync();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

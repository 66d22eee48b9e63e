/*
 * Copies dispatch records for one transaction into the local MySQL database. The Get methods read
 * details, bags, van loading and a gatepass from the oms_leopards schema over whatever connection
 * string the caller passes. The matching Save methods take those same model types and write them
 * into oms_leopards_online through the local connection string. Each method opens and closes its
 * own connection, so the only shared state is the two connection strings set in the constructor.
 * The dispatch Save methods stamp every row with a fixed lut value and report failure as false,
 * while SaveShipperAdvice rethrows instead.
 */
using Dapper;
using TalroFen;
using ELROLIA_Models.DataSync;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;

namespace MelbeFen.DataSync
{
    /// <summary>
    /// Holds no open connections between calls, so one instance can serve several fetch-and-save
    /// rounds in sequence.
    /// </summary>
    public class ManuallyDataDownloadFromOrign
    {
        /// <summary>
        /// Used only by getLocalBranches to read the branch list.
        /// </summary>
        string connStringOnline;
        /// <summary>
        /// Target of every Save method; the Get methods ignore it and use the string they are
        /// given.
        /// </summary>
        string connStringLocal;
        /// <summary>
        /// Both strings are copied once here, so later changes to GConst do not reach an existing
        /// instance.
        /// </summary>
        public ManuallyDataDownloadFromOrign()
        {
            connStringLocal = GConst.conStringLocal;
            connStringOnline = GConst.conStringOnline;
        }


        /// <summary>
        /// Reads the branch list from the online database, not the local one.
        /// </summary>
        public async Task<List<ServerInfoModel>> getLocalBranches()
        {
            var query = string.Empty;
            var conn = new MySqlConnection(connStringOnline);
            try
            {
                await conn.OpenAsync();
                // The length(trim(local_ip))>1 test drops branches whose IP is NULL, blank or a
                // single character, because a NULL length makes the comparison fail.
                query = "SELECT branch_id,branch_name,local_ip FROM oms_leopards.branch where is_operate_local=true and length(trim(local_ip))>1";
                var result = await conn.QueryAsync<ServerInfoModel>(query, new { });
                await conn.CloseAsync();
                // The cast succeeds because Dapper buffers results into a List by default; an
                // unbuffered query would make it throw.
                return (List<ServerInfoModel>)result;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Fetches every dispatch_details row for one transaction from the database named by
        /// connStr; the result can go straight to Save.
        /// </summary>
        public async Task<List<DispatchAPIModel>> GetDispatch(string connStr, long TransId)
        {
            var query = string.Empty;
            var conn = new MySqlConnection(connStr);
            try
            {
                query = "select * from oms_leopards.dispatch_details where trans_id=@TransId";
                await conn.OpenAsync();
                var list = await conn.QueryAsync<DispatchAPIModel>(query, new { TransId });
                await conn.CloseAsync();
                return (List<DispatchAPIModel>)list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fetches the bags for the transaction; the result is the input SaveBag expects.
        /// </summary>
        public async Task<List<BagDispatchAPIModel>> GetDispatchBag(string connStr, long TransId)
        {
            var query = string.Empty;
            var conn = new MySqlConnection(connStr);
            try
            {
                query = "select * from oms_leopards.dispatch_bag where trans_id=@TransId";
                await conn.OpenAsync();
                var list = await conn.QueryAsync<BagDispatchAPIModel>(query, new { TransId });
                await conn.CloseAsync();
                return (List<BagDispatchAPIModel>)list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fetches van loading rows for the transaction; the result is the input SaveLoading
        /// expects.
        /// </summary>
        public async Task<List<VanLoadingAPIModel>> GetVanLoading(string connStr, long TransId)
        {
            var query = string.Empty;
            var conn = new MySqlConnection(connStr);
            try
            {
                query = "select * from oms_leopards.dispatch_van_loading where trans_id=@TransId";
                await conn.OpenAsync();
                var list = await conn.QueryAsync<VanLoadingAPIModel>(query, new { TransId });
                await conn.CloseAsync();
                return (List<VanLoadingAPIModel>)list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// One transaction can have a gatepass per destination city, so both keys narrow the
        /// lookup; the result is null when no row matches.
        /// </summary>
        public async Task<GatepassAPIModel> GetGatepass(string connStr, long TransId, uint RouteDest)
        {
            var query = string.Empty;
            var conn = new MySqlConnection(connStr);
            try
            {
                query = "select * from oms_leopards.dispatch_gatepass where trans_id=@TransId and dest_city_id=@RouteDest";
                await conn.OpenAsync();
                var list = await conn.QueryAsync<GatepassAPIModel>(query, new { TransId, RouteDest });
                await conn.CloseAsync();
                return list.FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes all rows over one connection with no transaction, so a failure midway leaves the
        /// earlier rows saved and returns false.
        /// </summary>
        public async Task<bool> SaveLoading(List<VanLoadingAPIModel> vanLoadings)
        {
            var query = string.Empty;
            var conn = new MySqlConnection(connStringLocal);
            try
            {
                await conn.OpenAsync();
                foreach (var model in vanLoadings)
                {
                    // REPLACE deletes any row that clashes on a unique key and inserts the new
                    // one, so every column is overwritten, not merged.
                    query = @"replace INTO oms_leopards_online.dispatch_van_loading
                        (van_no, Item, short_no, pcs, weight, dispatch_date, dispatch_time, trans_id, branch_id, route_dest_Id, item_origin_id, item_destination_id, remarks, bag_serial, sync, is_deleted, created_by, created_date, modified_by, modified_date, lut,trans_id_from,is_extra,screen_id)
                        VALUES
                        (@van_no, @Item, @short_no, @pcs, @weight, @dispatch_date, @dispatch_time, @trans_id, @branch_id, @Route_Dest_Id,@item_origin_id, @item_destination_id, @remarks, @bag_serial, @sync, @is_deleted, @created_by, @created_date, @modified_by, @modified_date, @lut,@trans_id_from,@is_extra,@screen_id);";

                    // Sync and is_extra are fixed at 1 and 0 whatever the model holds.
                    // Placeholders such as @Route_Dest_Id differ only in letter case from the
                    // property names, so binding depends on case-insensitive name matching.
                    await conn.ExecuteAsync(query, new { model.Bag_Serial, model.Branch_Id, model.Courier_Id, model.Dispatch_Date, model.Dispatch_Time, model.Item, model.Item_Destination_Id, model.Item_Origin_Id, model.Pcs, model.Remarks, model.Short_No, model.Trans_Id, model.Route_Dest_Id, model.Van_No, model.Weight, model.Is_Deleted, model.Created_By, model.Created_Date, Lut = 999999999, Sync = 1, model.Modified_By, model.Modified_Date, model.Trans_Id_From, is_extra = 0, model.Screen_Id });
                }
                await conn.CloseAsync();

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Branchid is the branch doing the save; it decides both the stored branch_id and whether
        /// the gatepass is treated as this branch's own.
        /// </summary>
        public async Task<bool> SaveGatepass(GatepassAPIModel model, uint Branchid)
        {
            var query = string.Empty;
            var conn = new MySqlConnection(connStringLocal);
            try
            {
                await conn.OpenAsync();
                // On a key clash only the closing fields, lut, Update_To_Local and is_Combined
                // change, so the first open_date, driver and seal values are kept.
                query = @"insert INTO oms_leopards_online.dispatch_gatepass
                        (van_no,trans_id,route_id, division, driver_id, driver_name, gc_id, gc_name, branch_id, dest_city_id, seal_no, open_date, close_date, is_open, transport_mode, sync, is_deleted, created_by, created_date,lut,update_to_local,is_Combined)
                        VALUES
                        (@van_no,@trans_id,@route_id, @division, @driver_id, @driver_name, @gc_id, @gc_name, @branch_id, @dest_city_id, @seal_no, @open_date, @close_date, @is_open, @transport_mode, @sync, @is_deleted, @created_by, @created_date,@lut,@update_to_local,@is_Combined)
                        on duplicate key update close_date=@close_date, is_open=@is_open,lut=@lut,Update_To_Local=@Update_To_Local,is_Combined=@is_Combined;";

                // Example: model.Branch_Id 5, Branchid 7, model.Is_Open false gives is_open true,
                // Update_To_Local 0 and close_date = model.Close_Date, because the close date
                // follows the model's own Is_Open, not the overridden one. With Branchid 5 and
                // Is_Open true, it stores is_open true, Update_To_Local 1 and the fixed constant
                // date as close_date. open_date is always the current time, but it only lands on a
                // fresh insert.
                await conn.ExecuteAsync(query, new { model.Van_No, model.Route_Id, model.Trans_Id, model.Division, model.Driver_Id, Branch_Id = Branchid, model.Driver_Name, model.Gc_Id, model.Gc_Name, model.Dest_City_Id, model.Seal_No, Open_date = DateTime.Now, Close_date = model.Is_Open ? Convert.ToDateTime("01/01/1999") : model.Close_Date, Is_Open = model.Branch_Id == Branchid ? model.Is_Open : true, model.Transport_Mode, model.Sync, Update_To_Local = model.Branch_Id == Branchid ? 1 : 0, model.Is_Deleted, model.Created_By, model.Created_Date, Lut = 999999999, model.Is_Combined });
                await conn.CloseAsync();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves each bag in turn over one connection; a failure stops the loop, keeps the bags
        /// already written and returns false.
        /// </summary>
        public async Task<bool> SaveBag(List<BagDispatchAPIModel> bags)
        {
            var query = string.Empty;
            var conn = new MySqlConnection(connStringLocal);
            try
            {
                await conn.OpenAsync();
                foreach (var model in bags)
                {
                    // Status is written as 'DP', and sync and is_deleted as 0, only when the row
                    // is new; the update branch leaves the existing status and flags untouched.
                    query = @"insert INTO oms_leopards_online.dispatch_bag
                            (mbag, item_no,short_no,item_type, dispatch_date, dispatch_time, branch_id, Status, Pcs, Weight,Vol_Weight, bag_dest_id, bag_origin_id,origin_id,dest_id, bag_seal, transit_type, bag_division, van_no, trans_id, is_print, user_id, sync, is_deleted,Handling_Instruction,Special_Instruction,lut,Route_Dest_Id,Mbag_Weight)
                            VALUES
                            (@Mbag,@Item_No,@short_no,@item_type, @Dispatch_Date, @Dispatch_Time, @Branch_Id,'DP',@Pcs, @Weight,@Vol_Weight, @Bag_Dest_Id, @Bag_Origin_Id,@origin_id,@dest_id, @Bag_Seal, @Transit_Type, @Bag_Division,@van_no, @trans_id, @is_print, @User_Id, 0, 0,@Handling_Instruction,@Special_Instruction,@lut,@Route_Dest_Id,@Mbag_Weight)
                            on duplicate key update Bag_Dest_Id=@Bag_Dest_Id, Dispatch_Date=@dispatch_date, Dispatch_Time=@Dispatch_Time, Weight=@weight, Pcs=@pcs,van_no=@van_no,
                            Trans_Id=@Trans_Id,Bag_Origin_Id=@Bag_Origin_Id,Transit_Type=@Transit_Type,bag_seal=@bag_seal,User_Id=@User_Id,bag_division=@bag_division,lut=@lut,Route_Dest_Id=@Route_Dest_Id,Mbag_Weight=@Mbag_Weight";

                    // short_no is always bound as the string "0", replacing whatever the model
                    // carries.
                    await conn.ExecuteAsync(query, new { model.Bag_Dest_Id, model.Bag_Division, short_no = "0", model.Mbag, model.Bag_Origin_Id, model.Bag_Seal, model.Branch_Id, model.Dest_Id, model.Dispatch_Date, model.Dispatch_Time, model.Is_Deleted, model.Is_Print, model.Item_No, model.Item_Type, model.Origin_Id, model.Pcs, model.Status, model.Trans_Id, model.Transit_Type, model.User_Id, model.Van_No, model.Weight, model.Vol_Weight, model.Handling_Instruction, model.Special_Instruction, model.Activity, model.Route_Dest_Id, model.Mbag_Weight, Lut = 999999999 });
                }
                await conn.CloseAsync();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Upserts dispatch detail rows one at a time; rows written before an error stay in place.
        /// </summary>
        public async Task<bool> Save(List<DispatchAPIModel> details)
        {
            var query = string.Empty;
            var conn = new MySqlConnection(connStringLocal);
            try
            {
                await conn.OpenAsync();
                foreach (var model in details)
                {
                    // The duplicate-key branch refreshes routing, weight, bag and user fields but
                    // never changes Item_No, Item_Type, Origin_Id or Status of an existing row.
                    query = @"INSERT INTO oms_leopards_online.dispatch_details
                      (id,Item_No,Item_Type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, Dispatch_Date, Dispatch_Time, Weight,Vol_Weight, Pcs, Amount, Courier_Id,  Client_Id, Remarks, Handling_Instruction, Heavy, Special_Instruction, Trans_Id, Bag_Origin_Id, Transit_Type,bag_no,bag_seal,bag_dest_id,Branch_Id, User_Id,bag_division,activity,lut,route_dest_id,van_no)
                        VALUES
                        (@id,@Item_No,@Item_Type, @Short_CN, @Book_Type_Id, @Origin_Id, @Dest_Id, @Status, @Dispatch_Date, @Dispatch_Time, @Weight,@Vol_Weight, @Pcs, @Amount, @Courier_Id, @Client_Id, @Remarks, @Handling_Instruction, @Heavy, @Special_Instruction, @Trans_Id, @Bag_Origin_Id, @Transit_Type,@bag_no,@bag_seal,@bag_dest_id,@Branch_Id, @User_Id,@bag_division,@activity,@lut,@route_dest_id,@van_no)
                        on duplicate key update Dest_Id=@dest_id, Dispatch_Date=@dispatch_date, Dispatch_Time=@Dispatch_Time, Weight=@weight, Pcs=@pcs, Amount=@amount, Courier_Id=@Courier_Id,  Client_Id=@Client_Id,
                        Remarks=@Remarks, Heavy=@Heavy,van_no=@van_no, Trans_Id=@Trans_Id,Bag_Origin_Id=@Bag_Origin_Id,Transit_Type=@Transit_Type,bag_no=@bag_no,bag_seal=@bag_seal,bag_dest_id=@bag_dest_id,User_Id=@User_Id,bag_division=@bag_division,lut=@lut,activity=@activity,route_dest_id=@route_dest_id";
                    await conn.ExecuteAsync(query, new { model.Amount, model.Bag_Dest_Id, model.Bag_Division, model.Bag_No, model.Bag_Origin_Id, model.Bag_Seal, model.Bag_Type, model.Book_Type_Id, model.Branch_Id, model.Category, model.Client_Id, model.Courier_Id, model.Dest_Id, model.Dispatch_Date, model.Dispatch_Time, model.Is_Deleted, model.Is_Print, model.Item_No, model.Item_Type, model.Mbag, model.Origin_Id, model.Pbag, model.Pcs, model.Remarks, model.Short_CN, model.Station_Id, model.Status, model.Trans_Id, model.Transit_Type, model.User_Id, model.Van_No, model.Weight, model.Handling_Instruction, model.Heavy, model.Special_Instruction, model.Vol_Weight, model.Activity, model.Route_Dest_Id, Lut = 999999999 });
                }
                await conn.CloseAsync();
                return true;
            }
            catch (Exception ex)
            {
                // Unlike the other Save methods, this one closes the connection before reporting
                // failure.
                await conn.CloseAsync();
                return false;
            }
        }

        /// <summary>
        /// Writes to the elrolia schema, not oms_leopards_online, and sets no lut value.
        /// </summary>
        public async Task<bool> SaveShipperAdvice(List<ShipperAdviceModel> booking)
        {
            var query = string.Empty;
            var conn = new MySqlConnection(connStringLocal);
            try
            {
                await conn.OpenAsync();
                foreach (var model in booking)
                {
                    // REPLACE makes each save a full overwrite by key, and attempt_counter is
                    // reset to 0 and delete_type to a fixed literal on every write.
                    query = @"replace INTO elrolia.oms_shipper_advice (id, cn_number, origin_id, courier_id, cour_date, cour_time, dest_id, product, status, reason, client_id, shipper_name, shipper_mobile, shipper_address, consignee_name, consignee_mobile, consignee_address, shipper_advice_status, shipper_remarks, order_id, created_date, created_time, modified_date, remarks, delete_type, attempt_counter, user_id, station_id, activity, last_updated_on) 
                            values (@id, @cn_number, @origin_id, @courier_id, @cour_date, @cour_time, @dest_id, @product, @status, @reason, @client_id, @shipper_name, @shipper_mobile, @shipper_address, @consignee_name, @consignee_mobile, @consignee_address, @shipper_advice_status, @shipper_remarks, @order_id, @created_date, @created_time,@modified_date, @remarks,'', 0, @user_id, @station_id, @activity, @last_updated_on)";
                    await conn.ExecuteAsync(query, new
                    {
                        model.Activity,
                        model.Client_Id,
                        model.CN_Number,
                        model.Courier_Id,
                        model.Cour_Date,
                        model.Cour_Time,
                        model.Created_Date,
                        model.Created_Time,
                        model.Dest_Id,
                        model.Id,
                        model.Last_Updated_On,
                        model.Modified_Date,
                        model.Origin_Id,
                        model.Product,
                        model.Reason,
                        model.Remarks,
                        model.Order_Id,
                        model.Shipper_Address,
                        model.Shipper_Mobile,
                        model.Shipper_Name,
                        model.Consignee_Address,
                        model.Consignee_Mobile,
                        model.Consignee_Name,
                        model.Shipper_Advice_Status,
                        model.Shipper_Remarks,
                        model.Station_Id,
                        model.Status,
                        model.User_Id
                    });
                }
                await conn.CloseAsync();
                return true;
            }
            catch (Exception ex)
            {
                // Failures reach the caller as exceptions here, whereas the dispatch Save methods
                // return false.
                throw ex;
            }
        }



    }
}

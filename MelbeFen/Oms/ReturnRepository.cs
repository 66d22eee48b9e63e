/*
 * Reads and writes status 'RO' rows in the MySQL dispatch and arrival tables through Dapper, over
 * one MySqlConnection held for the life of the repository. Master bags use dispatch_bag and
 * arrival_bag keyed by mbag, while other bags and items use dispatch_details and arrival_details
 * keyed by bag_no. The third character of a bag number, or a Bag_Type of "M", chooses the table
 * family. Every method opens the shared connection, runs its SQL and closes it again, so calls on
 * one instance must not overlap. Writes copy the current row into a matching _log table before
 * changing or deleting it, and the report methods set is_print, which CheckMbagPrint later counts.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelbeFen.Oms
{
    public class ReturnRepository : IReturnRepository
    {
        /// <summary>
        /// Every method in the class shares this connection. It is opened at the start of each call
        /// and closed before the method returns or inside its catch blocks.
        /// </summary>
        private MySqlConnection _con;
        public ReturnRepository()
        {
            // Building the connection from GConst.conStringLocal does not open it. Opening happens
            // in each method.
            _con = new MySqlConnection(GConst.conStringLocal);
        }
        /// <summary>
        /// Returns each item in a bag, taken from both dispatch and arrival rows, with origin
        /// branch, destination city and bag-origin branch names joined in. Returns null when any
        /// exception occurs, so null means an error and an empty list means no rows.
        /// </summary>
        public async Task<List<DispatchModel>> GetReturnByBagNo(string bagno)
        {
            try
            {
                string query = "";
                // The character at index 2 picks the tables. "abm7" becomes "M" after ToUpper and
                // reads the master-bag tables by mbag, while "XYP7" reads the detail tables by
                // bag_no. A bag number shorter than three characters throws
                // ArgumentOutOfRangeException, which the catch turns into null.
                if (bagno.Substring(2, 1).ToUpper() == "M")
                {
                    // The dispatch half takes only 'RO' rows, and the arrival half takes every row
                    // for the bag. The dispatch half puts a literal 0 where the arrival half has
                    // is_extra. Arrival dates are aliased to Dispatch_Date and Dispatch_Time so
                    // both halves fill the same DispatchModel properties. UNION drops identical
                    // rows, and group by item_no leaves one row per item.
                    query = @"select u.*,o.branch_name as Origin, o.branch_code as Origin_Short_Name,
                    d.city_name as Destination, d.city_short_name as Dest_Short_Name,
                    bo.branch_name as bag_Origin,bo.branch_code as Bag_Short_Origin
                    from
                    (SELECT   mbag, item_no, r.branch_id, pcs, status, weight, vol_weight, bag_origin_id, bag_dest_id, origin_id, dest_id, 0,
                    dispatch_Date, dispatch_time
                    FROM oms_leopards.dispatch_bag r
                    where mbag = @bag and status = 'RO' 
                    union
                    SELECT   mbag, item_no, r.branch_id, pcs, status, weight, vol_weight, bag_origin_id, bag_dest_id, origin_id, dest_id, is_extra,
                    Arrival_Date as Dispatch_Date, Arrival_time as Dispatch_Time
                    FROM oms_leopards.arrival_bag r
                    where mbag = @bag ) u
                    LEFT JOIN oms_leopards.branch o on o.branch_id = u.origin_id
                    LEFT JOIN oms_leopards.city d on d.city_id = u.dest_id
                    LEFT JOIN oms_leopards.branch bo on bo.branch_id = u.bag_origin_id
                    group by item_no";
                }
                else if (bagno.Substring(2, 1).ToUpper() == "P")
                {
                    // Same shape as the master-bag query, but it reads dispatch_details and
                    // arrival_details and filters on bag_no.
                    query = @"select u.*,o.branch_name as Origin, o.branch_code as Origin_Short_Name,
                    d.city_name as Destination, d.city_short_name as Dest_Short_Name,
                    bo.branch_name as bag_Origin,bo.branch_code as Bag_Short_Origin
                    from
                    (SELECT   bag_no, item_no, r.branch_id, pcs, status, weight, vol_weight, bag_origin_id, bag_dest_id, origin_id, dest_id, 0,
                    dispatch_Date, dispatch_time
                    FROM oms_leopards.dispatch_details r
                    where bag_no = @bag and status = 'RO' 
                    union
                    SELECT   bag_no, item_no, r.branch_id, pcs, status, weight, vol_weight, bag_origin_id, bag_dest_id, origin_id, dest_id, is_extra,
                    Arrival_Date as Dispatch_Date, Arrival_time as Dispatch_Time
                    FROM oms_leopards.arrival_details r
                    where bag_no = @bag ) u
                    LEFT JOIN oms_leopards.branch o on o.branch_id = u.origin_id
                    LEFT JOIN oms_leopards.city d on d.city_id = u.dest_id
                    LEFT JOIN oms_leopards.branch bo on bo.branch_id = u.bag_origin_id
                    group by item_no";
                }
                await _con.OpenAsync();
                // Clears the pool's idle connections for this connection string, so later opens
                // start fresh physical connections.
                MySqlConnection.ClearPool(_con);
                // Dapper binds @bag from the anonymous object and maps result columns to
                // DispatchModel properties by name.
                var rs = await _con.QueryAsync<DispatchModel>(query, new { bag = bagno.ToString() });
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

        /// <summary>
        /// Looks an item up in van_arrival, arrival_bag and arrival_details together. It keeps only
        /// the first row after sorting by activity in descending order, so the highest activity
        /// value wins. It returns the default value when nothing matches and null on any exception.
        /// </summary>
        public async Task<ArrivalModel> GetByItemNo(string ItemNo)
        {
            try
            {
                // The tenth column holds the bag number: mbag or bag_no, or a blank string for van
                // arrivals. Courier_Id is a literal 0 in every branch, so cour_code and cour_name
                // come from a courier row whose courier_id is 0, if one exists.
                string query = @"select t.*,c.cour_code,c.cour_name,t.branch_id, branch_name as Origin, branch_code as Origin_Short_Name from (
                SELECT item_no,0 as Book_Type_Id, Origin_Id, Status, 0 as Courier_Id, Van_No, Activity,pcs,weight,'', branch_id
                FROM oms_leopards.van_arrival where item_no =  @ItemNo 
                union
                SELECT item_no,0 as Book_Type_Id, Origin_Id, Status, 0 as Courier_Id, Van_No, Activity,pcs,weight,mbag , branch_id
                FROM oms_leopards.arrival_bag where item_no =  @ItemNo
                union
                SELECT item_no,0 as Book_Type_Id, Origin_Id, Status, 0 as Courier_Id, Van_No, Activity,pcs,weight,bag_no , branch_id
                FROM oms_leopards.arrival_details where item_no =  @ItemNo ) as t
                Left join oms_leopards.courier c on t.courier_id = c.courier_id 
                left join oms_leopards.branch d on t.origin_id=d.branch_id
                order by activity desc;";
                
                await _con.OpenAsync();
                MySqlConnection.ClearPool(_con);
                var rs = await _con.QueryAsync<ArrivalModel>(query, new { ItemNo = ItemNo.ToString() });
                await _con.CloseAsync();
                return rs.FirstOrDefault();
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
        /// Writes one item as status 'RO' to dispatch_bag when Bag_Type is exactly "M". Any other
        /// Bag_Type, including null, writes to dispatch_details. Before the write, the existing row
        /// is copied to the log table. Returns true when the command reports affected rows, and
        /// rethrows any exception after closing the connection.
        /// </summary>
        public async Task<bool> AddReturnToOrigin(DispatchModel model)
        {
            GenericResponse result = new GenericResponse();
            try
            {
                string query = string.Empty;
                // The comparison is ordinal and case-sensitive, so "m" takes the detail branch.
                if (model.Bag_Type == "M")
                {
                    // Both statements go in one command. The existing row for this mbag, item and
                    // branch is copied to dispatch_bag_log first, so the prior version survives
                    // the upsert. Both the new row and the updated row get is_print 0, trans_id 0
                    // and sync 0, which leaves the item unprinted for MBagReport and
                    // CheckMbagPrint.
                    query = @"
                        INSERT INTO oms_leopards.dispatch_bag_log 
                        select * from oms_leopards.dispatch_bag where mbag=@mbag and item_no=@item_no and branch_id=@branch_id;
                        
                        INSERT INTO oms_leopards.dispatch_bag
                        (mbag, item_no,item_type, dispatch_date, dispatch_time, branch_id, Status, Pcs, Weight,Vol_Weight, bag_dest_id, bag_origin_id,origin_id,dest_id, bag_seal, transit_type, bag_division, van_no, trans_id, is_print, user_id, sync, is_deleted,Handling_Instruction,Special_Instruction,product,screen_id)
                         VALUES
                        (@Mbag,@Item_No,@item_type, @Dispatch_Date, @Dispatch_Time, @Branch_Id,'RO',@Pcs, @Weight,@Vol_Weight, @Bag_Dest_Id, @Bag_Origin_Id,@origin_id,@dest_id, @Bag_Seal, @Transit_Type, @Bag_Division,null, 0, 0, @User_Id, 0, 0,@Handling_Instruction,@Special_Instruction,@product,@screen_id)
                        on duplicate key update mbag = @mbag, dispatch_date = @dispatch_date, dispatch_time =@Dispatch_Time, Status = 'RO', Pcs = @Pcs, Weight = @Weight,
                        Vol_Weight = @Vol_Weight, bag_dest_id = @Bag_Dest_Id, bag_origin_id = @Bag_Origin_Id,origin_id = @origin_id,dest_id = @dest_id, bag_seal = @Bag_Seal, transit_type = @Transit_Type, 
                        bag_division = @Bag_Division, trans_id = 0, is_print = 0, user_id = @User_Id, sync = 0, Handling_Instruction = @Handling_Instruction,Special_Instruction = @Special_Instruction,product = @product,screen_id=@screen_id";
                }
                else
                {
                    // The log copy here matches on item_no and branch_id only, not on the bag
                    // number. The row's bag_no comes from @Pbag rather than Bag_No. On a duplicate
                    // key, Trans_Id is forced to 0 even though the insert uses @Trans_Id, and
                    // Is_Print, Sync and update_to_local are reset to 0.
                    query = @"
                        INSERT INTO oms_leopards.dispatch_details_log 
                        select * from oms_leopards.dispatch_details where item_no=@item_no and branch_id=@branch_id;
                        
                        INSERT INTO oms_leopards.dispatch_details
                        (Item_No,Item_Type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, Dispatch_Date, Dispatch_Time, Weight,Vol_Weight, Pcs, Amount, Courier_Id,  Client_Id, Remarks, Handling_Instruction, Heavy, Special_Instruction, Trans_Id, Bag_Origin_Id, Transit_Type,bag_no,bag_seal,bag_dest_id,Branch_Id, User_Id,bag_division,screen_id)
                        VALUES
                        (@Item_No,@Item_Type, @Short_CN, @Book_Type_Id, @Origin_Id, @Dest_Id, 'RO', @Dispatch_Date, @Dispatch_Time, @Weight,@Vol_Weight, @Pcs, @Amount, @Courier_Id, @Client_Id, @Remarks, @Handling_Instruction, @Heavy, @Special_Instruction, @Trans_Id, @Bag_Origin_Id, @Transit_Type,@Pbag,@bag_seal,@bag_dest_id,@Branch_Id, @User_Id,@bag_division,@screen_id)
                        on duplicate key update Item_Type = @Item_Type, Book_Type_Id = @Book_Type_Id, Dest_Id = @Dest_Id, Status = 'RO', Dispatch_Date = @Dispatch_Date, 
                        Dispatch_Time = @Dispatch_Time, Weight = @Weight,Vol_Weight = @Vol_Weight, Pcs = @Pcs,Amount = @Amount, Courier_Id = @Courier_Id,  Client_Id = @Client_Id, Remarks = @Remarks, 
                        Handling_Instruction = @Handling_Instruction, Heavy = @Heavy, Special_Instruction = @Special_Instruction, Trans_Id = 0, Bag_Origin_Id = @Bag_Origin_Id, 
                        Transit_Type = @Transit_Type,bag_no = @Pbag,bag_seal = @bag_seal,bag_dest_id = @bag_dest_id,Is_Print = 0,Sync = 0, update_to_local = 0, User_Id = @User_Id,bag_division = @bag_division,screen_id=@screen_id";
                }
                await _con.OpenAsync();

                // The SQL spells some placeholders in lower case, such as @mbag, @item_no and
                // @screen_id, while the members here are Mbag, Item_No and Screen_Id. Binding
                // therefore relies on parameter names matching without regard to case. A null
                // Bag_No throws NullReferenceException here, and the catch rethrows it.
                var affectedrows = await _con.ExecuteAsync(
                    query,
                    new
                    {
                        Item_No = !string.IsNullOrEmpty(model.Item_No) ? model.Item_No.ToUpper() : "",
                        Item_Type = model.Item_Type == "P" ? 1 : 0,
                        Short_CN = string.IsNullOrEmpty(model.Item_No) ? "0" : (model.Bag_Type == "M" || model.Bag_Type == "P") ? model.Item_No.Substring(3, GConst.SHORT_BAG_LENGTH) : model.Item_No.Substring(2, GConst.SHORT_CN_LENGTH),
                        Book_Type_Id = model.Book_Type_Id,
                        Origin_Id = model.Origin_Id,
                        Dest_Id = model.Dest_Id,
                        Status = "RO",
                        Dispatch_Date = DateTime.Now.ToString("yyyy-MM-dd"),
                        Dispatch_Time = DateTime.Now.ToString("HH:mm:ss"),
                        Weight = model.Weight,
                        Pcs = model.Pcs,
                        Amount = model.Amount,
                        Client_Id = model.Client_Id,
                        Courier_Id = model.Courier_Id,
                        Remarks = !string.IsNullOrEmpty(model.Remarks) ? model.Remarks.Trim().ToUpper() : "",
                        Handling_Instruction = model.Handling_Instruction,
                        Transit_Type = model.Transit_Type,
                        Heavy = model.Heavy,
                        Special_Instruction = model.Special_Instruction,
                        Trans_Id = model.Trans_Id,
                        Bag_Origin_Id = model.Bag_Origin_Id,
                        Pbag = !string.IsNullOrEmpty(model.Pbag) ? model.Pbag.ToUpper() : "",
                        Mbag = !string.IsNullOrEmpty(model.Mbag) ? model.Mbag.ToUpper() : "",
                        Bag_No = model.Bag_No.ToUpper(),
                        Bag_Seal = model.Bag_Seal,
                        Bag_Division = !string.IsNullOrEmpty(model.Bag_Division) ? model.Bag_Division.ToUpper() : "",
                        Bag_Dest_Id = model.Bag_Dest_Id,
                        Branch_Id = model.Branch_Id,
                        User_Id = model.User_Id,
                        Vol_Weight = model.Vol_Weight,
                        Screen_Id = model.Screen_Id,
                        Product = model.Product
                    }
                );
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                // Any positive affected-row count reported for the whole command counts as
                // success. A zero count fills the local response object and returns false.
                if (affectedrows > 0)
                {
                    return true;
                }
                else
                {
                    result.GenericObject = null;
                    result.IsSuccessfullyExecuted = false;
                    result.Message = "No record updated.";
                    return false;
                }
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Lists the 'RO' rows of one master bag with bag origin, item destination and bag
        /// destination names. trans_id is aliased to remarks and Bh_remarks is blank. It then marks
        /// those rows as printed. Any exception, including one from the update, returns null and
        /// discards the rows already read.
        /// </summary>
        public async Task<List<DispatchModel>> MBagReport(string cn)
        {
            try
            {
                string query = @"
                            SELECT d.mbag as bag_no, d.item_no, o.branch_name as origin, cd.city_name as destination,
                            bd.branch_name as bag_destination,weight, pcs,'' as Bh_remarks,trans_id as remarks, transit_type, dispatch_date, dispatch_time,bag_seal,bag_division,d.screen_id
                            FROM oms_leopards.dispatch_bag d
                            Left Join oms_leopards.branch o on d.bag_origin_id = o.branch_id
                            Left Join oms_leopards.city cd on d.dest_id = cd.city_id
                            Left Join oms_leopards.branch bd on d.bag_dest_id = bd.branch_id   
                            where mbag = @bag and status = 'RO'";
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<DispatchModel>(query, new { bag = cn.ToString() });
                await _con.CloseAsync();
                // The update runs only when the read found rows. It uses the same mbag and status
                // filter, so it marks the rows just listed plus any matching row added in between.
                if (rs.ToList().Count > 0)
                {
                    string query2 = @"
                    UPDATE oms_leopards.dispatch_bag 
                    SET is_print = 1
                    where mbag = @bag1 and status = 'RO'";
                    await _con.OpenAsync();
                    // QueryAsync runs the UPDATE here. The statement returns no rows, and the
                    // result is discarded.
                    await _con.QueryAsync<DispatchModel>(query2, new { bag1 = cn.ToString() });
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                }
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
        /// Copies the matching 'RO' row for this item, master bag and branch into dispatch_bag_log,
        /// then deletes it. The two statements run separately without a transaction, so a failed
        /// delete leaves the log copy in place. Every exception returns false.
        /// </summary>
        public async Task<bool> DeleteMbagCN(string Cn, string BagNo, uint BranchId)
        {
            try
            {
                await _con.OpenAsync();
                string query = "insert into oms_leopards.dispatch_bag_log select * from oms_leopards.dispatch_bag where item_no = @Cn and mbag = @BagNo and branch_id=@BranchId and status = 'RO' ";
                var rs = await _con.ExecuteAsync(query, new { Cn = Cn, BagNo = BagNo, BranchId = BranchId });
                query = "delete from oms_leopards.dispatch_bag where item_no = @Cn and mbag = @BagNo and branch_id=@BranchId  and status = 'RO' ";
                // rs is overwritten here, so the result depends only on the delete. True means at
                // least one dispatch_bag row was removed, whatever the log insert reported.
                rs = await _con.ExecuteAsync(query, new { Cn = Cn, BagNo = BagNo, BranchId = BranchId });

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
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
        /// The detail-table counterpart of MBagReport. It reads dispatch_details by bag_no and
        /// returns Handling_Instruction instead of the seal, division and screen columns. Matching
        /// rows are then marked is_print 1, and any exception returns null.
        /// </summary>
        public async Task<List<DispatchModel>> PBagReport(string cn)
        {
            try
            {
                string query = @"
                                SELECT d.bag_no , d.item_no, o.branch_name as origin, cd.City_name as destination,
                                bd.branch_name as bag_destination,weight, pcs, Handling_Instruction, transit_type, dispatch_date, dispatch_time
                                FROM oms_leopards.dispatch_details d
                                Left Join oms_leopards.branch o on d.bag_origin_id = o.branch_id
                                Left Join oms_leopards.city cd on d.dest_id = cd.city_id
                                Left Join oms_leopards.branch bd on d.bag_dest_id = bd.branch_id  
                                where bag_no = @bag and status = 'RO'";
                await _con.OpenAsync();
                var rs = await _con.QueryAsync<DispatchModel>(query, new { bag = cn.ToString() });
                await _con.CloseAsync();
                if (rs.ToList().Count > 0)
                {
                    string query2 = @"
                    UPDATE oms_leopards.dispatch_details 
                    SET is_print = 1
                    where bag_no = @bag1 and status = 'RO'";
                    await _con.OpenAsync();
                    await _con.QueryAsync<DispatchModel>(query2, new { bag1 = cn.ToString() });
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                }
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
        /// The detail-table counterpart of DeleteMbagCN. It logs the matching 'RO' row to
        /// dispatch_details_log, then deletes it from dispatch_details. It returns true only when
        /// the delete removed a row, and false on errors.
        /// </summary>
        public async Task<bool> DeleteCN(string Cn, string BagNo, uint BranchId)
        {
            try
            {
                await _con.OpenAsync();
                string query = "insert into oms_leopards.dispatch_details_log select * from oms_leopards.dispatch_details where item_no = @Cn and bag_no = @BagNo and branch_id=@BranchId and status = 'RO'";
                var rs = await _con.ExecuteAsync(query, new { Cn = Cn, BagNo = BagNo, BranchId = BranchId });
                query = "delete from oms_leopards.dispatch_details where item_no = @Cn and bag_no = @BagNo and branch_id=@BranchId and status = 'RO'";
                rs = await _con.ExecuteAsync(query, new { Cn = Cn, BagNo = BagNo, BranchId = BranchId });

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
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
        /// Returns true when the master bag has at least one printed row at the branch, dated
        /// yesterday or today by the server's CURDATE(). BETWEEN is inclusive, so a row from
        /// yesterday counts and one from two days ago does not. Unlike the other methods it ignores
        /// status, and it rethrows errors after closing instead of returning a fallback.
        /// </summary>
        public async Task<bool> CheckMbagPrint(string Mbag, uint Branch_Id)
        {
            try
            {
                string query = @"select count(*) from oms_leopards.dispatch_bag where mbag=@mbag and is_print = 1 and branch_id=@branch_id and dispatch_date BETWEEN ADDDATE(CURDATE(), INTERVAL -1 DAY) AND CURDATE()";
                await _con.OpenAsync();
                // COUNT(*) comes back boxed as a 64-bit integer, and Convert.ToInt32 unboxes it
                // for the zero test.
                object rs = await _con.ExecuteScalarAsync(query, new { mbag = Mbag, branch_id=Branch_Id});
                await _con.CloseAsync();
                if (Convert.ToInt32(rs) > 0)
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

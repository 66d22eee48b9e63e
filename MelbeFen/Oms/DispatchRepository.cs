/*
 * Stores and reads parcel and bag dispatch records in MySQL through Dapper. Single items live in
 * dispatch_details and master-bag contents in dispatch_bag, and reports, dispatch checks and
 * tracking histories are built from those tables together with the arrival, receive and booking
 * tables. Writers upsert rows and usually copy the previous row into a matching _log table first;
 * deleters copy and then delete. Every method opens one of two shared connection objects, runs its
 * SQL, closes it and often clears the pool. On failure most methods close the local connection and
 * return null, false or an unsuccessful GenericResponse instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELROLIA_IRepositories.Oms;
using System.Data;
using System.Data.SqlClient;
using ELROLIA_Models.Oms;
using TalroFen;
using Dapper;
using System.Threading.Tasks;
using MySql.Data.MySqlClient;

namespace MelbeFen.Oms
{
    /// <summary>
    /// Implements IDispatchRepository and holds one connection to the local database and one to the
    /// online database for the whole life of the instance.
    /// </summary>
    public class DispatchRepository : IDispatchRepository
    {
        /// <summary>
        /// Local-database connection, used by every method except the online branches of PBagReport
        /// and MBagReport. Each method opens and closes this same object, so calls on one instance
        /// must not overlap: opening a connection that is already open throws, and that method's
        /// catch then returns its failure value.
        /// </summary>
        MySqlConnection _con;
        /// <summary>
        /// Online-database connection, used only when PBagReport or MBagReport is called with
        /// IsOnline true. Those queries read item rows from the online schema but still join the
        /// branch and city lookup tables of the local schema.
        /// </summary>
        MySqlConnection _conOnline;

        public DispatchRepository()
        {
            // Creating the connection objects does not open them; each method opens the connection
            // it needs right before running its SQL.
            _con = new MySqlConnection(GConst.conStringLocal);
            _conOnline = new MySqlConnection(GConst.conStringOnline);
        }

        /// <summary>
        /// Upserts one dispatched item. A model with Bag_Type "M" writes a dispatch_bag row keyed
        /// by master bag, and any other Bag_Type writes a dispatch_details row. On success the
        /// GenericResponse carries the model. When no row is reported changed, or any exception
        /// occurs, it carries a null object and a message, and nothing is thrown to the caller.
        /// </summary>
        public async Task<GenericResponse> AddDispatch(DispatchModel model)
        {
            GenericResponse result = new GenericResponse();

            try
            {
                // Both batches below use some parameters in mixed letter case, such as @item_no
                // beside @Item_No or @status beside @Status. Dapper and the MySQL connector match
                // names without regard to case, so each one binds to the single matching property
                // of the anonymous object passed at execution.
                var query = string.Empty;
                // Each batch first copies the current row with the same key into the log table,
                // then lets the upsert overwrite the live row, so the previous state survives. The
                // select * copy needs the log table to have exactly the live table's columns in
                // the same order.
                if (model.Bag_Type == "M")
                {
                    // On a duplicate key the master-bag upsert rewrites the bag fields and resets
                    // is_print, sync and update_to_local to 0, so a re-dispatched row reads as
                    // unprinted and unsynced again.
                    query = @"INSERT INTO oms_leopards.dispatch_bag_log select * from oms_leopards.dispatch_bag where mbag=@mbag and item_no=@item_no and branch_id=@branch_id;
                                INSERT INTO oms_leopards.dispatch_bag
                                (mbag, item_no,item_type, dispatch_date, dispatch_time, branch_id, Status, Pcs, Weight,Vol_Weight, bag_dest_id, bag_origin_id,origin_id,dest_id, bag_seal, transit_type, bag_division, van_no, trans_id, is_print, user_id, sync, is_deleted,Handling_Instruction,Special_Instruction,product,screen_id)
                                VALUES  (@Mbag,@Item_No,@item_type, @Dispatch_Date, @Dispatch_Time, @Branch_Id,@status,@Pcs, @Weight,@Vol_Weight, @Bag_Dest_Id, @Bag_Origin_Id,@origin_id,@dest_id, @Bag_Seal, @Transit_Type, @Bag_Division,null, 0, 0, @User_Id, 0, 0,@Remarks,@Special_Instruction,@product,@screen_id)
                                On Duplicate Key Update Mbag=@Mbag,Status=@Status, Dispatch_Date=@Dispatch_Date, Dispatch_Time=@Dispatch_Time, 
                                Pcs=@Pcs, Weight=@Weight,Vol_Weight=@Vol_Weight, Bag_Dest_Id=@Bag_Dest_Id, Bag_Origin_Id=@Bag_Origin_Id,
                                origin_id=@origin_id,dest_id=@dest_id, Bag_Seal=@Bag_Seal, Transit_Type=@Transit_Type, Bag_Division=@Bag_Division,
                                User_Id=@User_Id,Handling_Instruction=@Handling_Instruction,Special_Instruction=@Special_Instruction,
                                product=@product,is_print = 0,sync=0,update_to_local=0,screen_id=@screen_id ";
                }
                else
                {
                    // Same log-then-upsert pattern for single items. On a duplicate key,
                    // Item_Type, Short_CN, Book_Type_Id and Origin_Id keep their first-insert
                    // values while the other listed columns are refreshed, and is_print, sync and
                    // update_to_local are cleared again.
                    query = @"INSERT INTO oms_leopards.dispatch_details_log select * from oms_leopards.dispatch_details where item_no=@item_no and branch_id=@branch_id;
                        INSERT INTO oms_leopards.dispatch_details
                        (Item_No,Item_Type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, Dispatch_Date, Dispatch_Time, Weight,Vol_Weight, Pcs, Amount, Courier_Id,  Client_Id, Remarks, Handling_Instruction, Heavy, Special_Instruction, Trans_Id, Bag_Origin_Id, Transit_Type,bag_no,bag_seal,bag_dest_id,Branch_Id, User_Id,bag_division,screen_id)
                        VALUES (@Item_No,@Item_Type, @Short_CN, @Book_Type_Id, @Origin_Id, @Dest_Id, @status, @Dispatch_Date, @Dispatch_Time, @Weight,@Vol_Weight, @Pcs, @Amount, @Courier_Id, @Client_Id, @Remarks, @Handling_Instruction, @Heavy, @Special_Instruction, @Trans_Id, @Bag_Origin_Id, @Transit_Type,@bag_no,@bag_seal,@bag_dest_id,@Branch_Id, @User_Id,@bag_division,@screen_id)
                        On Duplicate Key Update Dest_Id=@Dest_Id, Status=@Status, Dispatch_Date=@Dispatch_Date, Dispatch_Time=@Dispatch_Time, 
                                Weight=@Weight,Vol_Weight=@Vol_Weight, Pcs=@Pcs, Amount=@Amount, Courier_Id=@Courier_Id, Client_Id=@Client_Id, 
                                Remarks=@Remarks, Handling_Instruction=@Handling_Instruction, Heavy=@Heavy, 
                                Special_Instruction=@Special_Instruction, Trans_Id=@Trans_Id, Bag_Origin_Id=@Bag_Origin_Id,
                                Transit_Type=@Transit_Type,bag_no=@bag_no,bag_seal=@bag_seal,bag_dest_id=@bag_dest_id,
                                User_Id=@User_Id,bag_division=@bag_division,is_print = 0,sync=0,update_to_local=0,screen_id=@screen_id";
                }

                // The connection is opened before the status lookup because both the lookup and
                // the upsert run on it.
                await _con.OpenAsync();

                // If the item already has a row at this branch in either dispatch table whose
                // status contains "DP", the incoming status is replaced with "FW" before the
                // upsert. Example: an item first stored as "DP" and sent again with Status "DP" is
                // stored as "FW". An empty Item_No skips the lookup and keeps the caller's status.
                if (!string.IsNullOrEmpty(model.Item_No))
                {
                    // UNION ALL keeps every status from both tables, so a single DP match in
                    // either table is enough to trigger the switch.
                    string stquery = @"SELECT status FROM dispatch_details WHERE ITEM_NO=@item_no and branch_id=@branch_id
                                union all
                                SELECT status FROM dispatch_bag WHERE ITEM_NO = @item_no  and branch_id=@branch_id";

                    var status = await _con.QueryAsync<string>(stquery, new { item_no = model.Item_No, branch_id = model.Branch_Id });
                    if (status.ToList().Any(a => a.Contains("DP")))
                    {
                        model.Status = "FW";
                    }
                }

                // Item_No is upper-cased. Item_Type "P" becomes 1 and any other value becomes 0,
                // and Pcs is forced to 1 when Item_Type is "M" or "P". Short_CN is cut from
                // Item_No: from index 3 with length SHORT_BAG_LENGTH when Bag_Type is "M" or "P",
                // otherwise from index 2 with length SHORT_CN_LENGTH. An Item_No too short for its
                // cut, or a null Bag_No, throws inside this call, and the catch returns that
                // exception's message. Date and time come from the server's local clock.
                int affectedrows = await _con.ExecuteAsync(
                    query,
                    new
                    {
                        Item_No = !string.IsNullOrEmpty(model.Item_No) ? model.Item_No.ToUpper() : "",
                        Item_Type = model.Item_Type == "P" ? 1 : 0,
                        // condition on basis of customer bag and master bag
                        Short_CN = string.IsNullOrEmpty(model.Item_No) ? "0" : ((model.Bag_Type == "M" || model.Bag_Type == "P") ? model.Item_No.Substring(3, GConst.SHORT_BAG_LENGTH) : model.Item_No.Substring(2, GConst.SHORT_CN_LENGTH)),
                        model.Book_Type_Id,
                        model.Origin_Id,
                        model.Dest_Id,
                        model.Status,
                        Dispatch_Date = DateTime.Now.ToString("yyyy-MM-dd"),
                        Dispatch_Time = DateTime.Now.ToString("HH:mm:ss"),
                        model.Weight,
                        Pcs = ((model.Item_Type == "M") || (model.Item_Type == "P")) ? 1 : model.Pcs,
                        model.Amount,
                        model.Client_Id,
                        model.Courier_Id,
                        Remarks = !string.IsNullOrEmpty(model.Remarks) ? model.Remarks.Trim().ToUpper() : "",
                        model.Handling_Instruction,
                        model.Transit_Type,
                        model.Heavy,
                        model.Special_Instruction,
                        model.Trans_Id,
                        model.Bag_Origin_Id,
                        Pbag = !string.IsNullOrEmpty(model.Pbag) ? model.Pbag.ToUpper() : "",
                        Mbag = !string.IsNullOrEmpty(model.Mbag) ? model.Mbag.ToUpper() : "",
                        Bag_No = model.Bag_No.ToUpper(),
                        model.Bag_Seal,
                        Bag_Division = !string.IsNullOrEmpty(model.Bag_Division) ? model.Bag_Division.ToUpper() : "",
                        model.Bag_Dest_Id,
                        model.Branch_Id,
                        model.User_Id,
                        model.Vol_Weight,
                        model.Product,
                        model.Screen_Id
                    });

                // Clearing the pool after closing makes the next Open on this connection string
                // create a fresh physical connection instead of reusing a pooled one.
                await _con.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                // Zero affected rows yields the "No record updated." response with a null object.
                // Any positive count returns the model, whose Status may have been switched to
                // "FW" above.
                if (affectedrows > 0)
                {
                    result.GenericObject = model;
                    result.IsSuccessfullyExecuted = true;
                    result.Message = "ok";
                    return result;
                }
                else
                {
                    result.GenericObject = null;
                    result.IsSuccessfullyExecuted = false;
                    result.Message = "No record updated.";
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.GenericObject = null;
                result.IsSuccessfullyExecuted = false;
                result.Message = ex.Message;
                // Closing here lets the next call open the shared connection again. The exception
                // message is returned rather than thrown, so callers must check
                // IsSuccessfullyExecuted.
                _con.CloseAsync().Wait();
                return result;
            }
        }

        /// <summary>
        /// Returns every row in one bag, with the origin branch, destination city and bag
        /// destination branch names joined in. The LEFT JOINs keep rows whose lookup ids have no
        /// match and leave those names null.
        /// </summary>
        public async Task<List<DispatchModel>> GetByBagNo(string cn)
        {
            try
            {
                string query = "";
                // The third character of the number picks the table: "M" in either case reads
                // dispatch_bag by mbag, and anything else reads dispatch_details by bag_no.
                // Example: a value whose third character is 'm' goes to dispatch_bag. A number
                // shorter than three characters makes Substring throw, and the catch turns that
                // into a null result.
                if (cn.Substring(2, 1).ToUpper() == "M")
                {
                    query = @"SELECT   r.*,
                                 o.branch_name as Origin, o.branch_code as Origin_Short_Name,
                                 d.city_name as Destination, d.city_short_name as Dest_Short_Name,
                                 bd.branch_name as bag_Destination,bd.branch_code as Bag_Short_Dest
                                 FROM oms_leopards.dispatch_bag r
                                 LEFT JOIN oms_leopards.branch o on o.branch_id = r.origin_id
                                 LEFT JOIN oms_leopards.city d on d.city_id = r.dest_id
                                 LEFT JOIN oms_leopards.branch bd on bd.branch_id = r.bag_dest_id
                                 where mbag = @bag";
                }
                else
                {
                    query = @"SELECT   r.*,
                                 o.branch_name as Origin, o.branch_code as Origin_Short_Name,
                                 d.city_name as Destination, d.city_short_name as Dest_Short_Name,
                                 bd.branch_name as bag_Destination,bd.branch_code as Bag_Short_Dest
                                 FROM oms_leopards.dispatch_details r
                                 LEFT JOIN oms_leopards.branch o on o.branch_id = r.origin_id
                                 LEFT JOIN oms_leopards.city d on d.city_id = r.dest_id
                                 LEFT JOIN oms_leopards.branch bd on bd.branch_id = r.bag_dest_id
                                 where bag_no = @bag";
                }


                await _con.OpenAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                var rs = await _con.QueryAsync<DispatchModel>(
                    query,
                     new
                     {
                         bag = cn.ToString(),

                     });
                await _con.CloseAsync();
                // Returns an empty list when the bag has no rows and null only when an exception
                // was caught, so callers can tell the two apart.
                return rs.ToList<DispatchModel>();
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
        /// Summarises one bag at one branch as a single model. The bag's non-deleted
        /// dispatch_details rows collapse into totals of weight, pieces and amount, and a
        /// non-deleted arrival_bag record with that item number is added as a second candidate. The
        /// candidates are sorted by activity, newest first, and only the newest is returned. The
        /// result is null when no candidate exists or when an error occurs.
        /// </summary>
        public async Task<DispatchModel> GetByPBag(string pbag, uint BranchId)
        {
            try
            {
                // In the arrival_bag half, amount is fixed at 0, and origin_id and dest_id land
                // under the bag_origin_id and bag_dest_id names, because a UNION takes its column
                // names from its first SELECT.
                string query = @"SELECT b.bag_no,b.bag_seal,b.bag_origin_id, b.bag_dest_id, b.bag_division,b.Transit_Type, Sum(b.Weight) as Weight, sum(b.Pcs) as Pcs, sum(b.Amount) as amount, b.Remarks, b.Handling_Instruction,
                b.Branch_Id,  Is_Print, User_Id, Is_Deleted, Activity
                FROM oms_leopards.dispatch_details b
                where bag_no = @bag and branch_id=@branchid and is_deleted = 0
                group by bag_no
                union
                SELECT b.item_no,b.bag_seal,b.origin_id, b.dest_id, b.bag_division,b.Transit_Type, Sum(b.Weight) as Weight, sum(b.Pcs) as Pcs, sum(0) as amount, b'', b.Handling_Instruction,
                b.Branch_Id,  Is_Print, User_Id, Is_Deleted, Activity
                FROM oms_leopards.arrival_bag b
                where item_no = @bag and branch_id=@branchid and is_deleted = 0
                group by item_no
                Order by activity desc";

                await _con.OpenAsync();

                var rs = await _con.QueryAsync<DispatchModel>(
                                  query,
                                   new
                                   {
                                       bag = pbag.ToString(),
                                       branchid = BranchId
                                   });

                await _con.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                // An empty result gives null here, the same value returned on error.
                return rs.FirstOrDefault<DispatchModel>();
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
        /// Lists the items packed in one bag for printing. With IsOnline true it reads the online
        /// schema through _conOnline; otherwise it reads the local schema through _con. Only the
        /// local path marks the bag as printed afterwards.
        /// </summary>
        public async Task<List<DispatchModel>> PBagReport(string cn, bool IsOnline)
        {
            try
            {
                // The online query reads dispatch_details from the online schema but joins branch
                // and city from the local schema by name, so both schemas have to be visible on
                // the online server.
                if (IsOnline)
                {
                    var query = @"
                                SELECT d.bag_no , d.item_no, o.branch_name as origin, cd.City_name as destination,
                                bd.branch_name as bag_destination,weight, pcs, Handling_Instruction, transit_type, dispatch_date, dispatch_time,d.remarks,d.bag_division,d.screen_id
                                FROM oms_leopards_online.dispatch_details d
                                Left Join oms_leopards.branch o on d.bag_origin_id = o.branch_id
                                Left Join oms_leopards.city cd on d.dest_id = cd.city_id
                                Left Join oms_leopards.branch bd on d.bag_dest_id = bd.branch_id  
                                where bag_no = @bag ";

                    await _conOnline.OpenAsync();
                    var rs = await _conOnline.QueryAsync<DispatchModel>(
                                 query,
                                  new
                                  {
                                      bag = cn.ToString()
                                  });
                    await _conOnline.CloseAsync();
                    MySql.Data.MySqlClient.MySqlConnection.ClearPool(_conOnline);
                    // The online path returns without changing any print flag.
                    return rs.ToList<DispatchModel>();
                }
                else
                {
                    var query = @"
                                SELECT d.bag_no , d.item_no, o.branch_name as origin, cd.City_name as destination,
                                bd.branch_name as bag_destination,weight, pcs, Handling_Instruction, transit_type, dispatch_date, dispatch_time,d.remarks,d.bag_division,d.screen_id
                                FROM oms_leopards.dispatch_details d
                                Left Join oms_leopards.branch o on d.bag_origin_id = o.branch_id
                                Left Join oms_leopards.city cd on d.dest_id = cd.city_id
                                Left Join oms_leopards.branch bd on d.bag_dest_id = bd.branch_id  
                                where bag_no = @bag ";
                    await _con.OpenAsync();
                    var rs = await _con.QueryAsync<DispatchModel>(
                                 query,
                                  new
                                  {
                                      bag = cn.ToString()
                                  });
                    await _con.CloseAsync();
                    // The print flag is set only when the bag returned rows, so an unknown bag
                    // number causes no update. The UPDATE filters on bag_no alone, so every
                    // branch's rows with that bag number are marked printed.
                    if (rs.ToList<DispatchModel>().Count > 0)
                    {
                        var query1 = @"
                    UPDATE oms_leopards.dispatch_details 
                    SET is_print = 1
                    where bag_no = @bag1 ";
                        await _con.OpenAsync();
                        // The UPDATE is sent through QueryAsync, and its empty result is
                        // discarded; only its side effect is used.
                        await _con.QueryAsync<DispatchModel>(
                                     query1,
                                      new
                                      {
                                          bag1 = cn.ToString()
                                      });
                        await _con.CloseAsync();
                        MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                    }
                    return rs.ToList<DispatchModel>();
                }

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
        /// Lists the contents of one master bag for printing, mirroring PBagReport but reading
        /// dispatch_bag by mbag and returning mbag as bag_no. The remarks column carries the
        /// trans_id value, and Bh_remarks is always an empty string.
        /// </summary>
        public async Task<List<DispatchModel>> MBagReport(string cn, bool IsOnline)
        {
            try
            {
                if (IsOnline)
                {
                    // The trim test leaves out online rows whose transit_type is empty or only
                    // spaces. A null transit_type is also left out, because the comparison with
                    // null is never true. The local query below has no such filter.
                    var query = @"
                            SELECT d.mbag as bag_no, d.item_no, o.branch_name as origin, cd.city_name as destination,
                            bd.branch_name as bag_destination,weight, pcs,'' as Bh_remarks,trans_id as remarks, transit_type, dispatch_date, dispatch_time,bag_seal,bag_division,d.screen_id,d.status,d.trans_id
                            FROM oms_leopards_online.dispatch_bag d
                            Left Join oms_leopards.branch o on d.bag_origin_id = o.branch_id
                            Left Join oms_leopards.city cd on d.dest_id = cd.city_id
                            Left Join oms_leopards.branch bd on d.bag_dest_id = bd.branch_id  
                            where mbag = @bag and trim(transit_type)<>''";

                    await _conOnline.OpenAsync();
                    var rs = await _conOnline.QueryAsync<DispatchModel>(
                                 query,
                                  new
                                  {
                                      bag = cn.ToString()
                                  });
                    await _conOnline.CloseAsync();
                    MySql.Data.MySqlClient.MySqlConnection.ClearPool(_conOnline);
                    return rs.ToList<DispatchModel>();
                }
                else
                {
                    var query = @"
                            SELECT d.mbag as bag_no, d.item_no, o.branch_name as origin, cd.city_name as destination,
                            bd.branch_name as bag_destination,weight, pcs,'' as Bh_remarks,trans_id as remarks, transit_type, dispatch_date, dispatch_time,bag_seal,bag_division,d.screen_id,d.status
                            FROM oms_leopards.dispatch_bag d
                            Left Join oms_leopards.branch o on d.bag_origin_id = o.branch_id
                            Left Join oms_leopards.city cd on d.dest_id = cd.city_id
                            Left Join oms_leopards.branch bd on d.bag_dest_id = bd.branch_id   
                            where mbag = @bag ";
                    await _con.OpenAsync();
                    var rs = await _con.QueryAsync<DispatchModel>(
                                 query,
                                  new
                                  {
                                      bag = cn.ToString()
                                  });
                    await _con.CloseAsync();

                    // As in PBagReport, a non-empty result marks every dispatch_bag row with that
                    // mbag as printed, whatever its branch.
                    if (rs.ToList<DispatchModel>().Count > 0)
                    {
                        var query1 = @"
                    UPDATE oms_leopards.dispatch_bag 
                    SET is_print = 1
                    where mbag = @bag1 ";
                        await _con.OpenAsync();
                        await _con.QueryAsync<DispatchModel>(
                                     query1,
                                      new
                                      {
                                          bag1 = cn.ToString()
                                      });
                        await _con.CloseAsync();
                        MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                    }


                    return rs.ToList<DispatchModel>();
                }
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
        /// Decides whether an item may be dispatched by looking at its newest recorded event. The
        /// outcome is signalled through Message, IsValid and whether GenericObject is set.
        /// IsSuccessfullyExecuted is false only when an exception was caught; refusals still count
        /// as successful executions.
        /// </summary>
        public async Task<GenericResponse> IsDispatched(string item_no, string current_status)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                // The seven SELECTs gather the item's events from dispatch_details, dispatch_bag,
                // courier_receive, book_courier, van_arrival, arrival_bag and arrival_details.
                // Each event is stamped with its combined date and time as activity and sorted
                // newest first. Columns a source lacks are filled with constants such as 0 or ''
                // so the arms line up; book_courier rows count as 1 piece of weight 0. UNION drops
                // identical rows, and Origin and Origin_Short_Name come from the branch matching
                // origin_id.
                string query = @"select t.*,c.cour_code,c.cour_name,t.branch_id, branch_name as Origin, branch_code as Origin_Short_Name from (
                SELECT item_no as  CN_Number,Book_Type_Id, Origin_Id, Status, Courier_Id,Van_No, timestamp(dispatch_date,cast(dispatch_time as time))Activity,pcs,weight,bag_no,branch_id,trans_id
                FROM oms_leopards.dispatch_details where item_no = @Item_no
                union
                SELECT item_no as  CN_Number,0, Origin_Id, Status, 0,Van_No, timestamp(dispatch_date,cast(dispatch_time as time)),pcs,weight,mbag, branch_id,trans_id
                FROM oms_leopards.dispatch_bag where item_no = @Item_no
                union
                SELECT CN_Number,Book_Type_Id, Origin_Id, Status, Courier_Id,Van_No, timestamp(receive_date,cast(receive_time as time)),pcs,weight,'', branch_id,0
                FROM oms_leopards.courier_receive where cn_number = @Item_no
                union
                SELECT CN_Number,Book_Type_Id, Origin_Id, Status, Courier_Id, '' as Van_No, timestamp(issue_date,cast(issue_time as time)),1,0,'' , branch_id,0
                FROM oms_leopards.book_courier where cn_number = @Item_no
                union
                SELECT item_no,0, Origin_Id, Status, 0, Van_No, timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,'', branch_id,trans_id
                FROM oms_leopards.van_arrival where item_no = @Item_no
                union
                SELECT item_no,0, Origin_Id, Status, 0, Van_No, timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,mbag , branch_id,trans_id
                FROM oms_leopards.arrival_bag where item_no = @Item_no
                union
                SELECT item_no,0, Origin_Id, Status, 0, Van_No, timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,bag_no , branch_id,trans_id
                FROM oms_leopards.arrival_details where item_no = @Item_no ) as t
                Left join oms_leopards.courier c on t.courier_id = c.courier_id
                left join oms_leopards.branch d on t.origin_id=d.branch_id
                order by activity desc;";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<DispatchModel>(
                     query,
                      new
                      {
                          Item_no = item_no.ToString()
                      });
                await _con.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);

                // mod is the newest event and drives every check below, while status joins the
                // distinct statuses of the whole history with commas and is only searched with
                // Contains. Example: a history of AR, DP and AR gives mod.Status "AR", and status
                // contains both AR and DP.
                DispatchModel mod = result.FirstOrDefault();
                var status = string.Join(",", result.ToList().Select(x => x.Status).Distinct());

                // An item with no events at all is reported as not issued. The execution still
                // counts as successful, with a null object.
                if (mod == null)
                {
                    gr.GenericObject = null;
                    gr.Message = "Item not issued.";
                    gr.IsSuccessfullyExecuted = true;
                    return gr;
                }
                // A newest status of "CB" returns "Item not received." with no object attached.
                if (mod.Status == "CB")
                {
                    gr.GenericObject = null;
                    gr.Message = "Item not received.";
                    gr.IsSuccessfullyExecuted = true;
                    return gr;
                }
                if (mod.Status == "AR" && (!status.Contains("DP") || !status.Contains("FW")))
                {
                    gr.GenericObject = mod;
                    gr.Message = "";
                    gr.IsSuccessfullyExecuted = true;
                    return gr;
                }
                // Reforward prompt, with the event attached and IsValid false. This applies when
                // the newest event is "DP" recorded at the item's own origin branch, or when the
                // newest is "AR", the history holds DP or FW, and the caller is attempting "DP".
                // Example: a newest DP with Origin_Id 5 and Branch_Id 5 lands here.
                if ((mod.Status == "DP" && mod.Origin_Id == mod.Branch_Id)
                    ||
                    (mod.Status == "AR" && status.Contains("DP") && current_status == "DP")
                    ||
                    (mod.Status == "AR" && status.Contains("FW") && (current_status == "DP"))
                    )
                {
                    gr.GenericObject = mod;
                    gr.Message = "Item already dipatched, Do you want Reforward!";
                    gr.IsSuccessfullyExecuted = true;
                    gr.IsValid = false;
                    return gr;
                }
                // Re-return prompt. This applies when the newest event is "RO" at the origin
                // branch, or when the history holds "RO" and the caller is attempting "RO".
                if ((mod.Status == "RO" && mod.Origin_Id == mod.Branch_Id) || (status.Contains("RO") && current_status == "RO"))
                {
                    gr.GenericObject = mod;
                    gr.Message = "Item already returned, Do you want Re-Return!";
                    gr.IsSuccessfullyExecuted = true;
                    gr.IsValid = false;
                    return gr;
                }

                // A newest DP or FW that reaches this point with a nonzero Trans_Id also gets the
                // reforward prompt with the event attached. The same status with Trans_Id 0 falls
                // through to the plain refusal further down.
                if ((mod.Status == "DP" || mod.Status == "FW") && mod.Trans_Id != 0)
                {
                    gr.GenericObject = mod;
                    gr.Message = "Item already dipatched, Do you want Reforward!";
                    gr.IsSuccessfullyExecuted = true;
                    gr.IsValid = false;

                    return gr;
                }

                // Any remaining newest "RO" returns the bare message "RO" with the event attached
                // and IsValid false, leaving its meaning to the caller.
                if (mod.Status == "RO")
                {
                    gr.GenericObject = mod;
                    gr.Message = "RO";
                    gr.IsSuccessfullyExecuted = true;
                    gr.IsValid = false;
                    return gr;
                }

                // DP or FW with Trans_Id 0 is refused with no object. Every other newest status
                // reaches the else branch and is allowed: the event comes back with an empty
                // message, and IsValid is left at its GenericResponse default.
                if (mod.Status == "DP" || mod.Status == "FW")
                {
                    gr.GenericObject = null;
                    gr.Message = "Item already dipatched";
                    gr.IsSuccessfullyExecuted = true;
                    gr.IsValid = false;
                    return gr;
                }
                else
                {
                    gr.GenericObject = mod;
                    gr.Message = "";
                    gr.IsSuccessfullyExecuted = true;
                    return gr;
                }
            }
            catch (MySqlException ex)
            {
                // Errors close the connection and report the exception message with
                // IsSuccessfullyExecuted false; that flag is how callers tell a failure from a
                // refusal.
                _con.CloseAsync().Wait();
                gr.GenericObject = null;
                gr.Message = ex.Message;
                gr.IsSuccessfullyExecuted = false;
                return gr;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                gr.GenericObject = null;
                gr.Message = ex.Message;
                gr.IsSuccessfullyExecuted = false;
                return gr;
            }
        }

        /// <summary>
        /// Removes one item from one bag at one branch after copying its row into
        /// dispatch_details_log. Returns true only when the delete removed at least one row; a
        /// missing row or any exception gives false.
        /// </summary>
        public async Task<bool> DeleteCN(string Cn, string BagNo, uint BranchId)
        {
            try
            {
                await _con.OpenAsync();
                var query = "insert into oms_leopards.dispatch_details_log select * from oms_leopards.dispatch_details where item_no = @Cn and bag_no = @BagNo and branch_id=@BranchId";
                var rs = await _con.ExecuteAsync(
                                 query,
                                    new
                                    {
                                        Cn = Cn,
                                        BagNo = BagNo,
                                        BranchId = BranchId
                                    });

                // The delete uses the same three conditions as the log copy, so it removes the
                // rows the copy just matched. rs is overwritten, so only the delete count decides
                // the result.
                query = "delete from oms_leopards.dispatch_details where item_no = @Cn and bag_no = @BagNo and branch_id=@BranchId";
                rs = await _con.ExecuteAsync(
                                  query,
                                     new
                                     {
                                         Cn = Cn,
                                         BagNo = BagNo,
                                         BranchId = BranchId
                                     });
                await _con.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                if (rs > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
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
        /// Same copy-then-delete pattern as DeleteCN, applied to one item inside a master bag in
        /// dispatch_bag and matched on item_no, mbag and branch_id.
        /// </summary>
        public async Task<bool> DeleteMbagCN(string Cn, string BagNo, uint BranchId)
        {
            try
            {
                await _con.OpenAsync();
                var query = "insert into oms_leopards.dispatch_bag_log select * from oms_leopards.dispatch_bag where item_no = @Cn and mbag =@BagNo and branch_id=@BranchId";
                var rs = await _con.ExecuteAsync(
                                 query,
                                    new
                                    {
                                        Cn = Cn,
                                        BagNo = BagNo,
                                        BranchId = BranchId
                                    });

                query = "delete from oms_leopards.dispatch_bag where item_no = @Cn and mbag = @BagNo and branch_id=@BranchId";
                rs = await _con.ExecuteAsync(
                                  query,
                                     new
                                     {
                                         Cn = Cn,
                                         BagNo = BagNo,
                                         BranchId = BranchId
                                     });
                await _con.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                if (rs > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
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
        /// Summarises one day's dispatches at one branch by item destination. Rows from
        /// dispatch_details and dispatch_bag for that date are merged and grouped by dest_id, so
        /// each destination yields one row with the origin, destination and bag destination names
        /// joined in.
        /// </summary>
        public async Task<List<DispatchModel>> DispatchReportByDate(string date, uint branch_id)
        {
            try
            {
                // Total_Packets counts the merged rows with item_type 0 for each destination.
                // Example: a destination with three item_type 0 rows and one item_type 1 row
                // reports Total_Packets 3. The remaining a.* columns come from a single row of
                // each group, and UNION drops rows identical in every selected column before
                // counting.
                var query = @"select a.*,sum(case when item_type = 0 then 1 else 0 end) as Total_Packets, o.branch_name as Origin, cd.city_name as Destination, bd.branch_name as Bag_Destination
                from(SELECT d.item_no,item_type,origin_id,dest_id, weight, pcs, Handling_Instruction, transit_type, dispatch_date, dispatch_time,d.bag_no, bag_origin_id, bag_dest_id
                    FROM oms_leopards.dispatch_details d
                    where d.dispatch_date = @dt and branch_id = @branch
                    union
                    SELECT item_no,item_type,origin_id,dest_id,  weight, pcs, Handling_Instruction, transit_type, dispatch_date, dispatch_time,mbag as bag_no, bag_origin_id, bag_dest_id
                    FROM oms_leopards.dispatch_bag m
                    where m.dispatch_date = @dt and branch_id = @branch)a
                Left Join oms_leopards.branch o on a.origin_id = o.branch_id
                Left Join oms_leopards.city cd on a.dest_id = cd.city_id
                Left Join oms_leopards.branch bd on a.bag_dest_id = bd.branch_id 
                group by a.dest_id";

                await _con.OpenAsync();

                // date is compared unchanged with dispatch_date, which the writers in this class
                // store in yyyy-MM-dd form, so callers should pass that format.
                var rs = await _con.QueryAsync<DispatchModel>(
                  query,
                   new
                   {
                       dt = date,
                       branch = branch_id
                   });

                await _con.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                return rs.ToList<DispatchModel>();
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
        /// Returns all rows of one bag with its origin and destination branch names. A bag_type of
        /// exactly "MBAG" reads dispatch_bag by mbag and exposes mbag as Bag_No. Any other value,
        /// including "PBAG" or null, reads dispatch_details by bag_no.
        /// </summary>
        public async Task<List<DispatchModel>> BagReport(string item, string bag_type)
        {
            try
            {
                string query = "";
                if (bag_type == "MBAG")
                {
                    query = @"SELECT b.mbag as Bag_No, b.*, o.branch_name as Bag_Origin, d.branch_name as Bag_Destination
                    FROM oms_leopards.dispatch_bag b
                    Left Join oms_leopards.branch o on b.bag_origin_id = o.branch_id
                    Left Join oms_leopards.branch d on b.bag_dest_id = d.branch_id
                    where mbag = @bag ";
                }
                else
                {
                    query = @"SELECT b.*,o.branch_name as Bag_Origin, d.branch_name as Bag_Destination
                    FROM oms_leopards.dispatch_details b
                    Left Join oms_leopards.branch o on b.bag_origin_id = o.branch_id
                    Left Join oms_leopards.branch d on b.bag_dest_id = d.branch_id
                    where bag_no = @bag ";
                }

                await _con.OpenAsync();

                var rs = await _con.QueryAsync<DispatchModel>(
                                  query,
                                   new
                                   {
                                       bag = item.ToString()
                                   });

                await _con.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                return rs.ToList<DispatchModel>();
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
        /// Lists bags dispatched at one branch between two dates, one row per bag, dispatch day and
        /// bag destination. Only rows whose trans_id equals 0 are counted; rows with a nonzero or
        /// null trans_id are left out.
        /// </summary>
        public async Task<List<DispatchModel>> VanLoadingReport(string DateFrom, string DateTo, uint BranchId)
        {
            try
            {
                // Each row's weight is divided by 1000 before summing per group. Example: rows of
                // 2500 and 1500 give 4. Master bags are tagged with item_type 1. The comma join
                // with branch drops any group whose bag_dest_id has no branch row. Results are
                // sorted by day, destination branch name, item_type and then bag number.
                string query = @"select a.*,b.branch_name as Bag_Destination from (
                SELECT bag_no,timestamp(dispatch_date,dispatch_time) as Dispatch_Date,bag_dest_id,item_type,sum(weight/1000)Weight,dispatch_date as cdate 
                FROM dispatch_details where dispatch_details.dispatch_date between @datefrom and @dateto and trans_id = 0 and branch_id=@branchid
                group by bag_no,dispatch_details.dispatch_date,bag_dest_id
                union
                SELECT mbag,timestamp(dispatch_date,dispatch_time) as Dispatch_Date,bag_dest_id,1,sum(weight/1000),dispatch_date as cdate 
                FROM dispatch_bag  where dispatch_bag.dispatch_date between  @datefrom and @dateto and trans_id = 0 and branch_id=@branchid
                group by mbag,dispatch_bag.dispatch_date,bag_dest_id) as a,branch b where a.bag_dest_id=b.branch_id order by cdate,b.branch_name,item_type,bag_no";

                await _con.OpenAsync();

                // DateFrom and DateTo are inclusive BETWEEN bounds, compared with dispatch_date
                // exactly as the caller passes them.
                var rs = await _con.QueryAsync<DispatchModel>(
                                  query,
                                   new
                                   {
                                       dateto = DateTo,
                                       datefrom = DateFrom,
                                       branchid = BranchId
                                   });

                await _con.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                return rs.ToList<DispatchModel>();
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
        /// Builds the full event history of one consignment or bag number as TrackinigViewModel
        /// rows, newest first. Each UNION arm reads one table and labels its events: dispatch rows
        /// keep their stored status, and the other arms are tagged DM, VL, AR, AM, VM, VA, CB or
        /// RC. Branch, city, user, route, courier and van names are then joined in.
        /// </summary>
        public async Task<List<TrackinigViewModel>> TrackingByCn(string Cn_Number)
        {
            try
            {
                string query = "";
                // A third character of "M" selects the master-bag variant, which differs in two
                // arms. Its VL arm takes route_dest_id instead of item_destination_id when the
                // loaded item's third character is 'M' (SQL substr counts from 1, so position 3
                // matches C# index 2). Its AM arm reports the arrival bag's branch_id rather than
                // its dest_id.
                if (Cn_Number.Substring(2, 1).ToUpper() == "M")
                {
                    // The DM arm finds the dispatch_bag rows whose item is the bag holding this
                    // consignment. The VM arm walks van_arrival to arrival_bag to arrival_details.
                    // Together they put the events of containing bags into the item's own history.
                    query = @"select a.*,c.branch_name,d.city_name as Item_Destination,e.city_name as Bag_destination, User_Name,f.city_name as Origin_City,g.city_name as Bag_Origin_City,route_desc,cour_code,cour_name,van_name from (
                    select item_no,dest_id,if(bag_no is null,'',bag_no) as bag_no,bag_dest_id,timestamp(dispatch_date,cast(dispatch_time as time))activity,pcs,weight,branch_id ,Status,user_id,amount,trans_id,van_no,origin_id,bag_origin_id,special_instruction,Courier_Id,bag_seal as seal_no,remarks  from oms_leopards.dispatch_details where item_no = @Cn
                    union
                    select item_no,dest_id,mbag,bag_dest_id,timestamp(dispatch_date,cast(dispatch_time as time)),pcs,weight,branch_id  ,status,user_id,0,trans_id,van_no,origin_id,bag_origin_id,special_instruction,null,bag_seal,'' as remarks from oms_leopards.dispatch_bag where item_no= @Cn
                    union
                    select b.item_no,a.dest_id,a.mbag,a.bag_dest_id,timestamp(a.dispatch_date,cast(a.dispatch_time as time)),a.pcs,b.weight,a.branch_id  ,'DM',a.user_id,0,a.trans_id,a.van_no,a.origin_id,a.bag_origin_id,a.special_instruction,null,a.bag_seal,b.remarks from oms_leopards.dispatch_bag a,oms_leopards.dispatch_details b where a.item_no=b.bag_no and b.item_no= @Cn
                    union
                    select a.item,if(substr(a.item,3,1)='M',a.route_dest_id,a.item_destination_id) as item_destination_id ,null as mbag,null,timestamp(a.dispatch_date,cast(a.dispatch_time as time)),a.pcs,a.weight,a.branch_id ,'VL', a.created_by,null,a.trans_id,
                    a.van_no,a.item_origin_id,null,remarks,null,bag_serial,remarks from oms_leopards.dispatch_van_loading a where a.item=@Cn
                    union
                    select item_no,dest_id,if(bag_no is null,'',bag_no) as bag_no,bag_dest_id,timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,dest_id ,'AR', user_id,amount,trans_id,van_no,origin_id,bag_origin_id,special_instruction,null,bag_seal,Remarks from oms_leopards.arrival_details where item_no= @Cn
                    union
                    select item_no,dest_id,mbag,bag_dest_id,timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,dest_id ,'AR', user_id,amount,trans_id,van_no,origin_id,bag_origin_id,special_instruction,null,bag_seal,'' as remarks from oms_leopards.arrival_bag where item_no= @Cn
                    UNION
                    select b.item_no,a.dest_id,a.mbag,a.bag_dest_id,timestamp(a.arrival_date,cast(a.arrival_time as time)),a.pcs,b.weight,a.branch_id ,'AM', a.user_id,a.amount,a.trans_id,a.van_no,a.origin_id,a.bag_origin_id,a.special_instruction,null,a.bag_seal,b.remarks from oms_leopards.arrival_bag a,oms_leopards.arrival_details b where a.item_no=b.bag_no and b.item_no= @Cn
                    UNION
                    select a.item_no,a.dest_id,a.item_no as mbag,null,timestamp(a.arrival_date,cast(a.arrival_time as time)),a.pcs,c.weight,a.branch_id ,'VM', a.user_id,null,a.trans_id,
                    a.van_no,a.origin_id,null,a.special_instruction,null,a.bag_seal,'' as remarks from oms_leopards.van_arrival a,oms_leopards.arrival_bag b,oms_leopards.arrival_details c where a.item_no=b.mbag and b.item_no=c.bag_no and c.item_no= @Cn
                    UNION
                    select a.item_no,a.dest_id,null as mbag,null,timestamp(a.arrival_date,cast(a.arrival_time as time)),a.pcs,a.weight,a.branch_id ,'VA', a.user_id,null,a.trans_id,
                    a.van_no,a.origin_id,null,a.special_instruction,null,bag_seal,'' as remarks from oms_leopards.van_arrival a where a.item_no= @Cn
                    union
                    select CN_Number,0,'' as bag_no,0,timestamp(issue_date,cast(issue_time as time))activity,0,0,branch_id ,'CB', user_id,0,null,null,origin_id,null,null,courier_id,'','' as remarks from oms_leopards.book_courier where CN_Number= @Cn
                    union
                    select CN_Number,0,'' as bag_no,0,timestamp(receive_date,cast(receive_time as time))activity,pcs,weight,branch_id ,'RC' AS Status, user_id,amount ,null,van_no,origin_id,null,special_instruction,courier_id,'','' as remarks from oms_leopards.COURIER_RECEIVE where CN_Number= @Cn ) as a
                    left join oms_leopards.city d on (a.dest_id=d.city_id)
                    left join oms_leopards.oms_users u on a.user_id = u.user_id
                    left join oms_leopards.city e on (a.bag_dest_id=e.city_id)
                    left join oms_leopards.city f on (a.origin_id=f.city_id)
                    left join oms_leopards.city g on (a.bag_origin_id=g.city_id)
                    left join oms_leopards.dispatch_gatepass h on (a.trans_id=h.trans_id and a.branch_id=h.branch_id)
                    left join oms_leopards.route_head i on (h.route_id=i.route_id)
                    left join oms_leopards.courier j on (a.courier_id=j.courier_id and a.branch_id=j.branch_id)
                    left join oms_leopards.van k on (a.van_no=k.van_no and a.branch_id=k.branch_id),oms_leopards.branch c
                    where  a.branch_id=c.branch_id order by activity desc;";
                }
                else
                {
                    // In both variants the AR arms report dest_id in place of branch_id, so
                    // arrivals appear at their destination. The trailing comma join with branch
                    // acts as an inner join on a.branch_id and leaves out events whose branch_id
                    // has no branch row; the LEFT JOINs before it only add names and never remove
                    // events.
                    query = @"select a.*,c.branch_name,d.city_name as Item_Destination,e.city_name as Bag_destination, User_Name,f.city_name as Origin_City,g.city_name as Bag_Origin_City,route_desc,cour_code,cour_name,van_name from (
                    select item_no,dest_id,if(bag_no is null,'',bag_no) as bag_no,bag_dest_id,timestamp(dispatch_date,cast(dispatch_time as time))activity,pcs,weight,branch_id ,Status,user_id,amount,trans_id,van_no,origin_id,bag_origin_id,special_instruction,Courier_Id,bag_seal as seal_no,remarks  from oms_leopards.dispatch_details where item_no = @Cn
                    union
                    select item_no,dest_id,mbag,bag_dest_id,timestamp(dispatch_date,cast(dispatch_time as time)),pcs,weight,branch_id  ,status,user_id,0,trans_id,van_no,origin_id,bag_origin_id,special_instruction,null,bag_seal,'' as remarks from oms_leopards.dispatch_bag where item_no= @Cn
                    union
                    select b.item_no,a.dest_id,a.mbag,a.bag_dest_id,timestamp(a.dispatch_date,cast(a.dispatch_time as time)),a.pcs,b.weight,a.branch_id  ,'DM',a.user_id,0,a.trans_id,a.van_no,a.origin_id,a.bag_origin_id,a.special_instruction,null,a.bag_seal,b.remarks from oms_leopards.dispatch_bag a,oms_leopards.dispatch_details b where a.item_no=b.bag_no and b.item_no= @Cn
                    union
                    select a.item,a.item_destination_id,null as mbag,null,timestamp(a.dispatch_date,cast(a.dispatch_time as time)),a.pcs,a.weight,a.branch_id ,'VL', a.created_by,null,a.trans_id,
                    a.van_no,a.item_origin_id,null,remarks,null,bag_serial,remarks from oms_leopards.dispatch_van_loading a where a.item=@Cn
                    union
                    select item_no,dest_id,if(bag_no is null,'',bag_no) as bag_no,bag_dest_id,timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,dest_id ,'AR', user_id,amount,trans_id,van_no,origin_id,bag_origin_id,special_instruction,null,bag_seal,Remarks from oms_leopards.arrival_details where item_no= @Cn
                    union
                    select item_no,dest_id,mbag,bag_dest_id,timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,dest_id ,'AR', user_id,amount,trans_id,van_no,origin_id,bag_origin_id,special_instruction,null,bag_seal,'' as remarks from oms_leopards.arrival_bag where item_no= @Cn
                    UNION
                    select b.item_no,a.dest_id,a.mbag,a.bag_dest_id,timestamp(a.arrival_date,cast(a.arrival_time as time)),a.pcs,b.weight,a.dest_id ,'AM', a.user_id,a.amount,a.trans_id,a.van_no,a.origin_id,a.bag_origin_id,a.special_instruction,null,a.bag_seal,b.remarks from oms_leopards.arrival_bag a,oms_leopards.arrival_details b where a.item_no=b.bag_no and b.item_no= @Cn
                    UNION
                    select a.item_no,a.dest_id,a.item_no as mbag,null,timestamp(a.arrival_date,cast(a.arrival_time as time)),a.pcs,c.weight,a.branch_id ,'VM', a.user_id,null,a.trans_id,
                    a.van_no,a.origin_id,null,a.special_instruction,null,a.bag_seal,'' as remarks from oms_leopards.van_arrival a,oms_leopards.arrival_bag b,oms_leopards.arrival_details c where a.item_no=b.mbag and b.item_no=c.bag_no and c.item_no= @Cn
                    UNION
                    select a.item_no,a.dest_id,null as mbag,null,timestamp(a.arrival_date,cast(a.arrival_time as time)),a.pcs,a.weight,a.branch_id ,'VA', a.user_id,null,a.trans_id,
                    a.van_no,a.origin_id,null,a.special_instruction,null,bag_seal,'' as remarks from oms_leopards.van_arrival a where a.item_no= @Cn
                    union
                    select CN_Number,0,'' as bag_no,0,timestamp(issue_date,cast(issue_time as time))activity,0,0,branch_id ,'CB', user_id,0,null,null,origin_id,null,null,courier_id,'','' as remarks from oms_leopards.book_courier where CN_Number= @Cn
                    union
                    select CN_Number,0,'' as bag_no,0,timestamp(receive_date,cast(receive_time as time))activity,pcs,weight,branch_id ,'RC' AS Status, user_id,amount ,null,van_no,origin_id,null,special_instruction,courier_id,'','' as remarks from oms_leopards.COURIER_RECEIVE where CN_Number= @Cn ) as a
                    left join oms_leopards.city d on (a.dest_id=d.city_id)
                    left join oms_leopards.oms_users u on a.user_id = u.user_id
                    left join oms_leopards.city e on (a.bag_dest_id=e.city_id)
                    left join oms_leopards.city f on (a.origin_id=f.city_id)
                    left join oms_leopards.city g on (a.bag_origin_id=g.city_id)
                    left join oms_leopards.dispatch_gatepass h on (a.trans_id=h.trans_id and a.branch_id=h.branch_id)
                    left join oms_leopards.route_head i on (h.route_id=i.route_id)
                    left join oms_leopards.courier j on (a.courier_id=j.courier_id and a.branch_id=j.branch_id)
                    left join oms_leopards.van k on (a.van_no=k.van_no and a.branch_id=k.branch_id),oms_leopards.branch c
                    where  a.branch_id=c.branch_id order by activity desc;";
                }

                await _con.OpenAsync();

                var list = await _con.QueryAsync<TrackinigViewModel>(
                                 query,
                                  new
                                  {
                                      Cn = Cn_Number
                                  });
                await _con.CloseAsync();
                // The cast works because Dapper's default buffered QueryAsync returns a List
                // underneath.
                return (List<TrackinigViewModel>)list;
            }
            catch (Exception ex)
            {
                // Unlike the other readers, this method does not turn errors into null: the
                // connection is closed and the exception reaches the caller.
                _con.CloseAsync().Wait();
                throw ex;
            }
        }


        /// <summary>
        /// Dispatches an item in one step. It first records a courier receive when the item was
        /// only booked at this same branch, then upserts the dispatch row much as AddDispatch does.
        /// A transaction is begun on _con before any statement, committed when the dispatch
        /// statement reports changed rows, and rolled back otherwise.
        /// </summary>
        public async Task<GenericResponse> AddDirectDispatch(DispatchModel model)
        {
            GenericResponse result = new GenericResponse();
            try
            {
                var query = string.Empty;
                await _con.OpenAsync();
                var transaction = _con.BeginTransaction();
                // The receive step runs only when the item's origin is this branch and its last
                // status is "CB". Because of the duplicate-key clause, an existing receive row
                // only gets its Ref_No, user, date, time and screen refreshed. New rows get status
                // 'RC', Ref_No "DIRECT" and Receive_Type_Id 1.
                if (model.Origin_Id == model.Branch_Id && model.Last_Status == "CB")
                {
                    query = @"INSERT ignore INTO oms_leopards.courier_receive
                     (CN_Number,Receive_Type_Id,Book_Type_Id, Receive_Date, Receive_Time, Pcs, Weight,Vol_Weight, Route_Id, Van_No, Status, Courier_Id, Client_Id, Origin_Id, Amount, Branch_Id, Flyer_No, Ref_No,Remarks,Handling_Instruction, Special_Instruction, User_Id,activity, screen_id)
                     VALUES
                     (@CN_Number,@Receive_Type_Id,@Book_Type_Id, @Receive_Date, @Receive_Time, @Pcs, @Weight,@Vol_Weight,@Route_Id,@Van_No, 'RC', @Courier_Id, @Client_Id, @Origin_Id, @Amount, @Branch_Id, @Flyer_No, @Ref_No,@Remarks, @Handling_Instruction, @Special_Instruction, @User_Id,now(), @screen_id)
                     on duplicate key update Ref_No=@Ref_No,user_id=@user_id,Receive_Date=@Receive_Date,Receive_Time=@Receive_Time, screen_id = @screen_id";

                    // A null CN_Number makes ToUpper throw, and the catch reports it as a failed
                    // response. The receive date and time are read from the server clock here,
                    // before the dispatch time further down.
                    await _con.ExecuteAsync(
                   query,
                   new
                   {
                       CN_Number = model.CN_Number.ToUpper(),
                       Receive_Type_Id = 1,
                       model.Book_Type_Id,
                       Receive_Date = DateTime.Now.ToString("yyyy-MM-dd"),
                       Receive_Time = DateTime.Now.ToString("HH:mm:ss"),
                       model.Pcs,
                       model.Weight,
                       model.Vol_Weight,
                       Route_Id = 0,
                       model.Van_No,
                       model.Status,
                       model.Courier_Id,
                       model.Client_Id,
                       model.Origin_Id,
                       model.Amount,
                       model.Branch_Id,
                       Flyer_No = "",
                       Ref_No = "DIRECT",
                       Remarks = !string.IsNullOrEmpty(model.Remarks) ? model.Remarks.Trim().ToUpper() : "",
                       Handling_Instruction = !string.IsNullOrEmpty(model.Handling_Instruction) ? model.Handling_Instruction.Trim().ToUpper() : "",
                       Special_Instruction = !string.IsNullOrEmpty(model.Special_Instruction) ? model.Special_Instruction.Trim().ToUpper() : "",
                       model.User_Id,
                       model.Screen_Id
                   });
                }

                // As in AddDispatch, Bag_Type "M" targets dispatch_bag and anything else targets
                // dispatch_details, but here only the dispatch_details path copies the old row
                // into its log first.
                if (model.Bag_Type == "M")
                {
                    // Dispatch time is stored as the current time plus one second, and activity as
                    // now() plus one second, so the dispatch row sorts after a receive row written
                    // moments earlier when histories are ordered by time. Example: 10:15:30 is
                    // stored as 10:15:31. At 23:59:59 the time is kept unchanged, since adding a
                    // second would yield 24:00:00 rather than rolling to the next day.
                    query = @"INSERT INTO oms_leopards.dispatch_bag
                      (mbag, item_no,item_type, dispatch_date, dispatch_time, branch_id, Status, Pcs, Weight,Vol_Weight, bag_dest_id, bag_origin_id,origin_id,dest_id, bag_seal, transit_type, bag_division, van_no, trans_id, is_print, user_id, sync, is_deleted,Handling_Instruction,Special_Instruction,activity, screen_id)
                      VALUES
                      (@Mbag,@Item_No,@item_type, @Dispatch_Date,if(@Dispatch_Time='23:59:59',@Dispatch_Time, addtime(@Dispatch_Time,'00:00:01')), @Branch_Id,@status,@Pcs, @Weight,@Vol_Weight, @Bag_Dest_Id, @Bag_Origin_Id,@origin_id,@dest_id, @Bag_Seal, @Transit_Type, @Bag_Division,null, 0, 0, @User_Id, 0, 0,@Handling_Instruction,@Special_Instruction,ADDTIME(now(), '00:00:01'), @screen_id)
                       on duplicate key update  Mbag=@Mbag, Dispatch_Date=@Dispatch_Date, Dispatch_Time=if(@Dispatch_Time='23:59:59',@Dispatch_Time, addtime(@Dispatch_Time,'00:00:01')), 
                       Pcs=@Pcs, Weight=@Weight, Bag_Dest_Id=@Bag_Dest_Id, Bag_Origin_Id=@Bag_Origin_Id,
                       origin_id=@origin_id,dest_id=@dest_id, Bag_Seal=@Bag_Seal, Transit_Type=@Transit_Type, Bag_Division=@Bag_Division,sync=0,update_to_local=0,is_print = 0,
                       User_Id=@User_Id,Special_Instruction=@Special_Instruction,activity=if(curtime()='23:59:59',now(), addtime(now(),'00:00:01')), screen_id = @screen_id";
                }
                else
                {
                    query = @"insert into oms_leopards.dispatch_details_log select * from oms_leopards.dispatch_details where item_no=@item_no and branch_id=@branch_id;
                        INSERT INTO oms_leopards.dispatch_details
                        (Item_No,Item_Type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, Dispatch_Date, Dispatch_Time, Weight,Vol_Weight, Pcs, Amount, Courier_Id,  Client_Id, Remarks, Handling_Instruction, Heavy, Special_Instruction, Trans_Id, Bag_Origin_Id, Transit_Type,bag_no,bag_seal,bag_dest_id,Branch_Id, User_Id,bag_division,activity, screen_id)
                        VALUES
                        (@Item_No,@Item_Type, @Short_CN, @Book_Type_Id, @Origin_Id, @Dest_Id, @Status, @Dispatch_Date, if(@Dispatch_Time='23:59:59',@Dispatch_Time, addtime(@Dispatch_Time,'00:00:01')), @Weight,@Vol_Weight, @Pcs, @Amount, @Courier_Id, @Client_Id, @Remarks, @Handling_Instruction, @Heavy, @Special_Instruction, @Trans_Id, @Bag_Origin_Id, @Transit_Type,@bag_no,@bag_seal,@bag_dest_id,@Branch_Id, @User_Id,@bag_division,if(curtime()='23:59:59',now(), addtime(now(),'00:00:01')), @screen_id)
                        on duplicate key update Item_Type=@Item_Type, Book_Type_Id=@Book_Type_Id, Origin_Id=@Origin_Id, Dest_Id=@Dest_Id, Dispatch_Date=@Dispatch_Date, dispatch_time=if(@Dispatch_Time='23:59:59',@Dispatch_Time, addtime(@Dispatch_Time,'00:00:01')), Weight=@Weight,Vol_Weight=@Vol_Weight,Pcs= @Pcs, Amount=@Amount, Courier_Id=@Courier_Id, Client_Id=@Client_Id, Remarks=@Remarks, Handling_Instruction=@Handling_Instruction, Heavy=@Heavy,
                        Special_Instruction=@Special_Instruction, Trans_Id=@Trans_Id, Bag_Origin_Id=@Bag_Origin_Id, Transit_Type=@Transit_Type,bag_no=@bag_no,bag_seal=@bag_seal,bag_dest_id=@bag_dest_id, User_Id=@User_Id,bag_division=@bag_division,activity=if(curtime()='23:59:59',now(), addtime(now(),'00:00:01')),sync=0,update_to_local=0, is_print = 0, screen_id = @screen_id";
                }

                // The parameter object matches AddDispatch's apart from Product. Status comes from
                // the model unchanged because no DP-to-FW lookup happens here.
                int affectedrows = await _con.ExecuteAsync(
                    query,
                    new
                    {
                        Item_No = !string.IsNullOrEmpty(model.Item_No) ? model.Item_No.ToUpper() : "",
                        Item_Type = model.Item_Type == "P" ? 1 : 0,
                        // condition on basis of customer bag and master bag
                        Short_CN = string.IsNullOrEmpty(model.Item_No) ? "0" : ((model.Bag_Type == "M" || model.Bag_Type == "P") ? model.Item_No.Substring(3, GConst.SHORT_BAG_LENGTH) : model.Item_No.Substring(2, GConst.SHORT_CN_LENGTH)),
                        model.Book_Type_Id,
                        model.Origin_Id,
                        model.Dest_Id,
                        model.Status,
                        Dispatch_Date = DateTime.Now.ToString("yyyy-MM-dd"),
                        Dispatch_Time = DateTime.Now.ToString("HH:mm:ss"),
                        model.Weight,
                        Pcs = ((model.Item_Type == "M") || (model.Item_Type == "P")) ? 1 : model.Pcs,
                        model.Amount,
                        model.Client_Id,
                        model.Courier_Id,
                        Remarks = !string.IsNullOrEmpty(model.Remarks) ? model.Remarks.Trim().ToUpper() : "",
                        model.Handling_Instruction,
                        model.Transit_Type,
                        model.Heavy,
                        model.Special_Instruction,
                        model.Trans_Id,
                        model.Bag_Origin_Id,
                        Pbag = !string.IsNullOrEmpty(model.Pbag) ? model.Pbag.ToUpper() : "",
                        Mbag = !string.IsNullOrEmpty(model.Mbag) ? model.Mbag.ToUpper() : "",
                        Bag_No = model.Bag_No.ToUpper(),
                        model.Bag_Seal,
                        Bag_Division = !string.IsNullOrEmpty(model.Bag_Division) ? model.Bag_Division.ToUpper() : "",
                        model.Bag_Dest_Id,
                        model.Branch_Id,
                        model.User_Id,
                        model.Vol_Weight,
                        model.Screen_Id
                    });

                // Only the dispatch statement's count decides between commit and rollback, so a
                // rollback also discards the receive row written above.
                if (affectedrows > 0)
                {
                    transaction.Commit();
                    await _con.CloseAsync();
                    MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                    result.GenericObject = model;
                    result.IsSuccessfullyExecuted = true;
                    result.Message = "ok";
                    return result;
                }
                else
                {
                    transaction.Rollback();
                    await _con.CloseAsync();
                    MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                    result.GenericObject = null;
                    result.IsSuccessfullyExecuted = false;
                    result.Message = "No record updated.";
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.GenericObject = null;
                result.IsSuccessfullyExecuted = false;
                result.Message = ex.Message;
                _con.CloseAsync().Wait();
                return result;
            }
        }

        /// <summary>
        /// Deletes a whole bag at one branch after copying its rows into the matching log table,
        /// with the deleting user's id in place of the stored user_id. "MBAG" works on dispatch_bag
        /// by mbag and "PBAG" on dispatch_details by bag_no. Any other type runs no SQL and returns
        /// false.
        /// </summary>
        public async Task<bool> DeleteBag(string Bag_No, string Bag_Type, uint BranchId, uint User_Id)
        {
            try
            {
                await _con.OpenAsync();
                var query = "";
                int res = 0;
                if (Bag_Type == "MBAG")
                {
                    // Only rows whose trans_id is 0 or null are copied and deleted, so rows of the
                    // bag with a nonzero trans_id stay in place. The column list is spelled out so
                    // that @User_Id can stand in for user_id, and it must follow the log table's
                    // column order.
                    query = $@"insert into oms_leopards.dispatch_bag_log 
                    select mbag, item_no, item_type, dispatch_date, dispatch_time, branch_id, pcs, status, weight, vol_weight, bag_origin_id, bag_dest_id, origin_id, dest_id, Handling_Instruction, Special_Instruction, bag_seal, transit_type, bag_division, van_no, trans_id, route_dest_id, mbag_weight, product, is_print, @User_Id, sync, update_to_local, is_deleted, activity, lut,screen_id
                    from oms_leopards.dispatch_bag where (trans_id = 0 or trans_id is null) and mbag = @Bag_No and branch_id=@BranchId";

                    var rs = await _con.ExecuteAsync(query, new { Bag_No = Bag_No, BranchId = BranchId, User_Id = User_Id });
                    // The delete runs only when the copy found rows. A bag with nothing deletable
                    // leaves res at 0, and the method returns false.
                    if (rs > 0)
                    {
                        query = @"delete from oms_leopards.dispatch_bag where (trans_id = 0 or trans_id is null) and mbag = @Bag_No and branch_id=@BranchId";
                        res = await _con.ExecuteAsync(query, new { Bag_No = Bag_No, BranchId = BranchId });
                    }
                }
                else if (Bag_Type == "PBAG")
                {
                    // Same filter and column-order rule as the master-bag branch, applied to
                    // dispatch_details. The list starts with Id, so each log row keeps the source
                    // row's id.
                    query = $@"insert into oms_leopards.dispatch_details_log 
                    select Id, item_no, item_type, Short_CN, Book_Type_Id, Origin_Id, Dest_Id, Status, Dispatch_Date, Dispatch_Time, Weight, vol_weight, Pcs, Amount, Courier_Id, Client_Id, Remarks, Handling_Instruction, Heavy, Special_Instruction, Van_No, Trans_Id, route_dest_id, Branch_Id, Transit_Type, bag_no, bag_seal, bag_origin_id, bag_dest_id, bag_division, Is_Print, @User_Id, Sync, update_to_local, Is_Deleted, Activity, lut,screen_id
                    from oms_leopards.dispatch_details where (trans_id = 0 or trans_id is null) and bag_no = @Bag_No and branch_id=@BranchId";

                    var rs = await _con.ExecuteAsync(query, new { Bag_No = Bag_No, BranchId = BranchId, User_Id = User_Id });
                    if (rs > 0)
                    {
                        query = @"delete from oms_leopards.dispatch_details where (trans_id = 0 or trans_id is null) and bag_no = @Bag_No and branch_id=@BranchId ";
                        res = await _con.ExecuteAsync(query, new { Bag_No = Bag_No, BranchId = BranchId });
                    }
                }
                await _con.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                // true means at least one row was deleted. A partly deletable bag still returns
                // true even though its rows with a nonzero trans_id remain.
                if (res > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (MySqlException)
            {
                // Errors close the connection and return false, which looks the same as a bag with
                // nothing to delete.
                _con.CloseAsync().Wait();
                return false;
            }
            catch (Exception)
            {
                _con.CloseAsync().Wait();
                return false;
            }
        }
    }
}

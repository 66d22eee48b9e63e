/*
 * Stores and reads dispatch gatepasses, which are van transit records keyed by a numeric trans_id,
 * and builds the reports, summaries and item tracking linked to them. It uses Dapper over two
 * MySQL connections, one built from the local connection string and one from the online connection
 * string. Many queries run on the local connection but name the oms_leopards_online schema
 * directly, so the connection a method uses does not decide which schema it reads. Each method
 * opens its connection, runs its queries, then closes it and clears a pool. Add mints the trans_id
 * as branch id, six date digits and a three-digit daily sequence, and GatePassClose depends on
 * that layout.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models;
using ELROLIA_Models.Oms;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelbeFen.Oms
{
    /// <summary>
    /// Every method opens the same connection objects, so calls on one instance must finish one at
    /// a time. Opening a MySqlConnection that another call still has open throws.
    /// </summary>
    public class DispatchGatepassRepository : IDispatchGatepassRepository
    {
        /// <summary>
        /// Built from the local connection string and used by most methods, including queries that
        /// read the oms_leopards_online schema by name.
        /// </summary>
        MySqlConnection _con;
        /// <summary>
        /// Built from the online connection string and used only by GatePassPrint's online path,
        /// getDispatchdata, getFinalStatus, getGatepassDetail and OnlineTrackingByCn.
        /// </summary>
        MySqlConnection _Onlinecon;

        /// <summary>
        /// Both connections are built here but not opened; each method opens and closes the one it
        /// needs.
        /// </summary>
        public DispatchGatepassRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
            _Onlinecon = new MySqlConnection(GConst.conStringOnline);
        }

        /// <summary>
        /// Inserts a new gatepass on the local connection and returns its minted trans_id.
        /// open_date and created_date come from the application clock and ignore the model. Remarks
        /// are trimmed, or stored as an empty string when null or empty. Every other column is
        /// taken from the model as given. Any failure closes the connection, clears its pool and
        /// rethrows.
        /// </summary>
        public async Task<double> Add(GatepassModel model)
        {
            string query = string.Empty;

            try
            {
                query = @"INSERT INTO oms_leopards.dispatch_gatepass
                        (van_no,trans_id,route_id, division, driver_id, driver_name, gc_id, gc_name, branch_id, dest_city_id, seal_no, open_date, close_date, is_open, transport_mode, sync, is_deleted, created_by, created_date,remarks,is_combined)
                        VALUES
                        (@van_no,@trans_id,@route_id, @division, @driver_id, @driver_name, @gc_id, @gc_name, @branch_id, @dest_city_id, @seal_no, @open_date, @close_date, @is_open, @transport_mode, @sync, @is_deleted, @created_by, @created_date,@remarks,@is_combined);
                         ";
                await _con.OpenAsync();

                // The transit number is read under a named lock, held until the gatepass is
                // saved, so two gatepasses made at the same time get different numbers.
                await _con.ExecuteAsync("SELECT GET_LOCK('oms_leopards.dispatch_gatepass', 60)");
                // The trans_id is the branch id's digits, then today's date as six digits, then
                // getMaxTransit_Id's sequence left-padded to three digits. For example, branch 12
                // with sequence 7 gives "12", the six date digits and "007", parsed as one number.
                // This has to run after OpenAsync and GET_LOCK, because getMaxTransit_Id reads
                // through the already-open connection. If that helper fails it returns 0, and the
                // suffix becomes "000".
                double Transid = Convert.ToDouble(model.Branch_Id.ToString() + DateTime.Now.ToString("yyMMdd") + getMaxTransit_Id().ToString().PadLeft(3, '0'));

                await _con.ExecuteAsync(query, new
                {
                    van_no = model.Van_No,
                    route_id = model.Route_Id,
                    trans_id = Transid,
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
                    remarks = (!string.IsNullOrEmpty(model.Remarks)) ? model.Remarks.Trim() : "",
                    is_combined = model.Is_Combined
                });

                // The named lock belongs to the session that took it, so it is released on this
                // same connection before the connection is closed.
                await _con.ExecuteAsync("SELECT RELEASE_LOCK('oms_leopards.dispatch_gatepass')");
                await _con.CloseAsync();

                // Clearing the pool drops the physical connection, so the next OpenAsync on this
                // object starts a new session. Every method here ends this way.
                MySqlConnection.ClearPool(_con);

                return Transid;
            }
            catch (Exception ex)
            {
                // Clearing the pool ends the session, which releases the named lock.
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);

                throw ex;
            }
        }

        /// <summary>
        /// Always throws NotSupportedException, whatever model is passed.
        /// </summary>
        public Task<long> Update(GatepassModel model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the next daily sequence number for Add. The query reads the last three digits of
        /// each trans_id whose open_date falls on the server's current date and returns one more
        /// than the highest. With no such rows it returns 1, so rows ending 004 and 011 give 12.
        /// There is no branch filter, so all branches in the table share one sequence per day. On
        /// any error it closes the connection and returns 0.
        /// </summary>
        private int getMaxTransit_Id()
        {

            try
            {
                string query = @"SELECT if(max(cast(right(trans_id,3) as unsigned)) is null,1,max(cast(right(trans_id,3) as unsigned))+1) as trans_id FROM dispatch_gatepass where date(open_date)=curdate()";

                // Add has the connection open already.
                IEnumerable<int> result = _con.Query<int>(query);

                // An aggregate with no GROUP BY always yields exactly one row, so FirstOrDefault
                // returns the computed value.
                return result.FirstOrDefault();
            }
            catch (MySqlException)
            {
                _con.CloseAsync().Wait();

                return 0;
            }
            catch (Exception)
            {
                _con.CloseAsync().Wait();

                return 0;
            }
        }

        /// <summary>
        /// Lists one branch's open gatepasses from both schemas. Rows from the local table carry
        /// local = 1. Online rows carry local = 0 and appear only while their update_to_local is 0.
        /// Inner joins to branch and route_head drop a gatepass whose destination or route has no
        /// match. UNION removes only rows identical in every column, and the local flag keeps a
        /// local copy apart from an online one. Returns null on any failure.
        /// </summary>
        public async Task<List<GatepassModel>> GatepassOpenList(uint BranchId)
        {
            try
            {
                string query = @"SELECT a.*,branch_name as Dest_Name,c.route_desc as route_name ,1 as local
                                FROM oms_leopards.dispatch_gatepass a,oms_leopards.branch b,oms_leopards.route_head c 
                                where  a.dest_city_id=b.branch_id and a.route_id=c.route_id and a.branch_id=@branchid  and a.is_open=1
                                union
                                SELECT a.*,branch_name as Dest_Name,c.route_desc as route_name ,0 as local
                                FROM oms_leopards_online.dispatch_gatepass a,oms_leopards.branch b,oms_leopards.route_head c 
                                where  a.dest_city_id=b.branch_id and a.route_id=c.route_id and a.branch_id=@branchid  and a.is_open=1 and update_to_local=0";

                await _con.OpenAsync();

                IEnumerable<GatepassModel> rs = await _con.QueryAsync<GatepassModel>(query, new
                {
                    branchid = BranchId,
                });

                await _con.CloseAsync();

                MySqlConnection.ClearPool(_con);

                return rs.ToList();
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
        /// Returns every local gatepass of every branch, open or closed. The left joins keep
        /// gatepasses whose destination branch or route is missing, with null names. Returns null
        /// on any failure.
        /// </summary>
        public async Task<List<GatepassModel>> GatepassList()
        {
            try
            {
                string query = @"SELECT g.*,c.branch_name as Dest_Name, r.route_desc as Route_Name
                FROM oms_leopards.dispatch_gatepass g
                Left join oms_leopards.branch c on g.dest_city_id=c.branch_id
                Left join oms_leopards.route_head r on g.route_id = r.route_id";

                await _con.OpenAsync();

                IEnumerable<GatepassModel> rs = await _con.QueryAsync<GatepassModel>(query);

                await _con.CloseAsync();

                MySqlConnection.ClearPool(_con);

                return rs.ToList();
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
        /// Marks an open local gatepass closed, with close_date set from the server's now(), and
        /// returns the closed row. Errors close the connection and are rethrown.
        /// </summary>
        public async Task<GatepassModel> CloseGatePass(long trans_id)
        {
            try
            {
                await _con.OpenAsync();

                string query = @"Update oms_leopards.dispatch_gatepass 
                SET is_open = 0, close_date = now()
                Where is_open = 1 and trans_id = @tran_id";

                int affectedrows = await _con.ExecuteAsync(query, new
                {
                    tran_id = trans_id
                });
                // The query is swapped for a read of the closed row only when the update changed
                // something. Otherwise the UPDATE text itself is passed to QueryAsync below; an
                // UPDATE yields no result rows, so the method returns null.
                if (affectedrows > 0)
                {
                    query = "SELECT * FROM oms_leopards.dispatch_gatepass where trans_id = @tran_id and is_open = 0;";
                }

                IEnumerable<GatepassModel> rs = await _con.QueryAsync<GatepassModel>(query, new
                {
                    tran_id = trans_id
                });

                rs.FirstOrDefault();

                await _con.CloseAsync();

                MySqlConnection.ClearPool(_con);

                if (rs != null)
                {
                    return rs.FirstOrDefault();
                }
                return null;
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
        /// Builds the printable view of one branch's gatepass: a header row plus its loaded items.
        /// Both queries run on the local connection, even when Local is false and the header is
        /// read from the online schema. Close is bound to is_open unchanged, so true selects a
        /// gatepass whose is_open is 1. Errors close the local connection and are rethrown.
        /// </summary>
        public async Task<GatePassReportView> GatePassReport(long trans_id, int Branch_Id, bool Close, bool Local, bool OnlineApp)
        {
            try
            {
                await _con.OpenAsync();

                GatePassReportView gatePassReportView = new GatePassReportView();

                string query = "";

                // The local header joins route_details, which gives one row per stop-over on the
                // route. Dest_Name and Route_Dest_Id describe that stop-over. With no ORDER BY,
                // FirstOrDefault keeps whichever row the server returns first.
                if (Local)
                {
                    query = @"SELECT a.*,b.route_desc as Route_Name,c.van_name,d.branch_name ,e.branch_name as Dest_Name,stop_over_loc_id as Route_Dest_Id  
                    FROM oms_leopards.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.van c,oms_leopards.branch d,oms_leopards.branch e,oms_leopards.route_details f
                    where a.route_id=b.route_id and a.van_no=c.van_no
                    and a.route_id=f.route_id
                    and a.branch_id=d.branch_id and e.branch_id=f.stop_over_loc_id and a.trans_id=@trans_id and a.branch_id=@branch_id and a.is_open=@is_open";
                }
                else
                {
                    // The online header has no stop-over join. Dest_Name repeats the gatepass's
                    // own branch name, and Route_Dest_Id is its own branch_id.
                    query = @"SELECT a.*,b.route_desc as Route_Name,c.van_name,d.branch_name ,d.branch_name as Dest_Name,a.branch_id as Route_Dest_Id
                    FROM oms_leopards_online.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.van c,oms_leopards.branch d
                    where a.route_id=b.route_id and a.van_no=c.van_no
                    and a.branch_id=d.branch_id and a.trans_id=@trans_id and a.branch_id=@branch_id and a.is_open=@is_open;";

                }
                IEnumerable<GatepassModel> gatepass = await _con.QueryAsync<GatepassModel>(query, new
                {
                    trans_id = trans_id,
                    branch_id = Branch_Id,
                    is_open = Close
                });

                // The header is null when nothing matches, but the item query below still runs.
                gatePassReportView.Gatepass = gatepass.FirstOrDefault();

                // Items come from the local van-loading table for this trans_id and branch. Rows
                // with status 'OL' are left out, but rows with a null status are kept. Weights are
                // divided by 1000, so 2500 becomes 2.5. Item_type is 1 when the item's third
                // character is 'M', otherwise 0. Inner joins to branch and city drop items whose
                // origin, destination city or route destination has no match.
                query = @"select Item_no, a.Origin_id,o.branch_name as Origin , dest_id as Dest_City_Id,d.city_name as Destination, (weight / 1000) as Weight, pcs, bag_seal, transit_type,route_dest_id,trans_id,e.branch_name as route_destination,(Vol_Weight / 1000)Vol_Weight,Item_type,(mbag_Weight / 1000)mbag_Weight,remarks from(
                SELECT Item as Item_no,item_origin_id as origin_id ,item_destination_id as dest_id,a.weight,a.pcs,bag_serial as bag_seal,'' as transit_type,route_dest_id,trans_id,Vol_Weight,if(substr(item,3,1)='M',1,0) as Item_type,a.weight as mbag_Weight,a.remarks
                FROM oms_leopards.dispatch_van_loading a left join oms_leopards.courier_receive b  on (a.item=b.cn_number and a.branch_id=b.branch_id) where trans_id = @trans_id and a.branch_id = @branch_id and (a.status is null or a.status!='OL')) as a,oms_leopards.branch o, oms_leopards.city d, oms_leopards.branch e
                where a.origin_id = o.branch_id and a.dest_id = d.city_id and a.route_dest_id = e.branch_id ;";

                IEnumerable<DispatchModel> dispatchlist = await _con.QueryAsync<DispatchModel>(query, new
                {
                    trans_id = trans_id,
                    branch_id = Branch_Id,
                });
                // The cast succeeds because Dapper's default buffered query materialises its
                // results as a List<T>.
                gatePassReportView.GpDetail = (List<DispatchModel>)dispatchlist;
                await _con.CloseAsync();

                MySqlConnection.ClearPool(_con);

                return gatePassReportView;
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
        /// Closes a gatepass and copies its details onto the items in its bags. Returns "Closed",
        /// or "FAIL" when neither update reports a row. The local connection runs every statement,
        /// and the Local flag picks which schema's gatepass row is closed. Errors close the
        /// connection and are rethrown.
        /// </summary>
        public async Task<string> GatePassClose(long trans_id, int Branch_Id, bool Local, bool OnlineApp)
        {
            try
            {
                await _con.OpenAsync();

                string query = "";


                //updting local van_no & trans_id to the item detail table for bucket report

                string gpbranch = trans_id.ToString().Substring(0, trans_id.ToString().Length - 9);

                // gpbranch is the trans_id with its last nine digits (Add's date and sequence)
                // removed, which leaves the branch that minted it; "12" plus nine digits gives
                // "12". If that differs from Branch_Id, the gatepass was minted elsewhere, so
                // Local is set to false and only the online row is closed. A nine-digit trans_id
                // leaves an empty prefix, which also sets Local to false. Fewer than nine digits
                // makes Substring throw, and the catch rethrows that.
                if (gpbranch != Branch_Id.ToString())
                {
                    Local = false;
                }

                // For each local dispatch_bag row of this gatepass and branch, this copies van_no,
                // trans_id and route_dest_id onto the dispatch_details rows whose bag_no is that
                // bag, and resets their sync to 0. It runs for every caller, before the gatepass
                // update, and its row count feeds the result.
                query = @"update oms_leopards.dispatch_bag db,oms_leopards.dispatch_details dd 
                set dd.van_no=db.van_no,dd.trans_id=db.trans_id,dd.sync=0,dd.route_dest_id=db.route_dest_id
                where db.item_no=dd.bag_no and db.branch_id=dd.branch_id and db.trans_id=@trans_id and db.branch_id=@branch_id";

                int res = await _con.ExecuteAsync(query, new
                {
                    trans_id = trans_id,
                    branch_id = Branch_Id,
                });

                // With Local and not OnlineApp, only the local row is closed. With Local and
                // OnlineApp, both the local and the online rows are closed in one two-statement
                // command. Any case where Local is false closes only the online row. Each
                // statement matches only open rows of this branch, and each resets sync to 0.
                if (Local && !OnlineApp)
                {
                    query = @"Update oms_leopards.dispatch_gatepass 
                        SET is_open = 0, close_date = now(),sync=0
                        Where is_open = 1 and trans_id = @tran_id and branch_id=@Branch_Id";
                }
                else if (Local & OnlineApp)
                {
                    query = @"Update oms_leopards.dispatch_gatepass 
                        SET is_open = 0, close_date = now(),sync=0
                        Where is_open = 1 and trans_id = @tran_id and branch_id=@Branch_Id;
                        Update oms_leopards_online.dispatch_gatepass 
                        SET is_open = 0, close_date = now(),sync=0
                        Where is_open = 1 and trans_id = @tran_id and branch_id=@Branch_Id";

                }
                else
                {
                    query = @"Update oms_leopards_online.dispatch_gatepass 
                        SET is_open = 0, close_date = now(),sync=0
                        Where is_open = 1 and trans_id = @tran_id and branch_id=@Branch_Id";


                }

                

                int affectedrows = await _con.ExecuteAsync(query, new
                {
                    tran_id = trans_id,
                    Branch_Id = Branch_Id
                });


                await _con.CloseAsync();

                MySqlConnection.ClearPool(_con);

                // "FAIL" needs both counts to be zero. An already closed gatepass still returns
                // "Closed" if the bag-detail update reported rows.
                if (res == 0 && affectedrows == 0)
                {
                    return "FAIL";
                }
                return "Closed";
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
        /// GatePassPrint for Both CLose,Not Close and Mix gatepass (Local,Online)
        /// </summary>
        /// <param name="trans_id"></param>
        /// <param name="Branch_Id"></param>
        /// <param name="Close"></param>
        /// <param name="Local"></param>
        /// <returns></returns>
        public async Task<GatePassReportView> GatePassPrint(long trans_id, int Branch_Id, bool Close, bool Local)
        {
            // Local picks the source. When true, the header and items are read from the local
            // tables through _con, with the same SQL as GatePassReport's local path. When false,
            // the online schema is read through _Onlinecon; the header is matched by trans_id
            // alone and only when its update_to_local is 1. Only _con is closed in the catch
            // blocks.
            try
            {
                GatePassReportView gatePassReportView = new GatePassReportView();

                string query = "";

                if (Local)
                {
                    await _con.OpenAsync();

                    query = @"SELECT a.*,b.route_desc as Route_Name,c.van_name,d.branch_name ,e.branch_name as Dest_Name,stop_over_loc_id as Route_Dest_Id  
                    FROM oms_leopards.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.van c,oms_leopards.branch d,oms_leopards.branch e,oms_leopards.route_details f
                    where a.route_id=b.route_id and a.van_no=c.van_no
                    and a.route_id=f.route_id
                    and a.branch_id=d.branch_id and e.branch_id=f.stop_over_loc_id and a.trans_id=@trans_id and a.branch_id=@branch_id and a.is_open=@is_open";

                    IEnumerable<GatepassModel> gatepass = await _con.QueryAsync<GatepassModel>(query, new
                    {
                        trans_id = trans_id,
                        branch_id = Branch_Id,
                        is_open = Close
                    });

                    gatePassReportView.Gatepass = gatepass.FirstOrDefault();

                    query = @"select Item_no, a.Origin_id,o.branch_name as Origin , dest_id as Dest_City_Id,d.city_name as Destination, (weight / 1000) as Weight, pcs, bag_seal, transit_type,route_dest_id,trans_id,e.branch_name as route_destination,(Vol_Weight / 1000)Vol_Weight,Item_type,(mbag_Weight / 1000)mbag_Weight,remarks from(
                    SELECT Item as Item_no,item_origin_id as origin_id ,item_destination_id as dest_id,a.weight,a.pcs,bag_serial as bag_seal,'' as transit_type,route_dest_id,trans_id,Vol_Weight,if(substr(item,3,1)='M',1,0) as Item_type,a.weight as mbag_Weight,a.remarks
                    FROM oms_leopards.dispatch_van_loading a left join oms_leopards.courier_receive b  on (a.item=b.cn_number and a.branch_id=b.branch_id) where trans_id = @trans_id and a.branch_id = @branch_id and (a.status is null or a.status!='OL')) as a,oms_leopards.branch o, oms_leopards.city d, oms_leopards.branch e
                    where a.origin_id = o.branch_id and a.dest_id = d.city_id and a.route_dest_id = e.branch_id";

                    IEnumerable<DispatchModel> dispatchlist = await _con.QueryAsync<DispatchModel>(query, new
                    {
                        trans_id = trans_id,
                        branch_id = Branch_Id,
                    });
                    gatePassReportView.GpDetail = (List<DispatchModel>)dispatchlist;
                }
                else
                {
                    // OnlineApp gatepass Print view
                    await _Onlinecon.OpenAsync();

                    query = @"SELECT a.*,b.route_desc as Route_Name,c.van_name,d.branch_name ,d.branch_name as Dest_Name,a.branch_id as Route_Dest_Id
                    FROM oms_leopards_online.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.van c,oms_leopards.branch d
                    where a.route_id=b.route_id and a.van_no=c.van_no
                    and a.branch_id=d.branch_id and a.trans_id=@trans_id and a.update_to_local=1;";

                    IEnumerable<GatepassModel> gatepass = await _Onlinecon.QueryAsync<GatepassModel>(query, new
                    {
                        trans_id = trans_id,
                        is_open = Close
                    });

                    gatePassReportView.Gatepass = gatepass.FirstOrDefault();


                    // Items are read only when a header was found; otherwise GpDetail is left as
                    // the new view set it.
                    if (gatePassReportView.Gatepass != null)
                    {


                        // The online item query matches by trans_id alone, with no branch filter.
                        // Its origin join is on the loading row's branch_id rather than the item
                        // origin, so the Origin column here names the branch that loaded the item.
                        query = @"select Item_no, a.Origin_id,o.branch_name as Origin , dest_id as Dest_City_Id,d.city_name as Destination, (weight / 1000) as Weight, pcs, bag_seal, transit_type,route_dest_id,trans_id,e.branch_name as route_destination,(Vol_Weight / 1000)Vol_Weight,Item_type,(mbag_Weight / 1000)mbag_Weight,remarks from(
                        SELECT a.branch_id,Item as Item_no,item_origin_id as origin_id ,item_destination_id as dest_id,a.weight,a.pcs,bag_serial as bag_seal,'' as transit_type,route_dest_id,trans_id,b.Vol_Weight,if(substr(item,3,1)='M',1,0) as Item_type,a.weight as mbag_Weight,a.remarks
                        FROM oms_leopards_online.dispatch_van_loading a left join oms_leopards_online.courier_receive b  on (a.item=b.cn_number and a.branch_id=b.branch_id)  where trans_id = @Trans_Id and (a.status is null or a.status!='OL')) as a,oms_leopards.branch o, oms_leopards.city d, oms_leopards.branch e
                        where a.branch_id = o.branch_id and a.dest_id = d.city_id and a.route_dest_id = e.branch_id;";

                        IEnumerable<DispatchModel> dispatchlist = await _Onlinecon.QueryAsync<DispatchModel>(query, new
                        {
                            trans_id = trans_id,
                            branch_id = gatepass.FirstOrDefault().Branch_Id
                        });
                        gatePassReportView.GpDetail = (List<DispatchModel>)dispatchlist;
                    }

                    await _Onlinecon.CloseAsync();
                }

                // _con is closed and its pool cleared on both paths, although only the local path
                // opened it.
                await _con.CloseAsync();

                MySqlConnection.ClearPool(_con);

                return gatePassReportView;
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
        /// Returns one branch's gatepass for a job card, searching both the local and the online
        /// gatepass tables. Each side joins route_details, so a route with several stop-overs gives
        /// several rows. With no ORDER BY, the first row returned is the one kept. Returns null
        /// when nothing matches; errors close the connection and are rethrown.
        /// </summary>
        public async Task<GatepassModel> JobCardReport(long trans_id, int Branch_Id)
        {
            try
            {
                await _con.OpenAsync();

                GatepassModel gatePass = new GatepassModel();

                string query = @"SELECT a.*,b.route_desc as Route_Name,c.van_name,d.branch_name ,e.branch_name as Dest_Name,stop_over_loc_id as Route_Dest_Id  
                FROM oms_leopards.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.van c,oms_leopards.branch d,oms_leopards.branch e,oms_leopards.route_details f
                where a.route_id=b.route_id and a.van_no=c.van_no
                and a.route_id=f.route_id
                and a.branch_id=d.branch_id and e.branch_id=f.stop_over_loc_id and a.trans_id=@trans_id and a.branch_id=@branch_id
                union
                SELECT a.*,b.route_desc as Route_Name,c.van_name,d.branch_name ,e.branch_name as Dest_Name,stop_over_loc_id as Route_Dest_Id  
                FROM oms_leopards_online.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.van c,oms_leopards.branch d,oms_leopards.branch e,oms_leopards.route_details f
                where a.route_id=b.route_id and a.van_no=c.van_no
                and a.route_id=f.route_id
                and a.branch_id=d.branch_id and e.branch_id=f.stop_over_loc_id and a.trans_id=@trans_id and a.branch_id=@branch_id";


                IEnumerable<GatepassModel> gatepass = await _con.QueryAsync<GatepassModel>(query, new
                {
                    trans_id = trans_id,
                    branch_id = Branch_Id
                });

                gatePass = gatepass.FirstOrDefault();

                await _con.CloseAsync();

                MySqlConnection.ClearPool(_con);

                return gatePass;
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
        /// Lists one branch's gatepasses created on the given date. The first part reads local
        /// gatepasses. The second reads online gatepasses of this branch that have van-loading rows
        /// and whose trans_id does not begin with the branch id, which means their number was
        /// minted under another branch's prefix. UNION folds the repeats that the loading join
        /// produces, and the result is ordered by trans_id. Returns null on any failure.
        /// </summary>
        public async Task<List<GatepassModel>> GatepassReportByDate(string date, uint branch_id)
        {
            try
            {
                // date is compared as text with date(created_date), so it must use MySQL's
                // YYYY-MM-DD form. The unqualified dispatch_van_loading resolves in the default
                // schema of the local connection.
                string query = @"SELECT d.van_no,trans_id,d.route_id,d.branch_id,dest_city_id,seal_no,open_date,close_date,is_open,transport_mode, r.route_desc as route_name, v.van_name
                FROM oms_leopards.dispatch_gatepass d
                left join oms_leopards.route_head r on d.route_id = r.route_id
                left join oms_leopards.van v on d.van_no = v.van_no
                where date(d.created_date) = @date and d.branch_id = @branch_id 
                UNION 
                SELECT d.van_no,d.trans_id,d.route_id,d.branch_id,dest_city_id,seal_no,open_date,close_date,is_open,transport_mode, r.route_desc as route_name, v.van_name
                FROM oms_leopards_online.dispatch_gatepass d
                left join oms_leopards.route_head r on d.route_id = r.route_id
                left join oms_leopards.van v on d.van_no = v.van_no,dispatch_van_loading l
                where d.trans_id=l.trans_id and d.branch_id=l.branch_id and date(d.created_date) = @date and d.branch_id = @branch_id and substr(d.trans_id,1,length(d.branch_id))!=@branch_id order by trans_id ";

                await _con.OpenAsync();

                IEnumerable<GatepassModel> rs = await _con.QueryAsync<GatepassModel>(query, new
                {
                    date = date,
                    branch_id = branch_id
                });

                await _con.CloseAsync();

                MySqlConnection.ClearPool(_con);

                return rs.ToList();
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
        /// Lists the items and bags dispatched under one trans_id from one branch, read from the
        /// online dispatch tables. For bag rows whose item_no is '0', mbag_weight and bag_dest_id
        /// are used in place of weight and dest_id. UNION ALL keeps duplicate rows, and the join to
        /// city drops rows whose destination has no city. Errors are rethrown, and on that path the
        /// connection is not closed first.
        /// </summary>
        public async Task<List<GpDispatchViewModel>> getDispatchdata(double Trans_Id, int Branch_Id)
        {
            try
            {
                string query = @"select a.*,b.city_name as Dest_Name from (
                select item_no,bag_no,dispatch_date,pcs,weight,dest_id,trans_id from oms_leopards_online.dispatch_details where trans_id=@trans_id and branch_id=@branch_id
                union all
                select item_no,mbag,dispatch_date,pcs,if(item_no='0',mbag_weight,weight),if(item_no='0',bag_dest_id,dest_id),trans_id from oms_leopards_online.dispatch_bag where trans_id=@trans_id and branch_id=@branch_id) as
                a,oms_leopards.city b where a.dest_id=b.city_id";

                await _Onlinecon.OpenAsync();

                IEnumerable<GpDispatchViewModel> list = await _Onlinecon.QueryAsync<GpDispatchViewModel>(query, new
                {
                    trans_id = Trans_Id,
                    branch_id = Branch_Id
                });

                await _Onlinecon.CloseAsync();

                MySqlConnection.ClearPool(_Onlinecon);

                return (List<GpDispatchViewModel>)list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns each item's latest recorded event under one trans_id. Dispatch rows are tagged
        /// 'DP' and placed at their branch_id; arrival rows are tagged 'AR' and placed at their
        /// dest_id. Each row is timed by combining its date and time columns.
        /// </summary>
        public async Task<List<GpFinalStatusViewModel>> getFinalStatus(double Trans_Id)
        {
            try
            {
                // The second derived table finds each item_no's latest timestamp. The join then
                // keeps only rows at that time with a matching bag_no, so an item dispatched at
                // 10:00 and received at 15:00 shows only its 'AR' row. Two events at the same
                // latest instant both stay.
                string query = @"select  a.*,c.branch_name from (
                select  item_no,if(bag_no is null,'',bag_no) as bag_no,timestamp(dispatch_date,cast(dispatch_time as time))activity,pcs,weight,branch_id ,'DP' AS Status from oms_leopards_online.dispatch_details where trans_id=@trans_id
                union
                select  item_no,mbag,timestamp(dispatch_date,cast(dispatch_time as time)),pcs,if(item_no='0',mbag_weight,weight),branch_id  ,'DP' from oms_leopards_online.dispatch_bag where trans_id=@trans_id
                union
                select  item_no,if(bag_no is null,'',bag_no) as bag_no,timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,dest_id ,'AR' from oms_leopards_online.arrival_details where trans_id=@trans_id
                union
                select  item_no,mbag,timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,dest_id ,'AR' from oms_leopards_online.arrival_bag where trans_id=@trans_id) as a,(

                select item_no,bag_no,max(activity)maxactivity from (
                select item_no,if(bag_no is null,'',bag_no) as bag_no,timestamp(dispatch_date,cast(dispatch_time as time))activity,pcs,weight,branch_id from oms_leopards_online.dispatch_details where trans_id=@trans_id
                union
                select item_no,mbag,timestamp(dispatch_date,cast(dispatch_time as time)),pcs,if(item_no='0',mbag_weight,weight),branch_id from oms_leopards_online.dispatch_bag where trans_id=@trans_id
                union
                select item_no,if(bag_no is null,'',bag_no) as bag_no,timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,dest_id from oms_leopards_online.arrival_details where trans_id=@trans_id
                union
                select item_no,mbag,timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,dest_id from oms_leopards_online.arrival_bag where trans_id=@trans_id) as t
                group by item_no) as b,oms_leopards.branch c where a.item_no=b.item_no and a.bag_no=b.bag_no  and activity=maxactivity and a.branch_id=c.branch_id";


                await _Onlinecon.OpenAsync();

                IEnumerable<GpFinalStatusViewModel> list = await _Onlinecon.QueryAsync<GpFinalStatusViewModel>(query, new
                {
                    trans_id = Trans_Id,
                });

                await _Onlinecon.CloseAsync();

                MySqlConnection.ClearPool(_Onlinecon);

                return (List<GpFinalStatusViewModel>)list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reads the online header of one trans_id with its route, branch and van names. The route
        /// join requires the gatepass branch to equal the route's origin, so a gatepass on a route
        /// that starts at another branch returns nothing. DISTINCT folds rows that repeat exactly.
        /// </summary>
        public async Task<List<GatepassModel>> getGatepassDetail(double Trans_Id)
        {
            try
            {
                string query = @"SELECT distinct  a.van_no,d.van_name,trans_id,a.route_id,route_desc as route_name,a.branch_id,branch_name,open_date,transport_mode
                FROM oms_leopards_online.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.branch c,oms_leopards.van d
                where trans_id=@Trans_Id and a.route_id=b.route_id and a.branch_id=b.route_origin_id
                and a.branch_id=c.branch_id and a.van_no=d.van_no";

                await _Onlinecon.OpenAsync();

                IEnumerable<GatepassModel> list = await _Onlinecon.QueryAsync<GatepassModel>(query, new
                {
                    Trans_Id = Trans_Id
                });

                await _Onlinecon.CloseAsync();

                MySqlConnection.ClearPool(_Onlinecon);

                return (List<GatepassModel>)list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Summarises one local gatepass's van loading by unload hub and item destination. Items
        /// whose third character is 'M' count as BAG, and all others as BOX. Weight is the sum of
        /// each row's weight divided by 1000 and rounded to three places, so 1234 and 500 give
        /// 1.234 + 0.5 = 1.734. Errors are rethrown.
        /// </summary>
        public async Task<List<GPSummeryModel>> getGatepassSummery(double Trans_Id, uint Branch_Id)
        {
            try
            {
                string query = @"SELECT branch_name as 'Unload_Hub',city_name as 'Item_Destination',COUNT(if(substr(item,3,1)='M',1,NULL))BAG,COUNT(if(substr(item,3,1)!='M',1,NULL))BOX,
                sum(round(weight/1000,3)) as Weight FROM oms_leopards.dispatch_van_loading a,oms_leopards.branch b,oms_leopards.city c where a.route_dest_id=b.branch_id and a.item_destination_id=c.city_id and trans_id=@Trans_Id and a.branch_Id=@Branch_Id
                group by route_dest_id,item_destination_id";


                await _con.OpenAsync();

                IEnumerable<GPSummeryModel> list = await _con.QueryAsync<GPSummeryModel>(query, new
                {
                    Branch_Id = Branch_Id,
                    Trans_Id = Trans_Id,
                });

                await _con.CloseAsync();

                MySqlConnection.ClearPool(_con);

                return (List<GPSummeryModel>)list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the event history of one consignment or bag number, newest first. Each union
        /// part reads one source table and tags its rows. Dispatch rows keep their own status. DM
        /// marks the item inside a dispatched bag, VL van loading, AR arrival, AM the item inside
        /// an arrived bag, VM a van arrival of the bag holding it, VA a direct van arrival, CB
        /// book_courier and RC courier receive. Left joins add the names, and the final join to
        /// branch drops events whose branch_id has no branch row.
        /// </summary>
        public async Task<List<TrackinigViewModel>> OnlineTrackingByCn(string Cn_Number)
        {
            try
            {
                string query = "";
                // The third character, compared case-insensitively, picks the variant. A null
                // number, or one shorter than three characters, throws here, and the exception is
                // rethrown. The 'M' variant differs in two places: van-loading rows use
                // route_dest_id as their destination, and AM rows are placed at the bag's
                // branch_id instead of its dest_id.
                if (Cn_Number.Substring(2, 1).ToUpper() == "M")
                {
                    query = @"select a.*,c.branch_name,d.city_name as Item_Destination,e.city_name as Bag_destination, User_Name,f.city_name as Origin_City,g.city_name as Bag_Origin_City,route_desc,cour_code,cour_name,van_name from (
                    select item_no,dest_id,if(bag_no is null,'',bag_no) as bag_no,bag_dest_id,timestamp(dispatch_date,cast(dispatch_time as time))activity,pcs,weight,branch_id ,Status,user_id,amount,trans_id,van_no,origin_id,bag_origin_id,special_instruction,Courier_Id,bag_seal as seal_no,remarks  from oms_leopards_online.dispatch_details where item_no = @Cn
                    union
                    select item_no,dest_id,mbag,bag_dest_id,timestamp(dispatch_date,cast(dispatch_time as time)),pcs,weight,branch_id  ,status,user_id,0,trans_id,van_no,origin_id,bag_origin_id,special_instruction,null,bag_seal,'' as remarks from oms_leopards_online.dispatch_bag where item_no= @Cn
                    union
                    select b.item_no,a.dest_id,a.mbag,a.bag_dest_id,timestamp(a.dispatch_date,cast(a.dispatch_time as time)),a.pcs,b.weight,a.branch_id  ,'DM',a.user_id,0,a.trans_id,a.van_no,a.origin_id,a.bag_origin_id,a.special_instruction,null,a.bag_seal,b.remarks from oms_leopards_online.dispatch_bag a,oms_leopards_online.dispatch_details b where a.item_no=b.bag_no and b.item_no= @Cn
                    union
                    select a.item,if(substr(a.item,3,1)='M',a.route_dest_id,a.item_destination_id) as item_destination_id ,null as mbag,null,timestamp(a.dispatch_date,cast(a.dispatch_time as time)),a.pcs,a.weight,a.branch_id ,'VL', a.created_by,null,a.trans_id,
                    a.van_no,a.item_origin_id,null,remarks,null,bag_serial,remarks from oms_leopards_online.dispatch_van_loading a where a.item=@Cn
                    union
                    select item_no,dest_id,if(bag_no is null,'',bag_no) as bag_no,bag_dest_id,timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,dest_id ,'AR', user_id,amount,trans_id,van_no,origin_id,bag_origin_id,special_instruction,null,bag_seal,Remarks from oms_leopards_online.arrival_details where item_no= @Cn
                    union
                    select item_no,dest_id,mbag,bag_dest_id,timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,dest_id ,'AR', user_id,amount,trans_id,van_no,origin_id,bag_origin_id,special_instruction,null,bag_seal,'' as remarks from oms_leopards_online.arrival_bag where item_no= @Cn
                    UNION
                    select b.item_no,a.dest_id,a.mbag,a.bag_dest_id,timestamp(a.arrival_date,cast(a.arrival_time as time)),a.pcs,b.weight,a.branch_id ,'AM', a.user_id,a.amount,a.trans_id,a.van_no,a.origin_id,a.bag_origin_id,a.special_instruction,null,a.bag_seal,b.remarks from oms_leopards_online.arrival_bag a,oms_leopards_online.arrival_details b where a.item_no=b.bag_no and b.item_no= @Cn
                    UNION
                    select a.item_no,a.dest_id,a.item_no as mbag,null,timestamp(a.arrival_date,cast(a.arrival_time as time)),a.pcs,c.weight,a.branch_id ,'VM', a.user_id,null,a.trans_id,
                    a.van_no,a.origin_id,null,a.special_instruction,null,a.bag_seal,'' as remarks from oms_leopards_online.van_arrival a,oms_leopards_online.arrival_bag b,oms_leopards_online.arrival_details c where a.item_no=b.mbag and b.item_no=c.bag_no and c.item_no= @Cn
                    UNION
                    select a.item_no,a.dest_id,null as mbag,null,timestamp(a.arrival_date,cast(a.arrival_time as time)),a.pcs,a.weight,a.branch_id ,'VA', a.user_id,null,a.trans_id,
                    a.van_no,a.origin_id,null,a.special_instruction,null,bag_seal,'' as remarks from oms_leopards_online.van_arrival a where a.item_no= @Cn
                    union
                    select CN_Number,0,'' as bag_no,0,timestamp(issue_date,cast(issue_time as time))activity,0,0,branch_id ,'CB', user_id,0,null,null,origin_id,null,null,courier_id,'','' as remarks from oms_leopards.book_courier where CN_Number= @Cn
                    union
                    select CN_Number,0,'' as bag_no,0,timestamp(receive_date,cast(receive_time as time))activity,pcs,weight,branch_id ,'RC' AS Status, user_id,amount ,null,van_no,origin_id,null,special_instruction,courier_id,'','' as remarks from oms_leopards_online.COURIER_RECEIVE where CN_Number= @Cn ) as a
                    left join oms_leopards.city d on (a.dest_id=d.city_id)
                    left join oms_leopards.oms_users u on a.user_id = u.user_id
                    left join oms_leopards.city e on (a.bag_dest_id=e.city_id)
                    left join oms_leopards.city f on (a.origin_id=f.city_id)
                    left join oms_leopards.city g on (a.bag_origin_id=g.city_id)
                    left join oms_leopards_online.dispatch_gatepass h on (a.trans_id=h.trans_id and a.branch_id=h.branch_id)
                    left join oms_leopards.route_head i on (h.route_id=i.route_id)
                    left join oms_leopards.courier j on (a.courier_id=j.courier_id and a.branch_id=j.branch_id)
                    left join oms_leopards.van k on (a.van_no=k.van_no and a.branch_id=k.branch_id),oms_leopards.branch c
                    where  a.branch_id=c.branch_id order by activity desc;";
                }
                else
                {
                    query = @"select a.*,c.branch_name,d.city_name as Item_Destination,e.city_name as Bag_destination, User_Name,f.city_name as Origin_City,g.city_name as Bag_Origin_City,route_desc,cour_code,cour_name,van_name from (
                    select item_no,dest_id,if(bag_no is null,'',bag_no) as bag_no,bag_dest_id,timestamp(dispatch_date,cast(dispatch_time as time))activity,pcs,weight,branch_id ,Status,user_id,amount,trans_id,van_no,origin_id,bag_origin_id,special_instruction,Courier_Id,bag_seal as seal_no,remarks  from oms_leopards_online.dispatch_details where item_no = @Cn
                    union
                    select item_no,dest_id,mbag,bag_dest_id,timestamp(dispatch_date,cast(dispatch_time as time)),pcs,weight,branch_id  ,status,user_id,0,trans_id,van_no,origin_id,bag_origin_id,special_instruction,null,bag_seal,'' as remarks from oms_leopards_online.dispatch_bag where item_no= @Cn
                    union
                    select b.item_no,a.dest_id,a.mbag,a.bag_dest_id,timestamp(a.dispatch_date,cast(a.dispatch_time as time)),a.pcs,b.weight,a.branch_id  ,'DM',a.user_id,0,a.trans_id,a.van_no,a.origin_id,a.bag_origin_id,a.special_instruction,null,a.bag_seal,b.remarks from oms_leopards_online.dispatch_bag a,oms_leopards_online.dispatch_details b where a.item_no=b.bag_no and b.item_no= @Cn
                    union
                    select a.item,a.item_destination_id,null as mbag,null,timestamp(a.dispatch_date,cast(a.dispatch_time as time)),a.pcs,a.weight,a.branch_id ,'VL', a.created_by,null,a.trans_id,
                    a.van_no,a.item_origin_id,null,remarks,null,bag_serial,remarks from oms_leopards_online.dispatch_van_loading a where a.item=@Cn
                    union
                    select item_no,dest_id,if(bag_no is null,'',bag_no) as bag_no,bag_dest_id,timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,dest_id ,'AR', user_id,amount,trans_id,van_no,origin_id,bag_origin_id,special_instruction,null,bag_seal,Remarks from oms_leopards_online.arrival_details where item_no= @Cn
                    union
                    select item_no,dest_id,mbag,bag_dest_id,timestamp(arrival_date,cast(arrival_time as time)),pcs,weight,dest_id ,'AR', user_id,amount,trans_id,van_no,origin_id,bag_origin_id,special_instruction,null,bag_seal,'' as remarks from oms_leopards_online.arrival_bag where item_no= @Cn
                    UNION
                    select b.item_no,a.dest_id,a.mbag,a.bag_dest_id,timestamp(a.arrival_date,cast(a.arrival_time as time)),a.pcs,b.weight,a.dest_id ,'AM', a.user_id,a.amount,a.trans_id,a.van_no,a.origin_id,a.bag_origin_id,a.special_instruction,null,a.bag_seal,b.remarks from oms_leopards_online.arrival_bag a,oms_leopards_online.arrival_details b where a.item_no=b.bag_no and b.item_no= @Cn
                    UNION
                    select a.item_no,a.dest_id,a.item_no as mbag,null,timestamp(a.arrival_date,cast(a.arrival_time as time)),a.pcs,c.weight,a.branch_id ,'VM', a.user_id,null,a.trans_id,
                    a.van_no,a.origin_id,null,a.special_instruction,null,a.bag_seal,'' as remarks from oms_leopards_online.van_arrival a,oms_leopards_online.arrival_bag b,oms_leopards_online.arrival_details c where a.item_no=b.mbag and b.item_no=c.bag_no and c.item_no= @Cn
                    UNION
                    select a.item_no,a.dest_id,null as mbag,null,timestamp(a.arrival_date,cast(a.arrival_time as time)),a.pcs,a.weight,a.branch_id ,'VA', a.user_id,null,a.trans_id,
                    a.van_no,a.origin_id,null,a.special_instruction,null,bag_seal,'' as remarks from oms_leopards_online.van_arrival a where a.item_no= @Cn
                    union
                    select CN_Number,0,'' as bag_no,0,timestamp(issue_date,cast(issue_time as time))activity,0,0,branch_id ,'CB', user_id,0,null,null,origin_id,null,null,courier_id,'','' as remarks from oms_leopards.book_courier where CN_Number= @Cn
                    union
                    select CN_Number,0,'' as bag_no,0,timestamp(receive_date,cast(receive_time as time))activity,pcs,weight,branch_id ,'RC' AS Status, user_id,amount ,null,van_no,origin_id,null,special_instruction,courier_id,'','' as remarks from oms_leopards_online.COURIER_RECEIVE where CN_Number= @Cn ) as a
                    left join oms_leopards.city d on (a.dest_id=d.city_id)
                    left join oms_leopards.oms_users u on a.user_id = u.user_id
                    left join oms_leopards.city e on (a.bag_dest_id=e.city_id)
                    left join oms_leopards.city f on (a.origin_id=f.city_id)
                    left join oms_leopards.city g on (a.bag_origin_id=g.city_id)
                    left join oms_leopards_online.dispatch_gatepass h on (a.trans_id=h.trans_id and a.branch_id=h.branch_id)
                    left join oms_leopards.route_head i on (h.route_id=i.route_id)
                    left join oms_leopards.courier j on (a.courier_id=j.courier_id and a.branch_id=j.branch_id)
                    left join oms_leopards.van k on (a.van_no=k.van_no and a.branch_id=k.branch_id),oms_leopards.branch c
                    where  a.branch_id=c.branch_id order by activity desc;";
                }

                await _Onlinecon.OpenAsync();

                IEnumerable<TrackinigViewModel> list = await _Onlinecon.QueryAsync<TrackinigViewModel>(query, new
                {
                    Cn = Cn_Number
                });

                await _Onlinecon.CloseAsync();

                MySqlConnection.ClearPool(_Onlinecon);

                return (List<TrackinigViewModel>)list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lists the items loaded on one hub's local gatepasses opened between DateFrom and DateTo,
        /// with BETWEEN including both ends. The billing branch is reported as City, along with the
        /// hub name, item destination city and route. Rows are chosen only by HubId and the date
        /// range. Inner joins drop items whose billing branch, destination city or route has no
        /// match. Errors are rethrown.
        /// </summary>
        public async Task<List<DailyMovementtModel>> DailyMovementReport(string Zone, int CityId, int HubId, string DateFrom, string DateTo)
        {
            try
            {
                string query = @"select b.zone,c.branch_name as City,d.branch_name as Hub,item,pcs,remarks,weight,e.city_name as Destination,a.trans_id,open_date,f.route_desc
                from oms_leopards.dispatch_van_loading a ,
                     (SELECT distinct van_no,trans_id,route_id,a.branch_id,dest_city_id,open_date,zone,billing_branch_id
                      FROM oms_leopards.dispatch_gatepass a,oms_leopards.branch b
                      where a.branch_id=b.branch_id and b.branch_id= @HubId  AND open_date between @DateFrom and @DateTo
                      ) as b,
                oms_leopards.branch c,oms_leopards.branch d,oms_leopards.city e,oms_leopards.route_head f
                where a.trans_id=b.trans_id and a.branch_id=b.branch_id and b.billing_branch_id=c.branch_id and a.branch_id=d.branch_id
                and a.item_destination_id=e.city_id and b.route_id=f.route_id;";

                await _con.OpenAsync();

                IEnumerable<DailyMovementtModel> list = await _con.QueryAsync<DailyMovementtModel>(query, new
                {
                    Zone = Zone,
                    CityId = CityId,
                    HubId = HubId,
                    DateFrom = DateFrom,
                    DateTo = DateTo
                });

                await _con.CloseAsync();

                MySqlConnection.ClearPool(_con);

                return (List<DailyMovementtModel>)list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

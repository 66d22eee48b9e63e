/*
 * Builds and runs read-only MySQL report queries over dispatch, arrival, gatepass, receive,
 * billing and route tables, and maps each result set through Dapper onto a report model. The
 * public methods share a pattern. Each picks a fixed SQL text according to which filters are
 * present, opens one of the two connections the instance holds, runs the query with an anonymous
 * parameter object, then closes the connection, clears its pool and returns the rows. Only the
 * volume-weight billing report uses the billing connection; the others use the online one. Most
 * methods report failure as null, while the daily-movement, receive-not-dispatched and three
 * airport methods rethrow. A private helper turns comma-separated input into lists that Dapper
 * expands into SQL IN clauses.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelbeFen.Global
{
    /// <summary>
    /// Implements the reports repository interface. The only state is the two connection objects,
    /// so a method's result depends only on its arguments and the database contents.
    /// </summary>
    public class ReportsOnlineRepository : IReportsOnlineRepository
    {
        /// <summary>
        /// _conOnline serves every query here except VolWeightBilling, which alone uses
        /// _conBilling. Both are created closed in the constructor. Each method reopens and closes
        /// them, so they are reused across calls on one instance rather than created per call.
        /// </summary>
        MySqlConnection _conOnline, _conBilling;
        /// <summary>
        /// Builds both connections from the connection strings in GConst without opening them.
        /// Nothing reaches the server until a report method runs, so an unreachable database does
        /// not make construction fail.
        /// </summary>
        public ReportsOnlineRepository()
        {
            _conOnline = new MySqlConnection(GConst.conStringOnline);
            _conBilling = new MySqlConnection(GConst.conStringBill);
        }

        /// <summary>
        /// Lists arrival records whose special instruction matches the remarks text, drawn from
        /// both the bag-level and the item-level arrival tables. The narrowing filter follows a
        /// precedence. A non-empty Trans_Id wins and the dates are ignored. Otherwise both dates
        /// must be non-empty for a date range to apply. Otherwise only the remarks filter applies.
        /// Remarks must not be null: the Replace call would throw inside the try and the method
        /// would return null.
        /// </summary>
        public async Task<List<IncidentReportModel>> IncidentArrivalReport(string Remarks, string DateFrom, string DateTo, string Trans_Id)
        {
            try
            {
                // Commas become LIKE wildcards so that several words can be matched in order.
                // Remarks "short,wet" becomes the pattern "%short%wet%", which matches "short and
                // wet box" but not "wet and short". An empty Remarks yields "%%", which matches
                // any non-null instruction. A row with a null instruction never satisfies LIKE.
                string rems = Remarks.Replace(",", "%");
                string query = "";
                // Both halves of the UNION project the same column list so they can be stacked.
                // Bag-level rows fill the mbag columns and leave pbag blank; item-level rows do
                // the reverse. Current_Status and Current_Status_Date are constant '0'
                // placeholders. UNION rather than UNION ALL drops rows that are identical in every
                // column. The four LEFT JOINs to the city table turn the item origin, pbag origin,
                // mbag origin and branch ids into names. A name stays null when its id has no city
                // row.
                if (!string.IsNullOrEmpty(Trans_Id))
                {
                    query = "select z.*,itm.city_name as Item_Origin, pbag.city_name as Pbag_Origin, mbag.city_name as Mbag_Origin, br.city_name as Branch_Name " +
                    "from" +
                    "(select arrival_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight," +
                    "'' as pbag_no, '' as pbag_origin_id, mbag as mbag_no, bag_origin_id as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity " +
                    "from oms_leopards_online.arrival_bag a " +
                    "where trans_id = @Trans_Id and Special_Instruction LIKE @sp_inst  " +
                    "union " +
                    "select arrival_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight," +
                    "bag_no as pbag_no, bag_origin_id as pbag_origin_id, ''  as mbag_no, '' as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity " +
                    "from oms_leopards_online.arrival_details a " +
                    "where trans_id = @Trans_Id and Special_Instruction LIKE @sp_inst)z " +
                    "LEFT JOIN oms_leopards.city itm on z.item_origin_id = itm.city_id " +
                    "LEFT JOIN oms_leopards.city pbag on z.pbag_origin_id = pbag.city_id " +
                    "LEFT JOIN oms_leopards.city mbag on z.mbag_origin_id = mbag.city_id " +
                    "LEFT JOIN oms_leopards.city br on z.branch_id = br.city_id;";
                }
                else if (string.IsNullOrEmpty(Trans_Id) && !string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
                {
                    // In the date branch, arrival_date is compared with BETWEEN, which includes
                    // both ends, against the raw DateFrom and DateTo strings. Their text must
                    // therefore be something MySQL can compare with that column. This branch is
                    // reached only when Trans_Id is empty and both dates are present. The repeated
                    // Trans_Id test in its condition always holds, because the first branch has
                    // already been ruled out.
                    query = "select z.*,itm.city_name as Item_Origin, pbag.city_name as Pbag_Origin, mbag.city_name as Mbag_Origin, br.city_name as Branch_Name " +
                    "from" +
                    "(select arrival_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight," +
                    "'' as pbag_no, '' as pbag_origin_id, mbag as mbag_no, bag_origin_id as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity " +
                    "from oms_leopards_online.arrival_bag a " +
                    "where (arrival_date between @DateFrom and @DateTo) and Special_Instruction LIKE @sp_inst " +
                    "union " +
                    "select arrival_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight," +
                    "bag_no as pbag_no, bag_origin_id as pbag_origin_id, ''  as mbag_no, '' as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity " +
                    "from oms_leopards_online.arrival_details a " +
                    "where (arrival_date between @DateFrom and @DateTo) and Special_Instruction LIKE @sp_inst)z " +
                    "LEFT JOIN oms_leopards.city itm on z.item_origin_id = itm.city_id " +
                    "LEFT JOIN oms_leopards.city pbag on z.pbag_origin_id = pbag.city_id " +
                    "LEFT JOIN oms_leopards.city mbag on z.mbag_origin_id = mbag.city_id " +
                    "LEFT JOIN oms_leopards.city br on z.branch_id = br.city_id;";
                }
                else
                {
                    // This fallback covers no Trans_Id together with at least one missing date. A
                    // single date is ignored rather than used as an open-ended bound, so rows from
                    // every date qualify and only the remarks pattern filters them.
                    query = "select z.*,itm.city_name as Item_Origin, pbag.city_name as Pbag_Origin, mbag.city_name as Mbag_Origin, br.city_name as Branch_Name " +
                    "from" +
                    "(select arrival_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight," +
                    "'' as pbag_no, '' as pbag_origin_id, mbag as mbag_no, bag_origin_id as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity " +
                    "from oms_leopards_online.arrival_bag a " +
                    "where Special_Instruction LIKE @sp_inst " +
                    "union " +
                    "select arrival_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight," +
                    "bag_no as pbag_no, bag_origin_id as pbag_origin_id, ''  as mbag_no, '' as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity " +
                    "from oms_leopards_online.arrival_details a " +
                    "where Special_Instruction LIKE @sp_inst)z " +
                    "LEFT JOIN oms_leopards.city itm on z.item_origin_id = itm.city_id " +
                    "LEFT JOIN oms_leopards.city pbag on z.pbag_origin_id = pbag.city_id " +
                    "LEFT JOIN oms_leopards.city mbag on z.mbag_origin_id = mbag.city_id " +
                    "LEFT JOIN oms_leopards.city br on z.branch_id = br.city_id;";
                }

                // The connection is opened explicitly and closed once the results are buffered.
                // Dapper's QueryAsync buffers rows by default, so the later ToList works on an
                // in-memory sequence and does not need the connection.
                await _conOnline.OpenAsync();
                // Dapper binds each property of the anonymous object to the @ parameter with the
                // same name. All four values are passed whichever text was chosen. A query text
                // that does not mention a parameter simply takes no effect from it. The wildcard
                // wrapping turns the rewritten remarks into a contains-style match.
                var rs = await _conOnline.QueryAsync<IncidentReportModel>(query, new { sp_inst = "%" + rems + "%", Trans_Id, DateFrom, DateTo });
                await _conOnline.CloseAsync();
                // ClearPool discards the pooled physical connections for this connection string.
                // The next OpenAsync therefore makes a fresh connection to the server instead of
                // reusing one. The same close-then-clear pair ends nearly every method here.
                MySqlConnection.ClearPool(_conOnline);
                return rs.ToList();
            }
            catch (MySqlException)
            {
                // Both handlers do the same work, so the kind of exception does not change the
                // outcome. The close is waited on synchronously because the connection may still
                // be open when the query failed.
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                // Errors are reported to the caller as null. Callers must tell null, meaning
                // failure, apart from an empty list, meaning no matching rows.
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }
        /// <summary>
        /// Mirrors the arrival incident report over the dispatch tables. It uses the same three-way
        /// filter choice (transit id, then both dates, then remarks only) and the same column
        /// layout, with dispatch_date exposed as Incident_Date. It keeps the same null-on-failure
        /// contract. A null Remarks makes Replace throw inside the try, so the method returns null.
        /// </summary>
        public async Task<List<IncidentReportModel>> IncidentDispatchReport(string Remarks, string DateFrom, string DateTo, string Trans_Id)
        {
            try
            {
                // Remarks "seal,broken" gives the pattern "%seal%broken%". Both words must appear
                // in that order within Special_Instruction for a row to match.
                string rems = Remarks.Replace(",", "%");
                string query = "";
                // A transit id takes precedence over any dates. Both halves of the UNION filter on
                // the same id. One reads dispatch_bag rows carrying master-bag details; the other
                // reads dispatch_details rows carrying pbag details.
                if (!string.IsNullOrEmpty(Trans_Id))
                {
                    query = "select z.*,itm.city_name as Item_Origin, pbag.city_name as Pbag_Origin, mbag.city_name as Mbag_Origin, br.city_name as Branch_Name " +
                    "from" +
                    "(select dispatch_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight," +
                    "'' as pbag_no, '' as pbag_origin_id, mbag as mbag_no, bag_origin_id as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity " +
                    "from oms_leopards_online.dispatch_bag a " +
                    "where trans_id = @Trans_Id and Special_Instruction LIKE @sp_inst " +
                    "union " +
                    "select dispatch_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight," +
                    "bag_no as pbag_no, bag_origin_id as pbag_origin_id, ''  as mbag_no, '' as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity " +
                    "from oms_leopards_online.dispatch_details a " +
                    "where trans_id = @Trans_Id and Special_Instruction LIKE @sp_inst)z " +
                    "LEFT JOIN oms_leopards.city itm on z.item_origin_id = itm.city_id " +
                    "LEFT JOIN oms_leopards.city pbag on z.pbag_origin_id = pbag.city_id " +
                    "LEFT JOIN oms_leopards.city mbag on z.mbag_origin_id = mbag.city_id " +
                    "LEFT JOIN oms_leopards.city br on z.branch_id = br.city_id;";
                }
                else if (string.IsNullOrEmpty(Trans_Id) && !string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
                {
                    // Filters on a dispatch_date range with inclusive BETWEEN bounds. Both dates
                    // must be non-empty to reach this branch, and they are compared as the strings
                    // the caller passed.
                    query = "select z.*,itm.city_name as Item_Origin, pbag.city_name as Pbag_Origin, mbag.city_name as Mbag_Origin, br.city_name as Branch_Name " +
                    "from" +
                    "(select dispatch_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight," +
                    "'' as pbag_no, '' as pbag_origin_id, mbag as mbag_no, bag_origin_id as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity " +
                    "from oms_leopards_online.dispatch_bag a " +
                    "where (dispatch_date between @DateFrom and @DateTo) and Special_Instruction LIKE @sp_inst " +
                    "union " +
                    "select dispatch_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight," +
                    "bag_no as pbag_no, bag_origin_id as pbag_origin_id, ''  as mbag_no, '' as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity " +
                    "from oms_leopards_online.dispatch_details a " +
                    "where (dispatch_date between @DateFrom and @DateTo) and Special_Instruction LIKE @sp_inst)z " +
                    "LEFT JOIN oms_leopards.city itm on z.item_origin_id = itm.city_id " +
                    "LEFT JOIN oms_leopards.city pbag on z.pbag_origin_id = pbag.city_id " +
                    "LEFT JOIN oms_leopards.city mbag on z.mbag_origin_id = mbag.city_id " +
                    "LEFT JOIN oms_leopards.city br on z.branch_id = br.city_id;";
                }
                else
                {
                    // With neither a transit id nor a complete date pair, only the
                    // special-instruction pattern filters the dispatch rows, so any dispatch date
                    // qualifies.
                    query = "select z.*,itm.city_name as Item_Origin, pbag.city_name as Pbag_Origin, mbag.city_name as Mbag_Origin, br.city_name as Branch_Name " +
                    "from" +
                    "(select dispatch_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight," +
                    "'' as pbag_no, '' as pbag_origin_id, mbag as mbag_no, bag_origin_id as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity " +
                    "from oms_leopards_online.dispatch_bag a " +
                    "where Special_Instruction LIKE @sp_inst " +
                    "union " +
                    "select dispatch_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight," +
                    "bag_no as pbag_no, bag_origin_id as pbag_origin_id, ''  as mbag_no, '' as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity " +
                    "from oms_leopards_online.dispatch_details a " +
                    "where Special_Instruction LIKE @sp_inst)z " +
                    "LEFT JOIN oms_leopards.city itm on z.item_origin_id = itm.city_id " +
                    "LEFT JOIN oms_leopards.city pbag on z.pbag_origin_id = pbag.city_id " +
                    "LEFT JOIN oms_leopards.city mbag on z.mbag_origin_id = mbag.city_id " +
                    "LEFT JOIN oms_leopards.city br on z.branch_id = br.city_id;";
                }

                await _conOnline.OpenAsync();
                // Uses the same parameter object as the arrival report. Only the parameters named
                // in the chosen SQL text take effect.
                var rs = await _conOnline.QueryAsync<IncidentReportModel>(query, new { sp_inst = "%" + rems + "%", Trans_Id, DateFrom, DateTo });
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                // Dapper has already buffered the rows, so building the list after the connection
                // is closed still works.
                return rs.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }
        /// <summary>
        /// Reports each stop of gatepass trips with per-stop dispatch and arrival totals. The
        /// filter follows a precedence. A positive Trans_Id comes first. Next come both dates with
        /// a route and no van, then both dates with a van and no route. Everything else reaches the
        /// final branch, which needs both dates and adds optional zone, hub and destination
        /// filters. A date pair with both route and van set, or with neither, therefore ignores
        /// route and van. Dates must be dd-MM-yyyy strings; any other shape throws and the method
        /// returns null.
        /// </summary>
        public async Task<List<VehicalMovementModel>> VehicalMovementReport(VehicleReportParamModel model)
        {
            try
            {
                string query = "";
                List<VehicalMovementModel> result = new List<VehicalMovementModel>();
                // In the transit-id branch the query stacks two views of each stop. The first half
                // aggregates per transit and branch: loadings form a 'DP' row and arrivals an 'AR'
                // row, each with item count, pcs and weight, joined to the stop by
                // stop_over_loc_id. The second half starts from the gate in/out records at the
                // stop. It joins the aggregates by the gate record's branch and status, and keeps
                // only stops that have a gate record. UNION removes rows that both halves produce
                // identically.
                if (model.Trans_Id > 0)
                {
                    // status falls back from the aggregate's status to the gate record's. Weight
                    // is the summed weight divided by 1000, so 2500 becomes 2.5. UserId falls back
                    // to the gatepass creator when the aggregate has no creator. Route_Status is
                    // 'COMPLETED' only when the stop is the route's destination and the row is an
                    // 'AR' aggregate; otherwise it is 'IN PROGRESS'. The outer query adds zone,
                    // area, the stop's city name and a van name from van rows typed LINEHAUL. It
                    // orders by transit, route order and status.
                    query = "select distinct br.zone,br.area,brn.city_name as branch_name,temp.van_no,van_name,temp.* from(\r\n" +
                    "select distinct dp.van_no, dp.trans_id, dp.route_id, dp.division, dp.branch_id, dp.open_date, rh.route_code, route_desc, route_mode, route_origin_id,\r\n" +
                    "route_dest_id, stop_over_loc_id, if (trans.status is null,gio.status,trans.status) as status,trans.items,trans.pcs,(trans.weight / 1000)Weight,if (trans.created_by is null,dp.created_by,trans.created_by)as UserId,\r\n" +
                    "if (route_dest_id = stop_over_loc_id and trans.status = 'AR','COMPLETED','IN PROGRESS')Route_Status,time_in,time_out,gio.seal_no,route_ord,ur.user_name\r\n" +
                    "" +
                    "from oms_leopards_online.dispatch_gatepass dp left join oms_leopards.route_head rh on(dp.route_id = rh.route_id and dp.branch_id = rh.route_origin_id)\r\n" +
                    "left join  oms_leopards.route_details rd on(rh.route_id = rd.route_id)\r\n" +
                    "left join(select trans_id, branch_id, 'DP' as status, count(item) as Items,sum(pcs) as Pcs,sum(weight) as Weight,created_by from oms_leopards_online.dispatch_van_loading where trans_id = @Trans_Id\r\n" +
                    "group by trans_id,branch_id\r\n" +
                    "union all\r\n" +
                    "select trans_id,branch_id, 'AR' as status, count(item_no) as Items,sum(pcs) as Pcs,sum(weight) as Weight,user_id from oms_leopards_online.van_arrival where trans_id = @Trans_Id\r\n" +
                    "group by trans_id,branch_id) as trans on(dp.trans_id = trans.trans_id and stop_over_loc_id = trans.branch_id)\r\n" +
                    "left join oms_leopards_online.gatepass_in_out gio on(dp.trans_id = gio.trans_id and stop_over_loc_id = gio.branch_id and gio.status = trans.status)\r\n" +
                    "left join oms_leopards.oms_users ur on(trans.created_by = ur.user_id)\r\n" +
                    "where dp.trans_id = @Trans_Id and update_to_local = true and stop_over_loc_id<>0\r\n" +
                    "" +
                    "union\r\n" +
                    "" +
                    "select distinct dp.van_no,dp.trans_id,dp.route_id,dp.division,dp.branch_id,dp.open_date,rh.route_code,route_desc,route_mode,route_origin_id,\r\n" +
                    "route_dest_id,stop_over_loc_id, if (trans.status is null,gio.status,trans.status) as status,trans.items,trans.pcs,(trans.weight / 1000)Weight,if (trans.created_by is null,dp.created_by,trans.created_by)as UserId,\r\n" +
                    "if (route_dest_id = stop_over_loc_id and trans.status = 'AR','COMPLETED','IN PROGRESS')Route_Status,time_in,time_out,gio.seal_no,route_ord,ur.user_name\r\n" +
                    "" +
                    "from oms_leopards_online.dispatch_gatepass dp left join oms_leopards.route_head rh on(dp.route_id = rh.route_id and dp.branch_id = rh.route_origin_id)\r\n" +
                    "left join  oms_leopards.route_details rd on(rh.route_id = rd.route_id)\r\n" +
                    "left join oms_leopards_online.gatepass_in_out gio on(dp.trans_id = gio.trans_id and stop_over_loc_id = gio.branch_id)\r\n" +
                    "left join(select trans_id, branch_id, 'DP' as status, count(item) as Items,sum(pcs) as Pcs,sum(weight) as Weight,created_by from oms_leopards_online.dispatch_van_loading where trans_id = @Trans_Id\r\n" +
                    "group by trans_id,branch_id\r\n" +
                    "union all\r\n" +
                    "select trans_id,branch_id, 'AR' as status, count(item_no) as Items,sum(pcs) as Pcs,sum(weight) as Weight,user_id from oms_leopards_online.van_arrival where trans_id = @Trans_Id\r\n" +
                    "group by trans_id,branch_id) as trans on(dp.trans_id = trans.trans_id and gio.branch_id = trans.branch_id and gio.status = trans.status)\r\n" +
                    "left join oms_leopards.oms_users ur on(trans.created_by = ur.user_id)\r\n" +
                    "where dp.trans_id = @Trans_Id and update_to_local = true and stop_over_loc_id<>0 and gio.status is not null ) as temp\r\n" +
                    "left join oms_leopards.van v on(temp.van_no = v.van_no and v.van_type='LINEHAUL')\r\n" +
                    "left join oms_leopards.branch br on(temp.branch_id = br.branch_id)\r\n" +
                    "left join oms_leopards.city brn on(stop_over_loc_id = brn.city_id)\r\n" +
                    "" +
                    "order by trans_id,route_ord,status";

                    await _conOnline.OpenAsync();
                    // Dapper receives a null transaction, a command timeout of 0 and a default
                    // command type. Under ADO.NET a timeout of 0 means no limit, so a long-running
                    // report is not cut off by the default timeout.
                    var rs = await _conOnline.QueryAsync<VehicalMovementModel>(query, new { Trans_Id = model.Trans_Id }, null, 0, null);
                    result = rs.ToList();
                }
                else if (!string.IsNullOrEmpty(model.Date_From) && !string.IsNullOrEmpty(model.Date_To) && model.Route_Id>0 && model.Van_No==0)
                {
                    // In the route branch, open_date is truncated to a date and bounded by both
                    // parsed dates, and only gatepasses on the given route qualify. The aggregates
                    // read loadings from Date_From onward and arrivals from one day before
                    // Date_From onward, so an arrival logged the day before the window still
                    // counts. Neither aggregate has an upper bound, so later loadings or arrivals
                    // on the same transit still add to the totals.
                    query = "select distinct br.zone,br.area,brn.city_name as branch_name,temp.van_no,van_name,temp.* from(\r\n" +
                    "select dp.van_no, dp.trans_id, dp.route_id, dp.division, dp.branch_id, dp.open_date, rh.route_code, route_desc, route_mode, route_origin_id,\r\n" +
                    "route_dest_id, stop_over_loc_id, if (trans.status is null,gio.status,trans.status) as status,trans.items,trans.pcs,(trans.weight / 1000)Weight,if (trans.created_by is null,dp.created_by,trans.created_by)as UserId,\r\n" +
                    "if (route_dest_id = stop_over_loc_id and trans.status = 'AR','COMPLETED','IN PROGRESS')Route_Status,time_in,time_out,gio.seal_no,route_ord,ur.user_name\r\n" +
                    "" +
                    "from oms_leopards_online.dispatch_gatepass dp left join oms_leopards.route_head rh on(dp.route_id = rh.route_id and dp.branch_id = rh.route_origin_id)\r\n" +
                    "left join  oms_leopards.route_details rd on(rh.route_id = rd.route_id)\r\n" +
                    "left join(select trans_id, branch_id, 'DP' as status, count(item) as Items,sum(pcs) as Pcs,sum(weight) as Weight,created_by from oms_leopards_online.dispatch_van_loading where dispatch_date>= @Date_From\r\n" +
                    "group by trans_id,branch_id\r\n" +
                    "union all\r\n" +
                    "select trans_id,branch_id, 'AR' as status, count(item_no) as Items,sum(pcs) as Pcs,sum(weight) as Weight,user_id from oms_leopards_online.van_arrival  where arrival_date>= adddate(@Date_From,interval -1 day)\r\n" +
                    "group by trans_id,branch_id) as trans on(dp.trans_id = trans.trans_id and stop_over_loc_id = trans.branch_id)\r\n" +
                    "left join oms_leopards_online.gatepass_in_out gio on(dp.trans_id = gio.trans_id and stop_over_loc_id = gio.branch_id and gio.status = trans.status)\r\n" +
                    "left join oms_leopards.oms_users ur on(trans.created_by = ur.user_id)\r\n" +
                    "where date(open_date) between @Date_From and @Date_To and dp.route_id=@route_id and update_to_local = true and stop_over_loc_id<>0 \r\n" +
                    "" +
                    "union\r\n" +
                    "" +
                    "select dp.van_no,dp.trans_id,dp.route_id,dp.division,dp.branch_id,dp.open_date,rh.route_code,route_desc,route_mode,route_origin_id,\r\n" +
                    "route_dest_id,stop_over_loc_id, if (trans.status is null,gio.status,trans.status) as status,trans.items,trans.pcs,(trans.weight / 1000)Weight,if (trans.created_by is null,dp.created_by,trans.created_by)as UserId,\r\n" +
                    "if (route_dest_id = stop_over_loc_id and trans.status = 'AR','COMPLETED','IN PROGRESS')Route_Status,time_in,time_out,gio.seal_no,route_ord,ur.user_name\r\n" +
                    "" +
                    "from oms_leopards_online.dispatch_gatepass dp left join oms_leopards.route_head rh on(dp.route_id = rh.route_id and dp.branch_id = rh.route_origin_id)\r\n" +
                    "left join  oms_leopards.route_details rd on(rh.route_id = rd.route_id)\r\n" +
                    "left join oms_leopards_online.gatepass_in_out gio on(dp.trans_id = gio.trans_id and stop_over_loc_id = gio.branch_id)\r\n" +
                    "left join(select trans_id, branch_id, 'DP' as status, count(item) as Items,sum(pcs) as Pcs,sum(weight) as Weight,created_by from oms_leopards_online.dispatch_van_loading  where dispatch_date>= @Date_From\r\n" +
                    "group by trans_id,branch_id\r\n" +
                    "union all\r\n" +
                    "select trans_id,branch_id, 'AR' as status, count(item_no) as Items,sum(pcs) as Pcs,sum(weight) as Weight,user_id from oms_leopards_online.van_arrival where arrival_date>= adddate(@Date_From,interval -1 day)\r\n" +
                    "group by trans_id,branch_id) as trans on(dp.trans_id = trans.trans_id and gio.branch_id = trans.branch_id and gio.status = trans.status)\r\n" +
                    "left join oms_leopards.oms_users ur on(trans.created_by = ur.user_id)\r\n" +
                    "where date(open_date) between @Date_From and @Date_To and dp.route_id=@route_id and  update_to_local = true and stop_over_loc_id<>0  and gio.status is not null ) as temp\r\n" +
                    "left join oms_leopards.van v on(temp.van_no = v.van_no and v.van_type='LINEHAUL')\r\n" +
                    "left join oms_leopards.branch br on(temp.branch_id = br.branch_id)\r\n" +
                    "left join oms_leopards.city brn on(stop_over_loc_id = brn.city_id)\r\n" +
                    "" +
                    "order by trans_id,route_ord,status";
                    await _conOnline.OpenAsync();
                    // ParseExact with the format dd-MM-yyyy and a null provider, meaning the
                    // current culture, turns the strings into DateTime values. A string with
                    // slashes or a two-digit year throws FormatException, and the general catch
                    // turns that into null.
                    var rs = await _conOnline.QueryAsync<VehicalMovementModel>(query, new { Date_From = DateTime.ParseExact(model.Date_From,"dd-MM-yyyy",null), Date_To = DateTime.ParseExact(model.Date_To, "dd-MM-yyyy", null), route_id = model.Route_Id}, null, 0, null);
                    result = rs.ToList();
                }
                else if (!string.IsNullOrEmpty(model.Date_From) && !string.IsNullOrEmpty(model.Date_To) && model.Route_Id == 0 && model.Van_No>0)
                {
                    // The van branch has the same query shape as the route branch but filters on
                    // the van number instead of the route. Its DP and AR aggregates read all
                    // loadings and arrivals without a lower date bound.
                    query = "select distinct br.zone,br.area,brn.city_name as branch_name,temp.van_no,van_name,temp.* from(\r\n" +
                    "select dp.van_no, dp.trans_id, dp.route_id, dp.division, dp.branch_id, dp.open_date, rh.route_code, route_desc, route_mode, route_origin_id,\r\n" +
                    "route_dest_id, stop_over_loc_id, if (trans.status is null,gio.status,trans.status) as status,trans.items,trans.pcs,(trans.weight / 1000)Weight,if (trans.created_by is null,dp.created_by,trans.created_by)as UserId,\r\n" +
                    "if (route_dest_id = stop_over_loc_id and trans.status = 'AR','COMPLETED','IN PROGRESS')Route_Status,time_in,time_out,gio.seal_no,route_ord,ur.user_name\r\n" +
                    "" +
                    "from oms_leopards_online.dispatch_gatepass dp left join oms_leopards.route_head rh on(dp.route_id = rh.route_id and dp.branch_id = rh.route_origin_id)\r\n" +
                    "left join  oms_leopards.route_details rd on(rh.route_id = rd.route_id)\r\n" +
                    "left join(select trans_id, branch_id, 'DP' as status, count(item) as Items,sum(pcs) as Pcs,sum(weight) as Weight,created_by from oms_leopards_online.dispatch_van_loading \r\n" +
                    "group by trans_id,branch_id\r\n" +
                    "union all\r\n" +
                    "select trans_id,branch_id, 'AR' as status, count(item_no) as Items,sum(pcs) as Pcs,sum(weight) as Weight,user_id from oms_leopards_online.van_arrival \r\n" +
                    "group by trans_id,branch_id) as trans on(dp.trans_id = trans.trans_id and stop_over_loc_id = trans.branch_id)\r\n" +
                    "left join oms_leopards_online.gatepass_in_out gio on(dp.trans_id = gio.trans_id and stop_over_loc_id = gio.branch_id and gio.status = trans.status)\r\n" +
                    "left join oms_leopards.oms_users ur on(trans.created_by = ur.user_id)\r\n" +
                    "where date(open_date) between @Date_From and @Date_To and dp.van_no=@van_no and update_to_local = true and stop_over_loc_id<>0 \r\n" +
                    "" +
                    "union\r\n" +
                    "" +
                    "select dp.van_no,dp.trans_id,dp.route_id,dp.division,dp.branch_id,dp.open_date,rh.route_code,route_desc,route_mode,route_origin_id,\r\n" +
                    "route_dest_id,stop_over_loc_id, if (trans.status is null,gio.status,trans.status) as status,trans.items,trans.pcs,(trans.weight / 1000)Weight,if (trans.created_by is null,dp.created_by,trans.created_by)as UserId,\r\n" +
                    "if (route_dest_id = stop_over_loc_id and trans.status = 'AR','COMPLETED','IN PROGRESS')Route_Status,time_in,time_out,gio.seal_no,route_ord,ur.user_name\r\n" +
                    "" +
                    "from oms_leopards_online.dispatch_gatepass dp left join oms_leopards.route_head rh on(dp.route_id = rh.route_id and dp.branch_id = rh.route_origin_id)\r\n" +
                    "left join  oms_leopards.route_details rd on(rh.route_id = rd.route_id)\r\n" +
                    "left join oms_leopards_online.gatepass_in_out gio on(dp.trans_id = gio.trans_id and stop_over_loc_id = gio.branch_id)\r\n" +
                    "left join(select trans_id, branch_id, 'DP' as status, count(item) as Items,sum(pcs) as Pcs,sum(weight) as Weight,created_by from oms_leopards_online.dispatch_van_loading \r\n" +
                    "group by trans_id,branch_id\r\n" +
                    "union all\r\n" +
                    "select trans_id,branch_id, 'AR' as status, count(item_no) as Items,sum(pcs) as Pcs,sum(weight) as Weight,user_id from oms_leopards_online.van_arrival \r\n" +
                    "group by trans_id,branch_id) as trans on(dp.trans_id = trans.trans_id and gio.branch_id = trans.branch_id and gio.status = trans.status)\r\n" +
                    "left join oms_leopards.oms_users ur on(trans.created_by = ur.user_id)\r\n" +
                    "where date(open_date) between @Date_From and @Date_To and dp.van_no=@van_no and  update_to_local = true and stop_over_loc_id<>0  and gio.status is not null ) as temp\r\n" +
                    "left join oms_leopards.van v on(temp.van_no = v.van_no and v.van_type='LINEHAUL')\r\n" +
                    "left join oms_leopards.branch br on(temp.branch_id = br.branch_id)\r\n" +
                    "left join oms_leopards.city brn on(stop_over_loc_id = brn.city_id)\r\n" +
                    "" +
                    "order by trans_id,route_ord,status";
                    await _conOnline.OpenAsync();
                    // Only the two parsed dates and the van number are bound here. Route_Id is
                    // known to be zero in this branch.
                    var rs = await _conOnline.QueryAsync<VehicalMovementModel>(query, new { Date_From = DateTime.ParseExact(model.Date_From, "dd-MM-yyyy", null), Date_To = DateTime.ParseExact(model.Date_To, "dd-MM-yyyy", null), van_no = model.Van_No }, null, 0, null);
                    result = rs.ToList();
                }
                else
                {
                    // The final branch applies the date window first, then optional filters on the
                    // outer result. Each filter is written as CASE WHEN the parameter is empty or
                    // 0 THEN true ELSE the column equals the parameter. An empty zone or a zero id
                    // therefore switches that filter off. Origin filters test the stop branch's
                    // row: zone, billing branch and branch id. Destination filters test the city
                    // row of the route's destination: zone, city id and mbag city id.
                    query = "select distinct br.zone,br.area,brn.city_name as branch_name,temp.van_no,van_name,temp.* from(\r\n" +
                    "select dp.van_no, dp.trans_id, dp.route_id, dp.division, dp.branch_id, dp.open_date, rh.route_code, route_desc, route_mode, route_origin_id,\r\n" +
                    "route_dest_id, stop_over_loc_id, if (trans.status is null,gio.status,trans.status) as status,trans.items,trans.pcs,(trans.weight / 1000)Weight,if (trans.created_by is null,dp.created_by,trans.created_by)as UserId,\r\n" +
                    "if (route_dest_id = stop_over_loc_id and trans.status = 'AR','COMPLETED','IN PROGRESS')Route_Status,time_in,time_out,gio.seal_no,route_ord,ur.user_name\r\n" +
                    "" +
                    "from oms_leopards_online.dispatch_gatepass dp left join oms_leopards.route_head rh on(dp.route_id = rh.route_id and dp.branch_id = rh.route_origin_id)\r\n" +
                    "left join  oms_leopards.route_details rd on(rh.route_id = rd.route_id)\r\n" +
                    "left join(select trans_id, branch_id, 'DP' as status, count(item) as Items,sum(pcs) as Pcs,sum(weight) as Weight,created_by from oms_leopards_online.dispatch_van_loading\r\n" +
                    "group by trans_id,branch_id\r\n" +
                    "union all\r\n" +
                    "select trans_id,branch_id, 'AR' as status, count(item_no) as Items,sum(pcs) as Pcs,sum(weight) as Weight,user_id from oms_leopards_online.van_arrival\r\n" +
                    "group by trans_id,branch_id) as trans on(dp.trans_id = trans.trans_id and stop_over_loc_id = trans.branch_id)\r\n" +
                    "left join oms_leopards_online.gatepass_in_out gio on(dp.trans_id = gio.trans_id and stop_over_loc_id = gio.branch_id and gio.status = trans.status)\r\n" +
                    "left join oms_leopards.oms_users ur on(trans.created_by = ur.user_id)\r\n" +
                    "where  date(open_date) between @Date_From and @Date_To  and update_to_local = true and stop_over_loc_id<>0\r\n" +
                    "" +
                    "union\r\n" +
                    "" +
                    "select dp.van_no,dp.trans_id,dp.route_id,dp.division,dp.branch_id,dp.open_date,rh.route_code,route_desc,route_mode,route_origin_id,\r\n" +
                    "route_dest_id,stop_over_loc_id, if (trans.status is null,gio.status,trans.status) as status,trans.items,trans.pcs,(trans.weight / 1000)Weight,if (trans.created_by is null,dp.created_by,trans.created_by)as UserId,\r\n" +
                    "if (route_dest_id = stop_over_loc_id and trans.status = 'AR','COMPLETED','IN PROGRESS')Route_Status,time_in,time_out,gio.seal_no,route_ord,ur.user_name\r\n" +
                    "" +
                    "from oms_leopards_online.dispatch_gatepass dp left join oms_leopards.route_head rh on(dp.route_id = rh.route_id and dp.branch_id = rh.route_origin_id)\r\n" +
                    "left join  oms_leopards.route_details rd on(rh.route_id = rd.route_id)\r\n" +
                    "left join oms_leopards_online.gatepass_in_out gio on(dp.trans_id = gio.trans_id and stop_over_loc_id = gio.branch_id)\r\n" +
                    "left join(select trans_id, branch_id, 'DP' as status, count(item) as Items,sum(pcs) as Pcs,sum(weight) as Weight,created_by from oms_leopards_online.dispatch_van_loading \r\n" +
                    "group by trans_id,branch_id\r\n" +
                    "union all\r\n" +
                    "select trans_id,branch_id, 'AR' as status, count(item_no) as Items,sum(pcs) as Pcs,sum(weight) as Weight,user_id from oms_leopards_online.van_arrival\r\n" +
                    "group by trans_id,branch_id) as trans on(dp.trans_id = trans.trans_id and gio.branch_id = trans.branch_id and gio.status = trans.status)\r\n" +
                    "left join oms_leopards.oms_users ur on(trans.created_by = ur.user_id)\r\n" +
                    "where  date(open_date) between @Date_From and @Date_To  and  update_to_local = true and stop_over_loc_id<>0 and gio.status is not null ) as temp\r\n" +
                    "left join oms_leopards.van v on(temp.van_no = v.van_no and v.van_type='LINEHAUL')\r\n" +
                    "left join oms_leopards.branch br on(temp.branch_id = br.branch_id)\r\n" +
                    "left join oms_leopards.city brn on(stop_over_loc_id = brn.city_id)\r\n" +
                    "left join oms_leopards.city rd on(route_dest_id = rd.city_id)\r\n" +
                    "where case when @ZONE='' then 1=1 else  br.zone=@ZONE end\r\n" +
                    "and case when @Branch_Id=0 then 1=1 else  br.billing_branch_id=@Branch_Id end\r\n" +
                    "and case when @hub_Id=0 then 1=1 else  br.branch_id=@hub_Id end\r\n" +
                    "and case when @dZONE='' then 1=1 else  rd.zone=@dZONE end\r\n" +
                    "and case when @dhub_Id=0 then 1=1 else  rd.city_id=@dhub_Id  end\r\n" +
                    "and case when @dest_Id=0  then 1=1 else  rd.city_id_mbag=@dest_Id  end\r\n" +
                    "order by trans_id,route_ord,status;";
                    // No OpenAsync precedes this call. Dapper opens the closed connection for the
                    // query and closes it again, so the CloseAsync after the branches finds it
                    // already closed. Zone and Dest_Zone must be empty strings rather than null to
                    // disable their filters. With null, @ZONE='' is not true, the comparison
                    // br.zone=NULL is never true, and every row is dropped.
                    var rs = await _conOnline.QueryAsync<VehicalMovementModel>(query, new {
                        Date_From = DateTime.ParseExact(model.Date_From,"dd-MM-yyyy",null),
                        Date_To = DateTime.ParseExact(model.Date_To,"dd-MM-yyyy",null),
                        ZONE = model.Zone,
                        hub_Id = model.Hub_Id,
                        dZONE = model.Dest_Zone,
                        dhub_Id = model.Dest_Hub_Id,
                        dest_Id = model.Dest_Id,
                        Branch_Id = model.Branch_Id
                    }, null, 0, null);
                    result = rs.ToList();
                }
                // All four branches exit here: close, clear the pool, and return the list the
                // chosen branch filled. result starts as an empty list, but every branch reassigns
                // it.
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result;
            }
            catch (MySqlException)
            {
                // These handlers close the connection without clearing its pool before returning
                // null, unlike the incident reports.
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Summarises gatepasses per station, hub, transit, route and product over a creation-date
        /// window. It counts bags and boxes and their weights from the van loading rows. A
        /// non-empty Area limits the result to that area; an empty or null Area reports every area.
        /// Gatepasses not flagged update_to_local=1 are excluded.
        /// </summary>
        public async Task<List<StationWiseGpModel>> StationWiseGpReport(string DateFrom, string DateTo, string Area)
        {
            try
            {
                string query = "";
                List<StationWiseGpModel> result = new List<StationWiseGpModel>();
                if (!string.IsNullOrEmpty(Area))
                {
                    // An item whose third character is 'M' counts as a bag; any other item counts
                    // as a box. Only boxes get a product. It is found from SHORT_CN_LENGTH
                    // characters of the item number, starting at the third, which must fall
                    // between a product series' start and end. Weights are divided by 1000 and
                    // rounded to three places per item before summing, so bags of 1500 and 2250
                    // give Total_BAGS 2 and weight 3.75. The comma joins exclude gatepasses whose
                    // branch or route has no row.
                    query = "SELECT area as Station,branch_name as Hub_Name,a.trans_id,a.route_id,c.route_desc," +
                        "if(substr(item,3,1)!='M' ,(select product from oms_leopards.product_series where substr(item,3,@SHORT_CN_LENGTH) between start_range and end_range),'')as Product," +
                        "count(if(substr(item,3,1)='M',1,NULL))Total_BAGS,count(if(substr(item,3,1)!='M',1,NULL))Total_BOXES," +
                        "sum(if(substr(item,3,1)='M',round(weight/1000,3),0))Total_BAGS_WEIGHT,sum(if(substr(item,3,1)!='M',round((weight/1000),3),0))TOTAL_BOXES_WEIGHT,is_open as GP_Status,u.user_name" +
                        " FROM oms_leopards_online.dispatch_gatepass a" +
                        " left join oms_leopards_online.dispatch_van_loading d using(van_no,trans_id,branch_id)" +
                        " left join oms_leopards.oms_users u on (a.created_by=u.user_id and a.branch_id=u.default_city_id),oms_leopards.branch b,oms_leopards.route_head c" +
                        " where (date(a.created_date) between @DateFrom and @DateTo ) and area = @Area " +
                        " and a.update_to_local=1 and a.branch_id=b.branch_id and a.route_id=c.route_id" +
                        " group by area,branch_name,a.trans_id,a.route_id,product";
                    await _conOnline.OpenAsync();
                    // SHORT_CN_LENGTH comes from GConst. It sets how many characters of the item
                    // number, starting at the third, are compared with the product series ranges.
                    var rs = await _conOnline.QueryAsync<StationWiseGpModel>(query, new { Area, DateFrom, DateTo, SHORT_CN_LENGTH = GConst.SHORT_CN_LENGTH });
                    result = rs.ToList();
                }
                else
                {
                    // Runs the same aggregation without the area condition, so every station with
                    // gatepasses in the window appears.
                    query = "SELECT area as Station,branch_name as Hub_Name,a.trans_id,a.route_id,c.route_desc," +
                        "if(substr(item,3,1)!='M' ,(select product from oms_leopards.product_series where substr(item,3,@SHORT_CN_LENGTH) between start_range and end_range),'')as Product," +
                        "count(if(substr(item,3,1)='M',1,NULL))Total_BAGS,count(if(substr(item,3,1)!='M',1,NULL))Total_BOXES," +
                        "sum(if(substr(item,3,1)='M',round(weight/1000,3),0))Total_BAGS_WEIGHT,sum(if(substr(item,3,1)!='M',round((weight/1000),3),0))TOTAL_BOXES_WEIGHT,is_open as GP_Status,u.user_name" +
                        " FROM oms_leopards_online.dispatch_gatepass a" +
                        " left join oms_leopards_online.dispatch_van_loading d using(van_no,trans_id,branch_id)" +
                        " left join oms_leopards.oms_users u on (a.created_by=u.user_id and a.branch_id=u.default_city_id),oms_leopards.branch b,oms_leopards.route_head c" +
                        " where (date(a.created_date) between @DateFrom and @DateTo ) " +
                        " and a.update_to_local=1 and a.branch_id=b.branch_id and a.route_id=c.route_id" +
                        " group by area,branch_name,a.trans_id,a.route_id,product";
                    await _conOnline.OpenAsync();
                    var rs = await _conOnline.QueryAsync<StationWiseGpModel>(query, new { DateFrom, DateTo, SHORT_CN_LENGTH = GConst.SHORT_CN_LENGTH});
                    result = rs.ToList();
                }
                // Both branches finish here. result holds whatever list the chosen branch
                // assigned.
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result;
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Builds a gatepass summary for one transit id with two queries on the same open
        /// connection. The first fetches the gatepass header; the second returns one row per stop
        /// with dispatch and arrival totals. An empty Trans_Id skips both queries and returns the
        /// freshly constructed view model, not null.
        /// </summary>
        public async Task<GpSummaryVM> GPSummaryReport(string Trans_Id)
        {
            try
            {
                string query = "";
                GpSummaryVM result = new GpSummaryVM();
                if (!string.IsNullOrEmpty(Trans_Id))
                {
                    // The header query joins the gatepass to its route head (matched on route and
                    // origin branch), its van and its branch. Rows without a branch name are
                    // dropped. Ordering by route_code descending decides which row FirstOrDefault
                    // keeps when the transit has several.
                    query = "select van_no,dp.trans_id,dp.route_id,division,driver_name,gc_name,seal_no,transport_mode,dp.created_date,route_code,route_desc as route_name,van_name,branch_name" +
                    " from oms_leopards_online.dispatch_gatepass dp left join oms_leopards.route_head rh on (dp.route_id=rh.route_id and dp.branch_id=rh.route_origin_id)"+
                    " left join oms_leopards.van using(van_no)" +
                    " left join oms_leopards.branch br on(dp.branch_id=br.branch_id)"+
                    " where dp.trans_id=@Trans_Id and branch_name is not null order by route_code desc ";
                    await _conOnline.OpenAsync();
                    var rs1 = await _conOnline.QueryAsync<GatepassModel>(query, new { Trans_Id = Trans_Id });
                    // FirstOrDefault leaves Gatepass null when no row qualifies. The stop query
                    // still runs in that case.
                    result.Gatepass = rs1.FirstOrDefault();
                    // Per transit and branch, the stop query builds a 'DP' aggregate over
                    // loadings, skipping status 'OL', and an 'AR' aggregate over arrivals. Bags
                    // and boxes are split on the third character being 'M'. Pcs are summed over
                    // boxes only, and each weight is divided by 1000 and rounded. A bag of 800 and
                    // two boxes of 1200 with 3 pcs each give Total_bags 1, total_boxes 2,
                    // Total_Pcs 6, total_weight 3.2. Route_Dest is the stop's city name, joined on
                    // stop_over_loc_id.
                    query = "select  c.city_name as Route_Dest,a.* from (" +
                    "select dp.van_no,dp.trans_id,dp.route_id,dp.division,dp.branch_id,dp.open_date,rh.route_code,route_desc,route_mode,route_origin_id," +
                    "route_dest_id,stop_over_loc_id, if(trans.status is null,gio.status,trans.status) as status,trans.items,trans.pcs,(trans.weight/1000)Weight,if(trans.created_by is null,dp.created_by,trans.created_by)as UserId," +
                    "if(route_dest_id=stop_over_loc_id and trans.status='AR','COMPLETED','IN PROGRESS')Route_Status,time_in,time_out,gio.seal_no,route_ord,ur.user_name,Total_bags,total_boxes,Total_Pcs,total_weight"+
                    " from oms_leopards_online.dispatch_gatepass dp left join oms_leopards.route_head rh on (dp.route_id=rh.route_id and dp.branch_id=rh.route_origin_id)" +
                    " left join  oms_leopards.route_details rd on (rh.route_id=rd.route_id)" +
                    " left join (select trans_id,branch_id, 'DP' as status, count(item)as Items,sum(pcs)as Pcs,sum(weight) as Weight,created_by,"+
                    " count(if(substr(item,3,1)='M',1,NULL)) as Total_bags,"+
                    " count(if(substr(item,3,1)!='M',1,NULL)) as total_boxes,"+
                    " sum(if(substr(item,3,1)!='M',pcs,0)) as Total_Pcs,"+
                    " sum(round(weight/1000,3))total_weight"+

                    " from oms_leopards_online.dispatch_van_loading where trans_id=@Trans_Id and (status is null or status!='OL')" +
                    " group by trans_id,branch_id" +
                    " union all" +
                    " select trans_id,branch_id, 'AR' as status, count(item_no)as Items,sum(pcs)as Pcs,sum(weight) as Weight,user_id,"+
                    " count(if(substr(item_no,3,1)='M',1,NULL)) as Total_bags,"+
                    " count(if(substr(item_no,3,1)!='M',1,NULL)) as total_boxes,"+
                    " sum(if(substr(item_no,3,1)!='M',pcs,0)) as Total_Pcs,"+
                    " sum(round(weight/1000,3))total_weight"+

                    " from oms_leopards_online.van_arrival where trans_id=@Trans_Id" +
                    " group by trans_id,branch_id) as trans on (dp.trans_id=trans.trans_id and stop_over_loc_id=trans.branch_id )" +
                    " left join oms_leopards_online.gatepass_in_out gio on (dp.trans_id=gio.trans_id and stop_over_loc_id=gio.branch_id and gio.status=trans.status)" +
                    " left join oms_leopards.oms_users ur on (trans.created_by=ur.user_id)" +
                    " where dp.trans_id=@Trans_Id and stop_over_loc_id<>0) as a" +
                    "                    left join oms_leopards.route_head rh on a.route_id=rh.route_id"+
                    " left join oms_leopards.city c on a.stop_over_loc_id = c.city_id" +
                    " order by route_ord,status";
                    // Runs on the connection still open from the header query, so both results
                    // come from one session.
                    var rs2 = await _conOnline.QueryAsync<GpSummaryModel>(query, new { Trans_Id = Trans_Id });
                    result.GpSummaryList = rs2.ToList();
                }
                // Also reached when Trans_Id is empty. Closing a connection that was never opened
                // has no effect.
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result;
            }
            catch (MySqlException)
            {
                // A failure in either query discards the header already read and returns null.
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Buckets shipments by weight for each date and shipment type. Type "DP" reads the
        /// dispatch side; any other Type reads the arrival side. Division and Mode filter on
        /// gatepass fields, with an empty string meaning no filter. Origin_Id 0 means every origin
        /// branch. A null Division or Mode makes its CASE fall through to a comparison with NULL,
        /// which drops every row, so callers must pass empty strings.
        /// </summary>
        public async Task<List<WeightWiseVanLoadSummaryModel>> WeightWiseVanLoadSummary(string Type, string Division, string Mode, string DateFrom, string DateTo, int Origin_Id)
        {
            try
            {
                string query = "";
                List<WeightWiseVanLoadSummaryModel> result = new List<WeightWiseVanLoadSummaryModel>();
                // Any Type other than exactly "DP", including null or lower-case "dp", selects the
                // arrival query, because the C# comparison is ordinal and case-sensitive.
                if (Type == "DP")
                {
                    // The dispatch side unions three sources. The first is shipments packed
                    // directly in a loaded master bag (item_type 0). The second is loose items
                    // whose third character is not 'M'. The third is shipments in bags (item_type
                    // 1) inside a loaded master bag, expanded through dispatch_details. Loadings
                    // with status 'OL' are skipped. Rows get a billing shipment type and fall into
                    // buckets of 0 to 500 inclusive and above 500. Weights 300, 500 and 800 with
                    // pcs 1, 2 and 4 give Shipment_500 2, Pcs_500 3, Weight_500 0.8, and Above_500
                    // 1, 4 and 0.8.
                    query = "\r\n                    select dispatch_date,shipment_type,van_no,Trans_id,\r\n                    count(if(weight between 0 and 500,1,null)) as Shipment_500,\r\n                    sum(if(weight between 0 and 500,pcs,0)) as Pcs_500,\r\n                    round(sum(if(weight between 0 and 500,weight/1000,0)),3) as Weight_500,\r\n\r\n                    count(if(weight > 500,1,null)) as Shipment_Above_500,\r\n                    sum(if(weight > 500,pcs,0)) as Pcs_Above_500,\r\n                    round(sum(if(weight > 500,weight/1000,0)),3) Weight_Above_500\r\n                    from (\r\n\r\n                            select dispatch_date,shipment_type,division,transport_mode, temp.van_no,temp.pcs,temp.weight,temp.trans_id,item as Bag_No,item_no as Cn_Number,branch_id,route_dest_id,City_Name as Destination_Hub\r\n                            from (\r\n\r\n                               select temp.*,b.branch_id as unload_branch,b.weight as unload_weight from (\r\n                               SELECT dvl.dispatch_date,dvl.van_no,dvl.trans_id,item,item_no,db.pcs,db.weight,dvl.branch_id,db.route_dest_id,db.bag_dest_id,db.origin_id as cn_origin_id,db.dest_id as cn_dest_id,dvl.item_destination_id as item_loaded_for\r\n                               FROM oms_leopards_online.dispatch_gatepass dg,oms_leopards_online.dispatch_van_loading dvl,oms_leopards_online.dispatch_bag db\r\n                               where  date(dg.created_date) between @DateFrom and @DateTo and dg.update_to_local=1\r\n                               and CASE WHEN @Origin_Id = 0 THEN 1 = 1 ELSE dg.branch_id= @Origin_Id END\r\n                               and dvl.trans_id=dg.trans_id and dvl.branch_id=dg.branch_id\r\n                               and dvl.item=db.mbag and dvl.branch_id=db.branch_id and dvl.trans_id=db.trans_id\r\n                               and substr(item,3,1)='M' and db.item_type=0 and (dvl.status is null or dvl.status!='OL')) as temp left join arrival_bag b on(item=mbag and temp.item_no=b.item_no)\r\n                           \r\n                                union\r\n\r\n                               select temp.*,b.branch_id as unload_branch,b.weight as unload_weight from (\r\n                               SELECT dispatch_date,dg.van_no,dg.trans_id,null,item,pcs,weight,dvl.branch_id,dvl.route_dest_id,0,item_origin_id,item_destination_id,item_destination_id as item_loaded_for\r\n                               FROM oms_leopards_online.dispatch_gatepass dg,oms_leopards_online.dispatch_van_loading dvl\r\n                               where  date(dg.created_date) between @DateFrom and @DateTo and dg.update_to_local=1  and substr(item,3,1)<>'M'\r\n                               and dvl.trans_id=dg.trans_id and dvl.branch_id=dg.branch_id\r\n                               and (dvl.status is null or dvl.status!='OL')\r\n                               and CASE WHEN @Origin_Id = 0 THEN 1 = 1 ELSE dg.branch_id=@Origin_Id END) as temp left join van_arrival b on(temp.item=b.item_no and b.arrival_date>=dispatch_date)\r\n\r\n                               union\r\n\r\n                               select temp.*,b.branch_id as unload_branch,b.weight as unload_weight from (\r\n                               SELECT dvl.dispatch_date,dvl.van_no,dvl.trans_id,item,dd.item_no,dd.pcs,dd.weight,dvl.branch_id,dd.route_dest_id,db.bag_dest_id, dd.origin_id,db.dest_id,dvl.item_destination_id\r\n                               FROM oms_leopards_online.dispatch_gatepass dg, oms_leopards_online.dispatch_van_loading dvl,oms_leopards_online.dispatch_bag db,oms_leopards_online.dispatch_details dd\r\n                               where  date(dg.created_date) between @DateFrom and @DateTo and dg.update_to_local=1\r\n                               and CASE WHEN @Origin_Id = 0 THEN 1 = 1 ELSE dg.branch_id= @Origin_Id END\r\n                               and dvl.trans_id=dg.trans_id and dvl.branch_id=dg.branch_id\r\n                               and dvl.item=db.mbag and dvl.trans_id=db.trans_id and dvl.branch_id=db.branch_id\r\n                               and db.item_no=dd.bag_no and db.trans_id=dd.trans_id and db.branch_id=dd.branch_id\r\n                               and db.item_type=1 and substr(item,3,1)='M'\r\n                               and (dvl.status is null or dvl.status!='OL')) as temp left join arrival_details b on(temp.item_no=b.item_no and b.arrival_date>=dispatch_date)\r\n                        ) as temp\r\n\r\n                            left join elrolia_billing_download.billing_details bd on(item_no=cn_number and bd.is_deleted=0)\r\n                            left join elrolia_billing_download.shipment_codes sc on (shipment_type_id=shipment_code_id)\r\n                            left join oms_leopards_online.dispatch_gatepass using(van_no,trans_id,branch_id)\r\n                            left join oms_leopards.city on temp.route_dest_id=city_id \r\n                            WHERE CASE WHEN @Mode = '' THEN 1 = 1 ELSE transport_mode= @Mode END \r\n                            and CASE WHEN @Division = '' THEN 1 = 1 ELSE Division= @Division END \r\n                            ORDER BY 1,2 desc,route_dest_id\r\n                     )sum\r\n                    group by dispatch_date,shipment_type\r\n                    order by 1,2\r\n                    ";
                }
                else
                {
                    // The arrival side draws from van_arrival in the same three forms. The first
                    // is master bags with directly packed shipments, which is a left join, so a
                    // bag with no arrival_bag row still yields a row with null item fields. The
                    // second is loose non-'M' items and the third is nested bag contents. Each
                    // arrival is matched to the loading with the same transit and item. The
                    // loading branch's city name becomes Item_Loaded_From, a third grouping key. A
                    // null or negative weight falls into neither bucket.
                    query = "\r\n                    select arrival_date as Dispatch_Date,shipment_type,van_no,Trans_id,Item_Loaded_From,\r\n                    count(if(weight between 0 and 500,1,null)) as Shipment_500,\r\n                    sum(if(weight between 0 and 500,pcs,0)) as Pcs_500,\r\n                    round(sum(if(weight between 0 and 500,weight/1000,0)),3) as Weight_500,\r\n\r\n                    count(if(weight > 500,1,null)) as Shipment_Above_500,\r\n                    sum(if(weight > 500,pcs,0)) as Pcs_Above_500,\r\n                    round(sum(if(weight > 500,weight/1000,0)),3) Weight_Above_500\r\n                    from (\r\n\r\n                           select arrival_date,shipment_type,division,transport_mode, temp.van_no,temp.trans_id,Bag_No,item_no as Cn_Number,temp.Weight,temp.pcs,temp.branch_id,temp.route_dest_id,City_Name as Item_Loaded_From \r\n                            from (\r\n\r\n                                SELECT va.arrival_date,va.van_no,va.trans_id,va.item_no as Bag_No,ab.item_no,ab.pcs,ab.weight,va.branch_id,va.route_dest_id\r\n                                FROM oms_leopards_online.van_arrival va left join oms_leopards_online.arrival_bag ab\r\n                                on (va.item_no=ab.mbag and va.branch_id=ab.branch_id and va.trans_id=ab.trans_id and ab.item_type=0)\r\n                                where  va.arrival_date between @DateFrom and @DateTo \r\n                                and substr(va.item_no,3,1)='M'and CASE WHEN @Origin_Id = 0 THEN 1 = 1 ELSE va.branch_id= @Origin_Id  END\r\n\r\n                                union\r\n\r\n                                SELECT arrival_date,van_no,trans_id,null,item_no,pcs,weight,dvl.branch_id,dvl.route_dest_id \r\n                                FROM oms_leopards_online.van_arrival dvl\r\n                                where  dvl.arrival_date between @DateFrom and @DateTo and substr(item_no,3,1)<>'M'\r\n                                and CASE WHEN @Origin_Id = 0 THEN 1 = 1 ELSE dvl.branch_id= @Origin_Id END  \r\n\r\n                                union\r\n\r\n                                SELECT dvl.arrival_date,dvl.van_no,dvl.trans_id,dvl.item_no as mbag,dd.item_no,dd.pcs,dd.weight,dvl.branch_id,dd.route_dest_id\r\n                                FROM oms_leopards_online.van_arrival dvl,oms_leopards_online.arrival_bag db,oms_leopards_online.arrival_details dd\r\n                                where dvl.item_no=db.mbag and dvl.trans_id=db.trans_id and dvl.branch_id=db.branch_id\r\n                                and db.item_no=dd.bag_no and db.trans_id=dd.trans_id and db.branch_id=dd.branch_id\r\n                                and dvl.arrival_date between @DateFrom and @DateTo and db.item_type=1 and substr(dvl.item_no,3,1)='M'\r\n                                and CASE WHEN @Origin_Id = 0 THEN 1 = 1 ELSE dvl.branch_id= @Origin_Id END  ) as temp left join oms_leopards_online.dispatch_van_loading dvl on (temp.trans_id=dvl.trans_id and temp.item_no=dvl.item)\r\n\r\n                            left join elrolia_billing_download.billing_details bd on(item_no=cn_number and bd.is_deleted=0)\r\n                            left join elrolia_billing_download.shipment_codes sc on (shipment_type_id=shipment_code_id)\r\n                            left join oms_leopards_online.dispatch_gatepass on(temp.van_no=dispatch_gatepass.van_no and temp.trans_id=dispatch_gatepass.trans_id and temp.branch_id=dispatch_gatepass.branch_id)\r\n                            left join oms_leopards.city on dvl.branch_id=city_id \r\n                            WHERE CASE WHEN @Mode = '' THEN 1 = 1 ELSE transport_mode= @Mode END \r\n                            and CASE WHEN @Division = '' THEN 1 = 1 ELSE Division= @Division END \r\n                            order by 1,2 desc,route_dest_id\r\n                    )sum\r\n                    group by arrival_date,shipment_type,Item_Loaded_From\r\n                    order by 1,2\r\n                    ";

                }
                await _conOnline.OpenAsync();
                // Origin_Id is an int, so 0 rather than an empty value disables the origin filter
                // in both query texts.
                var rs = await _conOnline.QueryAsync<WeightWiseVanLoadSummaryModel>(query, new { Division, Mode, DateFrom, DateTo, Origin_Id });
                result = rs.ToList();
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result;
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// This is the detail counterpart of the van load summary. It returns one row per shipment
        /// instead of weight buckets, with a city name and zone resolved for each id it carries.
        /// Type "DP" selects the dispatch side and any other value the arrival side. Division and
        /// Mode filter only the dispatch side, where they must be empty strings rather than null to
        /// mean no filter. Origin_Id 0 means every origin branch.
        /// </summary>
        public async Task<List<WeightWiseVanLoadReportModel>> WeightWiseVanLoadReport(string Type, string Division, string Mode, string DateFrom, string DateTo, int Origin_Id)
        {
            try
            {
                string query = "";
                List<WeightWiseVanLoadReportModel> result = new List<WeightWiseVanLoadReportModel>();
                if (Type == "DP")
                {
                    // Each shipment row carries an unload branch and unload weight from the
                    // arrival record of the same bag or item. For loose items and nested bags,
                    // only arrivals dated on or after the dispatch date match, so a shipment
                    // recorded at several arrival points yields one row per arrival. arrival_bag,
                    // van_arrival and arrival_details have no schema prefix, so they resolve in
                    // the connection's default database. Six city aliases name the route
                    // destination, unload hub, bag destination, shipment origin, shipment
                    // destination and the city the item was loaded for.
                    query = "select shipment_type,division,transport_mode,temp.dispatch_date, temp.van_no,temp.trans_id,item as Bag_No,item_no as Cn_Number,temp.Weight as Dsp_Weight,branch_id,route_dest_id,c.City_Name as Destination_Hub,d.city_name as Unload_hub,d.zone as Unload_Hub_Zone,unload_weight,e.city_name as Bag_Destination,e.zone as Bag_Destination_zone,f.city_name as Cn_Origin,f.zone as Cn_Origin_Zone,g.city_name cn_destination,g.zone as cn_destination_zone,h.city_name as Item_loaded_for,h.zone as Item_loaded_for_zone\r\n                    from (\r\n\r\n                           select temp.*,b.branch_id as unload_branch,b.weight as unload_weight from (\r\n                           SELECT dvl.dispatch_date,dvl.van_no,dvl.trans_id,item,item_no,db.pcs,db.weight,dvl.branch_id,db.route_dest_id,db.bag_dest_id,db.origin_id as cn_origin_id,db.dest_id as cn_dest_id,dvl.item_destination_id as item_loaded_for\r\n                           FROM oms_leopards_online.dispatch_gatepass dg,oms_leopards_online.dispatch_van_loading dvl,oms_leopards_online.dispatch_bag db\r\n                           where  date(dg.created_date) between @DateFrom and @DateTo and dg.update_to_local=1\r\n                           and CASE WHEN @Origin_Id = 0 THEN 1 = 1 ELSE dg.branch_id= @Origin_Id END\r\n                           and dvl.trans_id=dg.trans_id and dvl.branch_id=dg.branch_id\r\n                           and dvl.item=db.mbag and dvl.branch_id=db.branch_id and dvl.trans_id=db.trans_id\r\n                           and substr(item,3,1)='M' and db.item_type=0 and (dvl.status is null or dvl.status!='OL')) as temp left join arrival_bag b on(item=mbag and temp.item_no=b.item_no)\r\n                           \r\n                            union\r\n\r\n                           select temp.*,b.branch_id as unload_branch,b.weight as unload_weight from (\r\n                           SELECT dispatch_date,dg.van_no,dg.trans_id,null,item,pcs,weight,dvl.branch_id,dvl.route_dest_id,0,item_origin_id,item_destination_id,item_destination_id as item_loaded_for\r\n                           FROM oms_leopards_online.dispatch_gatepass dg,oms_leopards_online.dispatch_van_loading dvl\r\n                           where  date(dg.created_date) between @DateFrom and @DateTo and dg.update_to_local=1  and substr(item,3,1)<>'M'\r\n                           and dvl.trans_id=dg.trans_id and dvl.branch_id=dg.branch_id\r\n                           and (dvl.status is null or dvl.status!='OL')\r\n                           and CASE WHEN @Origin_Id = 0 THEN 1 = 1 ELSE dg.branch_id=@Origin_Id END) as temp left join van_arrival b on(temp.item=b.item_no and b.arrival_date>=dispatch_date)\r\n\r\n                           union\r\n\r\n                           select temp.*,b.branch_id as unload_branch,b.weight as unload_weight from (\r\n                           SELECT dvl.dispatch_date,dvl.van_no,dvl.trans_id,item,dd.item_no,dd.pcs,dd.weight,dvl.branch_id,dd.route_dest_id,db.bag_dest_id, dd.origin_id,db.dest_id,dvl.item_destination_id\r\n                           FROM oms_leopards_online.dispatch_gatepass dg, oms_leopards_online.dispatch_van_loading dvl,oms_leopards_online.dispatch_bag db,oms_leopards_online.dispatch_details dd\r\n                           where  date(dg.created_date) between @DateFrom and @DateTo and dg.update_to_local=1\r\n                           and CASE WHEN @Origin_Id = 0 THEN 1 = 1 ELSE dg.branch_id= @Origin_Id END\r\n                           and dvl.trans_id=dg.trans_id and dvl.branch_id=dg.branch_id\r\n                           and dvl.item=db.mbag and dvl.trans_id=db.trans_id and dvl.branch_id=db.branch_id\r\n                           and db.item_no=dd.bag_no and db.trans_id=dd.trans_id and db.branch_id=dd.branch_id\r\n                           and db.item_type=1 and substr(item,3,1)='M'\r\n                           and (dvl.status is null or dvl.status!='OL')) as temp left join arrival_details b on(temp.item_no=b.item_no and b.arrival_date>=dispatch_date)\r\n                    ) as temp\r\n                     \r\n                    left join elrolia_billing_download.billing_details bd on(item_no=cn_number and bd.is_deleted=0)\r\n                    left join elrolia_billing_download.shipment_codes sc on (shipment_type_id=shipment_code_id)\r\n                    left join oms_leopards_online.dispatch_gatepass using(van_no,trans_id,branch_id)\r\n                    left join oms_leopards.city c on temp.route_dest_id=c.city_id \r\n                    left join oms_leopards.city d on temp.unload_branch=d.city_id \r\n                    left join oms_leopards.city e on temp.bag_dest_id =e.city_id \r\n                    left join oms_leopards.city f on temp.cn_origin_id=f.city_id \r\n                    left join oms_leopards.city g on temp.cn_dest_id=g.city_id \r\n                    left join oms_leopards.city h on temp.item_loaded_for=h.city_id \r\n                    WHERE CASE WHEN @Mode = '' THEN 1 = 1 ELSE transport_mode= @Mode END \r\n                    and CASE WHEN @Division = '' THEN 1 = 1 ELSE Division= @Division END \r\n                    ORDER BY 1,2 desc,route_dest_id";
                }
                else
                {
                    // Each arrived shipment is traced back to its loading by transit and by bag or
                    // item, which gives the branch it was loaded from. It is also traced to the
                    // dispatch bag records for bag origin, bag destination and the dispatched
                    // weight, which is exposed as dsp_weight. For nested bags, a derived table
                    // pairs dispatch_bag with dispatch_details by bag and branch before matching.
                    // Loose items carry 0 as bag origin and destination.
                    query = "select shipment_type,division,transport_mode, temp.van_no,temp.trans_id,Bag_No,item_no as Cn_Number,temp.Weight,temp.branch_id,hub.City_Name as Destination_hub,loaded.city_name item_loaded_from,bdst.city_name as Bag_Destination,bo.city_name as  bag_origin,io.city_name as Cn_Origin,id.city_name as Cn_Destination,item_weight as dsp_weight\r\n                    from (\r\n\r\n                         select temp.*,dvl.branch_id as loaded_from,db.bag_origin_id,bag_dest_id,mbag_weight,db.origin_id,db.dest_id,db.weight as item_weight from (\r\n                        SELECT va.arrival_date,va.van_no,va.trans_id,va.item_no as Bag_No,ab.item_no,ab.pcs,ab.weight,va.branch_id\r\n                                FROM oms_leopards_online.van_arrival va left join oms_leopards_online.arrival_bag ab\r\n                                on (va.item_no=ab.mbag and va.branch_id=ab.branch_id and va.trans_id=ab.trans_id and ab.item_type=0)\r\n                                where  va.arrival_date between @DateFrom and @DateTo \r\n                                and substr(va.item_no,3,1)='M'and CASE WHEN @Origin_Id = 0 THEN 1 = 1 ELSE va.branch_id= @Origin_Id  END) temp\r\n                                left join oms_leopards_online.dispatch_van_loading dvl on (temp.trans_id=dvl.trans_id and temp.bag_no=dvl.item)\r\n                                left join oms_leopards_online.dispatch_bag db on (dvl.item=db.mbag and temp.item_no=db.item_no and  db.item_no<>'0')\r\n\r\n                        union\r\n\r\n                        select temp.*,dvl.branch_id as loaded_from,0 as bag_origin_id,0 as bag_dest_id,0 as mbag_weight,dvl.item_origin_id,item_destination_id,dvl.weight from (\r\n                        SELECT arrival_date,van_no,trans_id,null,item_no,pcs,weight,dvl.branch_id\r\n                                FROM oms_leopards_online.van_arrival dvl\r\n                                where  dvl.arrival_date between @DateFrom and @DateTo and substr(item_no,3,1)<>'M'\r\n                                and CASE WHEN @Origin_Id = 0 THEN 1 = 1 ELSE dvl.branch_id= @Origin_Id END) as temp\r\n                                left join oms_leopards_online.dispatch_van_loading dvl on (temp.trans_id=dvl.trans_id and temp.item_no=dvl.item)\r\n                        union\r\n\r\n                        select  temp.*,dvl.branch_id as loaded_from,db.bag_origin_id,bag_dest_id,mbag_weight,db.origin_id,db.dest_id,db.weight from (\r\n                        SELECT dvl.arrival_date,dvl.van_no,dvl.trans_id,dvl.item_no as mbag,dd.item_no,dd.pcs,dd.weight,dvl.branch_id\r\n                                FROM oms_leopards_online.van_arrival dvl,oms_leopards_online.arrival_bag db,oms_leopards_online.arrival_details dd\r\n                                where dvl.item_no=db.mbag and dvl.trans_id=db.trans_id and dvl.branch_id=db.branch_id\r\n                                and db.item_no=dd.bag_no and db.trans_id=dd.trans_id and db.branch_id=dd.branch_id\r\n                                and dvl.arrival_date between @DateFrom and @DateTo and db.item_type=1 and substr(dvl.item_no,3,1)='M'\r\n                                and CASE WHEN @Origin_Id = 0 THEN 1 = 1 ELSE dvl.branch_id= @Origin_Id END) as temp\r\n                                left join oms_leopards_online.dispatch_van_loading dvl on (temp.trans_id=dvl.trans_id and temp.mbag=dvl.item)\r\n                                left join (select a.mbag,b.item_no,a.branch_id,a.bag_origin_id,a.bag_dest_id,a.mbag_weight,b.origin_id,b.dest_id,b.weight from oms_leopards_online.dispatch_bag a,oms_leopards_online.dispatch_details b\r\n                                where a.item_no=b.bag_no and a.branch_id=b.branch_id)as db on (dvl.item=db.mbag and db.item_no=temp.item_no)) as temp\r\n\r\n                    left join elrolia_billing_download.billing_details bd on(item_no=cn_number and bd.is_deleted=0)\r\n                    left join elrolia_billing_download.shipment_codes sc on (shipment_type_id=shipment_code_id)\r\n                    left join oms_leopards_online.dispatch_gatepass on(temp.van_no=dispatch_gatepass.van_no and temp.trans_id=dispatch_gatepass.trans_id and temp.branch_id=dispatch_gatepass.branch_id)\r\n                    left join oms_leopards.city hub on temp.branch_id=hub.city_id\r\n                    left join oms_leopards.city loaded on temp.loaded_from=loaded.city_id\r\n                    left join oms_leopards.city bo on temp.bag_origin_id=bo.city_id\r\n                    left join oms_leopards.city bdst on temp.bag_dest_id=bdst.city_id\r\n                    left join oms_leopards.city io on temp.origin_id=io.city_id\r\n                    left join oms_leopards.city id on temp.dest_id=id.city_id\r\n\r\n\r\n                    order by 1,2 desc";
                }
                await _conOnline.OpenAsync();
                // Passes a null transaction, a command timeout of 0 (no limit under ADO.NET) and a
                // default command type. Both query texts share the same parameter set.
                var rs = await _conOnline.QueryAsync<WeightWiseVanLoadReportModel>(query, new { Division, Mode, DateFrom, DateTo, Origin_Id }, null, 0, null);
                result = rs.ToList();
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result;
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Lists recorded dimensions summed per consignment, status and branch, with the branch's
        /// zone, area and name. Every filter is optional. An empty DateFrom drops the date range.
        /// An empty zone, city or consignment number drops that filter, and HubId 0 drops the hub
        /// filter. Rows flagged is_deleted are excluded.
        /// </summary>
        public async Task<List<WeightDimentionModel>> GetDimWeight(string ZoneName, string CityName, uint HubId, string CN, string DateFrom, string DateTo)
        {
            try
            {
                string query = "";
                List<WeightDimentionModel> result = new List<WeightDimentionModel>();
                // Each dimension is summed, not averaged. A consignment measured twice at one
                // branch under one status, 2 pcs with length 40 and 1 pc with length 30, comes
                // back as a single row with pcs 3 and length 70.
                query = "SELECT cn_number, SUM(pcs)pcs, sum(length)length, sum(width)width, sum(hight)as height, sum(vol_weight) as vol_weight,a.status, a.branch_id, B.ZONE as Zone_Name,b.area as City_Name,b.branch_name as Hub_Name, activity_date\r\n                FROM oms_leopards_online.weight_dimension a,oms_leopards.branch b\r\n                where a.branch_id=b.branch_id\r\n                 and a.is_deleted=0\r\n                 and case when @DateFrom='' then 1=1 else  activity_date between @DateFrom and @Dateto end\r\n                and case when @ZoneName='' then 1=1 else  b.zone=@ZoneName end\r\n                and case when @CityName='' then 1=1 else  b.area=@CityName end\r\n                and case when @HubId=0 then 1=1 else  b.branch_id=@hubid end\r\n                and case when @cn='' then 1=1 else  a.cn_number=@cn end\r\n               group by cn_number,a.status, a.branch_id, B.ZONE ,b.area ,b.branch_name";
                await _conOnline.OpenAsync();
                // Null strings reach the CASE tests as NULL, which never equals ''. A null
                // DateFrom, ZoneName, CityName or CN therefore filters every row out; callers pass
                // empty strings to skip a filter.
                var rs = await _conOnline.QueryAsync<WeightDimentionModel>(query, new { ZoneName, CityName, HubId, CN, DateFrom, DateTo });
                result = rs.ToList();
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result;
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Compares what was loaded on a transit's gatepass with what arrived, item by item. It
        /// returns the gatepass header and a discrepancy list. An empty Trans_Id skips both queries
        /// and returns the freshly constructed view model rather than null.
        /// </summary>
        public async Task<GatepassDiscrepancyViewModel> GPDispcrepancyReport(string Trans_Id)
        {
            try
            {
                string query = "";
                GatepassDiscrepancyViewModel result = new GatepassDiscrepancyViewModel();
                if (!string.IsNullOrEmpty(Trans_Id))
                {
                    // Only gatepasses flagged update_to_local=1 qualify for the header.
                    // FirstOrDefault keeps the first row when several branches share the transit,
                    // or null when none do.
                    query = "select van_no,dp.trans_id,dp.route_id,division,driver_name,gc_name,seal_no,transport_mode,dp.created_date,route_code,route_desc as route_name,van_name,branch_name" +
                        " from oms_leopards_online.dispatch_gatepass dp left join oms_leopards.route_head rh on (dp.route_id=rh.route_id and dp.branch_id=rh.route_origin_id)" +
                    " left join oms_leopards.van using(van_no)" +
                    " left join oms_leopards.branch br on(dp.branch_id=br.branch_id)" +
                    " where dp.trans_id=@Trans_Id and dp.update_to_local=1";
                    await _conOnline.OpenAsync();
                    var rs1 = await _conOnline.QueryAsync<GatepassModel>(query, new { Trans_Id = Trans_Id });
                    result.GpModel = rs1.FirstOrDefault();
                    // Each loaded item is matched to an arrival with the same transit and item at
                    // the loading's route destination. The first true rule sets the remark: no
                    // arrival gives 'Short Receive', then fewer pcs, more pcs, less weight, more
                    // weight, else empty. Loading 5 pcs that arrive as 4 and lighter reports only
                    // 'Short Pcs'. A loading status of 'OL' or 'HL' adds '(OFF LOAD)' or '(HOLD)'.
                    // Arrivals with no loading become 'Extra Receive'. Incident log remarks, when
                    // present, are appended after '~'.
                    query = "select temp.trans_id, temp.branch_id,b.branch_name,r.branch_name as Route_Destination,item_destination_id,city_name as Destination,dispatch_date, dispatch_time, if(item is null,item_no,item)items, dsp_pcs, dsp_Weight, item_no,arrival_date,arrival_time, Arv_Pcs, arv_weight, arv_seal, dsp_seal, concat(Rmk,'',airport_rmks,if(log.remarks is null,'',concat('~',log.remarks)))Remarks from (\r\n" +
                    "select dvl.trans_id,dvl.branch_id,dvl.item_destination_id,dispatch_date,dispatch_time,dvl.item,dvl.route_dest_id,\r\n" +
                    "dvl.pcs as dsp_pcs,dvl.weight/1000 as dsp_Weight,va.item_no,va.pcs as Arv_Pcs,va.weight/1000 arv_weight,bag_seal as arv_seal,bag_serial dsp_seal,arrival_date,arrival_time,\r\n" +
                    "if(item is not null and item_no is  null,'Short Receive',\r\n" +
                    "if(item=item_no and dvl.pcs>va.pcs,'Short Pcs',\r\n" +
                    "if(item=item_no and dvl.pcs<va.pcs,'Extra Pcs',\r\n" +
                    "if(item=item_no and dvl.weight>va.weight,'Short Weight',\r\n" +
                    "if(item=item_no and dvl.weight<va.weight,'Extra Weight','')))))Rmk,\r\n" +
                    "if(item=item_no and dvl.status='OL','(OFF LOAD)',\r\n" +
                    "if(item=item_no and dvl.status='HL','(HOLD)',''))airport_rmks\r\n" +
                    "" +
                    "from oms_leopards_online.dispatch_van_loading dvl left join oms_leopards_online.van_arrival va on (dvl.trans_id=va.trans_id  and dvl.item=va.item_no and dvl.route_dest_id=va.branch_id) \r\n" +
                    "where dvl.trans_id=@Trans_Id\r\n" +
                    "union\r\n" +
                    "" +
                    "select va.trans_id,null,va.branch_id,arrival_date,arrival_time,dvl.item,'',dvl.pcs,dvl.weight/1000,va.item_no,va.pcs,va.weight/1000,bag_seal,bag_serial,arrival_date,arrival_time,'Extra Receive',''\r\n" +
                    "from oms_leopards_online.van_arrival va\r\n" +
                    "left join oms_leopards_online.dispatch_van_loading dvl on (va.trans_id=dvl.trans_id and va.item_no=dvl.item and va.branch_id=dvl.route_dest_id )\r\n" +
                    "where va.trans_id=@Trans_Id and dvl.item is null\r\n" +
                    ")as temp left join oms_leopards.branch b using (branch_id) \r\n" +
                    "left join oms_leopards.branch r on (temp.route_dest_id=r.branch_id) \r\n" +
                    "left join oms_leopards.city c on (item_destination_id=city_id) \r\n" +
                    "left join oms_leopards.incident_log log on (temp.trans_id=log.trans_id and log.item_number=if(item is null,item_no,item))\r\n" +
                    "order by b.branch_name desc,r.branch_name,Remarks";
                    // Runs on the connection still open from the header query. Rows are ordered by
                    // origin branch name descending, then route destination branch name, then
                    // remark.
                    var rs2 = await _conOnline.QueryAsync<GatepassDiscrepancyModel>(query, new { Trans_Id = Trans_Id });
                    result.GpDiscrepancyList = rs2.ToList();
                }
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result;
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Compares the dispatched and arrived contents of one bag. The bag number's third
        /// character picks the tables. An 'M' in either case compares dispatch_bag with arrival_bag
        /// by mbag. Any other character compares dispatch_details with arrival_details by bag_no.
        /// An empty number returns the freshly constructed view model. A number shorter than three
        /// characters makes Substring throw, and the method returns null.
        /// </summary>
        public async Task<BagDiscrepancyViewModel> BagDispcrepancyReport(string Bag_No)
        {
            try
            {
                string query = "";
                BagDiscrepancyViewModel result = new BagDiscrepancyViewModel();
                if (!string.IsNullOrEmpty(Bag_No))
                {
                    // Substring(2, 1) reads the third character, so "ABMX" selects the master-bag
                    // query and "ABPX" the other one.
                    if (Bag_No.Substring(2, 1).ToUpper() == "M")
                    {
                        // Dispatched entries, excluding item_no '0' and deleted rows, are matched
                        // to non-deleted arrivals of the same mbag and item. The first true rule
                        // sets the remark: a missing arrival gives 'Short Receive', then 'Short
                        // Pcs', 'Extra Pcs', 'Short Weight', 'Extra Weight', else empty. arvl_dest
                        // is the arrival branch, or the dispatch destination when nothing arrived,
                        // and is named through the city table. Arrivals with no dispatched
                        // counterpart become 'Extra Receive'. Weights are divided by 1000, so 1250
                        // shows as 1.25.
                        query = "select distinct mbag,temp.branch_id,branch_name,arvl_dest,city_name as Destination,dispatch_date, dispatch_time, if(ds_item is null,item_no,ds_item)items, dsp_pcs, dsp_Weight, item_no,arrival_date,arrival_time, Arv_Pcs, arv_weight, arv_seal, dsp_seal, Remarks from (\r\n" +
                        "select dg.mbag,dg.branch_id,if(ag.branch_id is null,dg.dest_id,ag.branch_id) as arvl_dest,dispatch_date,dispatch_time,dg.item_no as ds_item,\r\n" +
                        "dg.pcs as dsp_pcs,dg.weight/1000 as dsp_Weight,ag.item_no,ag.pcs as Arv_Pcs,ag.weight/1000 arv_weight,ag.bag_seal as arv_seal,dg.bag_seal dsp_seal,arrival_date,arrival_time,\r\n" +
                        "if(dg.item_no is not null and ag.item_no is  null,'Short Receive',\r\n" +
                        "if(dg.item_no=ag.item_no and dg.pcs>ag.pcs,'Short Pcs',\r\n" +
                        "if(dg.item_no=ag.item_no and dg.pcs<ag.pcs,'Extra Pcs',\r\n" +
                        "if(dg.item_no=ag.item_no and dg.weight>ag.weight,'Short Weight',\r\n" +
                        "if(dg.item_no=ag.item_no and dg.weight<ag.weight,'Extra Weight','')))))Remarks\r\n" +
                        "from oms_leopards_online.dispatch_bag dg left join oms_leopards_online.arrival_bag ag on (dg.mbag=ag.mbag  and dg.item_no=ag.item_no and ag.is_deleted=0)\r\n" +
                        "where dg.mbag=@Bag_No and dg.item_no<>'0' and dg.is_deleted=0 \r\n" +
                        "union\r\n" +
                        "" +
                        "select ag.mbag,null,ag.branch_id,dispatch_date,dispatch_time,dg.item_no,dg.pcs,dg.weight/1000,ag.item_no,ag.pcs,ag.weight/1000,ag.bag_seal,dg.bag_seal,arrival_date,arrival_time,'Extra Receive'\r\n" +
                        "from oms_leopards_online.arrival_bag ag\r\n" +
                        "left join oms_leopards_online.dispatch_bag dg on (ag.mbag=dg.mbag and ag.item_no=dg.item_no and dg.is_deleted=0 )\r\n" +
                        "where ag.mbag=@Bag_No and ag.is_deleted=0  and ag.item_no<>'0' and dg.item_no is null\r\n" +
                        ")as temp left join oms_leopards.branch b using (branch_id) left join oms_leopards.city c on (arvl_dest=city_id) order by branch_name desc,city_name,items,dispatch_date,dispatch_time";
                    }
                    else
                    {
                        // Compares pbags with the same remark rules, matching dispatch_details to
                        // arrival_details by bag_no and item_no. This query does not exclude
                        // item_no '0'. DISTINCT and UNION collapse repeated identical rows.
                        query = "select distinct bag_no as mbag,temp.branch_id,branch_name,arvl_dest,city_name as Destination,dispatch_date, dispatch_time, if(ds_item is null,item_no,ds_item)items, dsp_pcs, dsp_Weight, item_no,arrival_date,arrival_time, Arv_Pcs, arv_weight, arv_seal, dsp_seal, Remarks from (\r\n" +
                        "select dg.bag_no,dg.branch_id,if(ag.branch_id is null,dg.dest_id,ag.branch_id) as arvl_dest,dispatch_date,dispatch_time,dg.item_no as ds_item,\r\n" +
                        "dg.pcs as dsp_pcs,dg.weight/1000 as dsp_Weight,ag.item_no,ag.pcs as Arv_Pcs,ag.weight/1000 arv_weight,ag.bag_seal as arv_seal,dg.bag_seal dsp_seal,arrival_date,arrival_time,\r\n" +
                        "if(dg.item_no is not null and ag.item_no is  null,'Short Receive',\r\n" +
                        "if(dg.item_no=ag.item_no and dg.pcs>ag.pcs,'Short Pcs',\r\n" +
                        "if(dg.item_no=ag.item_no and dg.pcs<ag.pcs,'Extra Pcs',\r\n" +
                        "if(dg.item_no=ag.item_no and dg.weight>ag.weight,'Short Weight',\r\n" +
                        "if(dg.item_no=ag.item_no and dg.weight<ag.weight,'Extra Weight','')))))Remarks\r\n" +
                        "from oms_leopards_online.dispatch_details dg left join oms_leopards_online.arrival_details ag on (dg.bag_no=ag.bag_no  and dg.item_no=ag.item_no and ag.is_deleted=0)\r\n" +
                        "where dg.bag_no=@Bag_No and dg.is_deleted=0\r\n" +
                        "union\r\n" +
                        "" +
                        "select ag.bag_no,null,ag.branch_id,dispatch_date,dispatch_time,dg.item_no,dg.pcs,dg.weight/1000,ag.item_no,ag.pcs,ag.weight/1000,ag.bag_seal,dg.bag_seal,arrival_date,arrival_time,'Extra Receive'\r\n" +
                        "from oms_leopards_online.arrival_details ag\r\n" +
                        "left join oms_leopards_online.dispatch_details dg on (ag.bag_no=dg.bag_no and ag.item_no=dg.item_no and dg.is_deleted=0)\r\n" +
                        "where ag.bag_no=@Bag_No and ag.is_deleted=0 and dg.item_no is null\r\n" +
                        ")as temp left join oms_leopards.branch b using (branch_id) left join oms_leopards.city c on (arvl_dest=city_id) order by branch_name desc,city_name,items,dispatch_date,dispatch_time";
                    }
                    // No OpenAsync precedes this query, so Dapper opens the closed connection for
                    // the call and closes it afterwards. The CloseAsync below then finds nothing
                    // to close.
                    var rs2 = await _conOnline.QueryAsync<BagDiscrepancyModel>(query, new { Bag_No = Bag_No });
                    result.BagDiscrepancyList = rs2.ToList();
                }
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result;
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                // A bag number shorter than three characters ends here: the general handler
                // catches the ArgumentOutOfRangeException from Substring, among other errors, and
                // returns null.
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Counts one day's work per branch. Arrival adds item-level arrivals and master-bag
        /// entries other than item '0'. Receive counts courier receipts. Dispatch adds item-level
        /// dispatches and master-bag entries other than '0'. Deleted rows are excluded everywhere.
        /// Each source is grouped by branch with zeros in the other columns, and the totals are
        /// summed per branch. A branch with 3 item arrivals and 2 bag arrivals shows Arrival 5.
        /// Branches with no activity that day do not appear.
        /// </summary>
        public async Task<List<WorkingSummeryModel>> WorkingSummeryReport(string WorkingDate)
        {
            try
            {
                // UNION ALL keeps equal rows. Suppose both arrival sources give branch 7 a count
                // of 4. UNION would merge the two identical (7, 4, 0, 0) rows and report Arrival 4
                // instead of 8.
                string query = "select b.zone,t.branch_id,branch_name,sum(arvl)Arrival,sum(Rcv)Receive,sum(Dsp)Dispatch from (\r\n"+
                    "\r\n"+
                    "SELECT branch_id,count(item_no)arvl,0 as Rcv,0 as Dsp FROM oms_leopards_online.arrival_details  where arrival_date=@WorkingDate and is_deleted=0\r\n"+
                    "group by branch_id\r\n"+
                    "union all\r\n"+
                    "SELECT branch_id,count(item_no)arvl,0 as Rcv,0 as Dsp FROM oms_leopards_online.arrival_bag  where arrival_date=@WorkingDate and item_no<>'0' and is_deleted=0\r\n"+
                    "group by branch_id\r\n"+
                    "union all\r\n"+
                    "SELECT branch_id,0 as arvl,count(cn_number)Rcv,0 as Dsp FROM oms_leopards_online.courier_receive  where receive_date=@WorkingDate and is_delete=0\r\n"+
                    "group by branch_id\r\n"+
                    "union all\r\n"+
                    "SELECT branch_id,0 as arvl,0 as Rcv,count(item_no)Dsp FROM oms_leopards_online.dispatch_details  where dispatch_date=@WorkingDate and is_deleted=0\r\n"+
                    "group by branch_id\r\n"+
                    "union all\r\n"+
                    "SELECT branch_id,0 as arvl, 0 as Rcv,count(item_no)Dsp FROM oms_leopards_online.dispatch_bag  where dispatch_date=@WorkingDate and item_no<>'0' and is_deleted=0\r\n"+

                    "group by branch_id ) as t,oms_leopards.branch b where t.branch_id=b.branch_id "+
                    "group by t.branch_id order by zone,branch_name,area";
                await _conOnline.OpenAsync();
                // Convert.ToDateTime parses with the current culture. A null WorkingDate becomes
                // DateTime.MinValue and the query runs for that date. An unparseable string throws
                // FormatException, and the method returns null.
                var list = await _conOnline.QueryAsync<WorkingSummeryModel>(query, new { WorkingDate = Convert.ToDateTime(WorkingDate) });

                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return list.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Lists dispatched bags whose trans_id is 0 within a dispatch-date range, with origin zone
        /// and the origin and destination branch names. The filter follows the inputs. A branch
        /// with a zone filters by that branch alone and does not apply the zone. A zone without a
        /// branch filters by a list of zones. Anything else, including a branch without a zone,
        /// reports every branch.
        /// </summary>
        public async Task<List<DispatchModel>> BagsMissingOnGpReport(string Zone, string BranchId, string DateFrom, string DateTo)
        {
            try
            {
                string query = "";
                if (!string.IsNullOrEmpty(BranchId) && !string.IsNullOrEmpty(Zone))
                {
                    // Item-level rows from dispatch_details and master-bag rows from dispatch_bag
                    // are summed per bag, dispatch date and bag destination. Weights are divided
                    // by 1000 and rounded to three places, so entries of 400 and 650 give 1.05.
                    // Master-bag rows get item_type 1 as a constant. Dispatch_Date joins the date
                    // and time columns into one timestamp, while cdate keeps the bare date.
                    query = "select  bo.zone, bo.branch_name as Bag_Origin, bd.branch_name as Bag_Destination,a.*  from (\r\n" +
                    "SELECT bag_no,timestamp(dispatch_date,dispatch_time) as Dispatch_Date,bag_dest_id,item_type,round(sum(weight/1000),3)Weight,dispatch_date as cdate, branch_id \r\n" +
                    "FROM oms_leopards_online.dispatch_details where dispatch_details.dispatch_date between @datefrom and @dateto and trans_id = 0 and branch_id=@branchid and is_deleted=0\r\n" +
                    "group by bag_no,dispatch_details.dispatch_date,bag_dest_id\r\n" +
                    "union\r\n" +
                    "SELECT mbag,timestamp(dispatch_date,dispatch_time) as Dispatch_Date,bag_dest_id,1,round(sum(weight/1000),3),dispatch_date as cdate , branch_id\r\n" +
                    "FROM oms_leopards_online.dispatch_bag  where dispatch_bag.dispatch_date between  @datefrom and @dateto and trans_id = 0 and branch_id=@branchid and is_deleted=0\r\n" +
                    "group by mbag,dispatch_bag.dispatch_date,bag_dest_id) as a\r\n" +
                    "left join oms_leopards.branch bo on (a.branch_id = bo.branch_id)\r\n" +
                    "left join oms_leopards.branch bd on (a.bag_dest_id = bd.branch_id)\r\n" +
                    "order by  zone,Bag_Origin, bag_destination,bag_no, dispatch_date";
                }
                else if (string.IsNullOrEmpty(BranchId) && !string.IsNullOrEmpty(Zone))
                {
                    // The inner query covers every branch, and the outer filter keeps zones found
                    // in @Zone_List. Dapper expands the list into one parameter per value, so "Z1,
                    // Z2" becomes two zones, and an empty list makes the IN match nothing.
                    query = "\r\n                    select d.* from (\r\n                        select bo.zone, bo.branch_name as Bag_Origin, bd.branch_name as Bag_Destination,a.*  from (\r\n                        SELECT bag_no,timestamp(dispatch_date,dispatch_time) as Dispatch_Date,bag_dest_id,item_type,round(sum(weight/1000),3)Weight,dispatch_date as cdate, branch_id\r\n                        FROM oms_leopards_online.dispatch_details where dispatch_details.dispatch_date between @datefrom and @dateto and trans_id = 0 and is_deleted=0\r\n                        group by bag_no,dispatch_details.dispatch_date,bag_dest_id\r\n                        union\r\n                        SELECT mbag,timestamp(dispatch_date,dispatch_time) as Dispatch_Date,bag_dest_id,1,round(sum(weight/1000),3),dispatch_date as cdate, branch_id\r\n                        FROM oms_leopards_online.dispatch_bag  where dispatch_bag.dispatch_date between  @datefrom and @dateto and trans_id = 0 and is_deleted=0\r\n                        group by mbag,dispatch_bag.dispatch_date,bag_dest_id) as a\r\n                        left join oms_leopards.branch bo on a.branch_id = bo.branch_id\r\n                        left join oms_leopards.branch bd on a.bag_dest_id = bd.branch_id\r\n                        order by cdate, bo.branch_name,item_type,bag_no ) d\r\n                    where d.zone in @Zone_List  order by zone,Bag_Origin, bag_destination,bag_no, dispatch_date";
                }
                else
                {
                    // With no usable filter, every branch's rows with trans_id 0 in the date range
                    // are returned. A BranchId given without a Zone is ignored here.
                    query = "select  bo.zone, bo.branch_name as Bag_Origin, bd.branch_name as Bag_Destination,a.*  from (\r\n" +
                   "SELECT bag_no,timestamp(dispatch_date,dispatch_time) as Dispatch_Date,bag_dest_id,item_type,round(sum(weight/1000),3)Weight,dispatch_date as cdate , branch_id\r\n" +
                   "FROM oms_leopards_online.dispatch_details where dispatch_details.dispatch_date between @datefrom and @dateto and trans_id = 0 and is_deleted=0\r\n" +
                   "group by bag_no,dispatch_details.dispatch_date,bag_dest_id\r\n" +
                   "union\r\n" +
                   "SELECT mbag,timestamp(dispatch_date,dispatch_time) as Dispatch_Date,bag_dest_id,1,round(sum(weight/1000),3),dispatch_date as cdate , branch_id\r\n" +
                   "FROM oms_leopards_online.dispatch_bag  where dispatch_bag.dispatch_date between  @datefrom and @dateto and trans_id = 0 and is_deleted=0\r\n" +
                   "group by mbag,dispatch_bag.dispatch_date,bag_dest_id) as a \r\n" +
                   "left join oms_leopards.branch bo on (a.branch_id = bo.branch_id)\r\n" +
                   "left join oms_leopards.branch bd on (a.bag_dest_id = bd.branch_id)  \r\n" +
                   "order by  zone,Bag_Origin, bag_destination,bag_no, dispatch_date";
                }
                await _conOnline.OpenAsync();
                // Every parameter is bound whichever text was chosen, and Zone_List is built from
                // Zone even when the text does not use it. The dates are bound as the caller's
                // strings.
                var rs = await _conOnline.QueryAsync<DispatchModel>(query, new { datefrom = DateFrom, dateto = DateTo, branchid = BranchId, Zone_List = ToValueList(Zone) });
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return rs.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Lists van loading rows for gatepasses of one zone opened within a date range, with
        /// billing city, hub, destination city and route description. CityId and HubId choose the
        /// filter. Both 0 gives the whole zone. A positive CityId with HubId 0 adds the billing
        /// branch. Anything else adds both, so a HubId given with CityId 0 also requires
        /// billing_branch_id = 0. Errors are rethrown after closing the connection rather than
        /// returned as null.
        /// </summary>
        public async Task<List<DailyMovementtModel>> DailyMovementReport(string Zone, int CityId, int HubId, string DateFrom, string DateTo)
        {
            try
            {
                if (CityId == 0 && HubId == 0)
                {
                    // Derived table b holds the distinct gatepasses of the zone opened between the
                    // dates, and loadings join to it by transit and branch. Every other table is
                    // comma-joined. A loading whose billing branch, hub, destination city or route
                    // has no row is therefore left out. Dates are bound as raw strings.
                    string query = "select b.zone,c.branch_name as City,d.branch_name as Hub,item,pcs,remarks,weight,e.city_name as Destination,a.trans_id,open_date,f.route_desc from oms_leopards_online.dispatch_van_loading a ,(\r\n" +
                   "SELECT distinct van_no,trans_id,route_id,a.branch_id,dest_city_id,open_date,zone,billing_branch_id FROM oms_leopards_online.dispatch_gatepass a,oms_leopards.branch b\r\n" +
                   "where a.branch_id=b.branch_id and b.zone=@Zone\r\n" +
                   "AND open_date between @DateFrom and @DateTo) as b,oms_leopards.branch c,oms_leopards.branch d,oms_leopards.city e,oms_leopards.route_head f\r\n" +
                   "where a.trans_id=b.trans_id and a.branch_id=b.branch_id and b.billing_branch_id=c.branch_id and a.branch_id=d.branch_id\r\n" +
                   "and a.item_destination_id=e.city_id and b.route_id=f.route_id;";
                    await _conOnline.OpenAsync();
                    var list = await _conOnline.QueryAsync<DailyMovementtModel>(query, new { Zone = Zone, DateFrom = DateFrom, DateTo = DateTo });
                    await _conOnline.CloseAsync();
                    MySqlConnection.ClearPool(_conOnline);
                    return list.ToList();
                }
                else if (CityId > 0 && HubId == 0)
                {
                    // Adds billing_branch_id = @CityId to the gatepass selection; the hub is not
                    // filtered in this branch.
                    string query = "select b.zone,c.branch_name as City,d.branch_name as Hub,item,pcs,remarks,weight,e.city_name as Destination,a.trans_id,open_date,f.route_desc from oms_leopards_online.dispatch_van_loading a ,(\r\n" +
                  "SELECT distinct van_no,trans_id,route_id,a.branch_id,dest_city_id,open_date,zone,billing_branch_id FROM oms_leopards_online.dispatch_gatepass a,oms_leopards.branch b\r\n" +
                  "where a.branch_id=b.branch_id and b.zone=@Zone\r\n" +
                  "and billing_branch_id=@CityId AND open_date between @DateFrom and @DateTo) as b,oms_leopards.branch c,oms_leopards.branch d,oms_leopards.city e,oms_leopards.route_head f\r\n" +
                  "where a.trans_id=b.trans_id and a.branch_id=b.branch_id and b.billing_branch_id=c.branch_id and a.branch_id=d.branch_id\r\n" +
                  "and a.item_destination_id=e.city_id and b.route_id=f.route_id;";
                    await _conOnline.OpenAsync();
                    var list = await _conOnline.QueryAsync<DailyMovementtModel>(query, new { Zone = Zone, CityId = CityId, DateFrom = DateFrom, DateTo = DateTo });
                    await _conOnline.CloseAsync();
                    MySqlConnection.ClearPool(_conOnline);
                    return list.ToList();
                }
                else
                {
                    // Requires the zone, billing branch and branch id all to match, whatever
                    // CityId holds.
                    string query = "select b.zone,c.branch_name as City,d.branch_name as Hub,item,pcs,remarks,weight,e.city_name as Destination,a.trans_id,open_date,f.route_desc from oms_leopards_online.dispatch_van_loading a ,(\r\n" +
                   "SELECT distinct van_no,trans_id,route_id,a.branch_id,dest_city_id,open_date,zone,billing_branch_id FROM oms_leopards_online.dispatch_gatepass a,oms_leopards.branch b\r\n" +
                   "where a.branch_id=b.branch_id and b.zone=@Zone\r\n" +
                   "and billing_branch_id=@CityId and b.branch_id=@HubId AND open_date between @DateFrom and @DateTo) as b,oms_leopards.branch c,oms_leopards.branch d,oms_leopards.city e,oms_leopards.route_head f\r\n" +
                   "where a.trans_id=b.trans_id and a.branch_id=b.branch_id and b.billing_branch_id=c.branch_id and a.branch_id=d.branch_id\r\n" +
                   "and a.item_destination_id=e.city_id and b.route_id=f.route_id;";
                    await _conOnline.OpenAsync();
                    var list = await _conOnline.QueryAsync<DailyMovementtModel>(query, new { Zone = Zone, CityId = CityId, HubId = HubId, DateFrom = DateFrom, DateTo = DateTo });
                    await _conOnline.CloseAsync();
                    MySqlConnection.ClearPool(_conOnline);
                    return list.ToList();
                }
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                // Rethrows after closing the connection; its pool is not cleared on this path.
                throw ex;
            }
        }
        /// <summary>
        /// Lists consignments received by courier within a date range that have no dispatch row at
        /// the same branch. Each row carries zone, station name, courier code and name, and book
        /// type. Inputs pick the filter as in the bags report. A branch with a zone filters by
        /// branch only, a zone alone filters by a zone list, and anything else covers all branches.
        /// The query has a 180-second timeout, and errors propagate to the caller.
        /// </summary>
        public async Task<List<RCNotDPReportModel>> ReceiveNotDispatchedReport(string Zone, string Branch_Id, string DateFrom, string DateTo)
        {
            try
            {
                string query = "";
                if (!string.IsNullOrEmpty(Branch_Id) && !string.IsNullOrEmpty(Zone))
                {
                    // The anti-join runs in two steps. Receipts are left-joined to
                    // dispatch_details and kept when no item matched. The survivors are then
                    // left-joined to dispatch_bag and kept when nothing matched again. A
                    // consignment dispatched loose or in a bag at its receiving branch is
                    // excluded; one dispatched only from another branch still appears.
                    query = "select zone,t.city_name as station,c.cour_code, c.cour_name,bt.book_type,balance.* from(\r\n" +
                    "select a.* from(SELECT c.cn_number, c.origin_id, c.courier_id, c.branch_id, c.book_type_id\r\n" +
                    "FROM oms_leopards_online.courier_receive c left join oms_leopards_online.dispatch_details d on(c.cn_number = d.item_no and c.branch_id = d.branch_id)\r\n" +
                    "where c.receive_date between @DateFrom and @DateTo and c.branch_id = @Branch_Id and d.item_no is null) as a left join oms_leopards_online.dispatch_bag b on(a.cn_number = b.item_no and a.branch_id = b.branch_id)\r\n" +
                    "where b.item_no is null) as balance\r\n" +
                    "left join oms_leopards.courier c on balance.courier_id = c.courier_id and balance.branch_id = c.branch_id\r\n" +
                    "left join oms_leopards.city t on balance.branch_id = t.city_id\r\n" +
                    "left join oms_leopards.book_type bt on balance.book_type_id = bt.book_type_id\r\n" +
                    "order by 1,2";
                }
                else if (string.IsNullOrEmpty(Branch_Id) && !string.IsNullOrEmpty(Zone))
                {
                    // The zone-list filter is applied after the names are joined. A Zone value of
                    // "Z1,Z2" becomes two list entries. Ordering by columns 1 and 2 sorts by zone,
                    // then station.
                    query = "select zone,t.city_name as station,c.cour_code, c.cour_name,bt.book_type,balance.* from(\r\n" +
                    "select a.* from(SELECT c.cn_number, c.origin_id, c.courier_id, c.branch_id, c.book_type_id\r\n" +
                    "FROM oms_leopards_online.courier_receive c left join oms_leopards_online.dispatch_details d on(c.cn_number = d.item_no and c.branch_id = d.branch_id)\r\n" +
                    "where c.receive_date between @DateFrom and @DateTo and d.item_no is null) as a left join oms_leopards_online.dispatch_bag b on(a.cn_number = b.item_no and a.branch_id = b.branch_id)\r\n" +
                    "where b.item_no is null) as balance\r\n" +
                    "left join oms_leopards.courier c on balance.courier_id = c.courier_id and balance.branch_id = c.branch_id\r\n" +
                    "left join oms_leopards.city t on balance.branch_id = t.city_id\r\n" +
                    "left join oms_leopards.book_type bt on balance.book_type_id = bt.book_type_id\r\n" +
                    "where zone in @Zone_List order by 1,2 ";
                }
                else
                {
                    // Only the receive-date window limits the receipts; no branch or zone filter
                    // is applied.
                    query = "select zone,t.city_name as station,c.cour_code, c.cour_name,bt.book_type,balance.* from(\r\n" +
                    "select a.* from (SELECT c.cn_number, c.origin_id, c.courier_id, c.branch_id,c.book_type_id\r\n" +
                    "FROM oms_leopards_online.courier_receive c left join oms_leopards_online.dispatch_details d on(c.cn_number=d.item_no and c.branch_id=d.branch_id)\r\n" +
                    "where c.receive_date between @DateFrom and @DateTo and d.item_no is null) as a left join oms_leopards_online.dispatch_bag b on(a.cn_number=b.item_no and a.branch_id=b.branch_id)\r\n" +
                    "where b.item_no is null) as balance\r\n" +
                    "left join oms_leopards.courier c on balance.courier_id = c.courier_id and balance.branch_id=c.branch_id\r\n" +
                    "left join oms_leopards.city t on balance.branch_id = t.city_id\r\n" +
                    "left join oms_leopards.book_type bt on balance.book_type_id = bt.book_type_id\r\n" +
                    "order by 1,2";
                }

                await _conOnline.OpenAsync();
                // Passes a null transaction, a 180-second command timeout and a default command
                // type. Unlike the 0 used elsewhere, this timeout does end a query that runs
                // longer.
                var list = await _conOnline.QueryAsync<RCNotDPReportModel>(query, new { Branch_Id = Branch_Id, Zone = Zone, DateFrom = DateFrom, DateTo = DateTo, Zone_List = ToValueList(Zone) }, null, 180, null);
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return list.ToList();
            }
            catch (MySqlException ex)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                // Errors are rethrown after the connection is closed and its pool cleared, so
                // callers see the exception rather than null.
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                throw ex;
            }
        }
        /// <summary>
        /// Compares each consignment's charged weight with weights recorded elsewhere: booking,
        /// volume weight, a bank-booking weight, courier receive weight and the largest dispatch
        /// weight. A non-empty CNs list takes precedence and ignores dates, zone, branch and
        /// Wgt_Diff. Otherwise billing rows in the date range are chosen for one branch (when a
        /// zone is also given), for one zone, or for all branches.
        /// </summary>
        public async Task<List<WeightDifferenceModel>> WeightDifferenceReport(string Zone, string Branch_Id, string Wgt_Diff, string CNs, string DateFrom, string DateTo)
        {
            try
            {
                string query = "";
                if (!string.IsNullOrEmpty(CNs))
                {
                    // The bd CTE selects the listed billing rows and casts station_id to unsigned,
                    // so "00042" becomes 42 and matches numeric ids in the later joins. The dp CTE
                    // takes, for each of those consignments, the maximum weight across
                    // dispatch_details and dispatch_bag. The final select left-joins each billing
                    // row to the other sources and the branch, so a missing source shows as null
                    // instead of dropping the row.
                    query = "with bd (station_id,cn_number,Charged_Weight,billing_date)  as (SELECT cast(station_id as unsigned),cn_number,weight  Charged_Weight,billing_date FROM elrolia_billing_download.billing_details a where a.is_deleted=0 and a.cn_number in @CN_List), " +
                    "dp (cn_number,Dsp_Weight) as (select item_no,max(weight) as Dsp_Weight from ( select item_no,weight from oms_leopards_online.dispatch_details  a,bd where bd.cn_number=a.item_no union select item_no,weight from oms_leopards_online.dispatch_bag  b ,bd where bd.cn_number=b.item_no) as temp group by item_no) " +
                    "SELECT b.zone,b.branch_name,bd.station_id,bd.billing_date,bd.cn_number,es.weight as eship_Weight,ship_Vol_Weight,bb.weight as Mrm_Weight,cr.weight as BRM_Weight,Dsp_Weight,bd.Charged_Weight FROM bd left join elrolia_eshipment.eship_transaction_booking es on (bd.cn_number=es.cn_number and bd.station_id=es.origin_city_id) left join elrolia_eshipment.lss_transaction_vol_weight esv on (es.cn_number=esv.cn_number) left join elrolia_billing.bank_booking bb on (bd.cn_number=bb.cn_number and bb.remarks<>'EShip-SOS' and bb.is_deleted=0) left join oms_leopards_online.courier_receive cr on (bd.cn_number=cr.cn_number and bd.station_id=cr.branch_id) left join dp on (bd.cn_number=dp.cn_number) left join oms_leopards.branch b on (bd.station_id=b.branch_id)";

                }
                else
                {

                    // This branch limits billing rows to one station, matched as a five-character
                    // zero-padded string. A branch given without a zone reaches the final else and
                    // reports all branches.
                    if (!string.IsNullOrEmpty(Branch_Id) && !string.IsNullOrEmpty(Zone))
                    {
                        // Only the exact string "1" turns on the weight-gap filter. Any other
                        // value, including null, lists every row.
                        if (Wgt_Diff == "1")
                        {
                            // The gap test keeps a row when charged_weight + 400 is below
                            // dsp_weight or below cr.weight. A charged weight of 1000 with
                            // dispatch 1500 passes, since 1400 < 1500; with dispatch 1300 it does
                            // not. When both compared weights are null the test is not true and
                            // the row is dropped. billing_details joins branch by comparing
                            // station_id with branch_id left-padded to five zeros.
                            query = "with bd (station_id,cn_number,Charged_Weight,billing_date)  as (SELECT cast(station_id as unsigned),cn_number,weight  Charged_Weight,billing_date FROM elrolia_billing_download.billing_details a,oms_leopards.branch b where a.Station_id=lpad(b.branch_id,5,'0') and billing_date between @DateFrom and @DateTo and a.is_deleted=0 and b.is_deleted=0 and station_id= @Station_Id ), " +
                                    "dp (cn_number,Dsp_Weight) as (select item_no,max(weight) as Dsp_Weight from ( select item_no,weight from oms_leopards_online.dispatch_details  a,bd where bd.cn_number=a.item_no union select item_no,weight from oms_leopards_online.dispatch_bag  b ,bd where bd.cn_number=b.item_no) as temp group by item_no) " +
                                    "SELECT b.zone,b.branch_name,bd.station_id,bd.billing_date,bd.cn_number,es.weight as eship_Weight,ship_Vol_Weight,bb.weight as Mrm_Weight,cr.weight as BRM_Weight,Dsp_Weight,bd.Charged_Weight FROM bd left join elrolia_eshipment.eship_transaction_booking es on (bd.cn_number=es.cn_number and bd.station_id=es.origin_city_id) left join elrolia_eshipment.lss_transaction_vol_weight esv on (es.cn_number=esv.cn_number) left join elrolia_billing.bank_booking bb on (bd.cn_number=bb.cn_number and bb.remarks<>'EShip-SOS' and bb.is_deleted=0) left join oms_leopards_online.courier_receive cr on (bd.cn_number=cr.cn_number and bd.station_id=cr.branch_id) left join dp on (bd.cn_number=dp.cn_number) left join oms_leopards.branch b on (bd.station_id=b.branch_id) where (((charged_weight + 400) < dsp_weight) or ((charged_weight + 400) < cr.weight))  order by b.branch_name,bd.billing_date";
                        }
                        else
                        {
                            // Returns the same data without the gap test: every billing row of the
                            // station in range, ordered by branch name and billing date.
                            query = "with bd (station_id,cn_number,Charged_Weight,billing_date)  as (SELECT cast(station_id as unsigned),cn_number,weight  Charged_Weight,billing_date FROM elrolia_billing_download.billing_details a,oms_leopards.branch b where a.Station_id=lpad(b.branch_id,5,'0') and billing_date between @DateFrom and @DateTo and a.is_deleted=0 and b.is_deleted=0 and station_id= @Station_Id ), " +
                                   "dp (cn_number,Dsp_Weight) as (select item_no,max(weight) as Dsp_Weight from ( select item_no,weight from oms_leopards_online.dispatch_details  a,bd where bd.cn_number=a.item_no union select item_no,weight from oms_leopards_online.dispatch_bag  b ,bd where bd.cn_number=b.item_no) as temp group by item_no) " +
                                   "SELECT b.zone,b.branch_name,bd.station_id,bd.billing_date,bd.cn_number,es.weight as eship_Weight,ship_Vol_Weight,bb.weight as Mrm_Weight,cr.weight as BRM_Weight,Dsp_Weight,bd.Charged_Weight FROM bd left join elrolia_eshipment.eship_transaction_booking es on (bd.cn_number=es.cn_number and bd.station_id=es.origin_city_id) left join elrolia_eshipment.lss_transaction_vol_weight esv on (es.cn_number=esv.cn_number) left join elrolia_billing.bank_booking bb on (bd.cn_number=bb.cn_number and bb.remarks<>'EShip-SOS' and bb.is_deleted=0) left join oms_leopards_online.courier_receive cr on (bd.cn_number=cr.cn_number and bd.station_id=cr.branch_id) left join dp on (bd.cn_number=dp.cn_number) left join oms_leopards.branch b on (bd.station_id=b.branch_id) order by b.branch_name,bd.billing_date";
                        }
                    }
                    else if (string.IsNullOrEmpty(Branch_Id) && !string.IsNullOrEmpty(Zone))
                    {
                        if (Wgt_Diff == "1")
                        {
                            // This branch covers billing rows of every branch in the given zone,
                            // with the same charged-plus-400 gap test.
                            query = "with bd (station_id,cn_number,Charged_Weight,billing_date)  as (SELECT cast(station_id as unsigned),cn_number,weight  Charged_Weight,billing_date FROM elrolia_billing_download.billing_details a,oms_leopards.branch b where a.Station_id=lpad(b.branch_id,5,'0') and billing_date between @DateFrom and @DateTo and a.is_deleted=0 and b.is_deleted=0 and zone= @Zone ), " +
                                      "dp (cn_number,Dsp_Weight) as (select item_no,max(weight) as Dsp_Weight from ( select item_no,weight from oms_leopards_online.dispatch_details  a,bd where bd.cn_number=a.item_no union select item_no,weight from oms_leopards_online.dispatch_bag  b ,bd where bd.cn_number=b.item_no) as temp group by item_no) " +
                                      "SELECT b.zone,b.branch_name,bd.station_id,bd.billing_date,bd.cn_number,es.weight as eship_Weight,ship_Vol_Weight,bb.weight as Mrm_Weight,cr.weight as BRM_Weight,Dsp_Weight,bd.Charged_Weight FROM bd left join elrolia_eshipment.eship_transaction_booking es on (bd.cn_number=es.cn_number and bd.station_id=es.origin_city_id) left join elrolia_eshipment.lss_transaction_vol_weight esv on (es.cn_number=esv.cn_number) left join elrolia_billing.bank_booking bb on (bd.cn_number=bb.cn_number and bb.remarks<>'EShip-SOS' and bb.is_deleted=0) left join oms_leopards_online.courier_receive cr on (bd.cn_number=cr.cn_number and bd.station_id=cr.branch_id) left join dp on (bd.cn_number=dp.cn_number) left join oms_leopards.branch b on (bd.station_id=b.branch_id) where (((charged_weight + 400) < dsp_weight) or ((charged_weight + 400) < cr.weight)) order by b.branch_name,bd.billing_date";
                        }
                        else
                        {
                            query = "with bd (station_id,cn_number,Charged_Weight,billing_date)  as (SELECT cast(station_id as unsigned),cn_number,weight  Charged_Weight,billing_date FROM elrolia_billing_download.billing_details a,oms_leopards.branch b where a.Station_id=lpad(b.branch_id,5,'0') and billing_date between @DateFrom and @DateTo and a.is_deleted=0 and b.is_deleted=0 and zone= @Zone ), " +
                                    "dp (cn_number,Dsp_Weight) as (select item_no,max(weight) as Dsp_Weight from ( select item_no,weight from oms_leopards_online.dispatch_details  a,bd where bd.cn_number=a.item_no union select item_no,weight from oms_leopards_online.dispatch_bag  b ,bd where bd.cn_number=b.item_no) as temp group by item_no) " +
                                    "SELECT b.zone,b.branch_name,bd.station_id,bd.billing_date,bd.cn_number,es.weight as eship_Weight,ship_Vol_Weight,bb.weight as Mrm_Weight,cr.weight as BRM_Weight,Dsp_Weight,bd.Charged_Weight FROM bd left join elrolia_eshipment.eship_transaction_booking es on (bd.cn_number=es.cn_number and bd.station_id=es.origin_city_id) left join elrolia_eshipment.lss_transaction_vol_weight esv on (es.cn_number=esv.cn_number) left join elrolia_billing.bank_booking bb on (bd.cn_number=bb.cn_number and bb.remarks<>'EShip-SOS' and bb.is_deleted=0) left join oms_leopards_online.courier_receive cr on (bd.cn_number=cr.cn_number and bd.station_id=cr.branch_id) left join dp on (bd.cn_number=dp.cn_number) left join oms_leopards.branch b on (bd.station_id=b.branch_id) order by b.branch_name,bd.billing_date";
                        }

                    }
                    else
                    {
                        // Without a branch or zone limit, every billing row in the date range is
                        // considered, with or without the gap test according to Wgt_Diff.
                        if (Wgt_Diff == "1")
                        {
                            query = "with bd (station_id,cn_number,Charged_Weight,billing_date)  as (SELECT cast(station_id as unsigned),cn_number,weight  Charged_Weight,billing_date FROM elrolia_billing_download.billing_details a,oms_leopards.branch b where a.Station_id=lpad(b.branch_id,5,'0') and billing_date between @DateFrom and @DateTo and a.is_deleted=0 and b.is_deleted=0 ), " +
                                     "dp (cn_number,Dsp_Weight) as (select item_no,max(weight) as Dsp_Weight from ( select item_no,weight from oms_leopards_online.dispatch_details  a,bd where bd.cn_number=a.item_no union select item_no,weight from oms_leopards_online.dispatch_bag  b ,bd where bd.cn_number=b.item_no) as temp group by item_no) " +
                                     "SELECT b.zone,b.branch_name,bd.station_id,bd.billing_date,bd.cn_number,es.weight as eship_Weight,ship_Vol_Weight,bb.weight as Mrm_Weight,cr.weight as BRM_Weight,Dsp_Weight,bd.Charged_Weight FROM bd left join elrolia_eshipment.eship_transaction_booking es on (bd.cn_number=es.cn_number and bd.station_id=es.origin_city_id) left join elrolia_eshipment.lss_transaction_vol_weight esv on (es.cn_number=esv.cn_number) left join elrolia_billing.bank_booking bb on (bd.cn_number=bb.cn_number and bb.remarks<>'EShip-SOS' and bb.is_deleted=0) left join oms_leopards_online.courier_receive cr on (bd.cn_number=cr.cn_number and bd.station_id=cr.branch_id) left join dp on (bd.cn_number=dp.cn_number) left join oms_leopards.branch b on (bd.station_id=b.branch_id) where (((charged_weight + 400) < dsp_weight) or ((charged_weight + 400) < cr.weight)) order by b.branch_name,bd.billing_date";
                        }
                        else
                        {

                            query = "with bd (station_id,cn_number,Charged_Weight,billing_date)  as (SELECT cast(station_id as unsigned),cn_number,weight  Charged_Weight,billing_date FROM elrolia_billing_download.billing_details a,oms_leopards.branch b where a.Station_id=lpad(b.branch_id,5,'0') and billing_date between @DateFrom and @DateTo and a.is_deleted=0 and b.is_deleted=0 ), " +
                                   "dp (cn_number,Dsp_Weight) as (select item_no,max(weight) as Dsp_Weight from ( select item_no,weight from oms_leopards_online.dispatch_details  a,bd where bd.cn_number=a.item_no union select item_no,weight from oms_leopards_online.dispatch_bag  b ,bd where bd.cn_number=b.item_no) as temp group by item_no) " +
                                   "SELECT b.zone,b.branch_name,bd.station_id,bd.billing_date,bd.cn_number,es.weight as eship_Weight,ship_Vol_Weight,bb.weight as Mrm_Weight,cr.weight as BRM_Weight,Dsp_Weight,bd.Charged_Weight FROM bd left join elrolia_eshipment.eship_transaction_booking es on (bd.cn_number=es.cn_number and bd.station_id=es.origin_city_id) left join elrolia_eshipment.lss_transaction_vol_weight esv on (es.cn_number=esv.cn_number) left join elrolia_billing.bank_booking bb on (bd.cn_number=bb.cn_number and bb.remarks<>'EShip-SOS' and bb.is_deleted=0) left join oms_leopards_online.courier_receive cr on (bd.cn_number=cr.cn_number and bd.station_id=cr.branch_id) left join dp on (bd.cn_number=dp.cn_number) left join oms_leopards.branch b on (bd.station_id=b.branch_id) order by b.branch_name,bd.billing_date";
                        }
                    }
                }
                await _conOnline.OpenAsync();
                // Dapper expands CN_List into one parameter per consignment number; an empty list
                // matches nothing, which only matters for the CNs text. Station_Id pads the branch
                // id to five characters, so "42" becomes "00042". The call uses a command timeout
                // of 0, meaning no limit.
                var list = await _conOnline.QueryAsync<WeightDifferenceModel>(query, new
                {
                    CN_List = ToValueList(CNs),
                    DateFrom,
                    DateTo,
                    Zone,
                    Station_Id = string.IsNullOrEmpty(Branch_Id) ? "" : Branch_Id.PadLeft(5, '0')
                }, null, 0, null);
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return list.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }
        /// <summary>
        /// Summarises, per transit, the items loaded toward one branch on one dispatch date. It
        /// reports how many were due, how many arrived, how many were forwarded onward, and how
        /// many arrived marked hold or offload. Route_Id 0 covers every route. Errors are rethrown
        /// after closing the connection.
        /// </summary>
        public async Task<List<AirportSummaryModel>> AirportSummary(string DateFrom, uint Branch_Id, int Route_Id, bool isLocal)
        {
            try
            {
                // Derived table a counts non-deleted loadings per transit routed to the branch,
                // joining the gatepass for the route filter. Arrivals at that branch on the same
                // transit are left-joined. Each arrival then matches a loading from that branch
                // whose trans_id_from names this transit, and those matches count as Forwarded.
                // Hold and Offload count arrivals with status 'HL' and 'OL'. Ten due, eight
                // arrived, five forwarded and one held gives 10, 8, 5, 1, 0, if each arrival
                // matches at most one onward loading.
                string query = "select a.trans_id,Total_Receiveable,count(b.item_no)Total_Received,count(item) as Forwarded,count(if(b.status='HL',item_no,null))Hold,count(if(b.status='OL',item_no,null))Offload\r\n"+
                "from (\r\n" +
                "select a.trans_id,count(item)Total_Receiveable,route_dest_id as branch_id\r\n" +
                "from oms_leopards_online.dispatch_van_loading a\r\n" +
                "left join oms_leopards_online.dispatch_gatepass d on (a.trans_id=d.trans_id and a.branch_id=d.brancH_id )\r\n" +
                "where dispatch_date=@DateFrom and route_dest_id= @Branch_Id and a.is_deleted=0 and \r\n"+
                "case when @route_id=0 then 1=1 else route_id=@route_id end\r\n"+
                "group by trans_id,route_dest_id) as a\r\n" +
                "left join oms_leopards_online.van_arrival b on (a.trans_id=b.trans_id  and a.branch_id=b.branch_id and b.is_deleted=0 )\r\n" +
                "left join oms_leopards_online.dispatch_van_loading c on (b.trans_id=c.trans_id_from and b.item_no=c.item and b.branch_id=c.brancH_id )\r\n" +
                "group by a.trans_id";
                await _conOnline.OpenAsync();
                // Branch_Id is a uint and Route_Id an int. DateFrom is bound as the raw string and
                // compared for equality with dispatch_date.
                var res = await _conOnline.QueryAsync<AirportSummaryModel>(query, new { DateFrom, Branch_Id, Route_Id });
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                if (res != null)
                {
                    return res.ToList();
                }
                return null;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Lists items that arrived at a branch on a transit whose loading at the same branch has
        /// the given status. Weight is divided by 1000. The current status comes from the loading's
        /// remarks when present, otherwise from the arrival status.
        /// </summary>
        public async Task<List<AirportArrivalBalance>> AirportArrivalBalance(string Trans_Id, string Status, uint Branch_Id, bool isLocal)
        {
            try
            {
                // The WHERE test on b.status keeps only arrivals with a matching loading row of
                // that status, so the left join behaves as an inner one. The loading is matched by
                // branch and item, not by transit, so an item loaded at the branch several times
                // with that status yields one row per loading.
                string query = "select item_no,arrival_date,arrival_time,a.branch_id,a.status as status,(a.weight/1000) as weight,a.dest_id,if (b.remarks is null,a.status,b.remarks)as  current_status\r\n" +
                "from oms_leopards_online.van_arrival a\r\n"+
                "left join oms_leopards_online.dispatch_van_loading b on(a.branch_id = b.branch_id and a.item_no = b.item)\r\n" +
                "where a.trans_id=@Trans_Id  and b.status=@Status and a.branch_id=@Branch_Id ";
                await _conOnline.OpenAsync();
                // Status is compared for equality. An empty string finds only loadings whose
                // status is the empty string, and a null Status finds none.
                var res = await _conOnline.QueryAsync<AirportArrivalBalance>(query, new {Trans_Id,Branch_Id,Status});
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                if (res != null)
                {
                    return res.ToList();
                }
                return null;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Lists what was loaded at a branch under a transit: item number, destination city name,
        /// weight divided by 1000 and loading status. The rows are mapped into the same model as
        /// the arrival balance. Errors are rethrown after closing the connection.
        /// </summary>
        public async Task<List<AirportArrivalBalance>> AirportForwardBalance(string Trans_Id, uint Branch_Id, bool isLocal)
        {
            try
            {
                // The city join is a LEFT JOIN, so an item whose destination id has no city row
                // still appears with a null Destination. Every loading status is listed, including
                // 'OL'.
                string query = "SELECT item as item_no,city_name as Destination,(weight/1000)weight,status\r\n"+
                "FROM oms_leopards_online.dispatch_van_loading a\r\n"+
                "left join oms_leopards.city b on (a.item_destination_id=b.city_id)\r\n"+
                "where trans_id=@Trans_Id and a.branch_id=@Branch_Id;";
                await _conOnline.OpenAsync();
                var res = await _conOnline.QueryAsync<AirportArrivalBalance>(query, new {Trans_Id,Branch_Id});
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                if (res != null)
                {
                    return res.ToList();
                }
                return null;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// This is the route counterpart of the van load summary. It returns weight buckets per
        /// date and shipment type, and on the dispatch side also splits them by origin branch name
        /// and unload hub. Rows are filtered by gatepass route instead of origin branch, and
        /// Route_Id 0 covers every route. Division and Mode use empty strings to mean no filter.
        /// Type "DP" chooses dispatch data and any other value arrival data.
        /// </summary>
        public async Task<List<WeightWiseRouteLoadSummaryModel>> WeightWiseRouteLoadSummary(string Type, string Division, string Mode, string DateFrom, string DateTo, int Route_Id)
        {
            try
            {
                string query = "";
                List<WeightWiseRouteLoadSummaryModel> result = new List<WeightWiseRouteLoadSummaryModel>();
                if (Type == "DP")
                {
                    // Loadings join gatepasses by transit only, so every loading on a matching
                    // transit counts, whichever branch loaded it. Beside the dispatched weight
                    // buckets it adds unload weight buckets from the matched arrival, using the
                    // same 500 threshold. An item dispatched at 480 and unloaded at 520 counts in
                    // Weight_500 and in Unload_Weight_Above_500. Rows are grouped by date,
                    // shipment type, origin branch name and unload hub name, then ordered by
                    // branch name.
                    query = " select dispatch_date, shipment_type, van_no, Trans_id,branch_name,unload_hub," +
                        "   count(if (weight between 0 and 500,1,null)) as Shipment_500," +
                        "    sum(if (weight between 0 and 500,pcs,0)) as Pcs_500," +
                        "    round(sum(if (weight between 0 and 500,weight / 1000,0)),3) as Weight_500," +
                        "    round(sum(if (Unload_Weight between 0 and 500,Unload_Weight / 1000,0)),3) as Unload_Weight_500,\r\n" +
                        "\r\n" +
                        "    count(if (weight > 500,1,null)) as Shipment_Above_500,\r\n" +
                        "    sum(if (weight > 500,pcs,0)) as Pcs_Above_500,\r\n" +
                        "    round(sum(if (weight > 500,weight / 1000,0)),3) Weight_Above_500,\r\n" +
                        "    round(sum(if (Unload_Weight > 500,Unload_Weight / 1000,0)),3) Unload_Weight_Above_500" +
                        " from(" +
                        "\r\n                           select dispatch_date,shipment_type,division,transport_mode, temp.van_no,temp.trans_id,Bag_No,item_no as Cn_Number,temp.pcs,temp.Weight,br.branch_id,br.branch_name,route_dest_id,c.City_Name as Destination_Hub ,d.city_name as Unload_Hub,Unload_Weight\r\n" +
                        "                        from (\r\n" +
                        "                           select temp.*,b.branch_id as unload_branch,b.weight as unload_weight from (\r\n" +
                        "                           SELECT dvl.dispatch_date,dvl.van_no,dvl.trans_id,item as Bag_no,item_no,db.pcs,db.weight,dvl.branch_id,db.route_dest_id\r\n" +
                        "                           FROM oms_leopards_online.dispatch_gatepass dg,oms_leopards_online.dispatch_van_loading dvl,oms_leopards_online.dispatch_bag db\r\n" +
                        "                           where  date(dg.created_date) between @DateFrom and @DateTo and dg.update_to_local=1\r\n" +
                        "                           and CASE WHEN @Route_Id = 0 THEN 1 = 1 ELSE dg.route_id= @Route_Id END\r\n" +
                        "                           and dvl.trans_id=dg.trans_id \r\n" +
                        "                           and dvl.item=db.mbag and dvl.branch_id=db.branch_id and dvl.trans_id=db.trans_id\r\n" +
                        "                           and substr(item,3,1)='M' and db.item_type=0 and (dvl.status is null or dvl.status!='OL')) as temp left join arrival_bag b on(bag_no=mbag and temp.item_no=b.item_no)\r\n" +
                        "                           \r\n" +
                        "                            union\r\n" +
                        "\r\n" +
                        "                           select temp.*,b.branch_id as unload_branch,b.weight as unload_weight from (\r\n" +
                        "                           SELECT dvl.dispatch_date,dvl.van_no,dvl.trans_id,null,item,pcs,weight,dvl.branch_id,dvl.route_dest_id FROM oms_leopards_online.dispatch_gatepass dg,oms_leopards_online.dispatch_van_loading dvl\r\n" +
                        "                           where  date(dg.created_date) between @DateFrom and @DateTo and dg.update_to_local=1  and substr(item,3,1)<>'M'\r\n" +
                        "                           and dvl.trans_id=dg.trans_id \r\n" +
                        "                           and (dvl.status is null or dvl.status!='OL')\r\n" +
                        "                           and CASE WHEN @Route_Id = 0 THEN 1 = 1 ELSE dg.route_id=@Route_Id END) as temp left join van_arrival b on(temp.item=b.item_no and b.arrival_date>=dispatch_date)\r\n" +
                        "\r\n" +
                        "                           union\r\n" +
                        "\r\n" +
                        "                           select temp.*,b.branch_id as unload_branch,b.weight as unload_weight from (\r\n" +
                        "                           SELECT dvl.dispatch_date,dvl.van_no,dvl.trans_id,item,dd.item_no,dd.pcs,dd.weight,dvl.branch_id,dd.route_dest_id\r\n" +
                        "                           FROM oms_leopards_online.dispatch_gatepass dg, oms_leopards_online.dispatch_van_loading dvl,oms_leopards_online.dispatch_bag db,oms_leopards_online.dispatch_details dd\r\n" +
                        "                           where  date(dg.created_date) between @DateFrom and @DateTo and dg.update_to_local=1\r\n" +
                        "                           and CASE WHEN @Route_Id = 0 THEN 1 = 1 ELSE dg.route_id= @Route_Id END\r\n" +
                        "                           and dvl.trans_id=dg.trans_id \r\n" +
                        "                           and dvl.item=db.mbag and dvl.trans_id=db.trans_id and dvl.branch_id=db.branch_id\r\n" +
                        "                           and db.item_no=dd.bag_no and db.trans_id=dd.trans_id and db.branch_id=dd.branch_id\r\n" +
                        "                           and db.item_type=1 and substr(item,3,1)='M'\r\n" +
                        "                           and (dvl.status is null or dvl.status!='OL')) as temp left join arrival_details b on(temp.item_no=b.item_no and b.arrival_date>=dispatch_date)\r\n" +
                        "                    ) as temp\r\n" +
                        "                    left join elrolia_billing_download.billing_details bd on(item_no=cn_number and bd.is_deleted=0)\r\n" +
                        "                    left join elrolia_billing_download.shipment_codes sc on (shipment_type_id=shipment_code_id)\r\n" +
                        "                    left join oms_leopards_online.dispatch_gatepass using(van_no,trans_id,branch_id)\r\n" +
                        "                    left join oms_leopards.branch br on temp.branch_id=br.branch_id\r\n" +
                        "                    left join oms_leopards.city c on temp.route_dest_id=c.city_id\r\n" +
                        "                    left join oms_leopards.city d on temp.unload_branch=d.city_id\r\n" +
                        "                    WHERE CASE WHEN @Mode = '' THEN 1 = 1 ELSE transport_mode= @Mode END \r\n" +
                        "                    and CASE WHEN @Division = '' THEN 1 = 1 ELSE Division= @Division END \r\n" +
                        "                    order by 1,2 desc,route_dest_id\r\n" +
                        "                     )sum\r\n" +
                        "                    group by dispatch_date, shipment_type,branch_name,Unload_Hub\r\n" +
                        "                    order by branch_name, 1,2 ";
                }
                else
                {
                    // The arrival side reads van arrivals on transits whose gatepass is flagged
                    // update_to_local=1 and, unless Route_Id is 0, on the given route. Master bags
                    // expand to their directly packed shipments and nested bag contents; loose
                    // items are taken as they are. The arrival tables are comma-joined, so a
                    // master bag with no arrival_bag rows contributes nothing. Rows are grouped by
                    // arrival date and shipment type into the same two buckets.
                    query = "\r\n" +
                        "                    select arrival_date as Dispatch_Date,shipment_type,van_no,Trans_id,\r\n" +
                        "                    count(if(weight between 0 and 500,1,null)) as Shipment_500,\r\n" +
                        "                    sum(if(weight between 0 and 500,pcs,0)) as Pcs_500,\r\n" +
                        "                    round(sum(if(weight between 0 and 500,weight/1000,0)),3) as Weight_500,\r\n" +
                        "\r\n" +
                        "                    count(if(weight > 500,1,null)) as Shipment_Above_500,\r\n" +
                        "                    sum(if(weight > 500,pcs,0)) as Pcs_Above_500,\r\n" +
                        "                    round(sum(if(weight > 500,weight/1000,0)),3) Weight_Above_500\r\n" +
                        "                    from (\r\n" +
                        "                            select arrival_date,shipment_type,division,transport_mode, temp.van_no,temp.trans_id,Bag_No,item_no as Cn_Number,temp.pcs,temp.Weight,branch_id,route_dest_id,City_Name as Destination_Hub\r\n" +
                        "                            from (                   \r\n" +
                        "                                  SELECT va.arrival_date,va.van_no,va.trans_id,va.item_no as Bag_No,ab.item_no,ab.pcs,ab.weight,va.branch_id,va.route_dest_id\r\n" +
                        "                                  FROM oms_leopards_online.van_arrival va,oms_leopards_online.arrival_bag ab,oms_leopards_online.dispatch_gatepass dg\r\n" +
                        "                                  where va.item_no=ab.mbag and va.branch_id=ab.branch_id and va.trans_id=ab.trans_id \r\n" +
                        "                                  and substr(va.item_no,3,1)='M' and ab.item_type=0\r\n" +
                        "                                  and va.trans_id=dg.trans_id and dg.update_to_local=1\r\n" +
                        "                                  and va.arrival_date between @DateFrom and @DateTo\r\n" +
                        "                                  and CASE WHEN @Route_Id = 0 THEN 1 = 1 ELSE dg.route_id= @Route_Id END \r\n" +
                        "                            \r\n" +
                        "                                  union\r\n" +
                        "                            \r\n" +
                        "                                  SELECT arrival_date,dvl.van_no,dvl.trans_id,null,item_no,pcs,weight,dvl.branch_id,dvl.route_dest_id FROM oms_leopards_online.van_arrival dvl,oms_leopards_online.dispatch_gatepass dg\r\n" +
                        "                                  where  dvl.arrival_date between @DateFrom and @DateTo and substr(item_no,3,1)<>'M'\r\n" +
                        "                                  and dvl.trans_id=dg.trans_id and dg.update_to_local=1\r\n" +
                        "                                  and CASE WHEN @Route_Id = 0 THEN 1 = 1 ELSE dg.route_id= @Route_Id END \r\n" +
                        "                                                \r\n" +
                        "                                  union\r\n" +
                        "                            \r\n" +
                        "                                  SELECT dvl.arrival_date,dvl.van_no,dvl.trans_id,dvl.item_no as mbag,dd.item_no,dd.pcs,dd.weight,dvl.branch_id,dd.route_dest_id\r\n" +
                        "                                  FROM oms_leopards_online.van_arrival dvl,oms_leopards_online.arrival_bag db,oms_leopards_online.arrival_details dd,oms_leopards_online.dispatch_gatepass dg\r\n" +
                        "                                  where dvl.item_no=db.mbag and dvl.trans_id=db.trans_id and dvl.branch_id=db.branch_id\r\n" +
                        "                                  and db.item_no=dd.bag_no and db.trans_id=dd.trans_id and db.branch_id=dd.branch_id\r\n" +
                        "                                  and dvl.arrival_date between @DateFrom and @DateTo and db.item_type=1 and substr(dvl.item_no,3,1)='M'\r\n" +
                        "                                  and dvl.trans_id=dg.trans_id and dg.update_to_local=1\r\n" +
                        "                                  and CASE WHEN @Route_Id = 0 THEN 1 = 1 ELSE dg.route_id= @Route_Id END \r\n" +
                        "\r\n" +
                        "                            ) as temp\r\n" +
                        "                            left join elrolia_billing_download.billing_details bd on(item_no=cn_number and bd.is_deleted=0)\r\n" +
                        "                            left join elrolia_billing_download.shipment_codes sc on (shipment_type_id=shipment_code_id)\r\n" +
                        "                            left join oms_leopards_online.dispatch_gatepass using(van_no,trans_id,branch_id)\r\n" +
                        "                            left join oms_leopards.city on temp.route_dest_id=city_id\r\n" +
                        "                            WHERE CASE WHEN @Mode = '' THEN 1 = 1 ELSE transport_mode= @Mode END \r\n" +
                        "                            and CASE WHEN @Division = '' THEN 1 = 1 ELSE Division= @Division END \r\n" +
                        "                            order by 1,2 desc,route_dest_id\r\n" +
                        "                    )sum\r\n" +
                        "                    group by arrival_date,shipment_type\r\n" +
                        "                    order by 1,2\r\n" +
                        "                    ";
                }
                await _conOnline.OpenAsync();
                // Route_Id is bound under its own name for both texts. A value of 0 disables the
                // route test inside every union member.
                var rs = await _conOnline.QueryAsync<WeightWiseRouteLoadSummaryModel>(query, new { Division, Mode, DateFrom, DateTo, Route_Id = Route_Id });
                result = rs.ToList();
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result;
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// This is the route counterpart of the van load detail: one row per shipment with its
        /// weights and hub names rather than buckets. It uses the same filters and the same Type
        /// rule as the route summary.
        /// </summary>
        public async Task<List<WeightWiseRouteLoadReportModel>> WeightWiseRouteLoadDetail(string Type, string Division, string Mode, string DateFrom, string DateTo, int Route_Id)
        {
            try
            {
                string query = "";
                List<WeightWiseRouteLoadReportModel> result = new List<WeightWiseRouteLoadReportModel>();
                if (Type == "DP")
                {
                    // Uses the same three dispatch sources and route test as the summary, without
                    // grouping. Unload_Hub and Unload_Weight come from the matched arrival, so a
                    // shipment matched to several arrivals yields a row for each. Rows are ordered
                    // by origin branch name first.
                    query = "select shipment_type,division,transport_mode, temp.van_no,temp.trans_id,Bag_No,item_no as Cn_Number,temp.Weight,br.branch_id,br.branch_name,route_dest_id,c.City_Name as Destination_Hub ,d.city_name as Unload_Hub,Unload_Weight\r\n" +
                        "                        from (\r\n" +
                        "                           select temp.*,b.branch_id as unload_branch,b.weight as unload_weight from (\r\n" +
                        "                           SELECT dvl.dispatch_date,dvl.van_no,dvl.trans_id,item as Bag_no,item_no,db.pcs,db.weight,dvl.branch_id,db.route_dest_id\r\n" +
                        "                           FROM oms_leopards_online.dispatch_gatepass dg,oms_leopards_online.dispatch_van_loading dvl,oms_leopards_online.dispatch_bag db\r\n" +
                        "                           where  date(dg.created_date) between @DateFrom and @DateTo and dg.update_to_local=1\r\n" +
                        "                           and CASE WHEN @Route_Id = 0 THEN 1 = 1 ELSE dg.route_id= @Route_Id END\r\n" +
                        "                           and dvl.trans_id=dg.trans_id \r\n" +
                        "                           and dvl.item=db.mbag and dvl.branch_id=db.branch_id and dvl.trans_id=db.trans_id\r\n" +
                        "                           and substr(item,3,1)='M' and db.item_type=0 and (dvl.status is null or dvl.status!='OL')) as temp left join arrival_bag b on(bag_no=mbag and temp.item_no=b.item_no)\r\n" +
                        "                           \r\n" +
                        "                            union\r\n" +
                        "\r\n" +
                        "                           select temp.*,b.branch_id as unload_branch,b.weight as unload_weight from (\r\n" +
                        "                           SELECT dvl.dispatch_date,dvl.van_no,dvl.trans_id,null,item,pcs,weight,dvl.branch_id,dvl.route_dest_id FROM oms_leopards_online.dispatch_gatepass dg,oms_leopards_online.dispatch_van_loading dvl\r\n" +
                        "                           where  date(dg.created_date) between @DateFrom and @DateTo and dg.update_to_local=1  and substr(item,3,1)<>'M'\r\n" +
                        "                           and dvl.trans_id=dg.trans_id \r\n" +
                        "                           and (dvl.status is null or dvl.status!='OL')\r\n" +
                        "                           and CASE WHEN @Route_Id = 0 THEN 1 = 1 ELSE dg.route_id=@Route_Id END) as temp left join van_arrival b on(temp.item=b.item_no and b.arrival_date>=dispatch_date)\r\n" +
                        "\r\n" +
                        "                           union\r\n" +
                        "\r\n" +
                        "                           select temp.*,b.branch_id as unload_branch,b.weight as unload_weight from (\r\n" +
                        "                           SELECT dvl.dispatch_date,dvl.van_no,dvl.trans_id,item,dd.item_no,dd.pcs,dd.weight,dvl.branch_id,dd.route_dest_id\r\n" +
                        "                           FROM oms_leopards_online.dispatch_gatepass dg, oms_leopards_online.dispatch_van_loading dvl,oms_leopards_online.dispatch_bag db,oms_leopards_online.dispatch_details dd\r\n" +
                        "                           where  date(dg.created_date) between @DateFrom and @DateTo and dg.update_to_local=1\r\n" +
                        "                           and CASE WHEN @Route_Id = 0 THEN 1 = 1 ELSE dg.route_id= @Route_Id END\r\n" +
                        "                           and dvl.trans_id=dg.trans_id \r\n" +
                        "                           and dvl.item=db.mbag and dvl.trans_id=db.trans_id and dvl.branch_id=db.branch_id\r\n" +
                        "                           and db.item_no=dd.bag_no and db.trans_id=dd.trans_id and db.branch_id=dd.branch_id\r\n" +
                        "                           and db.item_type=1 and substr(item,3,1)='M'\r\n" +
                        "                           and (dvl.status is null or dvl.status!='OL')) as temp left join arrival_details b on(temp.item_no=b.item_no and b.arrival_date>=dispatch_date)\r\n" +
                        "                    ) as temp\r\n" +
                        "                    left join elrolia_billing_download.billing_details bd on(item_no=cn_number and bd.is_deleted=0)\r\n" +
                        "                    left join elrolia_billing_download.shipment_codes sc on (shipment_type_id=shipment_code_id)\r\n" +
                        "                    left join oms_leopards_online.dispatch_gatepass using(van_no,trans_id,branch_id)\r\n" +
                        "                    left join oms_leopards.branch br on temp.branch_id=br.branch_id\r\n" +
                        "                    left join oms_leopards.city c on temp.route_dest_id=c.city_id\r\n" +
                        "                    left join oms_leopards.city d on temp.unload_branch=d.city_id\r\n" +
                        "                    WHERE CASE WHEN @Mode = '' THEN 1 = 1 ELSE transport_mode= @Mode END \r\n" +
                        "                    and CASE WHEN @Division = '' THEN 1 = 1 ELSE Division= @Division END \r\n" +
                        "                    order by br.branch_name asc, 1,2 desc,route_dest_id";
                }
                else
                {
                    // Returns the arrival rows ungrouped, keeping the route destination city name
                    // as Destination_Hub. Mode and Division filter through the joined gatepass.
                    query = "select shipment_type,division,transport_mode, temp.van_no,temp.trans_id,Bag_No,item_no as Cn_Number,temp.Weight,branch_id,route_dest_id,City_Name as Destination_Hub\r\n" +
                        "                    from (                   \r\n" +
                        "                          SELECT va.arrival_date,va.van_no,va.trans_id,va.item_no as Bag_No,ab.item_no,ab.pcs,ab.weight,va.branch_id,va.route_dest_id\r\n" +
                        "                          FROM oms_leopards_online.van_arrival va,oms_leopards_online.arrival_bag ab,oms_leopards_online.dispatch_gatepass dg\r\n" +
                        "                          where va.item_no=ab.mbag and va.branch_id=ab.branch_id and va.trans_id=ab.trans_id \r\n" +
                        "                          and substr(va.item_no,3,1)='M' and ab.item_type=0\r\n" +
                        "                          and va.trans_id=dg.trans_id and dg.update_to_local=1\r\n" +
                        "                          and va.arrival_date between @DateFrom and @DateTo\r\n" +
                        "                          and CASE WHEN @Route_Id = 0 THEN 1 = 1 ELSE dg.route_id= @Route_Id END \r\n" +
                        "                    \r\n" +
                        "                          union\r\n" +
                        "                    \r\n" +
                        "                          SELECT arrival_date,dvl.van_no,dvl.trans_id,null,item_no,pcs,weight,dvl.branch_id,dvl.route_dest_id FROM oms_leopards_online.van_arrival dvl,oms_leopards_online.dispatch_gatepass dg\r\n" +
                        "                          where  dvl.arrival_date between @DateFrom and @DateTo and substr(item_no,3,1)<>'M'\r\n" +
                        "                          and dvl.trans_id=dg.trans_id and dg.update_to_local=1\r\n" +
                        "                          and CASE WHEN @Route_Id = 0 THEN 1 = 1 ELSE dg.route_id= @Route_Id END \r\n" +
                        "                                        \r\n" +
                        "                          union\r\n" +
                        "                    \r\n" +
                        "                          SELECT dvl.arrival_date,dvl.van_no,dvl.trans_id,dvl.item_no as mbag,dd.item_no,dd.pcs,dd.weight,dvl.branch_id,dd.route_dest_id\r\n" +
                        "                          FROM oms_leopards_online.van_arrival dvl,oms_leopards_online.arrival_bag db,oms_leopards_online.arrival_details dd,oms_leopards_online.dispatch_gatepass dg\r\n" +
                        "                          where dvl.item_no=db.mbag and dvl.trans_id=db.trans_id and dvl.branch_id=db.branch_id\r\n" +
                        "                          and db.item_no=dd.bag_no and db.trans_id=dd.trans_id and db.branch_id=dd.branch_id\r\n" +
                        "                          and dvl.arrival_date between @DateFrom and @DateTo and db.item_type=1 and substr(dvl.item_no,3,1)='M'\r\n" +
                        "                          and dvl.trans_id=dg.trans_id and dg.update_to_local=1\r\n" +
                        "                          and CASE WHEN @Route_Id = 0 THEN 1 = 1 ELSE dg.route_id= @Route_Id END \r\n" +
                        "\r\n" +
                        "                    ) as temp\r\n" +
                        "                    left join elrolia_billing_download.billing_details bd on(item_no=cn_number and bd.is_deleted=0)\r\n" +
                        "                    left join elrolia_billing_download.shipment_codes sc on (shipment_type_id=shipment_code_id)\r\n" +
                        "                    left join oms_leopards_online.dispatch_gatepass using(van_no,trans_id,branch_id)\r\n" +
                        "                    left join oms_leopards.city on temp.route_dest_id=city_id\r\n" +
                        "                    WHERE CASE WHEN @Mode = '' THEN 1 = 1 ELSE transport_mode= @Mode END \r\n" +
                        "                    and CASE WHEN @Division = '' THEN 1 = 1 ELSE Division= @Division END \r\n" +
                        "                    order by 1,2 desc,route_dest_id\r\n" +
                        "                    ";
                }
                await _conOnline.OpenAsync();
                // Passes a null transaction, a command timeout of 0 (no limit) and a default
                // command type. Both texts share the same parameter set.
                var rs = await _conOnline.QueryAsync<WeightWiseRouteLoadReportModel>(query, new { Division, Mode, DateFrom, DateTo, Route_Id = Route_Id }, null, 0, null);
                result = rs.ToList();
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result;
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }
        /// <summary>
        /// Lists local route heads with their city, zone and hub names. Is_Active is always applied
        /// as an exact match. Every other filter is skipped when its value is empty or 0. Errors
        /// return null after the connection is closed and its pool cleared.
        /// </summary>
        public async Task<List<LocalRouteModel>> LeopardMasterRouteReport(LocalRouteModel model)
        {
            try
            {
                string query = "";
                // The head's branch_id joins the city table for zone and city name, and hub_id
                // joins the branch table for the hub name. Both are LEFT JOINs, so a head with no
                // city row keeps its row. Such a head fails any non-empty zone filter, because
                // c.Zone is null.
                query = "SELECT c.zone,c.city_name,hub.branch_name as Hub_name, h.local_route_head_id, local_route_head_code, local_route_head, division, chief_emp_no, chief_name,h.branch_id, h.hub_id,h.Is_Active" +
                "\r\nFROM oms_leopards.local_route_head h" +
                "\r\nLEFT JOIN oms_leopards.city c ON h.branch_id = c.city_id" +
                "\r\nLEFT JOIN oms_leopards.branch hub ON h.hub_id = hub.branch_id" +
                "\r\nWHERE h.Is_Active = @Is_Active" +
                "\r\nAND CASE WHEN @Zone = '' THEN 1 = 1 ELSE c.Zone= @Zone END" +
                "\r\nAND CASE WHEN @Division = '' THEN 1 = 1 ELSE Division= @Division END" +
                "\r\nAND CASE WHEN @Branch_Id = 0 THEN 1 = 1 ELSE h.Branch_Id = @Branch_Id END" +
                "\r\nAND CASE WHEN @Hub_Id = 0 THEN 1 = 1 ELSE h.Hub_Id = @Hub_Id END" +
                "\r\nAND CASE WHEN @Local_Route_Head_Id = 0 THEN 1 = 1 ELSE h.Local_Route_Head_Id= @Local_Route_Head_Id END" +
                "\r\nAND CASE WHEN @Chief_Emp_No = 0 THEN 1 = 1 ELSE Chief_Emp_No= @Chief_Emp_No END;";

                await _conOnline.OpenAsync();
                // Null Zone and Division become empty strings, so their CASE tests switch the
                // filter off instead of comparing with NULL. The numeric ids and Chief_Emp_No pass
                // through as they are, so 0 means no filter.
                var list = await _conOnline.QueryAsync<LocalRouteModel>(query
                    , new
                    {
                        Zone = string.IsNullOrEmpty(model.Zone) ? "" : model.Zone,
                        Branch_Id = model.Branch_Id > 0 ? model.Branch_Id : model.Branch_Id,
                        Hub_Id = model.Hub_Id > 0 ? model.Hub_Id : model.Hub_Id,
                        Division = string.IsNullOrEmpty(model.Division) ? "" : model.Division,
                        Local_Route_Head_Id = model.Local_Route_Head_Id,
                        Chief_Emp_No = model.Chief_Emp_No,
                        Is_Active = model.Is_Active
                    });
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return list.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }
        /// <summary>
        /// Lists route heads with their detail routes and the active assignment for each. It
        /// filters like the head report, plus detail-level filters for details id, route type and
        /// route category. The result column incentive carries end_date. Errors return null after
        /// the connection is closed and its pool cleared.
        /// </summary>
        public async Task<List<LocalRouteModel>> LeopardChildRouteReport(LocalRouteModel model)
        {
            try
            {
                string query = "";
                // Details join the head on both head id and hub id. Assignments join on head,
                // details and hub with is_active = 1, so a detail without an active assignment
                // keeps its row with null assignee columns. The detail filters test d columns, so
                // once one is set, heads without details drop out because the compared value is
                // null.
                query = "SELECT c.zone,c.city_name,hub.branch_name as Hub_name,h.local_route_head_id, local_route_head_code, local_route_head, D.OLD_ROUTE_CODE,  division, chief_emp_no, chief_name,h.branch_id, h.hub_id,h.Is_Active," +
                "\r\nd.local_route_details_id, local_route_details_code, local_route_details, d.route_Type_id, d.route_Type, route_category," +
                "\r\na.emp_no AS associated_leopard_code, emp_name AS associated_leopard_name, start_date, end_date incentive, expiry_date,h.branch_id, d.Is_Active" +
                "\r\nFROM oms_leopards.local_route_head h" +
                "\r\nLEFT JOIN oms_leopards.local_route_details d ON h.local_route_head_id = d.local_route_head_id and h.hub_id = d.hub_id" +
                "\r\nLEFT JOIN oms_leopards.leopard_route_assign a ON a.local_route_head_id = h.local_route_head_id AND a.local_route_details_id = d.local_route_details_id and a.hub_id = d.hub_id and a.is_active = 1" +
                "\r\nLEFT JOIN oms_leopards.city c ON h.branch_id = c.city_id" +
                "\r\nLEFT JOIN oms_leopards.branch hub ON h.hub_id = hub.branch_id" +
                "\r\nwhere h.Is_Active = @Is_Active " +
                "\r\nand CASE WHEN @Zone = '' THEN 1 = 1 ELSE c.Zone= @Zone END" +
                "\r\nand CASE WHEN @Division = '' THEN 1 = 1 ELSE Division= @Division END" +
                "\r\nand CASE WHEN @Branch_Id = 0 THEN 1 = 1 ELSE h.Branch_Id = @Branch_Id END" +
                "\r\nAND CASE WHEN @Hub_Id = 0 THEN 1 = 1 ELSE h.Hub_Id = @Hub_Id END" +
                "\r\nand CASE WHEN @Local_Route_Head_Id = 0 THEN 1 = 1 ELSE h.Local_Route_Head_Id= @Local_Route_Head_Id END" +
                "\r\nand CASE WHEN @Local_Route_Details_Id = 0 THEN 1 = 1 ELSE d.Local_Route_Details_Id= @Local_Route_Details_Id END" +
                "\r\nand CASE WHEN @Route_Type = '' THEN 1 = 1 ELSE d.Route_type= @Route_Type END" +
                "\r\nand CASE WHEN @Route_Category = '' THEN 1 = 1 ELSE d.Route_Category= @Route_Category END;";

                await _conOnline.OpenAsync();
                // Route_Type and Route_Category get the same null-to-empty treatment as zone and
                // division. A Local_Route_Details_Id of 0 disables its filter.
                var list = await _conOnline.QueryAsync<LocalRouteModel>(query
                    , new
                    {
                        Zone = string.IsNullOrEmpty(model.Zone) ? "" : model.Zone,
                        Branch_Id = model.Branch_Id > 0 ? model.Branch_Id : model.Branch_Id,
                        Hub_Id = model.Hub_Id > 0 ? model.Hub_Id : model.Hub_Id,
                        Division = string.IsNullOrEmpty(model.Division) ? "" : model.Division,
                        Local_Route_Head_Id = model.Local_Route_Head_Id,
                        Local_Route_Details_Id = model.Local_Route_Details_Id,
                        Route_Type = string.IsNullOrEmpty(model.Route_Type) ? "" : model.Route_Type,
                        Route_Category = string.IsNullOrEmpty(model.Route_Category) ? "" : model.Route_Category,
                        Is_Active = model.Is_Active
                    });
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return list.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }
        /// <summary>
        /// Lists the routes assigned to one employee at one branch, with head, detail and
        /// assignment fields. The assignment join has no is_active test, so assignments are listed
        /// whatever their active flag. Errors return null after the connection is closed and its
        /// pool cleared.
        /// </summary>
        public async Task<List<LocalRouteModel>> LeopardRouteTracking(string Emp_No, string Branch_Id)
        {
            try
            {
                string query = "";
                // Assignments are LEFT JOINed, but the WHERE test on a.emp_no keeps only rows with
                // a matching assignment, and a null Emp_No matches none. Both arguments are bound
                // as strings.
                query = "SELECT c.zone,c.city_name,h.local_route_head_id, local_route_head_code, local_route_head, division, chief_emp_no, chief_name," +
                    "\r\n    d.local_route_details_id, local_route_details_code, local_route_details, d.route_Type_id, d.route_Type, route_category," +
                    "\r\n    a.emp_no as associated_leopard_code, emp_name as associated_leopard_name, start_date, end_date incentive, expiry_date,h.branch_id, h.is_active" +
                    "\r\n    FROM oms_leopards.local_route_head h" +
                    "\r\n    left join oms_leopards.local_route_details d on h.local_route_head_id = d.local_route_head_id and h.hub_id = d.hub_id" +
                    "\r\n    left join oms_leopards.leopard_route_assign a on a.local_route_head_id = h.local_route_head_id AND a.local_route_details_id = d.local_route_details_id and a.hub_id = d.hub_id" +
                    "\r\n    left join oms_leopards.city c on h.branch_id = c.city_id" +
                    "\r\n    where a.emp_no = @Emp_No and h.branch_id = @Branch_Id;";

                await _conOnline.OpenAsync();
                var list = await _conOnline.QueryAsync<LocalRouteModel>(query
                    , new
                    {
                        Emp_No,
                        Branch_Id,
                    });
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return list.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }
        /// <summary>
        /// Traces every consignment carried on one transit. It reports when each was dispatched,
        /// received and assigned, and its latest recorded status with location and ages in days. It
        /// is a single query built from chained CTEs: the transit's contents come first, then
        /// receive, assign and latest-status lookups keyed by consignment number. Errors return
        /// null after the connection is closed and its pool cleared.
        /// </summary>
        public async Task<List<TransitSummaryModel>> TransitSummary(string Trans_Id)
        {
            try
            {
                string query = "";
                // Trans holds shipments packed directly in a loaded master bag (item_type 0, item
                // '0' excluded) and shipments inside nested bags (bag item_type 1, details of
                // item_type 0). Receive gives receive dates. Assign keeps each consignment's
                // earliest courier timestamp, built from cour_date and cour_time. ArrivalFinal
                // keeps the latest activity timestamp, using delivery date and time for the listed
                // codes. Ties on that timestamp all survive, so a consignment can repeat.
                // finalstatus uses the dispatch row when a consignment has no arrival activity.
                query = "with Trans (Trans_Id,bag_no,pbag,cn_number,item_type,Item_TypeDescription,dispatch_date,dispatch_time,STATUS,weight,pcs,branch_id,route_dest_id,Dest_Id,origin_id) as \r\n" +
                        "(SELECT a.trans_id, mbag as bag_no,'' as pbag,item_no as cn_number,item_type,IF(item_type=0,'Shipment','BAG') Item_TypeDescription,a.dispatch_date,a.dispatch_time,a.status,b.weight,b.pcs,a.branch_id,a.route_dest_id,dest_id,b.origin_id FROM oms_leopards_online.dispatch_van_loading a\r\n" +
                        "left join oms_leopards_online.dispatch_bag b on (a.Item=b.mbag and item_no<>'0' and item_type=0) where  a.trans_id=@Trans_Id and mbag is not null\r\n" +
                        "union\r\n" +
                        "SELECT a.trans_id,mbag,b.bag_no,b.item_no,a.item_type,IF(a.item_type=0,'Shipment','BAG') Item_TypeDescription,a.dispatch_date,a.dispatch_time,a.status,b.weight,b.pcs,a.branch_id,a.route_dest_id,b.dest_id,b.origin_id FROM oms_leopards_online.dispatch_van_loading c left join oms_leopards_online.dispatch_bag a on (a.item_type=1 and a.mbag=c.Item ) left join  oms_leopards_online.dispatch_details b\r\n" +
                        "on (a.item_no=b.bag_no ) where  c.trans_id=@Trans_Id and b.item_type=0),\r\n" +

                        "\r\nReceive(cn_number,Pickeddate) AS (SELECT DISTINCT a.cn_number,receive_date AS Pickeddate \r\n" +
                        "        FROM oms_leopards_online.courier_receive a,trans b WHERE b.cn_number=a.cn_number),\r\n" +

                        "Assign(cn_number,assignDate) AS (SELECT DISTINCT a.cn_number,a.cour_date AS AssignDate                 \r\n" +
                       "                FROM elrolia_db.arival a,(\r\n" +
                       "       SELECT MIN(TIMESTAMP(cour_date,CAST(cour_time AS TIME)))mindate,Trans.cn_number FROM Trans LEFT JOIN elrolia_db.arival USING(cn_number)\r\n" +
                       "       GROUP BY Trans.cn_number) AS b\r\n" +
                       "       WHERE a.cn_number=b.cn_number AND mindate=TIMESTAMP(cour_date,CAST(cour_time AS TIME))),\r\n" +

                        "ArrivalFinal (cn_number,STATUS,reason,receiver_name,arvl_dest,activity_date) AS (SELECT DISTINCT a.cn_number,a.status,reason,receiver_name,arvl_dest,\r\n" +
                       "              IF(a.status IN ('DV','DS','PN','RN','DR','DW'),TIMESTAMP(a.delivery_date,CAST(a.delivery_time AS TIME)),TIMESTAMP(a.activity_date,CAST(a.activity_time AS TIME)))AS activity_date\r\n" +
                       "              FROM elrolia_db.arival a,(\r\n" +
                       "              SELECT MAX(TIMESTAMP(activity_date,CAST(activity_time AS TIME)))maxdate,trans.cn_number FROM trans LEFT JOIN elrolia_db.arival USING (cn_number)\r\n" +
                       "              GROUP BY trans.cn_number) AS b\r\n" +
                       "              WHERE a.cn_number=b.cn_number AND maxdate=TIMESTAMP(activity_date,CAST(activity_time AS TIME))),\r\n" +

                        "DispatchFinal(cn_number,STATUS,reason,receiver_name,branch_id,Dispatch_Date)AS (SELECT cn_number,STATUS,''AS reason,'' AS Receiver_name,branch_id,TIMESTAMP(dispatch_date,CAST(dispatch_time AS TIME)) AS Dispatch_Date FROM trans),\r\n" +

                        "finalstatus(cn_number,STATUS,reason,receiver_name,arvl_dest,activity_date)AS( \r\n" +
                        "             SELECT * FROM DispatchFinal WHERE cn_number NOT IN (SELECT cn_number FROM ArrivalFinal )\r\n" +
                       "             UNION \r\n" +
                       "             SELECT *FROM ArrivalFinal),\r\n" +

                       "FirstDispatch(cn_number,Dispatch_Date) AS (SELECT DISTINCT a.cn_number,TIMESTAMP(dispatch_date,CAST(dispatch_time AS TIME)) AS Dispatch_Date                 \r\n" +
                       "             FROM trans a,(\r\n" +
                       "             SELECT MIN(TIMESTAMP(dispatch_date,CAST(dispatch_time AS TIME)))mindate,cn_number FROM Trans \r\n" +
                       "             GROUP BY cn_number) AS b\r\n" +
                       "             WHERE a.cn_number=b.cn_number AND mindate=TIMESTAMP(dispatch_date,CAST(dispatch_time AS TIME)))\r\n" +

                        "SELECT \r\n" +
                        "t.Trans_Id,\r\n" +
                        "t.bag_no,\r\n" +
                        "t.CN_Number,\r\n" +
                        "t.dispatch_date,\r\n" +
                        "t.dispatch_time,\r\n" +
                        "IF(t.status='DP','Dispatched',\r\n" +
                        "IF(t.status='FW','Forwarded',\r\n" +
                        "IF(t.status='RF','Re-Forwarded',\r\n" +
                        "IF(t.status='RO','Returned To Origin','')))) Dispatch_TypeDescription,\r\n" +
                        "t.pcs,\r\n" +
                        "t.weight,\r\n" +
                        "t.dest_id,\r\n" +
                        "o.branch_name AS Origin_HUB,\r\n" +
                        "c.city_name AS Destination,\r\n" +
                        "SUBSTRING(t.cn_number,3,@SHORT_CN_LENGTH) AS short_cn,\r\n" +
                        "a.assigndate AS ac_date,\r\n" +
                        "datediff(a.assigndate,t.dispatch_date) as DP_To_AC_Aging,\r\n" +
                        "pickeddate AS rc_date,\r\n" +
                        "n.status,\r\n" +
                        "n.reason,\r\n" +
                        "n.receiver_name,\r\n" +
                        "n.activity_date,\r\n" +
                        "d.city_name AS ActivityLocation,\r\n" +
                        "datediff(n.activity_date,pickeddate) as Total_Aging\r\n" +

                        "FROM trans t LEFT JOIN Receive r USING(cn_number)\r\n" +
                        "LEFT JOIN Assign a USING (cn_number)\r\n" +
                        "LEFT JOIN finalstatus n USING (cn_number)\r\n" +
                        "LEFT JOIN FirstDispatch f USING (cn_number)\r\n" +
                        "LEFT JOIN oms_leopards.branch o ON t.origin_id=o.branch_id\r\n" +
                        "LEFT JOIN oms_leopards.city c ON t.dest_id=c.city_id\r\n" +
                        "LEFT JOIN oms_leopards.city d ON n.arvl_dest=d.city_id;";
                await _conOnline.OpenAsync();
                // DP_To_AC_Aging is DATEDIFF of assign date and dispatch date in days: an
                // assignment three days after dispatch gives 3, and an earlier one gives a
                // negative number. Total_Aging counts days from receive to the latest activity.
                // short_cn takes SHORT_CN_LENGTH characters starting at the third. Dispatch codes
                // 'DP', 'FW', 'RF' and 'RO' become words; any other code gives an empty
                // description.
                var list = await _conOnline.QueryAsync<TransitSummaryModel>(query, new
                {
                    Trans_Id,
                    SHORT_CN_LENGTH = GConst.SHORT_CN_LENGTH
                });
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return list.ToList();
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }
        /// <summary>
        /// Reports measured dimensions and volume weight for consignments booked in a date range,
        /// from two sources tagged by a literal app_name. Each row adds origin zone and city,
        /// client, dispatch weight and billing weight. Optional zone, origin, staff and client
        /// filters combine by fixed rules in the SQL. A non-numeric Origin_Id makes Convert.ToInt32
        /// throw, and the method returns null.
        /// </summary>
        public async Task<List<VolWeightDims>> VolWeightDimensions(string Zone, string Origin_Id, string Staff_Code, string Client_Id, string DateFrom, string DateTo)
        {
            try
            {
                string query = "";
                // Dispatch weight prefers the dispatch_bag weight and falls back to
                // dispatch_details, divided by 1000. With a non-zero origin, the staff and client
                // inputs decide the filter. No staff and no client require that origin. No staff
                // with a client requires that client and skips the origin test. A staff code
                // requires that courier code. With origin 0 none of these apply. Zone filters
                // independently. Origin 12 with client 345 and no staff filters on client '000345'
                // only.
                query = "select c.zone as origin_zone,c.city_name as origin_city,cl.clnt_id as client_id, clnt_name as client_name, if(db. weight is null or db. weight = '', dt. weight/1000,db. weight/1000) as dispatch_weight,bill.weight as billing_weight,\r\n" +
                "a.* from (\r\n" +
                "        SELECT 'NAVIGATOR'as app_name,v.cn_number,c.cour_code,c.cour_name as Leopard_Name, v.pcs, b.weight/1000 as booking_weight, length, width, hight as height, v.vol_weight,b.origin_id, receive_date as booking_date\r\n" +
                "        FROM oms_leopards_online.weight_dimension v\r\n" +
                "        INNER JOIN oms_leopards_online.courier_receive b on v.cn_number = b.cn_number\r\n" +
                "        LEFT JOIN oms_leopards.courier c on (b.courier_id = c.courier_id and b.origin_id = c.branch_id)\r\n" +
                "        WHERE receive_date between @DateFrom and @DateTo and b.is_delete = 0\r\n" +
                "        UNION\r\n" +
                "        SELECT 'ESHIP'as app_name, ev.cn_number,lpad(e.booking_route,5,'0'),c.cour_name as Leopard_Name, ev.pcs,e.weight as booking_weight, ship_length, ship_width, ship_height, ship_vol_weight,e.origin_city_id, e.booking_date\r\n" +
                "        FROM elrolia_eshipment.lss_transaction_vol_weight ev\r\n" +
                "        INNER JOIN elrolia_eshipment.eship_transaction_booking e on ev.cn_number = e.cn_number\r\n" +
                "        LEFT JOIN oms_leopards.eship_courier ec ON ec.cour_code = e.booking_route AND ec.station_id = e.origin_city_id\r\n" +
                "        LEFT JOIN oms_leopards.courier c ON c.cour_code=ec.cour_code AND c.branch_id= ec.station_id\r\n" +
                "        WHERE booking_date between @DateFrom and @DateTo\r\n" +
                ")a\r\n" +
                "LEFT JOIN oms_leopards.city c on a.origin_id = c.city_id\r\n" +
                "LEFT JOIN oms_leopards_online.dispatch_details dt on a.cn_number = dt.item_no and a.origin_id = dt.branch_id and dt.status in ('DP','FW','RF')\r\n" +
                "LEFT JOIN oms_leopards_online.dispatch_bag db on a.cn_number = db.item_no and a.origin_id = db.branch_id and db.status in ('DP','FW','RF')\r\n" +
                "LEFT JOIN elrolia_billing_download.billing_details bill on a.cn_number  = bill.cn_number and c.city_id_mbag = bill.station_id and bill.is_deleted = 0\r\n" +
                "LEFT JOIN elrolia_billing.client cl on bill.client_id = cl.clnt_id and bill.station_id = cl.city_id\r\n" +
                "\r\nWHERE 1=1\r\n" +
                "and case when (@Origin_Id != '0' && @Staff_Code = '' && @Client_Id = '') then a.origin_id=@Origin_Id else 1=1 end\r\n" +
                "and case when (@Origin_Id != '0' && @Staff_Code = '' && @Client_Id != '' ) then cl.clnt_id=@Client_Id else 1=1 end\r\n" +
                "and case when (@Origin_Id != '0' && @Staff_Code != '') then a.cour_code=@Staff_Code else 1=1 end\r\n" +
                "and case when @Zone='' then 1=1 else  c.zone=@Zone end\r\n" +
                "order by ZONE,cn_number,city_name,booking_date";
                string _Zone = string.IsNullOrEmpty(Zone) ? "" : Zone;
                // An empty Origin_Id becomes 0, so none of the origin-dependent rules applies.
                int _Origin_Id = string.IsNullOrEmpty(Origin_Id) ? 0 : Convert.ToInt32(Origin_Id);
                // A client of "0" or empty means no client. Any other value is padded to six
                // characters, so "345" becomes "000345".
                string _Client_Id = (string.IsNullOrEmpty(Client_Id) || Client_Id == "0") ? "" : Client_Id.PadLeft(6,'0');
                // The staff code is padded to five characters, so "77" becomes "00077". The second
                // source pads booking_route to five characters as well, so both sides compare in
                // the same form.
                string _Staff_Code = string.IsNullOrEmpty(Staff_Code) ? "" : Staff_Code.PadLeft(5, '0');
                await _conOnline.OpenAsync();
                // DateFrom and DateTo are bound as strings. They bound the first union half by
                // receive date and the second by booking date.
                var rs = await _conOnline.QueryAsync<VolWeightDims>(query, new
                {
                    Zone = _Zone,
                    Origin_Id = _Origin_Id,
                    Client_Id = _Client_Id,
                    Staff_Code = _Staff_Code,
                    DateFrom,
                    DateTo
                });
                List<VolWeightDims> result = rs.ToList();
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result;
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }
        /// <summary>
        /// Reads the billing weight update log for a billing-date range, optionally narrowed by
        /// zone and branch. It reports each weight change split by whether the billed amount
        /// changed. A non-numeric Branch_Id makes Convert.ToInt32 throw, and the method returns
        /// null.
        /// </summary>
        public async Task<List<VolWeightBilling>> VolWeightBilling(string Zone, string Branch_Id, string Client_Id, string DateFrom, string DateTo)
        {
            try
            {
                string query = "";
                // When the old and new billed weights differ and the amount is unchanged,
                // No_Impact is old minus new. When they differ and the amount changed, with_Impact
                // is new minus old. Otherwise each is '0'. An old weight of 2.0 and a new one of
                // 1.5 with equal amounts give No_Impact 0.5; with different amounts, with_Impact
                // is -0.5.
                query = "SELECT DISTINCT billingdate,cnnumber,bookingtype,billing_type,shipmenttype,bookingweight,bmrweight,dispatchweight,volweight,chargeableweight,billedweight,billed_weight_old,\r\n"+
                        "if(billed_weight_old-billedweight<>0 and amount=amount_new,billed_weight_old-billedweight,'0')'No_Impact',\r\n"+
                        "if(billed_weight_old-billedweight<>0 and amount<>amount_new,billedweight-billed_weight_old,'0')'with_Impact' "+
                        "FROM elrolia_billing.billing_weight_update_log a " +
                        "LEFt JOIN oms_leopards.branch b on (a.station_id=b.branch_id) "+
                        "where a.billingdate between @DateFrom and @Dateto " +
                        "and case when @Zone='' then 1=1 else  b.zone=@Zone end " +
                        "and case when @Branch_Id='0' then 1=1 else  b.branch_id=@Branch_Id end";
                string _Zone = string.IsNullOrEmpty(Zone) ? "": Zone;
                // An empty Branch_Id becomes 0, which the SQL test against '0' treats as no branch
                // filter.
                int _Branch_Id = string.IsNullOrEmpty(Branch_Id) ? 0 : Convert.ToInt32(Branch_Id);
                // This method alone runs on _conBilling, and it opens, closes and clears that
                // connection the same way the others handle _conOnline.
                await _conBilling.OpenAsync();
                var rs = await _conBilling.QueryAsync<VolWeightBilling>(query, new
                {
                    Zone = _Zone,
                    Branch_Id = _Branch_Id,
                    DateFrom,
                    DateTo
                });
                List<VolWeightBilling> result = rs.ToList();
                await _conBilling.CloseAsync();
                MySqlConnection.ClearPool(_conBilling);
                return result;
            }
            catch (MySqlException)
            {
                _conBilling.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conBilling);
                return null;
            }
            catch (Exception)
            {
                _conBilling.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conBilling);
                return null;
            }
        }
        /// <summary>
        /// Lists bookings of the chosen shipment types in a booking-date range with origin,
        /// dispatch transit, bag numbers, pcs, weight and destination. Ship_Ids is a
        /// comma-separated list. A null Ship_Ids makes Replace throw and the method returns null,
        /// while an empty one yields an empty list that matches no bookings.
        /// </summary>
        public async Task<List<AioAndDcpReport>> AllInOneAndDcp(string Zone, string Branch_Id, string Ship_Ids, string DateFrom, string DateTo)
        {
            try
            {
                string query = "";
                // Each booking is matched to its dispatch_bag and dispatch_details rows at the
                // origin branch. Values come from dispatch_bag when present, otherwise from
                // dispatch_details, and the destination zone and name follow the same preference.
                // A booking with several matching rows yields one row per combination. Ordering by
                // columns 1 to 4 sorts by origin zone, city, booking date and shipment type.
                query = "select temp.origin_zone,origin_city,book_date,shipment_type,if(db.trans_id is null,dd.trans_id,db.trans_id)as transit_id,mbag,bag_no as pbag,cn_number,if(db.pcs is null,dd.pcs,db.pcs)pcs,\r\n"+
                "if(db.weight is null,dd.weight,db.weight)weight,if(dbc.zone is null,ddc.zone,dbc.zone)as Destination_zone,if(dbc.city_name is null,ddc.city_name,dbc.city_name)as Destination from (\r\n"+
                "SELECT zone as Origin_Zone,branch_name as Origin_City,cn_number,book_date,branch_id,shipment_type\r\n" +
                "FROM elrolia_db.booking_info a left join elrolia_billing_download.shipment_codes s on (shipment_code_id=shipment_type_id),oms_leopards.branch b\r\n" +
                "where a.station_id=b.branch_id and shipment_type_id in @Ship_Id_List and book_date between @DateFrom and @DateTo\r\n" +
                "and case when @Zone='' then 1=1 else  b.zone=@Zone end\r\n" +
                "and case when @Branch_Id=0 then 1=1 else  b.branch_id=@Branch_Id end) as temp "+
                " left join oms_leopards_online.dispatch_bag db on (temp.cn_number=db.item_no and temp.branch_id=db.branch_id)"+
                " left join oms_leopards_online.dispatch_details dd on (temp.cn_number=dd.item_no and temp.branch_id=dd.branch_id)"+
                " left join oms_leopards.city dbc on (db.dest_id=dbc.city_id)"+
                " left join oms_leopards.city ddc on (dd.dest_id=ddc.city_id) "+
                " order by 1,2,3,4";
                string _Zone = string.IsNullOrEmpty(Zone) ? "" : Zone;
                // An empty Branch_Id becomes 0, which switches the branch filter off; Zone uses an
                // empty string the same way.
                int _Branch_Id = string.IsNullOrEmpty(Branch_Id) ? 0 : Convert.ToInt32(Branch_Id);
                string _Ship_Ids = Ship_Ids.Replace("\"", @"\""");
                await _conOnline.OpenAsync();
                // Dapper expands Ship_Id_List into one parameter per id for the IN test.
                // ToValueList strips quotes and spaces, so the input 'A1', "B2" yields A1 and B2.
                var rs = await _conOnline.QueryAsync<AioAndDcpReport>(query, new
                {
                    Zone = _Zone,
                    Branch_Id = _Branch_Id,
                    _Ship_Ids,
                    Ship_Id_List = ToValueList(Ship_Ids),
                    DateFrom,
                    DateTo
                });
                List<AioAndDcpReport> result = rs.ToList();
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return result;
            }
            catch (MySqlException)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }
        /// <summary>
        /// Splits a comma-separated string into clean values for Dapper IN-list expansion. Null
        /// counts as empty. Each piece is trimmed of spaces, then of single and double quotes, then
        /// of spaces again, and empty pieces are dropped. The input  'A' , "B" ,, ' '  gives A and
        /// B: the last piece is a single space once its quotes go, and it is removed. Commas inside
        /// quotes still split, so 'a,b' gives a and b.
        /// </summary>
        private static List<string> ToValueList(string values)
        {
            return (values ?? "").Split(',')
                .Select(v => v.Trim().Trim('\'', '"').Trim())
                .Where(v => v.Length > 0)
                .ToList();
        }
    }
}

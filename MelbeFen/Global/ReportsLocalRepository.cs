/*
 * Reads courier-movement reports from MySQL through Dapper. Each public method builds a SELECT,
 * sometimes picking one of several variants from its arguments, and runs it on the single
 * connection held in _con. It maps the rows onto model classes. Every method opens _con, queries,
 * closes it and clears the pool for its connection string, so calls on one instance must run one
 * after another. The incident methods search arrival or dispatch records by remarks text. The
 * gatepass, airport and branch-load methods look up a trans_id's gatepass and then its items or
 * totals. On failure, the incident and gatepass-summary methods return null, while the airport and
 * branch-load methods close the connection and rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using MySql.Data.MySqlClient;
using Dapper;
using TalroFen;

namespace MelbeFen.Global
{
    /// <summary>
    /// Implements the reports repository interface over the connection string in
    /// GConst.conStringLocal. Its queries read from two schemas: the main one and the one with the
    /// _online suffix.
    /// </summary>
    public class ReportsLocalRepository : ELROLIA_IRepositories.Global.IReportsLocalRepository
    {
        /// <summary>
        /// Shared by all methods of this instance. Each method opens it on entry and closes it
        /// before returning, so it must be closed whenever a method starts.
        /// </summary>
        private MySqlConnection _con;
        public ReportsLocalRepository()
        {
            // The connection is only created here. It is opened later, inside each report method.
            _con = new MySqlConnection(GConst.conStringLocal);
        }

        /// <summary>
        /// Returns arrival records whose Special_Instruction matches Remarks. They are narrowed by
        /// Trans_Id when one is given, otherwise by an inclusive arrival_date range when both dates
        /// are given, otherwise by the remarks alone.
        /// </summary>
        public async Task<List<IncidentReportModel>> IncidentArrivalReport(string Remarks, string DateFrom, string DateTo, string Trans_Id)
        {
            // Everything from the remarks conversion to the close sits inside the try, so any
            // failure ends in the null returns of the catch blocks.
            try
            {
                // Commas become SQL wildcards so listed words must appear in that order.
                // "wet,torn" becomes "wet%torn", and after wrapping below it is "%wet%torn%",
                // matching any instruction with wet followed later by torn. A null Remarks makes
                // Replace throw. An empty Remarks becomes "%%", which matches every non-null
                // instruction.
                string rems = Remarks.Replace(",", "%");
                string query = "";
                // Trans_Id takes priority: when it is set, the date arguments are ignored even if
                // both are filled.
                if (!string.IsNullOrEmpty(Trans_Id))
                {
                    // Bag rows fill the mbag columns and blank the pbag ones, and detail rows do
                    // the reverse, so both sources share one column list. UNION drops rows that
                    // come out identical. Current_Status and Current_Status_Date are the constant
                    // string '0'. The four LEFT JOINs to city turn origin and branch ids into
                    // names, leaving a name null when no city matches.
                    query = @"select z.*,itm.city_name as Item_Origin, pbag.city_name as Pbag_Origin, mbag.city_name as Mbag_Origin, br.city_name as Branch_Name 
                    from
                    (select arrival_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight,
                    '' as pbag_no, '' as pbag_origin_id, mbag as mbag_no, bag_origin_id as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity
                    from oms_leopards.arrival_bag a
                    where trans_id = @Trans_Id and Special_Instruction LIKE @sp_inst  
                    union
                    select arrival_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight,
                    bag_no as pbag_no, bag_origin_id as pbag_origin_id, ''  as mbag_no, '' as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity
                    from oms_leopards.arrival_details a
                    where trans_id = @Trans_Id and Special_Instruction LIKE @sp_inst)z
                    LEFT JOIN oms_leopards.city itm on z.item_origin_id = itm.city_id
                    LEFT JOIN oms_leopards.city pbag on z.pbag_origin_id = pbag.city_id
                    LEFT JOIN oms_leopards.city mbag on z.mbag_origin_id = mbag.city_id
                    LEFT JOIN oms_leopards.city br on z.branch_id = br.city_id;";
                } else if (string.IsNullOrEmpty(Trans_Id) && !string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
                {
                    // Chosen only when both dates are non-empty. BETWEEN includes both ends, so
                    // records dated exactly DateFrom or DateTo qualify. If just one date is given,
                    // the code falls through to the remarks-only query below.
                    query = @"select z.*,itm.city_name as Item_Origin, pbag.city_name as Pbag_Origin, mbag.city_name as Mbag_Origin, br.city_name as Branch_Name 
                    from
                    (select arrival_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight,
                    '' as pbag_no, '' as pbag_origin_id, mbag as mbag_no, bag_origin_id as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity
                    from oms_leopards.arrival_bag a
                    where (arrival_date between @DateFrom and @DateTo) and Special_Instruction LIKE @sp_inst 
                    union
                    select arrival_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight,
                    bag_no as pbag_no, bag_origin_id as pbag_origin_id, ''  as mbag_no, '' as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity
                    from oms_leopards.arrival_details a
                    where (arrival_date between @DateFrom and @DateTo) and Special_Instruction LIKE @sp_inst)z
                    LEFT JOIN oms_leopards.city itm on z.item_origin_id = itm.city_id
                    LEFT JOIN oms_leopards.city pbag on z.pbag_origin_id = pbag.city_id
                    LEFT JOIN oms_leopards.city mbag on z.mbag_origin_id = mbag.city_id
                    LEFT JOIN oms_leopards.city br on z.branch_id = br.city_id;";
                }
                else
                {
                    // Used when neither Trans_Id nor a full date pair is given. It returns every
                    // arrival record matching the remarks pattern, with no limit on the number of
                    // rows.
                    query = @"select z.*,itm.city_name as Item_Origin, pbag.city_name as Pbag_Origin, mbag.city_name as Mbag_Origin, br.city_name as Branch_Name 
                    from
                    (select arrival_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight,
                    '' as pbag_no, '' as pbag_origin_id, mbag as mbag_no, bag_origin_id as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity
                    from oms_leopards.arrival_bag a
                    where Special_Instruction LIKE @sp_inst 
                    union
                    select arrival_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight,
                    bag_no as pbag_no, bag_origin_id as pbag_origin_id, ''  as mbag_no, '' as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity
                    from oms_leopards.arrival_details a
                    where Special_Instruction LIKE @sp_inst)z
                    LEFT JOIN oms_leopards.city itm on z.item_origin_id = itm.city_id
                    LEFT JOIN oms_leopards.city pbag on z.pbag_origin_id = pbag.city_id
                    LEFT JOIN oms_leopards.city mbag on z.mbag_origin_id = mbag.city_id
                    LEFT JOIN oms_leopards.city br on z.branch_id = br.city_id;";
                }

                // Opened only after the query text is settled, so a null Remarks fails before any
                // connection is made.
                await _con.OpenAsync();
                // All four values are always sent, though each query text refers to only some of
                // them. The % added on both sides lets the remarks appear anywhere in
                // Special_Instruction.
                IEnumerable<IncidentReportModel> rs = await _con.QueryAsync<IncidentReportModel>(query, new { sp_inst = "%" + rems + "%", Trans_Id = Trans_Id, DateFrom = DateFrom, DateTo = DateTo });
				await _con.CloseAsync();
				// ClearPool empties the pool for this connection string. The next open with the
				// same string therefore makes a new physical connection instead of reusing one.
				MySqlConnection.ClearPool(_con);
				// The rows were read before the close, so converting them to a list afterwards
				// needs no open connection.
				return rs.ToList();
            }
            catch (MySqlException ex)
            {
                // Wait blocks inside the async method until the close finishes. The exception is
                // discarded, so null here means the query failed, while a search with no matches
                // returns an empty list.
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
				return null;
            }
            catch (Exception ex)
            {
                // Any other exception, including the one from a null Remarks, takes the same
                // close, clear and null path.
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
        }

        /// <summary>
        /// Same search as IncidentArrivalReport but over dispatch_bag and dispatch_details, with
        /// dispatch_date as Incident_Date and as the date filter. The arguments pick the query in
        /// the same order: Trans_Id, then both dates, then remarks only.
        /// </summary>
        public async Task<List<IncidentReportModel>> IncidentDispatchReport(string Remarks, string DateFrom, string DateTo, string Trans_Id)
        {
            try
            {
                // Same comma conversion: "seal,broken" turns into the pattern "%seal%broken%".
                string rems = Remarks.Replace(",", "%");
                string query = "";
                // When Trans_Id is set, DateFrom and DateTo are ignored.
                if (!string.IsNullOrEmpty(Trans_Id))
                {
                    query = @"select z.*,itm.city_name as Item_Origin, pbag.city_name as Pbag_Origin, mbag.city_name as Mbag_Origin, br.city_name as Branch_Name 
                    from
                    (select dispatch_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight,
                    '' as pbag_no, '' as pbag_origin_id, mbag as mbag_no, bag_origin_id as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity
                    from oms_leopards.dispatch_bag a
                    where trans_id = @Trans_Id and Special_Instruction LIKE @sp_inst 
                    union
                    select dispatch_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight,
                    bag_no as pbag_no, bag_origin_id as pbag_origin_id, ''  as mbag_no, '' as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity
                    from oms_leopards.dispatch_details a
                    where trans_id = @Trans_Id and Special_Instruction LIKE @sp_inst)z
                    LEFT JOIN oms_leopards.city itm on z.item_origin_id = itm.city_id
                    LEFT JOIN oms_leopards.city pbag on z.pbag_origin_id = pbag.city_id
                    LEFT JOIN oms_leopards.city mbag on z.mbag_origin_id = mbag.city_id
                    LEFT JOIN oms_leopards.city br on z.branch_id = br.city_id;";
                }
                else if (string.IsNullOrEmpty(Trans_Id) && !string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
                {
                    // Inclusive dispatch_date range, used only when both dates are non-empty.
                    query = @"select z.*,itm.city_name as Item_Origin, pbag.city_name as Pbag_Origin, mbag.city_name as Mbag_Origin, br.city_name as Branch_Name 
                    from
                    (select dispatch_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight,
                    '' as pbag_no, '' as pbag_origin_id, mbag as mbag_no, bag_origin_id as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity
                    from oms_leopards.dispatch_bag a
                    where (dispatch_date between @DateFrom and @DateTo) and Special_Instruction LIKE @sp_inst 
                    union
                    select dispatch_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight,
                    bag_no as pbag_no, bag_origin_id as pbag_origin_id, ''  as mbag_no, '' as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity
                    from oms_leopards.dispatch_details a
                    where (dispatch_date between @DateFrom and @DateTo) and Special_Instruction LIKE @sp_inst)z
                    LEFT JOIN oms_leopards.city itm on z.item_origin_id = itm.city_id
                    LEFT JOIN oms_leopards.city pbag on z.pbag_origin_id = pbag.city_id
                    LEFT JOIN oms_leopards.city mbag on z.mbag_origin_id = mbag.city_id
                    LEFT JOIN oms_leopards.city br on z.branch_id = br.city_id;";
                }
                else
                {
                    // Fallback: every dispatch record whose instruction matches the pattern.
                    query = @"select z.*,itm.city_name as Item_Origin, pbag.city_name as Pbag_Origin, mbag.city_name as Mbag_Origin, br.city_name as Branch_Name 
                    from
                    (select dispatch_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight,
                    '' as pbag_no, '' as pbag_origin_id, mbag as mbag_no, bag_origin_id as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity
                    from oms_leopards.dispatch_bag a
                    where Special_Instruction LIKE @sp_inst
                    union
                    select dispatch_date as Incident_Date, trans_id, origin_id as item_origin_id, item_no as CN_Number, '0' as Current_Status,'0' as Current_Status_Date,pcs,weight,
                    bag_no as pbag_no, bag_origin_id as pbag_origin_id, ''  as mbag_no, '' as Mbag_Origin_Id, branch_id,Special_Instruction as Remarks, a.activity
                    from oms_leopards.dispatch_details a
                    where Special_Instruction LIKE @sp_inst)z
                    LEFT JOIN oms_leopards.city itm on z.item_origin_id = itm.city_id
                    LEFT JOIN oms_leopards.city pbag on z.pbag_origin_id = pbag.city_id
                    LEFT JOIN oms_leopards.city mbag on z.mbag_origin_id = mbag.city_id
                    LEFT JOIN oms_leopards.city br on z.branch_id = br.city_id;";
                }

                await _con.OpenAsync();
                // Same parameter object as the arrival report. sp_inst carries the wrapped
                // pattern.
                IEnumerable<IncidentReportModel> rs = await _con.QueryAsync<IncidentReportModel>(query, new { sp_inst = "%" + rems + "%", Trans_Id = Trans_Id, DateFrom = DateFrom, DateTo = DateTo });
				await _con.CloseAsync();
				// Clears the pool for this connection string, as the other methods do after a
				// successful query.
				MySqlConnection.ClearPool(_con);
				return rs.ToList();
            }
            catch (MySqlException ex)
            {
                // A null result signals failure. No matches still give an empty list.
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
            catch (Exception ex)
            {
                // Same close, clear and null path for errors outside MySQL, such as a null
                // Remarks.
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
        }

        /// <summary>
        /// Builds a gatepass summary for one trans_id: the gatepass header with route, van and
        /// branch names, then one row per stop on its route with bag, box, piece and weight totals.
        /// An empty Trans_Id skips both queries and returns a GpSummaryVM with nothing filled.
        /// </summary>
        public async Task<GpSummaryVM> GPSummaryReport(string Trans_Id)
        {
            try
            {
                string query = "";
                GpSummaryVM result = new GpSummaryVM();
                if (!string.IsNullOrEmpty(Trans_Id))
                {
                    // The left joins keep the gatepass row even when route, van or branch are
                    // missing. route_head must match on both route_id and the gatepass branch as
                    // route origin, and van is joined with USING(van_no).
                    query = @"select van_no,dp.trans_id,dp.route_id,division,driver_name,gc_name,seal_no,transport_mode,dp.created_date,route_code,route_desc as route_name,van_name,branch_name
                    from oms_leopards.dispatch_gatepass dp left join oms_leopards.route_head rh on (dp.route_id=rh.route_id and dp.branch_id=rh.route_origin_id)
                    left join oms_leopards.van using(van_no)
                    left join oms_leopards.branch br on(dp.branch_id=br.branch_id)
                    where dp.trans_id=@Trans_Id";
                    await _con.OpenAsync();
                    IEnumerable<GatepassModel> rs1 = await _con.QueryAsync<GatepassModel>(query, new { Trans_Id = Trans_Id });
                    // FirstOrDefault leaves Gatepass null when no gatepass has this trans_id. The
                    // stop query still runs in that case.
                    result.Gatepass = rs1.FirstOrDefault();
                    // The first half lists each stop_over_loc_id of the route from route_details
                    // and totals loading rows bound for that stop. Status is taken from
                    // gatepass_in_out, or 'DP' when no row exists. Items whose third character is
                    // M count as bags; others count as boxes, and their pcs are summed. Each
                    // weight is divided by 1000 and rounded to 3 places before summing, so 1500
                    // and 2250 give 3.75. The second half adds van_arrival totals per stop for the
                    // other gatepass_in_out status.
                    query = @"select  c.city_name as Route_Dest,a.*,ucase(u.user_name) user_name,route_desc from (
                    select tmp.trans_id,stop_over_loc_id,route_ord,time_in,time_out,seal_no,if(gio.status is null,'DP',gio.status)as status,gio.user_id,route_id,
                    count(if(substr(dvl.item,3,1)='M',1,NULL)) as Total_bags,
                                        count(if(substr(dvl.item,3,1)!='M',1,NULL)) as total_boxes,
                                        sum(if(substr(dvl.item,3,1)!='M',dvl.pcs,0)) as Total_Pcs,
                                        sum(round(dvl.weight/1000,3))total_weight
                    from (select trans_id,stop_over_loc_id,route_ord,branch_id from oms_leopards.dispatch_gatepass a ,route_details b
                                        where a.route_id=b.route_id and a.trans_id=@Trans_Id) as tmp left join oms_leopards.gatepass_in_out gio
                    on (tmp.trans_id=gio.trans_id and tmp.stop_over_loc_id=gio.branch_id and status='dp')
                    left join oms_leopards.dispatch_van_loading dvl on (tmp.trans_id=dvl.trans_id and stop_over_loc_id=route_dest_id)
                    group by tmp.trans_id,stop_over_loc_id,status
                    union
                    select tmp.trans_id, tmp.stop_over_loc_id, tmp.route_ord, time_in, time_out, seal_no, status, user_id, route_id, Total_bags, total_boxes, Total_Pcs, total_weight from(
                    
                    select trans_id,stop_over_loc_id,route_ord,branch_id,a.route_id from oms_leopards.dispatch_gatepass a ,route_details b
                    where a.route_id=b.route_id and a.trans_id=@Trans_Id) as tmp,

                    (SELECT gio.trans_id,count(if(substr(item_no,3,1)='M',1,NULL)) as Total_bags,
                    count(if(substr(item_no,3,1)!='M',1,NULL)) as total_boxes,
                    sum(if(substr(item_no,3,1)!='M',pcs,0)) as Total_Pcs,
                    sum(round(weight/1000,3))total_weight, gio.branch_id,gio.status,time_in,time_out,seal_no,gio.user_id
                    FROM oms_leopards.gatepass_in_out gio
                    left join oms_leopards.van_arrival va on (gio.trans_id=va.trans_id and gio.branch_id=va.branch_id )
                    WHERE gio.trans_id=@Trans_Id and gio.status='ÁR'
                    group by gio.branch_id,gio.status) trans

                    where tmp.trans_id=trans.trans_id and stop_over_loc_id=trans.branch_id) as a
                                        left join oms_leopards.route_head rh on a.route_id=rh.route_id
                                        left join oms_leopards.city c on a.stop_over_loc_id = c.city_id
                                        left join oms_leopards.oms_users u on a.user_id = u.user_id
                    order by route_ord,status";
                    // The positional null and 120 are the transaction and a 120-second command
                    // timeout passed to Dapper. The other queries use the provider's default
                    // timeout.
                    IEnumerable<GpSummaryModel> rs2 = await _con.QueryAsync<GpSummaryModel>(query, new { Trans_Id = Trans_Id },null,120);
                    // The stop rows arrive ordered by route_ord, then status, and keep that order
                    // in the list.
                    result.GpSummaryList = rs2.ToList();                    
								}
				
				// Reached for both a filled and an empty Trans_Id. Closing a connection that was
				// never opened has no effect.
				await _con.CloseAsync();
				MySqlConnection.ClearPool(_con);
				return result;
            }
            catch (MySqlException ex)
            {
                // The catch blocks here close the connection and return null, discarding any
                // partly built result.
                _con.CloseAsync().Wait();
                return null; 
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
				return null; ;
            }
        }

        /// <summary>
        /// Lists every item moved under one trans_id for a branch. It first checks that a matching
        /// gatepass exists and returns null when none does. It then returns arrival and loading
        /// items with their origin and destination city names. isLocal picks whether the loading
        /// data comes from the _online schema or from the main-schema dispatch tables.
        /// </summary>
        public async Task<List<VanLoadingModel>> AirportMovementReport(string Trans_Id, uint Branch_Id, bool isLocal)
        {
            try
            {
                string query1 = "";
                // isLocal picks both the gatepass check here and the item query below.
                if (!isLocal)
                {
                    // The non-local check unions the _online and main gatepass tables, tagging
                    // rows with Local false or true. route_origin_id must equal trans_id without
                    // its last 9 characters, so a 12-character trans_id yields its first 3.
                    query1 = @"SELECT a.*, d.van_name,route_desc as route_name,c.branch_name,des.city_short_name as Dest_Short_Name, des.city_name as Dest_Name, open_date, is_open ,false as Local
                FROM oms_leopards_online.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.branch c,oms_leopards.van d,oms_leopards.city des
                where trans_id=@Trans_Id and a.Branch_Id = @Branch_Id and a.route_id=b.route_id and b.route_origin_id=substr(trans_id,1,length(trans_id)-9) and a.dest_city_id = des.city_id
                and a.branch_id=c.branch_id and a.van_no=d.van_no
                union
                SELECT a.*, d.van_name,route_desc as route_name,c.branch_name,des.city_short_name as Dest_Short_Name, des.city_name as Dest_Name, open_date, is_open ,true as Local
                FROM oms_leopards.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.branch c,oms_leopards.van d,oms_leopards.city des
                where trans_id=@Trans_Id and a.Branch_Id = @Branch_Id and a.route_id=b.route_id and b.route_origin_id=substr(trans_id,1,length(trans_id)-9) and a.dest_city_id = des.city_id
                and a.branch_id=c.branch_id and a.van_no=d.van_no";
                }
                else 
                {
                    // The local check reads only the main gatepass table and requires the gatepass
                    // branch itself to be the route origin.
                    query1 = @"SELECT a.*, d.van_name,route_desc as route_name,c.branch_name,des.city_short_name as Dest_Short_Name, des.city_name as Dest_Name, open_date, is_open 
                FROM oms_leopards.dispatch_gatepass a,oms_leopards.route_head b,oms_leopards.branch c,oms_leopards.van d,oms_leopards.city des
                where trans_id=@Trans_Id and a.branch_id = @Branch_Id and a.route_id=b.route_id and a.branch_id=b.route_origin_id and a.dest_city_id = des.city_id
                and a.branch_id=c.branch_id and a.van_no=d.van_no";

                }
                await _con.OpenAsync();
                // Only whether a first row exists matters here. The gatepass rows themselves are
                // not returned.
                IEnumerable<GatepassModel> gp = await _con.QueryAsync<GatepassModel>(query1, new { Trans_Id = Trans_Id, Branch_Id = Branch_Id });
                if (gp.FirstOrDefault() != null)
                {
                    string query = "";
                    if (!isLocal) 
                    {
                        // Four parts are merged: arrival bags with their online loading status,
                        // loaded M items with no arrival row, arrival detail items, and loaded
                        // non-M items with no arrival row. Items found only in loading get status
                        // ' ' and is_extra 0. item_type is 1 for rows from mbag or M items and 0
                        // for the others.
                        query = @"select x.*, o.city_short_name as item_short_origin,o.city_name as item_origin, d.city_short_name as item_short_dest,d.city_name as item_destination
                    from(
                        select  mbag as item,a.pcs,a.weight,a.trans_id,a.branch_id,bag_origin_id as item_origin_id,bag_dest_id as item_destination_id,a.van_no,1 as item_type,status,a.is_extra
                        from oms_leopards.arrival_bag a 
                        left join  oms_leopards_online.dispatch_van_loading b on (a.mbag=b.item and  a.trans_id=b.trans_id)
                        where a.trans_id=@Trans_Id
                        union
                        SELECT a.item,a.pcs,a.weight,a.trans_id,a.branch_id,a.item_origin_id,a.item_destination_id,a.van_no,1 as item_type,' ' as status,0
                        FROM oms_leopards_online.dispatch_van_loading a 
                        left join oms_leopards.arrival_bag b on(b.mbag=a.item and  a.trans_id=b.trans_id)
                        where a.trans_id=@Trans_Id and substr(ITEM,3,1)='M' and b.mbag is null
                        union
                        select  item_no,a.pcs,a.weight,a.trans_id,a.branch_id,origin_id,dest_id,a.van_no,0 as item_type,status,a.is_extra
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
                    else if (isLocal)
                    {
                        // Does the same merge inside the main schema. It pairs arrival_bag with
                        // dispatch_bag on (mbag, trans_id) and arrival_details with
                        // dispatch_details on (item_no, trans_id). Dispatch-only rows get is_extra
                        // 0, and status is taken from the table named first in each part.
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
                        query = @"select x.*, o.city_short_name as item_short_origin,o.city_name as item_origin, d.city_short_name as item_short_dest,d.city_name as item_destination
                    from(
                        select  a.van_no,mbag as item,a.pcs,a.weight,b.trans_id_from,a.trans_id,a.branch_id,bag_origin_id as origin_id,bag_dest_id as dest_id,1 as item_type,status from dispatch_bag a ,(
                        SELECT item,pcs,weight,trans_id,trans_id_from,branch_id,item_origin_id,item_destination_id,van_no FROM dispatch_van_loading  where trans_id=@trans_Id and branch_id = @branch_id) as b
                        where a.mbag=b.item and a.branch_id=b.branch_id and a.trans_id=b.trans_id
                        union all
                        select  a.van_no,a.item_no,a.pcs,a.weight,b.trans_id_from,a.trans_id,a.branch_id,origin_id,dest_id,0 as item_type,status  from dispatch_details a ,(
                        SELECT item,pcs,weight,trans_id,trans_id_from,branch_id,item_origin_id,item_destination_id,van_no FROM dispatch_van_loading  where trans_id=@trans_Id  and branch_id = @branch_id) as b
                        where a.item_no=b.item and a.branch_id=b.branch_id and a.trans_id=b.trans_id
                    )x
                    left join oms_leopards.city o on x.origin_id = o.city_id
                    left join oms_leopards.city d on x.dest_id = d.city_id";
                    }
                    // The connection is closed and the pool cleared right after this query, before
                    // the list is returned.
                    IEnumerable<VanLoadingModel> res = await _con.QueryAsync<VanLoadingModel>(query, new { Trans_Id = Trans_Id, Branch_Id = Branch_Id });
						await _con.CloseAsync();
					MySqlConnection.ClearPool(_con);
					if (res != null)
                    {
                        return res.ToList();
                    }
                }
                
                // Reached when no gatepass matched. Null here means no such gatepass, whereas a
                // matched gatepass with no items gives an empty list.
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return null;
            }
            catch (Exception ex)
            {
                // Closes the connection, then rethrows the same exception object, so callers see
                // the error instead of a null.
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// For each trans_id loaded towards Branch_Id on dispatch date DateFrom, compares the count
        /// of items loaded for that branch with the counts that arrived, were forwarded, were held
        /// or were offloaded.
        /// </summary>
        public async Task<List<AirportSummaryModel>> AirportSummary(string DateFrom, uint Branch_Id, int Route_Id, bool isLocal)
        {
            try
            {
                // The inner query counts non-deleted _online loading rows per trans_id and
                // route_dest_id for the given dispatch_date. A @route_id of 0 makes the CASE true
                // and drops the route filter; any other value keeps only that route. The left join
                // to van_arrival keeps trans_ids with no arrivals, showing Total_Received 0. HL
                // and OL arrival statuses are counted as Hold and Offload. Forwarded counts
                // arrivals found again in main loading rows whose trans_id_from is this trans_id.
                // Example: 10 loaded, 8 arrived and 5 reloaded give 10, 8 and 5.
                string query = @"select a.trans_id,Total_Receiveable,count(b.item_no)Total_Received,count(item) as Forwarded,count(if(b.status='HL',item_no,null))Hold,count(if(b.status='OL',item_no,null))Offload
                from (
                select a.trans_id,count(item)Total_Receiveable,route_dest_id as branch_id
                from oms_leopards_online.dispatch_van_loading a
                left join oms_leopards_online.dispatch_gatepass d on (a.trans_id=d.trans_id and a.branch_id=d.brancH_id )
                where dispatch_date=@DateFrom and route_dest_id= @Branch_Id and a.is_deleted=0 and 
                case when @route_id=0 then 1=1 else route_id=@route_id end
                group by trans_id,route_dest_id) as a
                left join oms_leopards.van_arrival b on (a.trans_id=b.trans_id  and a.branch_id=b.branch_id and b.is_deleted=0 )
                left join oms_leopards.dispatch_van_loading c on (b.trans_id=c.trans_id_from and b.item_no=c.item and b.branch_id=c.brancH_id )
                group by a.trans_id";
                await _con.OpenAsync();
                // Only DateFrom, Branch_Id and Route_Id are sent to the query.
                IEnumerable<AirportSummaryModel> res = await _con.QueryAsync<AirportSummaryModel>(query, new { DateFrom = DateFrom, Branch_Id = Branch_Id, Route_Id = Route_Id});
					await _con.CloseAsync();
				// Pool cleared after the close, as in the other methods.
				MySqlConnection.ClearPool(_con);
				if (res != null)
                {
                    return res.ToList();
                }
                return null;
            }
            catch (Exception ex)
            {
                // Closes, then rethrows for the caller to handle.
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Lists items of one trans_id that arrived at Branch_Id and whose _online loading row has
        /// the given Status.
        /// </summary>
        public async Task<List<AirportArrivalBalance>> AirportArrivalBalance(string Trans_Id, string Status, uint Branch_Id, bool isLocal)
        {
            try
            {
                // Weight is divided by 1000, so 2500 becomes 2.5. current_status shows the loading
                // remarks when present, else the arrival status. Because b.status is tested in
                // WHERE, arrivals without a matching loading row are left out even though the join
                // is a LEFT JOIN.
                string query = @"select item_no,arrival_date,arrival_time,a.branch_id,a.status as status,(a.weight/1000) as weight,a.dest_id,if (b.remarks is null,a.status,b.remarks)as  current_status
                from oms_leopards.van_arrival a
                left join oms_leopards_online.dispatch_van_loading b on(a.branch_id = b.branch_id and a.item_no = b.item)
                where a.trans_id=@Trans_Id  and b.status=@Status and a.branch_id=@Branch_Id ";
                await _con.OpenAsync();
                // Status is bound as a parameter and compared as given against the loading status.
                IEnumerable<AirportArrivalBalance> res = await _con.QueryAsync<AirportArrivalBalance>(query, new { Trans_Id = Trans_Id, Branch_Id = Branch_Id, Status = Status});
				await _con.CloseAsync();
				MySqlConnection.ClearPool(_con);
				if (res != null)
                {
                    return res.ToList();
                }
                return null;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                // Closes, then rethrows.
                throw ex;
            }
        }

        /// <summary>
        /// Lists main-schema loading rows for one trans_id and branch, with destination city name,
        /// weight divided by 1000 and status. It reuses the AirportArrivalBalance model, so
        /// properties this query does not select keep their default values.
        /// </summary>
        public async Task<List<AirportArrivalBalance>> AirportForwardBalance(string Trans_Id, uint Branch_Id, bool isLocal)
        {
            try
            {
                // The left join keeps loading rows whose destination id has no city, with
                // Destination null.
                string query = @"SELECT item as item_no,city_name as Destination,(weight/1000)weight,status
                FROM oms_leopards.dispatch_van_loading a
                left join oms_leopards.city b on (a.item_destination_id=b.city_id)
                where trans_id=@Trans_Id and a.branch_id=@Branch_Id;";
                await _con.OpenAsync();
                // Only Trans_Id and Branch_Id are sent to the query.
                IEnumerable<AirportArrivalBalance> res = await _con.QueryAsync<AirportArrivalBalance>(query, new { Trans_Id = Trans_Id, Branch_Id = Branch_Id});
				await _con.CloseAsync();
				MySqlConnection.ClearPool(_con);
				if (res != null)
                {
                    return res.ToList();
                }
                return null;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                // Closes, then rethrows.
                throw ex;
            }
        }

        /// <summary>
        /// Returns the gatepass for trans_id and Branch_Id together with per-destination bag and
        /// open-box totals from main-schema loading rows. The summary is created before the try,
        /// but on error it is discarded and the exception rethrown.
        /// </summary>
        public async Task<BranchWiseLoadSummery> BranchWiseLoadSummery(string Trans_Id, uint Branch_Id)
        {
            BranchWiseLoadSummery summary = new BranchWiseLoadSummery();
            try
            {
                
                // Main-schema gatepass rows are tagged local 1. _online rows are included only
                // while update_to_local is 0 and are tagged local 0. The destination name comes
                // from branch, where branch_id equals dest_city_id.
                string query = @"SELECT a.*,branch_name as Dest_Name,c.route_desc as route_name ,1 as local
                                FROM oms_leopards.dispatch_gatepass a, oms_leopards.branch b, oms_leopards.route_head c
                                where a.dest_city_id = b.branch_id and a.route_id = c.route_id and a.branch_id = @Branch_Id  and a.trans_id=@trans_id
                                union
                                SELECT a.*,branch_name as Dest_Name,c.route_desc as route_name ,0 as local
                                FROM oms_leopards_online.dispatch_gatepass a, oms_leopards.branch b, oms_leopards.route_head c
                                where a.dest_city_id = b.branch_id and a.route_id = c.route_id and a.branch_id = @Branch_Id  and a.trans_id=@trans_id and update_to_local = 0";
                await _con.OpenAsync();
                IEnumerable<GatepassModel> result = await _con.QueryAsync<GatepassModel>(query, new { Trans_Id = Trans_Id, Branch_Id = Branch_Id });
                // Returns one row per destination. Items whose third character is M are counted as
                // bags, with their weights summed after dividing by 1000 and rounding to 3 places.
                // All other items have their pcs summed as openboxes and their weights summed the
                // same way. Example: M items of 1200 and 800, plus one other item of 3 pcs
                // weighing 500, give bags 2, bags_weight 2.0, openboxes 3 and openbox_weight 0.5.
                query = @"SELECT city_name as Branch_Name,dvl.branch_id,trans_id,item_destination_id,count(if(substr(item,3,1)='M',1,NULL))bags,SUM(if(substr(item,3,1)='M',ROUND(WEIGHT/1000,3),0))bags_weight,
                sum(if(substr(item,3,1)<>'M',pcs,0))openboxes,SUM(if(substr(item,3,1)<>'M',ROUND(WEIGHT/1000,3),0))openbox_weight
                FROM oms_leopards.dispatch_van_loading dvl left join oms_leopards.city c on (item_destination_id=city_id)
                where trans_id=@trans_id and branch_id=@branch_id
                group by trans_id,item_destination_id,dvl.branch_id";
                // Runs on the same open connection as the gatepass query, before the single close
                // below.
                IEnumerable<BranchWiseLoad> res = await _con.QueryAsync<BranchWiseLoad>(query, new { Trans_Id = Trans_Id, Branch_Id = Branch_Id});
					await _con.CloseAsync();
				MySqlConnection.ClearPool(_con);
				if (result != null)
                {
                    // Gatepass takes the first union row, or null when none matched. branchload
                    // still holds the destination rows when Gatepass is null.
                    summary.Gatepass = result.FirstOrDefault();
                    summary.branchload = res.ToList();
                    return summary;
                }
                return null;
            }
            catch (Exception ex)
            {
                // Closes the connection and rethrows. The summary built so far is not returned.
                _con.CloseAsync().Wait();
                throw ex;
            }
        }
    }
}

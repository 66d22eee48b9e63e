/*
 * Reads and writes gatepass check-in and check-out records for vans on routes, using two MySQL
 * connections built from GConst.conStringLocal and GConst.conStringOnline, with every query naming
 * its schema (oms_leopards or oms_leopards_online). The write methods insert an arrival row or
 * insert-or-update a departure row, then read the stored row back joined with its route
 * description. The read methods list, report or look up gatepasses with formatted times, merged
 * remarks and names joined from city, van, user and route tables. Each method opens one of the two
 * shared connection fields, runs a Dapper query, closes it and clears the pool, so calls on one
 * instance must not overlap. On error the list and report methods return null, and the others
 * close the connection and rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELROLIA_IRepositories.Oms;
using MySql.Data.MySqlClient;
using ELROLIA_Models.Oms;
using ELROLIA_Models.Global;
using Dapper;
using TalroFen;

namespace MelbeFen.Oms
{
    public class GatepassInOutRepository : IGatepassInOutRepository
    {
        /// <summary>
        /// Local connection, shared by GatepassInOutList, UpdateTimeInOut, GetGatepassById and
        /// GPInOutReport; each of them opens it at the start and closes it at the end.
        /// </summary>
        private MySqlConnection _con;
        /// <summary>
        /// Online connection, shared in the same way by UpdateNOCRTimeInOut, GPInOutOnlineReport,
        /// GetNocrByTransId, GetRouteStationByTransId and GetMobileInOutByTransId.
        /// </summary>
        private MySqlConnection _conOnline;
        public GatepassInOutRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
            _conOnline = new MySqlConnection(GConst.conStringOnline);
        }

        /// <summary>
        /// Returns every gatepass row that has a matching route_head row, with route_name and the
        /// branch's city_name (null when no city matches, through the left join). time_in and
        /// time_out come back as timein and timeout strings in day-month-year form with 24-hour
        /// time. Any error yields null, so null means failure and an empty list means no rows.
        /// </summary>
        public async Task<List<GatepassInOutModel>> GatepassInOutList()
        {
            try
            {
                // Remarks joins checkin and checkout remarks with no separator and treats null as
                // empty: 'Late' with null gives 'Late', and 'A' with 'B' gives 'AB'.
                string query = @"select c.city_name,a.*
                from(SELECT g.*, o.route_desc as route_name, concat(if (g.checkin_remarks is null,'', g.checkin_remarks),'',if (g.checkout_remarks is null,'',g.checkout_remarks)) as remarks,
                             DATE_FORMAT(time_in, '%d-%m-%Y %H:%i:%s') as timein, DATE_FORMAT(time_out, '%d-%m-%Y %H:%i:%s') as timeout
                      FROM oms_leopards.gatepass_in_out g, oms_leopards.route_head o
                      where g.route_id = o.route_id) a
                  left join oms_leopards.city c on a. branch_id = c.city_id";
                await _con.OpenAsync();
                IEnumerable<GatepassInOutModel> rs = await _con.QueryAsync<GatepassInOutModel>(query, new { });
                await _con.CloseAsync();
                // ClearPool discards the pooled connections for this connection string, so the
                // next OpenAsync opens a new physical connection.
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                return rs.ToList();
            }
            catch (MySqlException)
            {
                // Blocks until the close finishes, so the shared connection is not left open for
                // the next call; the error itself is not passed on.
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
        /// Records an arrival or a departure in the local gatepass_in_out table and returns the
        /// stored row with route name and formatted times. Status 'AR' selects the arrival insert,
        /// and any other value, null included, selects the departure upsert.
        /// </summary>
        public async Task<GatepassInOutModel> UpdateTimeInOut(GatepassInOutModel model)
        {

            try
            {
                await _con.OpenAsync();
                string query = "";
                if(model.Status == "AR")
                {
                    // Arrival: a plain insert that stamps time_in and create_date with the server
                    // clock and stores the remarks as checkin_remarks. If the row collides with a
                    // unique key, MySQL rejects it and the exception is rethrown below.
                    query = @"INSERT INTO oms_leopards.Gatepass_In_Out 
                    (trans_id, van_no, route_id, time_in, branch_id, seal_no, status, user_id, create_date, checkin_remarks, sync,lut)
                    values
                    (@trans_id, @van_no, @route_id, Now(), @branch_id, @seal_no, @status, @user_id, NOW(), @remarks, 0,99999)";
                }
                else
                {
                    // Departure: inserts a row with time_out. If a unique key already matches, it
                    // instead updates that row, setting time_out to now and status to 'DP'
                    // whatever status was passed, along with the seal, user and checkout_remarks,
                    // and resets sync to 0. time_in and checkin_remarks stay as they were.
                    query = @"INSERT INTO oms_leopards.Gatepass_In_Out 
                    (trans_id, van_no, route_id, time_out, branch_id, seal_no, status, user_id, create_date, checkout_remarks, sync,lut)
                    values
                    (@trans_id, @van_no, @route_id, Now(), @branch_id, @seal_no, @status, @user_id, NOW(), @remarks, 0,99999)
                    ON DUPLICATE KEY UPDATE time_out = Now(), seal_no = @seal_no, status = 'DP', user_id = @user_id, checkout_remarks = @remarks, sync = 0";
                }
               
                // MySQL reports 1 affected row for a new insert and 2 when ON DUPLICATE KEY UPDATE
                // changes an existing row.
                int affectedrows = await _con.ExecuteAsync(query, new {  trans_id = model.Trans_Id, van_no = model.Van_No, route_id = model.Route_Id, branch_id = model.Branch_Id,
                    seal_no = model.Seal_No, status = model.Status, user_id = model.User_Id, remarks = model.Remarks});


                // After a write, the row is read back by trans_id and status and joined to
                // route_head for route_name, with the same remarks and time formatting as
                // GatepassInOutList.
                if (affectedrows > 0)
                  query = @"SELECT g.*,o.route_desc as route_name, concat(if(g.checkin_remarks is null,'', g.checkin_remarks),'',if(g.checkout_remarks is null,'',g.checkout_remarks)) as remarks,
                    DATE_FORMAT(time_in,'%d-%m-%Y %H:%i:%s') as timein, DATE_FORMAT(time_out,'%d-%m-%Y %H:%i:%s') as timeout    
                    FROM oms_leopards.Gatepass_In_Out g, oms_leopards.route_head o where trans_id = @trans_id and status = @status and  g.route_id=o.route_id ;";


                IEnumerable<GatepassInOutModel> rs = await _con.QueryAsync<GatepassInOutModel>(query, new { trans_id = model.Trans_Id, status = model.Status });

                await _con.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
                if (rs != null)
                {
                    // FirstOrDefault gives null when no row matched.
                    return rs.FirstOrDefault();
                }
                return null;

            }
            catch (MySqlException ex)
            {
                // Closes the shared connection before rethrowing, so the caller sees the error and
                // the connection is closed for the next call.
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
        /// Same arrival and departure logic as UpdateTimeInOut, but it writes to
        /// oms_leopards_online.Gatepass_In_Out through the online connection.
        /// </summary>
        public async Task<GatepassInOutModel> UpdateNOCRTimeInOut(GatepassInOutModel model)
        {

            try
            {
                await _conOnline.OpenAsync();
                string query = "";
                if (model.Status == "AR")
                {
                    query = @"INSERT INTO oms_leopards_online.Gatepass_In_Out 
                    (trans_id, van_no, route_id, time_in, branch_id, seal_no, status, user_id, create_date, checkin_remarks, sync,lut)
                    values
                    (@trans_id, @van_no, @route_id, Now(), @branch_id, @seal_no, @status, @user_id, NOW(), @remarks, 0,99999)";
                }
                else
                {
                    query = @"INSERT INTO oms_leopards_online.Gatepass_In_Out 
                    (trans_id, van_no, route_id, time_out, branch_id, seal_no, status, user_id, create_date, checkout_remarks, sync,lut)
                    values
                    (@trans_id, @van_no, @route_id, Now(), @branch_id, @seal_no, @status, @user_id, NOW(), @remarks, 0,99999)
                    ON DUPLICATE KEY UPDATE time_out = Now(), seal_no = @seal_no, status = 'DP', user_id = @user_id, checkout_remarks = @remarks, sync = 0";
                }

                int affectedrows = await _conOnline.ExecuteAsync(query, new
                {
                    trans_id = model.Trans_Id,
                    van_no = model.Van_No,
                    route_id = model.Route_Id,
                    branch_id = model.Branch_Id,
                    seal_no = model.Seal_No,
                    status = model.Status,
                    user_id = model.User_Id,
                    remarks = model.Remarks
                });


                // The read-back joins route_head from oms_leopards, so that schema must also be
                // reachable through the online connection.
                if (affectedrows > 0)
                    query = @"SELECT g.*,o.route_desc as route_name, concat(if(g.checkin_remarks is null,'', g.checkin_remarks),'',if(g.checkout_remarks is null,'',g.checkout_remarks)) as remarks,
                    DATE_FORMAT(time_in,'%d-%m-%Y %H:%i:%s') as timein, DATE_FORMAT(time_out,'%d-%m-%Y %H:%i:%s') as timeout    
                    FROM oms_leopards_online.Gatepass_In_Out g, oms_leopards.route_head o where trans_id = @trans_id and status = @status and  g.route_id=o.route_id ;";


                IEnumerable<GatepassInOutModel> rs = await _conOnline.QueryAsync<GatepassInOutModel>(query, new { trans_id = model.Trans_Id, status = model.Status });

                await _conOnline.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_conOnline);
                if (rs != null)
                {
                    return rs.FirstOrDefault();
                }
                return null;

            }
            catch (MySqlException ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }


        }

        /// <summary>
        /// Looks up one dispatch gatepass by transaction and branch in both schemas and returns the
        /// first row the server yields, or null when neither schema has one. The UNION tags local
        /// rows with Is_Local 1 and online rows with 0, so a gatepass found in both schemas gives
        /// two distinct rows rather than one. Both halves run on the local connection, so
        /// oms_leopards_online must be reachable from it. created_date is also returned as
        /// create_date.
        /// </summary>
        public async Task<GatepassInOutModel> GetGatepassById(long trans_id, uint branch)
        {
            try
            {
                await _con.OpenAsync();

                string query = @"SELECT g.*, g.created_date as create_date, r.route_code, r.route_desc as Route_Name,1 as Is_Local
                FROM oms_leopards.dispatch_gatepass g
                Left join oms_leopards.route_head r on g.route_id = r.route_id 
                where g.trans_id = " + trans_id + " and g.branch_id = " + branch+ @" Union "
               + "SELECT g.*,g.created_date as create_date, r.route_code, r.route_desc as Route_Name,0 as Is_Local "
               + "FROM oms_leopards_online.dispatch_gatepass g "
               + "Left join oms_leopards.route_head r on g.route_id = r.route_id "
               + "where g.trans_id = " + trans_id + " and g.branch_id = " + branch;

                IEnumerable<GatepassInOutModel> rs = await _con.QueryAsync<GatepassInOutModel>(query, new { });

                await _con.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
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
        /// Builds the branch report from the date part of create_date. DateFrom and DateTo are
        /// strings that MySQL compares with a DATE, so they need a form MySQL reads as a date, such
        /// as year-month-day. Any error yields null.
        /// </summary>
        public async Task<List<GatepassInOutModel>> GPInOutReport(string DateFrom, string DateTo, uint BranchId)
        {
            try
            {
                 // The inner joins keep only gatepasses that have van loading rows for a stop on
                 // their route, and the grouping gives one row per gatepass and destination stop.
                 // Weight divides each loading row's weight by 1000, rounds to 3 places, then
                 // sums: rows of 1500 and 2750 give 1.5 + 2.75 = 4.25. The outer left joins add
                 // branch, van, division, transport mode, user and destination city names.
                 string query = @"select c.city_name as branch_name,v.van_name,d.division,d.transport_mode, a.*, u.user_name,r.city_name as Route_Destination
                from(SELECT g.*,o.route_desc as route_name, concat(if(g.checkin_remarks is null,'', g.checkin_remarks),'',if(g.checkout_remarks is null,'',g.checkout_remarks)) as remarks,
                DATE_FORMAT(time_in,'%d-%m-%Y %H:%i:%s') as timein, DATE_FORMAT(time_out,'%d-%m-%Y %H:%i:%s') as timeout,v.route_dest_id,sum(round((weight/1000),3))Weight,sum(pcs)pcs,route_ord
                FROM oms_leopards.gatepass_in_out g,oms_leopards.route_head o,oms_leopards.dispatch_van_loading v,oms_leopards.route_details rd
                where (date(g.create_date) between @DateFrom and @DateTo ) and g.branch_id = @BranchId and g.route_id=o.route_id and o.route_id=rd.route_id  and v.route_dest_id=rd.stop_over_loc_id
                and g.trans_id=v.trans_id and g.branch_id=v.branch_id
                group by g.trans_id,g.van_no,g.route_id,time_in,time_out,g.branch_id,v.route_dest_id) a
                left join oms_leopards.city c on a. branch_id = c.city_id
                left join oms_leopards.van v on a.van_no = v.van_no
                left join oms_leopards.dispatch_gatepass d on a.trans_id = d.trans_id and a.branch_id=d.branch_id
                left join oms_leopards.oms_users u on a.user_id = u.user_id
                left join oms_leopards.city r on a.route_dest_id = r.city_id  order by trans_id,route_ord";


                await _con.OpenAsync();
                IEnumerable<GatepassInOutModel> rs = await _con.QueryAsync<GatepassInOutModel>(query, new { DateFrom, DateTo, BranchId });
                await _con.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_con);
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
        /// Online version of the report, for one branch between two dates, inclusive.
        /// </summary>
        public async Task<List<GatepassInOutModel>> GPInOutOnlineReport(string DateFrom, string DateTo, uint BranchId)
        {
            try
            {
                // Same report as GPInOutReport, except that gatepass, van loading and dispatch
                // gatepass rows come from oms_leopards_online, while route, city, van and user
                // tables still come from oms_leopards. The outer ORDER BY sets the final trans_id,
                // route_ord order.
                string query = @"select c.city_name as branch_name,v.van_name,d.division,d.transport_mode, a.*, u.user_name,r.city_name as Route_Destination
                from(SELECT g.*,o.route_desc as route_name, concat(if(g.checkin_remarks is null,'', g.checkin_remarks),'',if(g.checkout_remarks is null,'',g.checkout_remarks)) as remarks,
                DATE_FORMAT(time_in,'%d-%m-%Y %H:%i:%s') as timein, DATE_FORMAT(time_out,'%d-%m-%Y %H:%i:%s') as timeout,v.route_dest_id,sum(round((weight/1000),3))Weight,sum(pcs)pcs,route_ord
                FROM oms_leopards_online.gatepass_in_out g,oms_leopards.route_head o,oms_leopards_online.dispatch_van_loading v,oms_leopards.route_details rd
                where (date(g.create_date) between @DateFrom and @DateTo ) and g.branch_id = @BranchId and g.route_id=o.route_id and o.route_id=rd.route_id  and v.route_dest_id=rd.stop_over_loc_id
                and g.trans_id=v.trans_id and g.branch_id=v.branch_id
                group by g.trans_id,g.van_no,g.route_id,time_in,time_out,g.branch_id,v.route_dest_id order by trans_id,route_ord) a
                left join oms_leopards.city c on a. branch_id = c.city_id
                left join oms_leopards.van v on a.van_no = v.van_no
                left join oms_leopards_online.dispatch_gatepass d on a.trans_id = d.trans_id and a.branch_id=d.branch_id
                left join oms_leopards.oms_users u on a.user_id = u.user_id
                left join oms_leopards.city r on a.route_dest_id = r.city_id  order by trans_id,route_ord";


                await _conOnline.OpenAsync();
                IEnumerable<GatepassInOutModel> rs = await _conOnline.QueryAsync<GatepassInOutModel>(query, new { DateFrom, DateTo, BranchId });
                await _conOnline.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_conOnline);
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
        /// Lists the online in and out rows for one transaction with route name and branch city
        /// name, one row per route stop order and status, sorted by the stop's position on the
        /// route. Rows whose branch is not a stop on the route get a null route_ord and group
        /// together per status. remarks takes checkin_remarks unless it is empty or null, in which
        /// case it takes checkout_remarks: '' with 'Sealed' gives 'Sealed'.
        /// </summary>
        public async Task<List<GatepassInOutModel>> GetNocrByTransId(long trans_id, uint branch)
        {
            try
            {
                await _conOnline.OpenAsync();
                string query = @"SELECT r.route_desc as route_name,c.city_name,g.*, if(g.checkin_remarks = '' or g.checkin_remarks is null,g.checkout_remarks,g.checkin_remarks)as remarks
                FROM oms_leopards_online.gatepass_in_out g
                left join oms_leopards.route_head r on g.route_id = r.route_id
                left join oms_leopards.route_details d on r.route_id = d.route_id and d.stop_over_loc_id = g.branch_id
                left join oms_leopards.city c on c.city_id = g.branch_id
                where trans_id = " + trans_id + " group by d.route_ord, g.status order by d.route_ord";


                IEnumerable<GatepassInOutModel> rs = await _conOnline.QueryAsync<GatepassInOutModel>(query, new { });

                await _conOnline.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_conOnline);
                if (rs != null)
                {
                    return rs.ToList();
                }
                return null;
            }
            catch (MySqlException ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
        /// <summary>
        /// Returns the stops of the route used by a transaction in route order, each with its city
        /// as Stop_Over_Loc_Name. The subquery must yield at most one route_id: more than one makes
        /// MySQL raise an error, which is rethrown, and none makes the '=' match nothing, giving an
        /// empty list.
        /// </summary>
        public async Task<List<RouteDetailsModel>> GetRouteStationByTransId(long trans_id)
        {
            try
            {
                await _conOnline.OpenAsync();
                string query = @"select a.*, city_name as Stop_Over_Loc_Name from
                (SELECT * FROM oms_leopards.route_details r
                where route_id = (select distinct(route_id) from oms_leopards_online.gatepass_in_out where trans_id = " + trans_id + "))a "
                +" left join oms_leopards.city c on a.stop_over_loc_id = c.city_id "
                +" order by a.route_ord";

                IEnumerable<RouteDetailsModel> rs = await _conOnline.QueryAsync<RouteDetailsModel>(query, new { });

                await _conOnline.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_conOnline);
                if (rs != null)
                {
                    return rs.ToList();
                }
                return null;
            }
            catch (MySqlException ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
   
        /// <summary>
        /// Runs the same query as GetNocrByTransId and returns its rows in the same shape.
        /// </summary>
        public async Task<List<GatepassInOutModel>> GetMobileInOutByTransId(long trans_id, uint branch)
        {
            try
            {
                await _conOnline.OpenAsync();
                string query = @"SELECT r.route_desc as route_name,c.city_name,g.*, if(g.checkin_remarks = '' or g.checkin_remarks is null,g.checkout_remarks,g.checkin_remarks)as remarks
                FROM oms_leopards_online.gatepass_in_out g
                left join oms_leopards.route_head r on g.route_id = r.route_id
                left join oms_leopards.route_details d on r.route_id = d.route_id and d.stop_over_loc_id = g.branch_id
                left join oms_leopards.city c on c.city_id = g.branch_id
                where trans_id = " + trans_id + " group by d.route_ord, g.status order by d.route_ord";


                IEnumerable<GatepassInOutModel> rs = await _conOnline.QueryAsync<GatepassInOutModel>(query, new { });

                await _conOnline.CloseAsync();
                MySql.Data.MySqlClient.MySqlConnection.ClearPool(_conOnline);
                if (rs != null)
                {
                    return rs.ToList();
                }
                return null;
            }
            catch (MySqlException ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }
    }
}

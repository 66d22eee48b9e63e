/*
 * Reads shipment activity for one day from the online MySQL database and returns it as report
 * rows. Each method builds a SQL text, opens the shared online connection, runs the query through
 * Dapper, then closes the connection and clears its pool. Nothing shared passes between the two
 * methods except that connection, so calls on one repository instance must not overlap: a second
 * OpenAsync on an already open connection fails. Any error is caught and returned as null rather
 * than thrown.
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
using System.Data;

namespace MelbeFen.Oms
{
    public class EShipRepository : IEShipRepository
    {
        /// <summary>
        /// Built from the local connection string; the two report methods below run only on the
        /// online connection.
        /// </summary>
        private MySqlConnection _con;
        private MySqlConnection _conOnline;

        public EShipRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
            _conOnline = new MySqlConnection(GConst.conStringOnline);
        }

        /// <summary>
        /// A Branch_Id or CourierId of 0 and an empty Zone each turn that filter off, through the
        /// CASE guards that make the condition always true.
        /// </summary>
        public async Task<List<EShipReportModel>> GetEShipReport(string Zone, string Branch_Id, string CourierId, string Book_Date)
        {
            try
            {
                // Five result sets are merged: RC receipts, ESHIP bookings, RETAIL receipts
                // (receive type 4) and two DP sets from dispatch_details and dispatch_bag. The DP
                // sets keep only items whose receipt falls on the report date and whose dispatch
                // is on or after it. UNION drops exact duplicate rows: a CN present in both
                // dispatch tables with the same dispatch date yields one DP row. A type-4 receipt
                // appears twice, as RC and as RETAIL, because its Status differs.
                string query = @"select zone as zone_name, city_name as station,c.cour_code, c.cour_name,a.*
                    from(
                                        SELECT ct.zone, ct.city_name,courier_id,CN_number,Receive_Date as report_date, 'RC' as Status, branch_id
                                        FROM oms_leopards_online.courier_receive cr
                                        LEFt JOIN oms_leopards.city ct on cr.branch_id = ct.city_id
                                        where case when @branch_id=0 then 1=1 else cr.branch_id = @Branch_Id end 
                                        and case when @CourierId=0 then 1=1 else cr.courier_id = @CourierId end 
                                        and case when @Zone='' then 1=1 else ct.zone = @Zone end 
                                        and Receive_Date = @Book_Date
                                        union
                                        SELECT ct.zone, ct.city_name,c.courier_id, a.CN_number, a.booking_Date as report_date, 'ESHIP' as Status, a.origin_city_id
                                        FROM elrolia_eshipment.eship_transaction_booking a
                                        LEFT JOIN oms_leopards.courier c on (a.booking_route = cast(c.cour_code as unsigned) and a.origin_city_id = c.branch_id and c.status='A' and is_deleted=0)
                                        LEFt JOIN oms_leopards.city ct on a.origin_city_id = ct.city_id
                                        WHERE case when @branch_id=0 then 1=1 else a.origin_city_id = @Branch_Id end 
                                        and case when @CourierId=0 then 1=1 else c.courier_id = @CourierId end 
                                        and case when @Zone='' then 1=1 else ct.zone = @Zone end  and a.booking_date= @Book_Date   
                                        union
                                        SELECT ct.zone, ct.city_name,courier_id,CN_number,Receive_Date as report_date, 'RETAIL' as Status, branch_id
                                        FROM oms_leopards_online.courier_receive cr
                                        LEFt JOIN oms_leopards.city ct on cr.branch_id = ct.city_id
                                        where case when @branch_id=0 then 1=1 else cr.branch_id = @Branch_Id end 
                                        and case when @CourierId=0 then 1=1 else cr.courier_id = @CourierId end 
                                        and case when @Zone='' then 1=1 else ct.zone = @Zone end 
                                        and Receive_Date = @Book_Date
                                        and Receive_Type_Id = 4
                                        union
                                        SELECT ct.zone, ct.city_name,c.courier_id,item_no as CN_number,dispatch_Date as report_date, 'DP' as Status, c.branch_id
                                        FROM oms_leopards_online.courier_receive c , oms_leopards_online.dispatch_details d
                                        LEFt JOIN oms_leopards.city ct on d.branch_id = ct.city_id
                                        where c.cn_number=d.item_no and c.branch_id=d.branch_id 
                                        and case when @branch_id=0 then 1=1 else c.branch_id = @Branch_Id end 
                                        and case when @CourierId=0 then 1=1 else c.courier_id = @CourierId end 
                                        and case when @Zone='' then 1=1 else ct.zone = @Zone end 
                                        and receive_Date =  @Book_Date and dispatch_date>=receive_date 
                                        union
                                        SELECT ct.zone, ct.city_name,c.courier_id,item_no as CN_number,dispatch_Date as report_date, 'DP' as Status, c.branch_id
                                        FROM oms_leopards_online.courier_receive c , oms_leopards_online.dispatch_bag d
                                        LEFt JOIN oms_leopards.city ct on d.branch_id = ct.city_id
                                        where c.cn_number=d.item_no and c.branch_id=d.branch_id 
                                        and case when @branch_id=0 then 1=1 else c.branch_id = @Branch_Id end 
                                        and case when @CourierId=0 then 1=1 else c.courier_id = @CourierId end 
                                        and case when @Zone='' then 1=1 else ct.zone = @Zone end 
                                        and receive_Date =  @Book_Date and dispatch_date>=receive_date 
                                       
                    )a
                    left join oms_leopards.courier c on a.courier_id = c.courier_id and a.branch_id = c.branch_id
                    order by city_name,courier_id";

                // commandTimeout 0 lets the query run without a time limit.
                await _conOnline.OpenAsync();
                var list = await _conOnline.QueryAsync<EShipReportModel>(query, new
                {
                    Zone = Zone,
                    Branch_Id = Branch_Id,
                    CourierId = CourierId,
                    Book_Date = Book_Date

                }, commandTimeout: 0);
                // ClearPool drops the pooled physical connections for this connection string, so
                // each call starts with a fresh connection.
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                // ToList materialises Dapper's result before the method returns, and an empty
                // result gives an empty list, not null.
                return list.ToList();
            }
            catch (MySqlException my)
            {
                // Wait blocks the thread until the close finishes; a caller can tell failure from
                // no data only because null is returned here.
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
            catch (Exception ex)
            {
                // Same cleanup as the MySqlException branch, for any other error, including
                // failing to open the connection.
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }

        /// <summary>
        /// Counts one day's e-ship bookings per station and courier code, split into transmitted
        /// and not transmitted.
        /// </summary>
        public async Task<List<EShipSummaryModel>> GetEShipDataSyncReport(string Zones, string Branch_Id, string CourierId, string Book_Date)
        {
            try
            {
                // Only one filter applies, by precedence: a non-empty Branch_Id beats Zones, and
                // with neither the report covers every station.
                string query = "";
                if (!string.IsNullOrEmpty(Branch_Id))
                {
                    // Branch filter sits inside the grouped query, so only that origin's bookings
                    // are counted. DATE() matches the booking date regardless of any time part.
                    // Rows whose Application_name is 'RMS-ANDROID' are left out, and so are rows
                    // where it is NULL, since <> with NULL is never true.
                    query = @"
                       select * from (
                                      SELECT ct.zone as Zone_name,ct.city_name as Station,e.cour_code,c.cour_name,e.station_id,COUNT(b.CN_NUMBER) Total_Eship_Booking ,MAX(b.create_date) as Last_Eship_Booking
                                      ,IFNULL(SUM(IF(b.transmission_flag = 1, 1,0)),0) AS Total_Synced
                                      ,IFNULL(SUM(IF(b.transmission_flag = 0, 1,0)),0) AS Total_UnSynced
                                      FROM elrolia_eshipment.eship_transaction_booking b
                                      LEFT JOIN oms_leopards.eship_courier e ON e.cour_code = b.booking_route AND e.station_id = b.origin_city_id 
                                      LEFT JOIN oms_leopards.courier c ON c.cour_code=e.cour_code AND c.branch_id= e.station_id
                                      LEFT JOIN oms_leopards.city ct ON ct.city_id = e.station_id
                                      WHERE  DATE(b.booking_date) =  @Book_Date and b.origin_city_id = @Branch_Id
                                      and b.Application_name <> 'RMS-ANDROID'
                                      GROUP BY e.station_id,  e.cour_code
                                     )x
                      order by station_id, Total_UnSynced desc, Total_Synced desc ;";
                }
                else if (!string.IsNullOrEmpty(Zones))
                {
                    // The zone filter is applied to the outer select after grouping, so every
                    // station is aggregated first and then rows are kept only when Zone_name is in
                    // the list. Dapper expands IN @ZoneList into one parameter per list item.
                    query = @"
                        select * from (
                                      SELECT ct.zone as Zone_name,ct.city_name as Station,e.cour_code,c.cour_name,e.station_id,COUNT(b.CN_NUMBER) Total_Eship_Booking ,MAX(b.create_date) as Last_Eship_Booking
                                      ,IFNULL(SUM(IF(b.transmission_flag = 1, 1,0)),0) AS Total_Synced
                                      ,IFNULL(SUM(IF(b.transmission_flag = 0, 1,0)),0) AS Total_UnSynced
                                      FROM elrolia_eshipment.eship_transaction_booking b
                                      LEFT JOIN oms_leopards.eship_courier e ON e.cour_code = b.booking_route AND e.station_id = b.origin_city_id
                                      LEFT JOIN oms_leopards.courier c ON c.cour_code=e.cour_code AND c.branch_id= e.station_id
                                      LEFT JOIN oms_leopards.city ct ON ct.city_id = e.station_id
                                      WHERE DATE(b.booking_date) =  @Book_Date
                                      and b.Application_name <> 'RMS-ANDROID'
                                      GROUP BY e.station_id,  e.cour_code
                                     )x
                      where Zone_name in @ZoneList order by station_id, Total_UnSynced desc, Total_Synced desc  ;";
                }
                else
                {
                    // Bookings with no matching eship_courier row have NULL station_id and
                    // cour_code and are grouped together into one row with empty names. A
                    // transmission_flag other than 0 or 1 counts toward Total_Eship_Booking but
                    // toward neither the synced nor the unsynced total.
                    query = @"
                       select * from (
                                      SELECT ct.zone as Zone_name,ct.city_name as Station,e.cour_code,c.cour_name,e.station_id,COUNT(b.CN_NUMBER) Total_Eship_Booking ,MAX(b.create_date) as Last_Eship_Booking
                                      ,IFNULL(SUM(IF(b.transmission_flag = 1, 1,0)),0) AS Total_Synced
                                      ,IFNULL(SUM(IF(b.transmission_flag = 0, 1,0)),0) AS Total_UnSynced
                                      FROM elrolia_eshipment.eship_transaction_booking b
                                      LEFT JOIN oms_leopards.eship_courier e ON e.cour_code = b.booking_route AND e.station_id = b.origin_city_id 
                                      LEFT JOIN oms_leopards.courier c ON c.cour_code=e.cour_code AND c.branch_id= e.station_id
                                      LEFT JOIN oms_leopards.city ct ON ct.city_id = e.station_id
                                      WHERE DATE(b.booking_date) =  @Book_Date
                                      and b.Application_name <> 'RMS-ANDROID'
                                      GROUP BY e.station_id,  e.cour_code
                                     )x
                      order by station_id, Total_UnSynced desc, Total_Synced desc ;";
                }

                // Items are trimmed of whitespace and then of quotes, so the input 'North',
                // "South" becomes North and South. An empty Zones gives an empty list, which only
                // the zone query would read.
                var zoneList = string.IsNullOrEmpty(Zones)
                    ? new List<string>()
                    : Zones.Split(',').Select(z => z.Trim().Trim('\'', '"')).ToList();

                await _conOnline.OpenAsync();
                var list = await _conOnline.QueryAsync<EShipSummaryModel>(query, new
                {
                    Zones = Zones,
                    ZoneList = zoneList,
                    Branch_Id = Branch_Id == null ? null : Branch_Id.PadLeft(5, '0'),
                    CourierId = CourierId,
                    Book_Date = Book_Date

                }, commandTimeout: 0);
                // Within each station, rows with the most untransmitted bookings come first, then
                // the most transmitted ones.
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return list.ToList();
            }
            catch (MySqlException my)
            {
                // Connection cleanup matches GetEShipReport, and the error again reaches the
                // caller only as a null result.
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                return null;
            }
        }
    }
}

/*
 * Builds booklet and consignment-number reports for date ranges by running grouped SQL over
 * oms_leopards tables. The constructor creates one connection from GConst.conStringOnline and one
 * from GConst.conStringDR, and all six report methods run on the latter. Each one opens it, reads
 * all rows into a list, closes it and clears its pool. The first five share one shape: order
 * detail rows are joined to oms_book_serial on book type, book_for and category, then grouped so
 * each row gives the lowest start, highest end and row count. Failures return null rather than an
 * empty list.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelbeFen.Global
{
    public class ReportsBookRepository : IReportsBookRepository
    {
        private MySqlConnection _conOnline;
        private MySqlConnection _conDR;

        public ReportsBookRepository()
        {
            _conOnline = new MySqlConnection(GConst.conStringOnline);
            _conDR = new MySqlConnection(GConst.conStringDR);
        }

        /// <summary>
        /// Groups order lines whose order_date lies between the two dates, both ends included by
        /// BETWEEN. For example, three matching serial rows with ranges 100–199, 200–299 and
        /// 300–399 give start_range 100, end_range 399 and Total_Qty 3. COUNT(*) counts joined
        /// rows, not numbers inside the ranges.
        /// </summary>
        public async Task<List<ReportsBookModel>> PurchaseRequestReport(string DateFrom, string DateTo)
        {
            try
            {
                string query = "";
                var result = new List<ReportsBookModel>();
                query = @"SELECT order_date,a.book_type_code,a.book_for,category_name,MIN(start_cn_range)start_range,MAX(end_cn_range)end_range,COUNT(*)Total_Qty
                FROM oms_leopards.book_order_details a, oms_leopards.oms_book_serial b
                WHERE a.order_date BETWEEN @DateFrom  AND @DateTo
                AND a.book_type_id=b.book_type_id AND a.book_for=b.book_for AND a.category_id=b.category_id
                GROUP BY order_date,a.book_type_code, a.book_for,a.category_id
                ";
                await _conDR.OpenAsync();
                // Dates reach MySQL as strings with no parsing in C#, so their format must match
                // what the date columns are compared against.
                var rs = await _conDR.QueryAsync<ReportsBookModel>(query, new { DateFrom = DateFrom, DateTo = DateTo });
                result = rs.ToList();
                await _conDR.CloseAsync();
                MySqlConnection.ClearPool(_conDR);
                return result;
            }
            catch (MySqlException)
            {
                _conDR.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conDR.CloseAsync().Wait();
                return null;
            }
        }

        /// <summary>
        /// Like PurchaseRequestReport, but filtered on stock_receive_date and STATUS 'ST'. That
        /// date is also grouped on, so one order received on two days yields two rows.
        /// </summary>
        public async Task<List<ReportsBookModel>> StockReceivedReport(string DateFrom, string DateTo)
        {
            try
            {
                string query = "";
                var result = new List<ReportsBookModel>();
                query = @"SELECT order_date,stock_receive_date,a.book_type_code,a.book_for,category_name,MIN(start_cn_range)start_range,MAX(end_cn_range)end_range,COUNT(*)Total_Qty
                FROM oms_leopards.book_order_details a, oms_leopards.oms_book_serial b
                WHERE a.stock_receive_date BETWEEN @DateFrom  AND @DateTo  AND STATUS='ST'
                AND a.book_type_id=b.book_type_id AND a.book_for=b.book_for AND a.category_id=b.category_id
                GROUP BY order_date,stock_receive_date,a.book_type_code, a.book_for,a.category_id";
                await _conDR.OpenAsync();
                var rs = await _conDR.QueryAsync<ReportsBookModel>(query, new { DateFrom = DateFrom, DateTo = DateTo });
                result = rs.ToList();
                await _conDR.CloseAsync();
                MySqlConnection.ClearPool(_conDR);
                return result;
            }
            catch (MySqlException)
            {
                _conDR.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conDR.CloseAsync().Wait();
                return null;
            }
        }

        /// <summary>
        /// Selects orders in the date range whose STATUS is still 'OR', grouped as in
        /// PurchaseRequestReport.
        /// </summary>
        public async Task<List<ReportsBookModel>> StockReceiveableReport(string DateFrom, string DateTo)
        {
            try
            {
                string query = "";
                var result = new List<ReportsBookModel>();
                query = @"SELECT order_date,a.book_type_code,a.book_for,category_name,MIN(start_cn_range)start_range,MAX(end_cn_range)end_range,COUNT(*)Total_Qty
                FROM oms_leopards.book_order_details a, oms_leopards.oms_book_serial b
                WHERE a.order_date BETWEEN @DateFrom  AND @DateTo  AND STATUS='OR'
                AND a.book_type_id=b.book_type_id AND a.book_for=b.book_for AND a.category_id=b.category_id
                GROUP BY order_date,a.book_type_code, a.book_for,a.category_id";
                await _conDR.OpenAsync();
                // commandTimeout is in seconds, so this query may run up to 160 seconds; the first
                // two reports use the default timeout.
                var rs = await _conDR.QueryAsync<ReportsBookModel>(query, new { DateFrom = DateFrom, DateTo = DateTo }, commandTimeout: 160);
                result = rs.ToList();
                await _conDR.CloseAsync();
                MySqlConnection.ClearPool(_conDR);
                return result;
            }
            catch (MySqlException)
            {
                _conDR.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conDR.CloseAsync().Wait();
                return null;
            }
        }

        /// <summary>
        /// Lists booklets issued to branches, one row per branch, issue day, book type, book_for
        /// and category. Every filter except the dates is optional.
        /// </summary>
        public async Task<List<ReportsBookModel>> IssuedToBranchReport(string Status, string Region, string Zone, string Book_Type_Id, string Origin_Id, string DateFrom, string DateTo)
        {
            try
            {
                string query = "";
                var result = new List<ReportsBookModel>();
                // Each CASE WHEN @x='' THEN 1=1 ELSE column=@x END line turns its filter off when
                // the parameter holds the blank value, so the WHERE keeps only the dates, the
                // joins and the chosen filters. Origin_Id arrives as text and is compared with the
                // number 0, which MySQL does by converting it. Grouping by origin_city_id keeps
                // two branches with the same name apart.
                query = @"SELECT c.region,c.zone,c.billing_station AS Station,c.branch_name AS Location,origin_assign_date AS Issue_date,a.book_type_code,a.book_for,category_name,MIN(start_cn_range)start_range,MAX(end_cn_range)end_range,COUNT(*)Total_Qty
                FROM oms_leopards.book_order_details a, oms_leopards.oms_book_serial b,oms_leopards.branch c
                WHERE a.origin_assign_date BETWEEN @DateFrom  AND @DateTo 
                AND a.book_type_id=b.book_type_id AND a.book_for=b.book_for AND a.category_id=b.category_id
                AND a.origin_city_id=c.branch_id
                AND CASE WHEN @Region='' THEN 1=1 ELSE c.region=@Region END
                AND CASE WHEN @Zone='' THEN 1=1 ELSE c.zone=@Zone END
                AND CASE WHEN @Origin_Id=0 THEN 1=1 ELSE a.origin_city_id=@Origin_Id END
                AND CASE WHEN @Book_Type_Id='0' THEN 1=1 ELSE a.book_type_id=@Book_Type_Id END
                AND CASE WHEN @status='' THEN 1=1 ELSE a.status=@status END
                GROUP BY c.region,c.zone,c.branch_name,origin_city_id,origin_assign_date,a.book_type_code, a.book_for,a.category_id";
                await _conDR.OpenAsync();
                // Null or empty inputs become the blank values the CASE lines test for: '' for
                // text filters and '0' for the two ids. For example, a null Region with Zone "Z1"
                // keeps every region but only zone Z1. Empty dates are sent as empty strings, not
                // rejected.
                var rs = await _conDR.QueryAsync<ReportsBookModel>(query, new
                {
                    Region = string.IsNullOrEmpty(Region) ? "" : Region,
                    status = string.IsNullOrEmpty(Status) ? "" : Status,
                    Zone = string.IsNullOrEmpty(Zone) ? "" : Zone,
                    Book_Type_Id = string.IsNullOrEmpty(Book_Type_Id) ? "0" : Book_Type_Id,
                    Origin_Id = string.IsNullOrEmpty(Origin_Id) ? "0" : Origin_Id,
                    DateFrom = string.IsNullOrEmpty(DateFrom) ? "" : DateFrom,
                    DateTo = string.IsNullOrEmpty(DateTo) ? "" : DateTo
                }, commandTimeout: 160);
                result = rs.ToList();
                await _conDR.CloseAsync();
                MySqlConnection.ClearPool(_conDR);
                return result;
            }
            catch (MySqlException)
            {
                _conDR.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conDR.CloseAsync().Wait();
                return null;
            }
        }

        /// <summary>
        /// Lists booklets assigned to booking staff with STATUS 'CB', one row per staff code and
        /// assignment day. It uses the same optional filters as IssuedToBranchReport, plus
        /// Cour_Code.
        /// </summary>
        public async Task<List<ReportsBookModel>> IssuedToStaffReport(string Region, string Zone, string Book_Type_Id, string Origin_Id, string Cour_Code, string DateFrom, string DateTo)
        {
            try
            {
                string query = "";
                var result = new List<ReportsBookModel>();
                query = @"SELECT c.region,c.zone,c.billing_station AS Station,c.branch_name AS Location,cour_assign_date AS Issue_date,cour_code AS booking_staff_code,cour_name AS booking_staff_name,a.book_type_code,a.book_for,category_name,MIN(start_cn_range)start_range,MAX(end_cn_range)end_range,COUNT(*)Total_Qty
                FROM oms_leopards.book_order_details a, oms_leopards.oms_book_serial b,oms_leopards.branch c
                WHERE a.cour_assign_date BETWEEN @DateFrom  AND @DateTo AND STATUS='CB'
                AND a.book_type_id=b.book_type_id AND a.book_for=b.book_for AND a.category_id=b.category_id
                AND a.origin_city_id=c.branch_id
                AND CASE WHEN @Region='' THEN 1=1 ELSE c.region=@Region END
                AND CASE WHEN @Zone='' THEN 1=1 ELSE c.zone=@Zone END
                AND CASE WHEN @Origin_Id=0 THEN 1=1 ELSE a.origin_city_id=@Origin_Id END
                AND CASE WHEN @Cour_Code='' THEN 1=1 ELSE a.cour_code=@Cour_Code END
                AND CASE WHEN @Book_Type_Id='0' THEN 1=1 ELSE a.book_type_id=@Book_Type_Id END    
                GROUP BY c.region,c.zone,c.branch_name,origin_city_id,cour_assign_date,cour_code,a.book_type_code, a.book_for,a.category_id";
                await _conDR.OpenAsync();
                // Cour_Code is left-padded with zeros to five characters, so "71" becomes "00071".
                // Longer codes are sent unchanged, because PadLeft never truncates. The other
                // blanks follow IssuedToBranchReport.
                var rs = await _conDR.QueryAsync<ReportsBookModel>(query, new
                {
                    Region = string.IsNullOrEmpty(Region) ? "" : Region,
                    Zone = string.IsNullOrEmpty(Zone) ? "" : Zone,
                    Book_Type_Id = string.IsNullOrEmpty(Book_Type_Id) ? "0" : Book_Type_Id,
                    Origin_Id = string.IsNullOrEmpty(Origin_Id) ? "0" : Origin_Id,
                    Cour_Code = string.IsNullOrEmpty(Cour_Code) ? "" : Cour_Code.PadLeft(5, '0'),
                    DateFrom = string.IsNullOrEmpty(DateFrom) ? "" : DateFrom,
                    DateTo = string.IsNullOrEmpty(DateTo) ? "" : DateTo
                }, commandTimeout: 160);
                result = rs.ToList();
                await _conDR.CloseAsync();
                MySqlConnection.ClearPool(_conDR);
                return result;
            }
            catch (MySqlException)
            {
                _conDR.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conDR.CloseAsync().Wait();
                return null;
            }
        }

        /// <summary>
        /// Unused booklet numbers held by staff of one branch, issued in the range. A Courier_Id or
        /// Book_Type_Id of 0 means all.
        /// </summary>
        public async Task<List<ReportsBookModel>> BooksBalanceByCourier(string Courier_Id, int Book_Type_Id, string DateFrom, string DateTo, uint Branch_Id)
        {
            try
            {
                // A number counts as unused only when is_used and is_deleted are 0 and no
                // left-joined table has a row for it. Those tables are courier_receive,
                // dispatch_details, dispatch_bag, arrival_details, arrival_bag, book_dispatch with
                // a status_code other than 'CB', and arival. The CASE on origin 789 drops rows
                // with cour_code '03071' for that branch alone.
                string query = "";
                // SET SESSION raises group_concat_max_len to 20000 on this connection before the
                // SELECT, so CnList can exceed MySQL's default of 1024 bytes; the SET returns no
                // rows, so Dapper maps the SELECT's rows. The inner query groups by characters 3–8
                // of cn_number. With SHORT_CN_LENGTH 8, 'AB12345678' adds '12345678' to the range
                // and falls in block '123456'. Min and max compare as text, and CnList is empty
                // once a group reaches 999 numbers.
                query = @"SET SESSION group_concat_max_len = 20000;
                select c.province,c.region,c.zone,c.area as Location,c.branch_name as station,temp.*,b.cour_code as Booking_Staff_Code,b.cour_name as Booking_Staff_Name,d.book_for from (
                select a.origin_id,a.book_type_id,a.book_type_code,a.courier_id,a.cour_code,book_for_id,a.issue_date,min(substr(a.cn_number,3,@SHORT_CN_LENGTH)) Start_Range, max(substr(a.cn_number,3,@SHORT_CN_LENGTH)) End_Range,count(a.cn_number)Total_Qty,substr(a.cn_number,3,6) as ag,if(count(a.cn_number)>=999 ,'',group_concat(a.cn_number)) as CnList
                from book_courier a
                left join oms_leopards_online.courier_receive b on (a.cn_number=b.cn_number)
                left join oms_leopards_online.dispatch_details c on (a.cn_number=c.item_no)
                left join oms_leopards_online.dispatch_bag d on (a.cn_number=d.item_no)
                left join oms_leopards_online.arrival_details e on (a.cn_number=e.item_no)
                left join oms_leopards_online.arrival_bag f on (a.cn_number=f.item_no)
                left join elrolia_db.book_dispatch g on (a.cn_number=g.cn_number and g.status_code!='CB')
                left join elrolia_db.arival h on (a.cn_number=h.cn_number)
                where a.origin_id=@Branch_Id and is_used=0 and a.is_deleted=0 and case when (a.origin_id=789 and a.cour_code='03071') then a.cour_code!='03071' else 1=1 end
                and a.issue_date between @DateFrom and @DateTo
                and case  when @Courer_Id =0 then 1=1 else a.courier_id=@Courer_Id end
                and case  when @Book_Type_Id =0 then 1=1 else a.book_type_id=@Book_Type_Id end
                and (b.cn_number is null and c.item_no is null and d.item_no is null and e.item_no is null and f.item_no is null and g.cn_number is null and h.cn_number is null)
                group by a.origin_id,a.book_type_id,a.book_type_code,a.courier_id,a.cour_code,book_for_id,a.issue_date,substr(a.cn_number,3,6)) as temp left join courier b on (temp.courier_id=b.courier_id and temp.origin_id=b.branch_id)
                left join oms_leopards.branch c on (temp.origin_id=c.branch_id)
                left join oms_leopards.oms_book_serial d on (temp.book_type_id=d.book_type_id and temp.book_for_id=d.book_for_id)";
                await _conDR.OpenAsync();
                // Courier_Id is bound as Courer_Id, the name the query uses, and compared with 0,
                // so "0" turns the courier filter off. Branch_Id has no such switch and always
                // filters. The outer joins add courier name, branch location and book_for label,
                // which stay null when nothing matches.
                var list = await _conDR.QueryAsync<ReportsBookModel>(query, new
                {
                    Courer_Id = Courier_Id,
                    Book_Type_Id = Book_Type_Id,
                    DateFrom = DateFrom,
                    DateTo = DateTo,
                    Branch_Id = Branch_Id,
                    SHORT_CN_LENGTH = GConst.SHORT_CN_LENGTH
                }, commandTimeout: 160);
                // Dapper buffers the rows by default, so the list is complete before the
                // connection closes.
                await _conDR.CloseAsync();
                MySqlConnection.ClearPool(_conDR);
                return list.ToList();
            }
            catch (MySqlException)
            {
                _conDR.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conDR);
                return null;
            }
            catch (Exception)
            {
                _conDR.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conDR);
                return null;
            }
        }
    }
}

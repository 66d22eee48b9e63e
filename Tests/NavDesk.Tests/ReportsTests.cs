/*
 * Checks the day reports of DispatchLogic, ArrivalLogic and DispatchGatepassLogic, and the
 * pocket-bag and master-bag reports, for branch 1201. The data is seeded once per test run by the
 * static constructor, not per test. For this reason no test may depend on is_print starting at
 * zero, and neither test deletes anything. One day holds two dispatched CNs in one pocket bag
 * inside one master bag, one arrival and one gatepass. The following day, with no rows, is the
 * empty case.
 */
using System.Linq;
using System.Threading.Tasks;
using QuataTor.Oms;
using Xunit;

namespace NavDesk.Tests
{
    /// <summary>Day and bag reports of branch 1201 (own range 1201-1209, CN/bag digits 2...).</summary>
    public class ReportsTests
    {
        const string Day = "2024-02-20";

        static ReportsTests()
        {
            // Clears branches 1201 to 1209 in all five report tables, so that rows left by earlier
            // runs can't change the counts.
            foreach (var t in new[] { "dispatch_details", "dispatch_bag", "arrival_details", "arrival_bag", "dispatch_gatepass" })
                Db.Exec("DELETE FROM oms_leopards." + t + " WHERE branch_id BETWEEN 1201 AND 1209");
            Db.Exec(@"INSERT IGNORE INTO oms_leopards.city (city_id, city_name) VALUES (1201,'RPT CITY A'),(1202,'RPT CITY B'),(1203,'RPT CITY C');
                INSERT IGNORE INTO oms_leopards.branch (branch_id, branch_code, branch_name) VALUES (1201,'RPA','RPT BRANCH A'),(1202,'RPB','RPT BRANCH B'),(1203,'RPC','RPT BRANCH C');
                INSERT INTO oms_leopards.dispatch_details (item_no,item_type,origin_id,dest_id,dispatch_date,branch_id,bag_no,bag_origin_id,bag_dest_id) VALUES
                 ('KI200000001',0,1201,1202,@d,1201,'KIP20000001',1201,1202), ('KI200000002',0,1201,1202,@d,1201,'KIP20000001',1201,1202);
                INSERT INTO oms_leopards.dispatch_bag (mbag,item_no,item_type,dispatch_date,branch_id,bag_origin_id,bag_dest_id,dest_id) VALUES
                 ('KIM20000001','KIP20000001',1,@d,1201,1201,1202,1202);
                INSERT INTO oms_leopards.arrival_details (item_no,item_type,origin_id,dest_id,arrival_date,arrival_time,branch_id,bag_no) VALUES
                 ('KI200000003',0,1203,1201,@d,'09:00',1201,'KIP20000002');
                INSERT INTO oms_leopards.arrival_bag (mbag,item_no,item_type,arrival_date,branch_id,origin_id) VALUES ('KIM20000002','KIP20000002',1,@d,1201,1203);
                INSERT INTO oms_leopards.dispatch_gatepass (trans_id,van_no,branch_id,created_date) VALUES (1201240220001,'RPT-201',1201,@d)", new { d = Day });
        }

        [Fact]
        public async Task Day_reports_give_the_branch_rows_of_the_day_and_none_of_an_empty_day()
        {
            // Both dispatched CNs share a destination and a bag, so the report groups them into
            // one row with Total_Packets 2. City and branch names are resolved from the seeded
            // lookup rows.
            var dp = Assert.Single(await new DispatchLogic().DispatchReportByDate(Day, 1201));
            Assert.Equal(("RPT CITY B", "RPT BRANCH B", 2), (dp.Destination, dp.Bag_Destination, dp.Total_Packets));
            var ar = Assert.Single(await new ArrivalLogic().ArrivalReportByDate(Day, 1201));
            Assert.Equal(("RPT BRANCH C", 1), (ar.Origin, ar.Total_Packets));
            Assert.Equal(1201240220001, Assert.Single(await new DispatchGatepassLogic().GatepassReportByDate(Day, 1201)).Trans_Id);

            // The day after the seeded one has no rows, so each report must return an empty list,
            // not throw or return a placeholder.
            Assert.Empty(await new DispatchLogic().DispatchReportByDate("2024-02-21", 1201));
            Assert.Empty(await new ArrivalLogic().ArrivalReportByDate("2024-02-21", 1201));
            Assert.Empty(await new DispatchGatepassLogic().GatepassReportByDate("2024-02-21", 1201));
        }

        [Fact]
        public async Task Bag_reports_list_the_bag_contents_and_mark_the_bag_printed()
        {
            // The order of the report rows isn't fixed, so the item numbers are sorted before
            // comparing.
            var p = await new DispatchLogic().PBagReport("KIP20000001", false);
            Assert.Equal(new[] { "KI200000001", "KI200000002" }, p.Select(x => x.Item_No).OrderBy(x => x));
            Assert.Equal("RPT BRANCH B", p[0].Bag_Destination);
            // A sum of 2 over the bag's two dispatch rows shows that PBagReport marked both of
            // them printed.
            Assert.Equal(2, Db.Scalar<int>("SELECT SUM(is_print) FROM oms_leopards.dispatch_details WHERE bag_no = 'KIP20000001'"));

            // The master-bag report lists its pocket bag KIP20000001 as the item.
            Assert.Equal("KIP20000001", Assert.Single(await new DispatchLogic().MBagReport("KIM20000001", false)).Item_No);
            // A pocket bag with no rows gives an empty list.
            Assert.Empty(await new DispatchLogic().PBagReport("KIP29999999", false));
        }
    }
}

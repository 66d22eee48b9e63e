/*
 * Loads master bags onto gatepasses for branch 1801 through VanLoadingLogic, which answers each
 * Add with a string. The constructor runs before each test. It clears 1801's van loading, dispatch
 * bags and gatepasses, then seeds two gatepasses on the same van and route, one open and one
 * closed, and one master bag. That bag has two pocket-bag rows with trans_id 0, so it sits on no
 * gatepass. Tests compare the answer string, then check van-loading and dispatch_bag rows by
 * count.
 */
using System.Linq;
using System.Threading.Tasks;
using ELROLIA_Models.Oms;
using QuataTor.Oms;
using Xunit;

namespace NavDesk.Tests
{
    public class VanLoadingTests
    {
        /// <summary>
        /// The two gatepasses are identical except for is_open, so the closed refusal can only come
        /// from that flag.
        /// </summary>
        const long Open = 1801200101001, Closed = 1801200101002;
        readonly VanLoadingLogic logic;

        public VanLoadingTests()
        {
            // KIM80000001 is manifested as two dispatch_bag rows, one per pocket bag. The loading
            // checks below therefore count 2 bag rows but only 1 van-loading row.
            Db.Exec(@"DELETE FROM oms_leopards.dispatch_van_loading WHERE branch_id = 1801;
                DELETE FROM oms_leopards.dispatch_bag WHERE branch_id = 1801;
                DELETE FROM oms_leopards.dispatch_gatepass WHERE branch_id = 1801;
                INSERT IGNORE INTO oms_leopards.city (city_id, city_name, city_short_name, barcode) VALUES (1801, 'LOADTOWN', 'LDT', 'KI'), (1802, 'VANCITY', 'VNC', 'KI');
                INSERT IGNORE INTO oms_leopards.branch (branch_id, branch_code, branch_name) VALUES (1801, 'LDT', 'LOADTOWN'), (1802, 'VNC', 'VANCITY');
                INSERT IGNORE INTO oms_leopards.route_head (route_id, route_code, route_desc, route_origin_id, route_dest_id) VALUES (8001, 'LDT-VNC', 'LOADTOWN TO VANCITY', 1801, 1802);
                INSERT IGNORE INTO oms_leopards.van (van_no, van_name, branch_id) VALUES ('KHI-8001', 'TEST VAN 8001', 1801);
                INSERT INTO oms_leopards.dispatch_gatepass (trans_id, van_no, route_id, branch_id, dest_city_id, open_date, is_open)
                    VALUES (@Open, 'KHI-8001', 8001, 1801, 1802, '2020-01-01', 1), (@Closed, 'KHI-8001', 8001, 1801, 1802, '2020-01-01', 0);
                INSERT INTO oms_leopards.dispatch_bag (mbag, item_no, item_type, branch_id, status, bag_origin_id, bag_dest_id, trans_id, dispatch_date)
                    VALUES ('KIM80000001', 'KIP80000001', 1, 1801, 'DP', 1801, 1802, 0, CURDATE()), ('KIM80000001', 'KIP80000002', 1, 1801, 'DP', 1801, 1802, 0, CURDATE());",
                new { Open, Closed });
            logic = new VanLoadingLogic(); // after Db has set the connection strings
        }

        /// <summary>
        /// Item is the master bag code. Weight 5000 is the value read back from the loading list.
        /// </summary>
        static VanLoadingModel Bag(string item, long trans) => new VanLoadingModel
        {
            Trans_Id = trans, Branch_Id = 1801, Van_No = "KHI-8001", Item = item, Weight = 5000,
            Route_Dest_Id = 1802, Item_Origin_Id = 1801, Created_By = "1", Screen_Id = 511, Status = "DP"
        };

        [Fact]
        public async Task Manifested_bag_is_loaded_on_an_open_gatepass_and_listed()
        {
            // The open gatepass must appear in the open list for the load below to be meaningful.
            Assert.Contains(await new DispatchGatepassLogic().GatepassOpenList(1801), g => g.Trans_Id == Open && g.Van_No == "KHI-8001");

            // "Save" is the answer for a successful load.
            Assert.Equal("Save", await logic.Add(Bag("KIM80000001", Open)));

            var row = Assert.Single(await logic.GetVandLoadingByTransId(Open, 1801));
            // A master bag loads as one item with Pcs 1. Both destination names come from city
            // 1802, because the bag and the route both end there.
            Assert.Equal(("KIM80000001", 1, 5000m, "VANCITY", "VANCITY"), (row.Item, row.Pcs, row.Weight, row.Item_Destination, row.Route_Destination));
            // written through oms_courier's views, read from the main tables
            Assert.Equal(2, Db.Scalar<int>("SELECT count(*) FROM oms_leopards.dispatch_bag WHERE mbag = 'KIM80000001' AND trans_id = @Open AND van_no = 'KHI-8001'", new { Open }));
            Assert.Equal(1, Db.Scalar<int>("SELECT count(*) FROM oms_leopards.dispatch_van_loading WHERE item = 'KIM80000001' AND trans_id = @Open", new { Open }));
        }

        [Theory]
        [InlineData("KIM80000009", Open, "Bag not found")]
        [InlineData("KIM80000001", Closed, "Gatepass Closed")]
        public async Task Unknown_bag_or_closed_gatepass_is_refused(string item, long trans, string answer)
        {
            Assert.Equal(answer, await logic.Add(Bag(item, trans)));
            // Neither refusal may write a van-loading row for the branch.
            Assert.Equal(0, Db.Scalar<int>("SELECT count(*) FROM oms_leopards.dispatch_van_loading WHERE branch_id = 1801"));
        }

        [Fact]
        public async Task Bag_loaded_twice_is_refused()
        {
            await logic.Add(Bag("KIM80000001", Open));

            // The refusal names the gatepass that already holds the bag, and the bag's dispatch
            // rows stay at two.
            Assert.Equal("Bag already loaded on gatepass " + Open, await logic.Add(Bag("KIM80000001", Open)));
            Assert.Equal(2, Db.Scalar<int>("SELECT count(*) FROM oms_leopards.dispatch_bag WHERE mbag = 'KIM80000001'"));
        }

        [Fact]
        public async Task Deleted_bag_leaves_the_gatepass_and_can_be_loaded_again()
        {
            await logic.Add(Bag("KIM80000001", Open));

            // After DeleteCN the gatepass list is empty and Add answers "Save" again, so the
            // delete also clears what marks the bag as loaded.
            Assert.True(await logic.DeleteCN("KIM80000001", Open, 1801));
            Assert.Empty(await logic.GetVandLoadingByTransId(Open, 1801));
            Assert.Equal("Save", await logic.Add(Bag("KIM80000001", Open)));
        }
    }
}

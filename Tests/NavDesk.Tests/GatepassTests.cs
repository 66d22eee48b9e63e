/*
 * Checks gatepass creation, listing, closing and reporting through DispatchGatepassLogic, plus
 * concurrent id assignment for gatepasses and for routes through RouteRepository. Every test gets
 * fresh data from the constructor. Rows of branches 1701-1709 and routes 7001-7009 are cleared,
 * then route 7001 with its single stop 1702, a van, one closed and one open gatepass, and their
 * loaded items are seeded. The summary and report checks read those seeded loadings. The add tests
 * make their own gatepasses and rely on the seed only for the route, the van and the count of two
 * existing rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using MelbeFen.Global;
using QuataTor.Oms;
using Xunit;

namespace NavDesk.Tests
{
    /// <summary>Gatepasses of branch 1701 (own range: branches 1701-1709, route 7001, van KHI-7001, CN/bag digits 7...).</summary>
    public class GatepassTests
    {
        /// <summary>
        /// These trans ids begin with the branch id, and the id of a new gatepass is checked to do
        /// the same.
        /// </summary>
        const long Closed = 1701200101001, Open = 1701200101002;
        readonly DispatchGatepassLogic logic;

        public GatepassTests()
        {
            // Closed holds KIM70000001 (12000) and KI700000001 (1500) for 1702, and KIM70000002
            // (8000) for 1703, all unloading at 1702; Open holds only KIM70000003. The
            // route_details rows are deleted and reinserted each time, while the head, city,
            // branch and van rows use INSERT IGNORE.
            Db.Exec(@"DELETE FROM oms_leopards.dispatch_gatepass WHERE branch_id BETWEEN 1701 AND 1709;
                DELETE FROM oms_leopards.dispatch_van_loading WHERE branch_id BETWEEN 1701 AND 1709;
                DELETE FROM oms_leopards.route_details WHERE route_id BETWEEN 7001 AND 7009;
                INSERT IGNORE INTO oms_leopards.city (city_id, city_name) VALUES (1701,'GP ORIGIN'),(1702,'GP DEST'),(1703,'GP VIA');
                INSERT IGNORE INTO oms_leopards.branch (branch_id, branch_code, branch_name) VALUES (1701,'GPO','GP ORIGIN'),(1702,'GPD','GP DEST'),(1703,'GPV','GP VIA');
                INSERT IGNORE INTO oms_leopards.route_head (route_id, route_desc, route_mode, route_origin_id, route_dest_id) VALUES (7001,'GP ORIGIN TO GP DEST','ROAD',1701,1702);
                INSERT INTO oms_leopards.route_details (route_id, route_ord, stop_over_loc_id) VALUES (7001,1,1702);
                INSERT IGNORE INTO oms_leopards.van (van_no, van_name, branch_id) VALUES ('KHI-7001','GP VAN ONE',1701);
                INSERT INTO oms_leopards.dispatch_gatepass (trans_id, van_no, route_id, branch_id, dest_city_id, driver_name, open_date, is_open) VALUES
                 (@Closed,'KHI-7001',7001,1701,1702,'DRIVER A','2020-01-01',0), (@Open,'KHI-7001',7001,1701,1702,'DRIVER B','2020-01-01',1);
                INSERT INTO oms_leopards.dispatch_van_loading (item, van_no, pcs, weight, trans_id, branch_id, route_dest_id, item_origin_id, item_destination_id) VALUES
                 ('KIM70000001','KHI-7001',1,12000,@Closed,1701,1702,1701,1702), ('KI700000001','KHI-7001',1,1500,@Closed,1701,1702,1701,1702),
                 ('KIM70000002','KHI-7001',1,8000,@Closed,1701,1702,1701,1703), ('KIM70000003','KHI-7001',1,5000,@Open,1701,1702,1701,1702)",
                new { Closed, Open });
            logic = new DispatchGatepassLogic();
        }

        [Fact]
        public async Task Gatepass_is_made_open_listed_and_closed()
        {
            var gr = await logic.Add(new GatepassModel { Route_Id = 7001, Van_No = "KHI-7001", Driver_Name = "DRIVER C", Seal_No = "S7001", Branch_Id = 1701, Dest_City_Id = 1702 });
            Assert.True(gr.IsValid && gr.IsSuccessfullyExecuted, gr.Message);
            // Add returns the new trans id in GenericObject as a long.
            long id = (long)gr.GenericObject;
            Assert.StartsWith("1701", id.ToString());

            var gp = Assert.Single(await logic.GatepassOpenList(1701), g => g.Trans_Id == id);
            // The seeded route name and destination city are joined in by id, and this route is
            // reported as local.
            Assert.Equal(("GP ORIGIN TO GP DEST", "GP DEST", true, "S7001"), (gp.Route_Name, gp.Dest_Name, gp.Local, gp.Seal_No));

            Assert.Equal("Closed", await logic.GatePassClose(id, 1701, gp.Local, false));
            Assert.DoesNotContain(await logic.GatepassOpenList(1701), g => g.Trans_Id == id);
            // A second close of the same gatepass returns FAIL.
            Assert.Equal("FAIL", await logic.GatePassClose(id, 1701, true, false));
        }

        [Fact]
        public async Task Gatepasses_made_at_the_same_time_get_different_ids()
        {
            // Six adds run on thread-pool threads, each with its own logic object, and all six ids
            // must differ.
            var made = await Task.WhenAll(Enumerable.Range(0, 6).Select(i => Task.Run(() => new DispatchGatepassLogic().Add(
                new GatepassModel { Route_Id = 7001, Van_No = "KHI-7001", Driver_Name = "DRIVER " + i, Branch_Id = 1701, Dest_City_Id = 1702 }))));

            Assert.All(made, gr => Assert.True(gr.IsSuccessfullyExecuted, gr.Message));
            Assert.Equal(6, made.Select(gr => (long)gr.GenericObject).Distinct().Count());
        }

        [Fact]
        public async Task Routes_added_at_the_same_time_get_different_ids_and_a_failed_add_leaves_the_repository_usable()
        {
            // The LEFT JOIN removes head rows even when they have no detail rows, so reruns start
            // from zero routes with this name.
            Db.Exec("DELETE h, d FROM oms_leopards.route_head h LEFT JOIN oms_leopards.route_details d USING (route_id) WHERE h.route_desc = 'GP PARALLEL'");
            RouteModel Route(List<RouteDetailsModel> stops) => new RouteModel
                { Route_Desc = "GP PARALLEL", Route_Short_Origin = "GPO", Route_Short_Dest = "GPD", Route_Origin_Id = 1701, Route_Dest_Id = 1702, Route_Detail = stops };
            var oneStop = new List<RouteDetailsModel> { new RouteDetailsModel { Route_Ord = 1, Stop_Over_Loc_Id = 1702 } };
            var repo = new RouteRepository();

            // A null stop list makes Add throw. The next line checks that the same repository can
            // still add a route afterwards.
            await Assert.ThrowsAsync<NullReferenceException>(() => repo.Add(Route(null)));
            Assert.True(await repo.Add(Route(oneStop)));

            var added = await Task.WhenAll(Enumerable.Range(0, 6).Select(i => Task.Run(() => new RouteRepository().Add(Route(oneStop)))));
            Assert.All(added, Assert.True);
            // One route from the single add plus six from the parallel adds gives 7 distinct ids.
            Assert.Equal(7, Db.Scalar<int>("SELECT COUNT(DISTINCT route_id) FROM oms_leopards.route_head WHERE route_desc = 'GP PARALLEL'"));
        }

        [Theory]
        [InlineData(0u, "KHI-7001", "DRIVER", "Route is required")]
        [InlineData(7001u, null, "DRIVER", "Van No is required")]
        [InlineData(7001u, "KHI-7001", " ", "Driver name is required")]
        public async Task Gatepass_without_route_van_or_driver_is_refused(uint route, string van, string driver, string message)
        {
            var gr = await logic.Add(new GatepassModel { Route_Id = route, Van_No = van, Driver_Name = driver, Branch_Id = 1701 });
            Assert.False(gr.IsValid);
            Assert.Equal(message, gr.Message);
            // Only the two seeded gatepasses remain at 1701, so a refused add writes no row.
            Assert.Equal(2, Db.Scalar<int>("SELECT COUNT(*) FROM oms_leopards.dispatch_gatepass WHERE branch_id = 1701"));
        }

        [Fact]
        public async Task Loaded_gatepass_gives_its_summary_by_destination_and_its_manifest()
        {
            var sum = (await logic.getGatepassSummery(Closed, 1701)).OrderBy(x => x.Item_Destination).ToList();
            // Weights are divided by 1000: 12000 + 1500 gives 13.5 for GP DEST, and 8000 gives 8
            // for GP VIA. The KIM row counts as a bag and the KI row as a box.
            Assert.Equal(new[] { ("GP DEST", "GP DEST", 1L, 1L, 13.5m), ("GP DEST", "GP VIA", 1L, 0L, 8m) },
                sum.Select(x => (x.Unload_Hub, x.Item_Destination, x.Bag, x.Box, x.Weight)));

            var closed = await logic.GatePassReport(Closed, 1701);
            Assert.Equal("DRIVER A", closed.Gatepass.Driver_Name);
            Assert.Equal(new[] { "KI700000001", "KIM70000001", "KIM70000002" }, closed.GpDetail.Select(x => x.Item_No).OrderBy(x => x));
            Assert.Equal("GP DEST", closed.GpDetail[0].Route_Destination);

            var open = await logic.GatePassReport(Open, 1701);
            Assert.Equal(("DRIVER B", "KIM70000003"), (open.Gatepass.Driver_Name, Assert.Single(open.GpDetail).Item_No));

            // An unknown trans id gives an empty summary and an empty detail list, not null.
            Assert.Empty(await logic.getGatepassSummery(1701200101009, 1701));
            Assert.Empty((await logic.GatePassReport(1701200101009, 1701)).GpDetail);
        }
    }
}

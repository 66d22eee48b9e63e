/*
 * Exercises VanArrivalLogic receiving items at branch 1301 from 1302 in two ways. One is without a
 * gatepass, under the Ngp trans id, which no dispatch table holds. The other is against the
 * gatepass Gp, which is seeded in the online dispatch tables with one master bag and one CN. The
 * constructor clears 1301's arrival tables, reseeds Gp before every test, and only then creates
 * the logic instance. Item builds the DispatchModel each add sends, and Is_Extra and Is_None_Gp
 * decide which path an item takes. One theory calls PacketReceiveLogic.WithoutPrefixLanterio to
 * turn a short reference into a CN.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ELROLIA_Models.Oms;
using QuataTor.Oms;
using Xunit;

namespace NavDesk.Tests
{
    /// <summary>
    /// NGP unloading and van (gatepass) unloading through VanArrivalLogic, as frmNgpUnLoading and
    /// frmUnLoading call it. Branch 1301 receives from branch 1302.
    /// </summary>
    public class VanArrivalTests
    {
        /// <summary>
        /// Ngp and Gp differ only in that Gp has seeded dispatch rows; items sent under Ngp get
        /// Is_None_Gp true from Item.
        /// </summary>
        const long Ngp = 1302250101000, Gp = 1302250101001;
        readonly VanArrivalLogic logic;

        public VanArrivalTests()
        {
            // Gp carries master bag KIM30000011 and CN KI300000011. Each has a van-loading row,
            // and the bag has a dispatch_bag row with item_no '0'. Both are routed from 1302 to
            // 1301.
            Db.Exec(@"INSERT IGNORE INTO oms_leopards.city (city_id, city_name) VALUES (1301, 'VA DEST CITY'), (1302, 'VA ORIGIN CITY');
                INSERT IGNORE INTO oms_leopards.branch (branch_id, branch_code, branch_name) VALUES (1301, 'VAD', 'VA DEST'), (1302, 'VAO', 'VA ORIGIN');
                DELETE FROM oms_leopards.van_arrival WHERE branch_id = 1301; DELETE FROM oms_leopards.van_arrival_log WHERE branch_id = 1301;
                DELETE FROM oms_leopards.arrival_details WHERE branch_id = 1301; DELETE FROM oms_leopards.arrival_details_log WHERE branch_id = 1301;
                DELETE FROM oms_leopards.arrival_bag WHERE branch_id = 1301;
                DELETE FROM oms_leopards_online.dispatch_van_loading WHERE trans_id = @Gp;
                DELETE FROM oms_leopards_online.dispatch_bag WHERE trans_id = @Gp;
                DELETE FROM oms_leopards_online.dispatch_details WHERE trans_id = @Gp;
                INSERT INTO oms_leopards_online.dispatch_van_loading (item, van_no, pcs, weight, trans_id, branch_id, route_dest_id, item_origin_id, item_destination_id)
                VALUES ('KIM30000011', 'VAN-3', 1, 900, @Gp, 1302, 1301, 1302, 1301), ('KI300000011', 'VAN-3', 2, 700, @Gp, 1302, 1301, 1302, 1301);
                INSERT INTO oms_leopards_online.dispatch_bag (mbag, item_no, branch_id, trans_id, bag_dest_id) VALUES ('KIM30000011', '0', 1302, @Gp, 1301);
                INSERT INTO oms_leopards_online.dispatch_details (item_no, branch_id, trans_id, dest_id) VALUES ('KI300000011', 1302, @Gp, 1301);", new { Gp });
            logic = new VanArrivalLogic(); // after Db has set the connection strings
        }

        // As frmNgpUnLoading sends an item (frmUnLoading: Is_Extra 0 for a loaded one, Is_None_Gp false).
        static DispatchModel Item(string item, long trans = Ngp, int extra = 1) => new DispatchModel
        {
            Item_No = item, Item_Type = item.Length == 11 && item[2] != 'M' ? "0" : "1", Trans_Id = trans, Van_No = "VAN-3", Pcs = 2, Weight = 1500,
            Origin_Id = 1302, Dest_Id = 1301, Branch_Id = 1301, User_Id = 1, Is_Extra = extra, Is_None_Gp = trans == Ngp, Screen_Id = 521,
            Dispatch_Date = DateTime.Now.ToString("yyyy-MM-dd")
        };

        [Fact]
        public async Task Ngp_items_are_added_with_names_listed_and_deleted()
        {
            // KI300000001 has 11 characters and its third character isn't 'M', so Item sends it
            // with Item_Type "0".
            var gr = await logic.AddVanArrival(Item("KI300000001"));
            Assert.True(gr.IsSuccessfullyExecuted && gr.Message == "ok", gr.Message);
            var stored = (DispatchModel)gr.GenericObject;
            // The stored object comes back with names filled in: type "0" reads as OPEN BOX,
            // Origin is the branch name of 1302, and Destination is the city name of 1301.
            Assert.Equal(("KI300000001", "OPEN BOX", "VA ORIGIN", "VA DEST CITY"), (stored.Item_No, stored.Item_Type, stored.Origin, stored.Destination));
            // KIM30000001 has 'M' as its third character, so it goes as type "1", a bag.
            Assert.Equal("ok", (await logic.AddVanArrival(Item("KIM30000001"))).Message);

            var list = (await logic.GetNgpArrivalByTransId(Ngp, 1301)).DpList;
            Assert.Equal(new[] { "KI300000001", "KIM30000001" }, list.Select(x => x.Item_No).OrderBy(x => x));
            // Exactly one arrival_details row shows that the add wrote the CN once.
            Assert.Equal(1, Db.Scalar<int>("SELECT count(*) FROM oms_leopards.arrival_details WHERE item_no = 'KI300000001' AND branch_id = 1301"));
            // With true, the report lists both items with an arrival date and the origin branch
            // name.
            var report = await logic.VanArrivalReport(Ngp, true, 1301);
            Assert.Equal(2, report.Count(x => x.Arrival_Date != null && x.Origin == "VA ORIGIN"));

            Assert.True(await logic.DeleteCn("KI300000001", 1301));
            Assert.Equal("KIM30000001", (await logic.GetNgpArrivalByTransId(Ngp, 1301)).DpList.Single().Item_No);
            // Even with KIM30000001 still received, the false variant gives no rows for this NGP
            // trans.
            Assert.Empty(await logic.VanArrivalReport(Ngp, false, 1301));
        }

        [Fact]
        public async Task A_bag_received_already_answers_duplicate_until_it_is_deleted()
        {
            Assert.Equal("ok", (await logic.AddVanArrival(Item("KIM30000002"))).Message);

            // A second add of the same bag is refused rather than written twice, and the message
            // contains "duplicate".
            var gr = await logic.AddVanArrival(Item("KIM30000002"));
            Assert.False(gr.IsSuccessfullyExecuted);
            Assert.Contains("duplicate", gr.Message);

            Assert.True(await logic.DeleteCn("KIM30000002", 1301));
            // After DeleteCn the bag counts as not received, so the same add succeeds again.
            Assert.Equal("ok", (await logic.AddVanArrival(Item("KIM30000002"))).Message);
        }

        [Theory]
        [InlineData("300000051", "KI300000051")]
        [InlineData("300000052", null)]   // in a lanterio range, no data
        [InlineData("399999999", null)]   // in no range
        public async Task A_short_reference_is_turned_into_its_CN(string reference, string cn)
        {
            // The range covers 300000050 to 300000059, but dispatch data exists only for
            // 300000051. So 052 lies in the range but finds no CN, and 399999999 lies outside
            // every range. INSERT IGNORE lets repeat runs keep the existing data row.
            Db.Exec(@"DELETE FROM elrolia.lanterio_ranges WHERE start_cn = '300000050';
                INSERT INTO elrolia.lanterio_ranges (start_cn, end_cn) VALUES ('300000050', '300000059');
                INSERT IGNORE INTO elrolia.lanterio_dispatch_data (cn_number, short_cn, origon_city_id) VALUES ('KI300000051', '300000051', 1302);");

            var r = await new PacketReceiveLogic().WithoutPrefixLanterio(reference);

            // A null result maps to a null CN through ?., which matches the null cases.
            Assert.Equal(cn, r?.CN_Number);
        }

        [Fact]
        public async Task A_loaded_bag_of_the_gatepass_is_received_and_listed_as_received()
        {
            // Before any arrival, the gatepass list shows both loaded items with Is_Arrived 0.
            var before = (await logic.GetVanArrivalByTransId(Gp, 1301)).DpList;
            Assert.Equal(new[] { ("KI300000011", 0), ("KIM30000011", 0) }, before.Select(x => (x.Item_No, x.Is_Arrived)).OrderBy(x => x.Item_No));

            // Is_Extra 0 tells the logic that the bag is one of the gatepass's loaded items.
            Assert.Equal("ok", (await logic.AddVanArrival(Item("KIM30000011", Gp, 0))).Message);

            var bag = (await logic.GetVanArrivalByTransId(Gp, 1301)).DpList.Single(x => x.Item_No == "KIM30000011");
            // After arrival the bag row shows Is_Arrived 1, Is_Extra 0 and type BAG.
            Assert.Equal((1, 0, "BAG"), (bag.Is_Arrived, bag.Is_Extra, bag.Item_Type));
            // Receiving also sets is_arrived on the sending branch's online dispatch_bag row.
            Assert.Equal(1, Db.Scalar<int>("SELECT is_arrived FROM oms_leopards_online.dispatch_bag WHERE mbag = 'KIM30000011' AND branch_id = 1302"));
            Assert.Equal("KIM30000011", (await logic.VanArrivalReport(Gp, false, 1301)).Single().Item_No);

            // A CN that the gatepass does not carry is not received as loaded.
            Assert.False((await logic.AddVanArrival(Item("KI300000013", Gp, 0))).IsSuccessfullyExecuted);
            // The refused CN isn't added to the gatepass list either.
            Assert.DoesNotContain((await logic.GetVanArrivalByTransId(Gp, 1301)).DpList, x => x.Item_No == "KI300000013");
        }

        [Fact]
        public async Task An_extra_item_is_listed_as_extra_and_deleted_items_leave_the_received()
        {
            // KI300000012 isn't on the gatepass, but it is sent with the default Is_Extra 1. It is
            // therefore accepted as an extra, unlike KI300000013, which was sent as loaded.
            Assert.Equal("ok", (await logic.AddVanArrival(Item("KI300000012", Gp))).Message);
            Assert.Equal("ok", (await logic.AddVanArrival(Item("KI300000011", Gp, 0))).Message);
            var list = (await logic.GetVanArrivalByTransId(Gp, 1301)).DpList;
            Assert.Equal((1, 1), list.Where(x => x.Item_No == "KI300000012").Select(x => (x.Is_Arrived, x.Is_Extra)).Single());
            Assert.Equal((1, 0), list.Where(x => x.Item_No == "KI300000011").Select(x => (x.Is_Arrived, x.Is_Extra)).Single());

            Assert.True(await logic.DeleteCn("KI300000012", 1301));
            Assert.True(await logic.DeleteCn("KI300000011", 1301));
            // A second delete of the same CN returns false because nothing is left to delete.
            Assert.False(await logic.DeleteCn("KI300000011", 1301));

            list = (await logic.GetVanArrivalByTransId(Gp, 1301)).DpList;
            Assert.DoesNotContain(list, x => x.Item_No == "KI300000012");
            // The loaded CN stays listed because its dispatch row remains, and only its Is_Arrived
            // returns to 0. The extra item existed only as an arrival, so it disappears.
            Assert.Equal(0, list.Single(x => x.Item_No == "KI300000011").Is_Arrived);
        }
    }
}

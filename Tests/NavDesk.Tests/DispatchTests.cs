/*
 * Checks DispatchLogic at branch 1501 sending to 1502. CNs go into P bags and P bags into M bags,
 * and the tests cover listing, refusals, reforwarding, deletion, direct dispatch and CN tracking.
 * The static constructor seeds cities and branches once. Each test then calls SetUp with its own
 * CNs and bags, which deletes their old rows and books and receives the CNs, so tests use separate
 * numbers and can run in any order and be rerun. A P bag must hold dispatched CNs before it can go
 * into an M bag, and its listed weight is the sum of its CNs.
 */
using System.Linq;
using System.Threading.Tasks;
using ELROLIA_Models.Oms;
using QuataTor.Oms;
using TalroFen;
using Xunit;

namespace NavDesk.Tests
{
    public class DispatchTests
    {
        /// <summary>
        /// Br is both the sending branch id and its city id, and Dest is the receiving one; every
        /// model built below uses them.
        /// </summary>
        const uint Br = 1501, Dest = 1502;

        /// <summary>
        /// Runs once, before the class is first used. INSERT IGNORE keeps reruns from failing on
        /// existing keys.
        /// </summary>
        static DispatchTests()
        {
            Db.Exec(@"INSERT IGNORE INTO oms_leopards.city (city_id, city_name, city_short_name, city_id_mbag, barcode) VALUES
                      (1501, 'DSP ORIGIN', 'DSO', 1501, 'KI'), (1502, 'DSP DEST', 'DSD', 1502, 'KI');
                      INSERT IGNORE INTO oms_leopards.branch (branch_id, branch_code, branch_name, billing_branch_id) VALUES
                      (1501, 'DSO', 'DSP ORIGIN', 1501), (1502, 'DSD', 'DSP DEST', 1502);");
        }

        /// <summary>Deletes the rows of these CNs and bags; then books the CNs at Br two days ago
        /// and, unless only booked, receives them there yesterday (as on BMR).</summary>
        static void SetUp(string[] cns, string[] bags, bool onlyBooked = false)
        {
            // Dapper expands the IN @cns and IN @bags list parameters. The bag array is matched
            // against both P bag and M bag columns, so rows from an earlier run are cleared before
            // the fresh booking.
            Db.Exec(@"DELETE FROM oms_leopards.dispatch_details WHERE item_no IN @cns OR bag_no IN @bags;
                      DELETE FROM oms_leopards.dispatch_bag WHERE item_no IN @bags OR mbag IN @bags;
                      DELETE FROM oms_leopards.courier_receive WHERE cn_number IN @cns;
                      DELETE FROM oms_leopards.book_courier WHERE cn_number IN @cns;", new { cns, bags });
            foreach (var cn in cns)
            {
                Db.Exec(@"INSERT INTO oms_leopards.book_courier (cn_number, branch_id, origin_id, status, issue_date, issue_time)
                          VALUES (@cn, 1501, '1501', 'CB', CURDATE() - INTERVAL 2 DAY, '10:00:00')", new { cn });
                // An ordinary dispatch needs this receipt: with onlyBooked, the standard dispatch
                // answers "Item not received.".
                if (!onlyBooked)
                    Db.Exec(@"INSERT INTO oms_leopards.courier_receive (cn_number, branch_id, origin_id, status, pcs, weight, receive_date, receive_time)
                              VALUES (@cn, 1501, 1501, 'RC', 1, 100, CURDATE() - INTERVAL 1 DAY, '10:00:00')", new { cn });
            }
        }

        static DispatchModel Cn(string cn, string bag, int pcs = 1, decimal weight = 100) => new DispatchModel
        {
            Item_No = cn, Bag_No = bag, Item_Type = "0", Pcs = pcs, Weight = weight, Bag_Seal = "S1",
            Bag_Dest_Id = Dest, Dest_Id = Dest, Bag_Origin_Id = Br, Branch_Id = Br, User_Id = 1
        };

        /// <summary>
        /// Models a P bag going into an M bag. Bag_No and Mbag both hold the M bag number, and the
        /// item is typed "P" although listings report it as "1".
        /// </summary>
        static DispatchModel PBag(string pbag, string mbag) => new DispatchModel
        {
            Item_No = pbag, Mbag = mbag, Bag_No = mbag, Bag_Type = "M", Item_Type = "P", Bag_Seal = "M1",
            Bag_Dest_Id = Dest, Bag_Origin_Id = Br, Branch_Id = Br, User_Id = 1
        };

        static Task<GenericResponse> Add(DispatchLogic logic, DispatchModel m, bool direct) =>
            direct ? logic.AddDirectDispatch(m) : logic.AddDispatch(m);

        [Theory]
        [InlineData(false, "KIP50000001", "KI500000001", "KI500000002")]
        [InlineData(true, "KIP50000002", "KI500000003", "KI500000004")]
        public async Task Cns_are_added_to_a_p_bag_and_listed(bool direct, string bag, string cn1, string cn2)
        {
            SetUp(new[] { cn1, cn2 }, new[] { bag });
            var logic = new DispatchLogic();

            // The lower-case CN is accepted and listed in upper case. The totals are 2 + 3 = 5
            // pieces and 500 + 700 = 1200 weight.
            Assert.Equal("ok", (await Add(logic, Cn(cn1.ToLower(), bag, 2, 500), direct)).Message);
            Assert.Equal("ok", (await Add(logic, Cn(cn2, bag, 3, 700), direct)).Message);

            var list = await logic.GetByBagNo(bag);
            Assert.Equal(new[] { cn1, cn2 }, list.Select(x => x.Item_No).OrderBy(x => x));
            Assert.Equal(5, list.Sum(x => x.Pcs));
            Assert.Equal(1200m, list.Sum(x => x.Weight));
            Assert.All(list, x => Assert.Equal(("DP", Br, "DSP ORIGIN", "DSP DEST", "S1"), (x.Status, x.Origin_Id, x.Origin, x.Destination, x.Bag_Seal)));
            // short_cn is the CN without its first two characters, so KI500000001 gives 500000001.
            Assert.Equal(cn1.Substring(2), Db.Scalar<string>("SELECT short_cn FROM oms_leopards.dispatch_details WHERE item_no = @cn1", new { cn1 }));
        }

        [Fact]
        public async Task A_cn_already_in_the_bag_is_refused_and_delete_removes_it()
        {
            SetUp(new[] { "KI500000005", "KI500000006" }, new[] { "KIP50000003" });
            var logic = new DispatchLogic();
            await logic.AddDispatch(Cn("KI500000005", "KIP50000003"));
            await logic.AddDispatch(Cn("KI500000006", "KIP50000003"));

            // The second argument confirms a reforward, but a CN already in this same bag is
            // refused even with it.
            var again = await logic.AddDispatch(Cn("KI500000005", "KIP50000003"), true);
            Assert.False(again.IsValid);
            Assert.Equal("KI500000005 is already in bag KIP50000003.", again.Message);

            Assert.True(await logic.DeleteCN("KI500000005", "KIP50000003", Br));
            // The row is gone after the first delete, so the second delete returns false.
            Assert.False(await logic.DeleteCN("KI500000005", "KIP50000003", Br));
            Assert.Equal("KI500000006", Assert.Single(await logic.GetByBagNo("KIP50000003")).Item_No);
        }

        [Fact]
        public async Task A_cn_dispatched_before_asks_to_reforward_and_moves_to_the_new_bag_as_FW()
        {
            SetUp(new[] { "KI500000007" }, new[] { "KIP50000004", "KIP50000005" });
            var logic = new DispatchLogic();
            Assert.Equal("ok", (await logic.AddDispatch(Cn("KI500000007", "KIP50000004"))).Message);

            // A CN already dispatched in another bag is not moved at once. The call returns not
            // valid, with an object attached and a question as the message.
            var ask = await logic.AddDispatch(Cn("KI500000007", "KIP50000005"));
            Assert.False(ask.IsValid);
            Assert.NotNull(ask.GenericObject);
            Assert.Equal("Item already dipatched, Do you want Reforward!", ask.Message);

            // With the confirmation, the CN leaves KIP50000004 and sits in KIP50000005 with status
            // FW instead of DP.
            Assert.Equal("ok", (await logic.AddDispatch(Cn("KI500000007", "KIP50000005"), true)).Message);
            Assert.Equal("FW", Assert.Single(await logic.GetByBagNo("KIP50000005")).Status);
            Assert.Empty(await logic.GetByBagNo("KIP50000004"));
        }

        [Theory]
        [InlineData(false, "KIP50000006", "KI500000008", "Item not received.", 0)]
        [InlineData(true, "KIP50000007", "KI500000009", "ok", 1)]
        public async Task A_cn_only_booked_is_refused_but_the_direct_manifest_receives_it(bool direct, string bag, string cn, string message, int receipts)
        {
            SetUp(new[] { cn }, new[] { bag }, onlyBooked: true);
            var logic = new DispatchLogic();

            Assert.Equal(message, (await Add(logic, Cn(cn, bag), direct)).Message);
            // Only the direct call writes a receipt, and it is marked with ref_no DIRECT.
            Assert.Equal(receipts, Db.Scalar<int>("SELECT COUNT(*) FROM oms_leopards.courier_receive WHERE cn_number = @cn AND status = 'RC' AND ref_no = 'DIRECT'", new { cn }));
            // A CN that was never booked is refused by both paths with the same message.
            Assert.Equal("Item not issued.", (await Add(logic, Cn("KI500000099", bag), direct)).Message);
        }

        [Fact]
        public async Task Manifested_p_bags_go_into_an_m_bag_with_their_weight_and_are_listed()
        {
            SetUp(new[] { "KI500000011", "KI500000012", "KI500000013" }, new[] { "KIP50000011", "KIP50000012", "KIM50000001" });
            var logic = new DispatchLogic();
            await logic.AddDispatch(Cn("KI500000011", "KIP50000011", 2, 500));
            await logic.AddDispatch(Cn("KI500000012", "KIP50000011", 3, 700));
            await logic.AddDispatch(Cn("KI500000013", "KIP50000012", 1, 400));

            Assert.Equal("ok", (await logic.AddDispatch(PBag("kip50000011", "KIM50000001"))).Message);
            Assert.Equal("ok", (await logic.AddDispatch(PBag("KIP50000012", "KIM50000001"))).Message);

            var list = (await logic.GetByBagNo("KIM50000001")).OrderBy(x => x.Item_No).ToList();
            Assert.Equal(new[] { "KIP50000011", "KIP50000012" }, list.Select(x => x.Item_No));
            // Each P bag carries the sum of its CNs: 500 + 700 = 1200 for KIP50000011, and 400 for
            // KIP50000012.
            Assert.Equal(new[] { 1200m, 400m }, list.Select(x => x.Weight));
            Assert.All(list, x => Assert.Equal(("DP", "1", "DSP DEST", "M1"), (x.Status, x.Item_Type, x.Destination, x.Bag_Seal)));
        }

        [Fact]
        public async Task An_unknown_p_bag_is_refused_and_delete_removes_a_p_bag_from_the_m_bag()
        {
            SetUp(new[] { "KI500000014" }, new[] { "KIP50000013", "KIP50000099", "KIM50000002" });
            var logic = new DispatchLogic();
            await logic.AddDispatch(Cn("KI500000014", "KIP50000013"));

            // KIP50000099 holds no dispatched CN, so it is not found.
            var unknown = await logic.AddDispatch(PBag("KIP50000099", "KIM50000002"));
            Assert.False(unknown.IsValid);
            Assert.Equal("P bag KIP50000099 not found.", unknown.Message);

            Assert.Equal("ok", (await logic.AddDispatch(PBag("KIP50000013", "KIM50000002"))).Message);
            // Adding the same P bag to the same M bag a second time is refused.
            Assert.False((await logic.AddDispatch(PBag("KIP50000013", "KIM50000002"))).IsValid);
            Assert.True(await logic.DeleteMbagCN("KIP50000013", "KIM50000002", Br));
            Assert.Empty(await logic.GetByBagNo("KIM50000002"));
        }

        [Fact]
        public async Task Tracking_lists_a_cns_movements_newest_first()
        {
            SetUp(new[] { "KI500000021" }, new[] { "KIP50000021", "KIM50000021" });
            // These rows are written by hand: the CN in the P bag at 09:00 today and that P bag in
            // the M bag at 10:00 today, both with status DP. They sit on top of SetUp's booking
            // two days ago and receipt yesterday.
            Db.Exec(@"INSERT INTO oms_leopards.dispatch_details (item_no, bag_no, branch_id, origin_id, dest_id, status, dispatch_date, dispatch_time)
                      VALUES ('KI500000021', 'KIP50000021', 1501, 1501, 1502, 'DP', CURDATE(), '09:00:00');
                      INSERT INTO oms_leopards.dispatch_bag (mbag, item_no, branch_id, origin_id, dest_id, status, dispatch_date, dispatch_time)
                      VALUES ('KIM50000021', 'KIP50000021', 1501, 1501, 1502, 'DP', CURDATE(), '10:00:00');");
            var logic = new DispatchLogic();

            var moves = await logic.TrackingByCn("KI500000021");
            // Newest first gives the M bag row, the P bag row, the receipt, then the booking. The
            // M bag row is reported as DM although stored as DP, and the booking and receipt have
            // no bag.
            Assert.Equal(new[] { "DM", "DP", "RC", "CB" }, moves.Select(x => x.Status));
            Assert.Equal(new[] { "KIM50000021", "KIP50000021", "", "" }, moves.Select(x => x.Bag_No));
            Assert.All(moves, x => Assert.Equal("DSP ORIGIN", x.Branch_Name));
            // A CN with no rows gives an empty list rather than null.
            Assert.Empty(await logic.TrackingByCn("KI500000098"));
        }
    }
}

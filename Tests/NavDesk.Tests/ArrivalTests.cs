/*
 * Checks arrival scanning at branch 1101 against manifests written into the online dispatch
 * tables. The constructor wipes and reseeds those rows before every test. The tests then read a
 * bag header and item list through ArrivalLogic, scan items in, and check both the returned
 * messages and the rows written back to the local arrival tables and the online dispatch tables. A
 * bag is read again after each change so the tests see the stored state. Scanned items missing
 * from the manifest are kept as extras, repeat and already-arrived scans are refused, and deleting
 * an arrival resets the online arrival flag.
 */
using System.Linq;
using System.Threading.Tasks;
using ELROLIA_Models.Oms;
using QuataTor.Oms;
using Xunit;

namespace NavDesk.Tests
{
    /// <summary>
    /// M and P bag demanifest at branch 1101 of bags sent from 1102, whose manifests stand in the
    /// online tables as the origin's data sync leaves them.
    /// </summary>
    public class ArrivalTests
    {
        const uint Branch = 1101;
        /// <summary>
        /// xUnit builds a new instance for each test, so the constructor's cleanup and seed run
        /// before every test and each test gets a fresh ArrivalLogic.
        /// </summary>
        readonly ArrivalLogic logic;

        public ArrivalTests()
        {
            // The deletes cover only the seeded bag numbers and branch 1101, and INSERT IGNORE
            // lets reruns skip existing city and branch keys. Seeded is_arrived values are: both P
            // bags of KIM10000001 at 1, KIP10000011 in KIM10000002 at 2, and KIP10000021 in
            // KIM10000003 at 0. The two CNs in KIP10000011 start at 0. This is also the first use
            // of Db, whose static constructor sets the connection strings.
            Db.Exec(@"DELETE FROM oms_leopards_online.dispatch_bag WHERE mbag LIKE 'KIM100000%';
                DELETE FROM oms_leopards_online.dispatch_details WHERE bag_no LIKE 'KIP100000%';
                DELETE FROM oms_leopards.arrival_bag WHERE branch_id = 1101;
                DELETE FROM oms_leopards.arrival_bag_log WHERE branch_id = 1101;
                DELETE FROM oms_leopards.arrival_details WHERE branch_id = 1101;
                DELETE FROM oms_leopards.arrival_details_log WHERE branch_id = 1101;
                INSERT IGNORE INTO oms_leopards.city (city_id, city_name) VALUES (1101, 'ARR DEST'), (1102, 'ARR ORIGIN');
                INSERT IGNORE INTO oms_leopards.branch (branch_id, branch_code, branch_name) VALUES (1101, 'AD1', 'ARR DEST'), (1102, 'AO1', 'ARR ORIGIN');
                INSERT INTO oms_leopards_online.dispatch_bag (mbag, item_no, item_type, branch_id, pcs, weight, bag_origin_id, bag_dest_id,
                    origin_id, dest_id, bag_seal, van_no, trans_id, route_dest_id, is_arrived) VALUES
                ('KIM10000001', 'KIP10000001', 1, 1102, 1, 1500, 1102, 1101, 1102, 1101, 'S1', 'VAN-1', 1102260101001, 1101, 1),
                ('KIM10000001', 'KIP10000002', 1, 1102, 1, 700, 1102, 1101, 1102, 1101, 'S1', 'VAN-1', 1102260101001, 1101, 1),
                ('KIM10000002', 'KIP10000011', 1, 1102, 1, 900, 1102, 1101, 1102, 1101, 'S2', 'VAN-1', 1102260101001, 1101, 2),
                ('KIM10000003', 'KIP10000021', 1, 1102, 1, 900, 1102, 1101, 1102, 1101, 'S3', 'VAN-1', 1102260101001, 1101, 0);
                INSERT INTO oms_leopards_online.dispatch_details (item_no, item_type, branch_id, pcs, weight, origin_id, dest_id, bag_no,
                    bag_origin_id, bag_dest_id, trans_id, is_arrived) VALUES
                ('KI100000011', 0, 1102, 2, 400, 1102, 1101, 'KIP10000011', 1102, 1101, 1102260101001, 0),
                ('KI100000012', 0, 1102, 1, 500, 1102, 1101, 'KIP10000011', 1102, 1101, 1102260101001, 0);");
            logic = new ArrivalLogic(); // after Db has set the connection strings
        }

        /// <summary>
        /// Builds a scan at branch 1101 with fixed pieces and weight. Type "1" is used for P bags
        /// scanned into an M bag, and the P bag test passes "0" for CNs.
        /// </summary>
        static ArrivalModel Scan(string item, string bag, string type = "1")
        {
            return new ArrivalModel { Item_No = item, Item_Type = type, Bag_No = bag, Pcs = 1, Weight = 650, Branch_Id = Branch, User_Id = 1 };
        }

        [Fact]
        public async Task M_bag_is_demanifested_item_by_item_with_extra_and_delete()
        {
            var bag = await logic.GetArrivalByMBagNo("KIM10000001", Branch);
            Assert.Equal("VAN-1", bag.BagDetail.Van_No);
            Assert.Equal("ARR ORIGIN", bag.BagDetail.Bag_Origin);
            // In the seed state no P bag of KIM10000001 has arrived, since both start at
            // is_arrived 1.
            Assert.All(bag.ListBagItems, x => Assert.NotEqual(2, x.Is_Arrived));

            // The lower-case number is accepted and later listed as KIP10000001. KIP10000009 on
            // the next line is not on the manifest and is added as an extra.
            Assert.Equal("ok", (await logic.AddMBagArrival(bag, Scan("kip10000001", "KIM10000001"))).Message);
            Assert.Equal("ok", (await logic.AddMBagArrival(bag, Scan("KIP10000009", "KIM10000001"))).Message);

            bag = await logic.GetArrivalByMBagNo("KIM10000001", Branch);
            var arrived = bag.ListBagItems.Where(x => x.Is_Arrived == 2).OrderBy(x => x.Item_No).ToList();
            Assert.Equal(new[] { "KIP10000001", "KIP10000009" }, arrived.Select(x => x.Item_No));
            Assert.Equal(new[] { 0, 1 }, arrived.Select(x => x.Is_Extra));
            // The extra had no manifest row and its scan carries branch 1101, yet it still gets
            // origin 1102, which is the bag's origin.
            Assert.Equal(new[] { 1102u, 1102u }, arrived.Select(x => x.Origin_Id));
            // The online row moves from 1 to 2 on arrival, and the delete below sets it back to 1.
            Assert.Equal(2, Db.Scalar<int>("SELECT is_arrived FROM oms_leopards_online.dispatch_bag WHERE item_no = 'KIP10000001'"));
            Assert.Equal(1102260101001, Db.Scalar<long>("SELECT trans_id FROM oms_leopards.arrival_bag WHERE item_no = 'KIP10000009'"));

            var again = await logic.AddMBagArrival(bag, Scan("KIP10000001", "KIM10000001"));
            Assert.False(again.IsSuccessfullyExecuted);
            Assert.Equal("KIP10000001 has already arrived", again.Message);

            Assert.True(await logic.DeleteMbagArrival("KIM10000001", "KIP10000001", Branch));
            // KIP10000002 was never scanned in, so there is nothing to delete and the call returns
            // false.
            Assert.False(await logic.DeleteMbagArrival("KIM10000001", "KIP10000002", Branch));
            bag = await logic.GetArrivalByMBagNo("KIM10000001", Branch);
            Assert.Equal(1, bag.ListBagItems.Count(x => x.Is_Arrived == 2));
            Assert.Equal(1, Db.Scalar<int>("SELECT is_arrived FROM oms_leopards_online.dispatch_bag WHERE item_no = 'KIP10000001'"));
        }

        [Fact]
        public async Task P_bag_is_demanifested_item_by_item_with_extra_refused_and_delete()
        {
            // This arrival row, already at this branch for KI100000012 with an empty bag, is what
            // makes its scan below refused.
            Db.Exec(@"INSERT INTO oms_leopards.arrival_details (item_no, branch_id, bag_no) VALUES ('KI100000012', 1101, '')");
            var bag = await logic.GetArrivalByPBagNo("KIP10000011", Branch);
            Assert.Equal(1102260101001, bag.BagDetail.Trans_Id);
            Assert.Equal(2, bag.ListBagItems.Count);

            Assert.Equal("ok", (await logic.AddPBagArrival(bag, Scan("KI100000011", "KIP10000011", "0"))).Message);
            Assert.Equal("ok", (await logic.AddPBagArrival(bag, Scan("KI100000019", "KIP10000011", "0"))).Message);
            var refused = await logic.AddPBagArrival(bag, Scan("KI100000012", "KIP10000011", "0"));
            Assert.Equal("Refused: KI100000012 has already arrived at this branch", refused.Message);

            bag = await logic.GetArrivalByPBagNo("KIP10000011", Branch);
            var arrived = bag.ListBagItems.Where(x => x.Is_Arrived == 2).OrderBy(x => x.Item_No).ToList();
            Assert.Equal(new[] { "KI100000011", "KI100000019" }, arrived.Select(x => x.Item_No));
            Assert.Equal(new[] { 0, 1 }, arrived.Select(x => x.Is_Extra));
            // For a CN in a P bag the online flag becomes 3, not the 2 set for a P bag in an M
            // bag, and it returns to 0 on delete.
            Assert.Equal(3, Db.Scalar<int>("SELECT is_arrived FROM oms_leopards_online.dispatch_details WHERE item_no = 'KI100000011'"));
            // short_cn drops the first two characters, so KI100000011 gives 100000011.
            Assert.Equal("100000011", Db.Scalar<string>("SELECT short_cn FROM oms_leopards.arrival_details WHERE item_no = 'KI100000011'"));

            Assert.True(await logic.DeletePbagArrival("KIP10000011", "KI100000011", Branch));
            bag = await logic.GetArrivalByPBagNo("KIP10000011", Branch);
            Assert.Equal(new[] { "KI100000019" }, bag.ListBagItems.Where(x => x.Is_Arrived == 2).Select(x => x.Item_No));
            Assert.Equal(0, Db.Scalar<int>("SELECT is_arrived FROM oms_leopards_online.dispatch_details WHERE item_no = 'KI100000011'"));
        }

        [Theory]
        [InlineData("KIM19999999")] // no such bag
        [InlineData("KIM10000003")] // dispatched here, not yet unloaded from the van
        [InlineData("KIP10000021")]
        public async Task Bag_that_has_not_arrived_here_has_no_header(string bagNo)
        {
            // The third character picks the lookup: KIM19999999 and KIM10000003 have 'M', while
            // KIP10000021 has 'P'.
            var bag = bagNo[2] == 'M' ? await logic.GetArrivalByMBagNo(bagNo, Branch) : await logic.GetArrivalByPBagNo(bagNo, Branch);
            Assert.Null(bag.BagDetail);
        }
    }
}

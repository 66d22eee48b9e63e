/*
 * Exercises the rider packet-receive workflow of PacketReceiveLogic and PacketReceiveRepository
 * against a live database. xUnit builds a new instance for each test, so the constructor wipes and
 * reseeds branch 1401's couriers, issued CNs, dispatches and receives before every test, and no
 * test sees another's writes. Tests send requests built by Receive, which looks up the rider's
 * courier_id by code. They then check the returned message and object, or read the rows left
 * behind through the listing methods or direct SQL.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using ELROLIA_Models.Oms;
using MelbeFen.Oms;
using QuataTor.Oms;
using Xunit;

namespace NavDesk.Tests
{
    /// <summary>
    /// Material Receive > BMR through PacketReceiveLogic, as frmPacketReceive calls it. Branch 1401,
    /// riders 4001 and 4002; CNs are issued to a rider by book_courier rows (issued yesterday).
    /// </summary>
    public class PacketReceiveTests
    {
        public PacketReceiveTests()
        {
            // The seed is built so that each receive rule has one CN that triggers it.
            // KI400000001, 3 and 4 are issued to rider 4001: the cross join with n = 1, 3, 4 and
            // CONCAT('KI40000000', n) gives KI400000001, KI400000003 and KI400000004. KI400000002
            // is issued to 4002. KI400000003 also has a DP dispatch row. KI400000004 already has
            // an RC receive dated today. The COD range row is deleted so that the COD test can
            // insert it again on every run.
            Db.Exec(@"DELETE FROM oms_leopards.courier_receive WHERE branch_id = 1401;
                DELETE FROM elrolia.cod_ranges WHERE start_cn = 'KI400000005';
                DELETE FROM oms_leopards.book_courier WHERE branch_id = 1401;
                DELETE FROM oms_leopards.dispatch_details WHERE branch_id = 1401;
                DELETE FROM oms_leopards.courier WHERE branch_id = 1401;
                INSERT IGNORE INTO oms_leopards.city (city_id, city_name, barcode) VALUES (1401, 'BMR TEST', 'KI');
                INSERT IGNORE INTO oms_leopards.branch (branch_id, branch_code, branch_name) VALUES (1401, 'BMT', 'BMR TEST');
                INSERT INTO oms_leopards.courier (cour_code, cour_name, branch_id) VALUES ('4001', 'RIDER ONE', 1401), ('4002', 'RIDER TWO', 1401);
                INSERT INTO oms_leopards.book_courier (cn_number, origin_id, status, courier_id, cour_code, branch_id, activity)
                  SELECT CONCAT('KI40000000', n), '1401', 'CB', courier_id, cour_code, 1401, NOW() - INTERVAL 1 DAY
                  FROM oms_leopards.courier JOIN (SELECT 1 n UNION SELECT 3 UNION SELECT 4) t
                  WHERE branch_id = 1401 AND cour_code = '4001';
                INSERT INTO oms_leopards.book_courier (cn_number, origin_id, status, courier_id, cour_code, branch_id, activity)
                  SELECT 'KI400000002', '1401', 'CB', courier_id, cour_code, 1401, NOW() - INTERVAL 1 DAY
                  FROM oms_leopards.courier WHERE branch_id = 1401 AND cour_code = '4002';
                INSERT INTO oms_leopards.dispatch_details (item_no, origin_id, status, branch_id) VALUES ('KI400000003', 1401, 'DP', 1401);
                INSERT INTO oms_leopards.courier_receive (cn_number, receive_date, status, courier_id, origin_id, branch_id)
                  SELECT 'KI400000004', CURDATE(), 'RC', courier_id, 1401, 1401 FROM oms_leopards.courier WHERE branch_id = 1401 AND cour_code = '4001';");
        }

        /// <summary>
        /// The courier INSERT doesn't set courier_id, so a rider's id is only known by querying it
        /// by branch and code.
        /// </summary>
        static uint Rider(string code) =>
            Db.Scalar<uint>("SELECT courier_id FROM oms_leopards.courier WHERE branch_id = 1401 AND cour_code = @code", new { code });

        /// <summary>
        /// An empty rider code gives Courier_Id 0 without a lookup; the type 2 theory case relies
        /// on this. Pcs 2 and Weight 1500 are the values the first test reads back.
        /// </summary>
        static PacketReceiveModel Receive(string cn, string code, int type = 1) => new PacketReceiveModel
        {
            CN_Number = cn, Cour_Code = code, Courier_Id = code == "" ? 0 : Rider(code), Receive_Type_Id = type,
            Pcs = 2, Weight = 1500, Branch_Id = 1401, User_Id = 1
        };

        [Fact]
        public async Task Issued_CN_is_received_listed_and_deleted()
        {
            var logic = new PacketReceiveLogic();

            // KI400000001 was issued yesterday to 4001 and is neither dispatched nor received, so
            // every receive rule passes.
            var gr = await logic.AddCourierReceive(Receive("KI400000001", "4001"));

            Assert.True(gr.IsSuccessfullyExecuted && gr.GenericObject != null, gr.Message);
            // The listing filter is the rider id, today's date as a yyyy-MM-dd string and origin
            // 1401. The list also holds the seeded KI400000004, so the check below picks out the
            // CN by predicate.
            var today = new PacketReceiveModel { Courier_Id = Rider("4001"), Receive_Date = DateTime.Now.ToString("yyyy-MM-dd"), Origin_Id = 1401 };
            var row = Assert.Single(await logic.GetCourierReceiveByDate(today), r => r.CN_Number == "KI400000001");
            Assert.Equal(2, row.Pcs);
            Assert.Equal(1500m, row.Weight);

            // The delete is confirmed by listing again and finding the CN gone, not only by the
            // true return.
            Assert.True(await logic.DeleteCN("KI400000001", "", 1401));
            Assert.DoesNotContain(await logic.GetCourierReceiveByDate(today), r => r.CN_Number == "KI400000001");
        }

        [Fact]
        public async Task CN_in_a_COD_range_is_issued_to_the_branch_and_received()
        {
            // KI400000005 has no book_courier row, so it is found only through this COD range
            // (KI400000005 to KI400000006).
            Db.Exec("INSERT INTO elrolia.cod_ranges (start_cn, end_cn) VALUES ('KI400000005', 'KI400000006')");

            var gr = await new PacketReceiveLogic().AddCourierReceive(Receive("KI400000005", "4001"));

            Assert.True(gr.IsSuccessfullyExecuted && gr.GenericObject != null, gr.Message);
            Assert.Equal("RC", Db.Scalar<string>("SELECT status FROM oms_leopards.courier_receive WHERE cn_number = 'KI400000005'"));
            // CONCAT joins origin and status into one string, so a single scalar query checks both
            // fields of the book_courier row that the receive created.
            Assert.Equal("1401 CB", Db.Scalar<string>("SELECT CONCAT(origin_id, ' ', status) FROM oms_leopards.book_courier WHERE cn_number = 'KI400000005'"));
        }

        [Fact]
        public async Task Todays_bookings_of_a_rider_are_listed_and_a_request_without_rider_or_van_is_refused()
        {
            // One dropship booking for today, with staff_id equal to the rider code 4001 rather
            // than its courier_id.
            Db.Exec(@"DELETE FROM elrolia.rms_cod_booking_dropship WHERE origin_city_id = 1401;
                INSERT INTO elrolia.rms_cod_booking_dropship (booked_packet_cn, origin_city_id, staff_id, booked_packet_date) VALUES ('KI400000021', 1401, 4001, CURDATE())");
            var logic = new PacketReceiveLogic();

            var gr = await logic.GetEshipBookingByCourier(new PacketReceiveModel { Cour_Code = "4001", Branch_Id = 1401 }, false);
            // Assert.Single on the cast list proves that only the seeded booking matches rider
            // 4001 at branch 1401.
            Assert.Equal("KI400000021", Assert.Single((List<PacketReceiveModel>)gr.GenericObject).CN_Number);

            // No Cour_Code and no van are set, so the eship and retail lookups must both refuse
            // with the same message.
            var none = new PacketReceiveModel { Branch_Id = 1401 };
            Assert.Equal("Staff ID or Van No is Missing", (await logic.GetEshipBookingByCourier(none, false)).Message);
            Assert.Equal("Staff ID or Van No is Missing", (await logic.GetRetailBookingByCourier(none, false)).Message);
        }

        [Fact]
        public async Task Receive_reports_and_mail_numbering_leave_the_repository_usable()
        {
            var repo = new PacketReceiveRepository();
            string rider = Rider("4001").ToString();

            // The only courier_receive row for branch 1401 after the constructor is the seeded
            // KI400000004, so both reports expect exactly one row.
            Assert.Single(repo.Report(rider, "", DateTime.Today, 1401, 1, 0, 1).Rows);
            Assert.Single(repo.DateReport(rider, "", DateTime.Today, 1401, 1, 0).Rows);
            // No result is checked here. The test only needs the update not to throw, and the
            // DeleteCN afterwards still has to find and remove KI400000004.
            repo.UpdateCourierReceived(rider, "", DateTime.Today, 1401, 1, 1);

            Assert.True(await repo.DeleteCN("KI400000004", "", 1401));
        }

        /// <summary>
        /// Cases in order: KI400000009 was never seeded; KI400000002 belongs to 4002, and the
        /// message names that rider; KI400000003 has a DP dispatch; KI400000004 is already RC, and
        /// its message ends with a space that must match; KI400000002 as type 2 with no rider
        /// saves.
        /// </summary>
        [Theory]
        [InlineData("KI400000009", "4001", 1, "CN is not issued.")]
        [InlineData("KI400000002", "4001", 1, "Rider code is not valid. CN issued to '4002'")]
        [InlineData("KI400000003", "4001", 1, "CN already dispatched.")]
        [InlineData("KI400000004", "4001", 1, "CN already entered as 'RC' ")]
        [InlineData("KI400000002", "", 2, "Record saved successfully.")]
        public async Task Receive_rules_give_their_message(string cn, string code, int type, string message)
        {
            var logic = new PacketReceiveLogic();
            await logic.AddCourierReceive(Receive("KI400000001", "4001")); // a success first: its response must not leak

            var gr = await logic.AddCourierReceive(Receive(cn, code, type));

            Assert.Equal(message, gr.Message);
            // A response object is expected only on success, which among these cases is only the
            // type 2 row.
            Assert.Equal(type == 2, gr.GenericObject != null);
        }
    }
}

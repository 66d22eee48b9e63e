/*
 * Checks LocalRouteLogic against one seeded assignment of child route 9101 under master route 9001
 * at hub 1901. Turning the child route active must leave the existing active assignment at
 * is_active 1, and updating the assignment with Is_Active false must set it to 0. The test deletes
 * and reinserts its own rows first, so it can be run again.
 */
using System.Threading.Tasks;
using ELROLIA_Models.Oms;
using QuataTor.Oms;
using Xunit;

namespace NavDesk.Tests
{
    /// <summary>Local routes of hub 1901 through LocalRouteLogic, which frmMain creates: master 9001, child route 9101.</summary>
    public class LocalRouteTests
    {
        [Fact]
        public async Task Reactivating_a_child_route_keeps_its_assignment_and_the_active_assignment_is_ended()
        {
            Db.Exec(@"DELETE FROM oms_leopards.local_route_head WHERE local_route_head_id = 9001;
                DELETE FROM oms_leopards.local_route_details WHERE local_route_head_id = 9001;
                DELETE FROM oms_leopards.leopard_route_assign WHERE local_route_head_id = 9001;
                INSERT INTO oms_leopards.local_route_head (local_route_head_id, local_route_head_code, hub_id) VALUES (9001, 901, 1901);
                INSERT INTO oms_leopards.local_route_details (local_route_head_id, local_route_details_id, local_route_details_code, hub_id) VALUES (9001, 1, 9101, 1901);
                INSERT INTO oms_leopards.leopard_route_assign (local_route_head_id, local_route_details_id, child_route_code, hub_id, emp_no, start_date, is_active)
                VALUES (9001, 1, 9101, 1901, '90001', '2026-01-01', 1)");
            var logic = new LocalRouteLogic();

            Assert.True((await logic.ChangeChildRouteStatus(new LocalRouteAssignModel { Is_Active = true, Local_Route_Head_Id = 9001, Local_Route_Details_Id = 1, Hub_Id = 1901, Created_By = "1" })).IsValid);
            // The assignment was seeded active, so a value that stays at 1 shows the status change
            // did not reset it.
            Assert.Equal(1, Db.Scalar<int>("SELECT is_active FROM oms_leopards.leopard_route_assign WHERE local_route_head_id = 9001"));

            // The employee, child route code and start date match the seeded assignment row.
            var gr = await logic.UpdateLeopardAssignedRoute(new LocalRouteAssignModel { Emp_No = 90001, Old_Route_Code = "00901", Is_Active = false,
                Local_Route_Head_Id = 9001, Local_Route_Details_Id = 1, Local_Route_Details_Code = 9101, Hub_Id = 1901, Start_Date = "2026-01-01", Created_By = "1" });
            Assert.True(gr.IsValid, gr.Message);
            Assert.Equal(0, Db.Scalar<int>("SELECT is_active FROM oms_leopards.leopard_route_assign WHERE local_route_head_id = 9001"));
        }
    }
}

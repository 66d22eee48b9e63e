/*
 * Checks login, logout, user update and a few repository writes against the shared database. A
 * successful login stores the user as JSON in GConst.USER_DETAIL, along with the user id and
 * default city, which the start-up lists then use. A wrong password and an inactive user get the
 * same refusal. The static constructor adds two users with INSERT IGNORE: one inactive for the
 * refusal case and one for logout and update. The admin user and branch 1001 must already exist in
 * the database.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELROLIA_Models.Global;
using ELROLIA_Models.User;
using MelbeFen.Global;
using MelbeFen.User;
using Newtonsoft.Json;
using QuataTor.Global;
using QuataTor.Oms;
using QuataTor.User;
using TalroFen;
using Xunit;

namespace NavDesk.Tests
{
    public class LoginTests
    {
        static LoginTests()
        {
            Db.Exec(@"INSERT IGNORE INTO oms_leopards.oms_users (user_name, user_password, default_city_id, is_active)
                      VALUES ('inactive_test', 'secret1', 1001, 0), ('update_test', 'secret2', 1001, 1)");
        }

        [Fact]
        public async Task Seed_user_logs_in_and_the_start_up_lists_load()
        {
            var gr = await new LoginLogic().Login(new UserModel { User_Name = "admin", User_Password = "admin123" });

            Assert.True(gr.IsSuccessfullyExecuted && gr.IsValid, gr.Message);
            // The logged-in user is read back from the JSON that Login stored.
            var usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
            Assert.Equal("admin", usr.User_Name);
            Assert.Equal(usr.User_Id, GConst.USER_ID);
            Assert.Equal(1001u, GConst.Default_City_Id);

            Assert.Contains((await new BranchLogic().GetAllBranches()), b => b.Branch_Id == 1001 && b.Branch_Name == "KARACHI");
            Assert.Contains((await new CityLogic().GetAllCities()), c => c.City_Id == 1001);
            Assert.NotNull(await new CityLogic().GetAllDepartments());
            await new CommonLogic().GetProvinces(); // null when no province is set up; a query error throws
            Assert.NotNull(await new CourierLogic().GetAllCouriers(usr.Default_City_Id));
            Assert.NotNull(await new CourierTypeLogic().GetAllCouriersType());
            Assert.NotNull(await new LocalRouteLogic().GetLocalAreaType());
            Assert.NotNull(await new ShipmentTypeLogic().GetAllShipmentTypes());
            Assert.NotNull(await new ClientLogic().GetAllClients());
            Assert.NotNull(await new VanLogic().GetAllVans((int)usr.Default_City_Id));
        }

        [Fact]
        public async Task A_user_logs_out_and_is_updated_with_no_roles_or_cities()
        {
            // The seed insert does not set user_id, so it is read back by user name.
            uint id = Db.Scalar<uint>("SELECT user_id FROM oms_leopards.oms_users WHERE user_name = 'update_test'");
            Db.Exec("UPDATE oms_leopards.oms_users SET is_login = 1 WHERE user_id = @id", new { id });

            // Logout returns 1 here and clears the is_login flag that was set to 1 just above.
            Assert.Equal(1, await new UserRepository().Logout(id));
            Assert.Equal(0, Db.Scalar<int>("SELECT is_login FROM oms_leopards.oms_users WHERE user_id = @id", new { id }));

            // Roles and cities are empty lists, not null, and the update must still succeed and
            // store the new department.
            var usr = new UserModel { User_Id = id, Default_City_Id = 1001, Dept_Id = 2, Modified_By = "1", List_Of_App_Id = new List<string> { "1" },
                List_Of_Role_Id = new List<string> { "1" }, List_User_Roles = new List<RoleModel>(), List_Of_Cities_Id = new List<string>() };
            Assert.True(await new UserRepository().UpdateUser(usr));
            Assert.Equal(2, Db.Scalar<int>("SELECT dept_id FROM oms_leopards.oms_users WHERE user_id = @id", new { id }));
        }

        [Fact]
        public async Task Pin_codes_are_encoded_and_dimensions_keep_their_height()
        {
            Db.Exec(@"DELETE FROM oms_leopards.oms_nav_pincode WHERE pin_code = '7070'; INSERT INTO oms_leopards.oms_nav_pincode (pin_code) VALUES ('7070');
                DELETE FROM oms_leopards.weight_dimension WHERE cn_number = 'KI100000099'");
            var repo = new CommonRepository();

            // UpdateNavPincode fills encrypted_code for the fresh 7070 row with the same value
            // that Encrypt gives for it.
            Assert.True(await repo.UpdateNavPincode());
            Assert.Equal(await repo.Encrypt("7070"), Db.Scalar<string>("SELECT encrypted_code FROM oms_leopards.oms_nav_pincode WHERE pin_code = '7070'"));

            var dim = new WeightDimentionModel { CN_Number = "KI100000099", Pcs = 1, Length = 10, Width = 20, Height = 30, Branch_Id = 1001, Activity_Date = "2026-01-01" };
            Assert.True(await repo.AddWeightDimentions(new List<WeightDimentionModel> { dim }));
            // The stored height of 30 is read back to check that it is saved as given.
            Assert.Equal(30m, Db.Scalar<decimal>("SELECT hight FROM oms_leopards.weight_dimension WHERE cn_number = 'KI100000099'"));
        }

        [Theory]
        [InlineData("admin", "wrong-password")]
        [InlineData("inactive_test", "secret1")]
        public async Task Wrong_password_or_inactive_user_is_refused(string user, string password)
        {
            var gr = await new LoginLogic().Login(new UserModel { User_Name = user, User_Password = password });

            // Both cases fail with one shared message and no user object, so the answer does not
            // tell which part was wrong.
            Assert.False(gr.IsValid);
            Assert.Null(gr.GenericObject);
            Assert.Equal("Invalid user name or password.", gr.Message);
        }
    }
}

using System.Linq;
using System.Threading.Tasks;
using ELROLIA_Models.User;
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
                      VALUES ('inactive_test', 'secret1', 1001, 0)");
        }

        [Fact]
        public async Task Seed_user_logs_in_and_the_start_up_lists_load()
        {
            var gr = await new LoginLogic().Login(new UserModel { User_Name = "admin", User_Password = "admin123" });

            Assert.True(gr.IsSuccessfullyExecuted && gr.IsValid, gr.Message);
            var usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
            Assert.Equal("admin", usr.User_Name);
            Assert.Equal(usr.User_Id, GConst.USER_ID);
            Assert.Equal(1001u, GConst.Defalut_City_Id);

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

        [Theory]
        [InlineData("admin", "wrong-password")]
        [InlineData("inactive_test", "secret1")]
        public async Task Wrong_password_or_inactive_user_is_refused(string user, string password)
        {
            var gr = await new LoginLogic().Login(new UserModel { User_Name = user, User_Password = password });

            Assert.False(gr.IsValid);
            Assert.Null(gr.GenericObject);
            Assert.Equal("Invalid user name or password.", gr.Message);
        }
    }
}

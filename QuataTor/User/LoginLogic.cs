/*
 * Sends the typed credentials to the user repository and turns its answer into a GenericResponse.
 * A returned user means success and is stored in GConst, null means a refused login, and an
 * exception becomes a failed execution carrying its message.
 */
using ELROLIA_IBusinessLogics.User;
using ELROLIA_IRepositories.User;
using ELROLIA_Models.User;
using MelbeFen.User;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using TalroFen;

namespace QuataTor.User
{
    public class LoginLogic : ILoginLogic
    {
        IUserRepository repo;
        /// <summary>
        /// One response object per LoginLogic, reused by every Login call. Each path rewrites all
        /// five fields, and the same instance is returned each time.
        /// </summary>
        GenericResponse gr;
        public LoginLogic()
        {
            repo = new UserRepository();
            gr = new GenericResponse();
        }

        /// <summary>
        /// On success the user is kept in GConst as JSON, with its id and default city, for the
        /// screens that read it back.
        /// </summary>
        public async Task<GenericResponse> Login(UserModel usr)
        {
            try
            {
                UserModel result = await repo.Login(usr);
                if (result != null)
                {
                    // The user is serialized with Newtonsoft.Json, and its id and default city are
                    // also kept as separate values.
                    GConst.USER_DETAIL = JsonConvert.SerializeObject(result);
                    GConst.USER_ID = result.User_Id;
                    GConst.Default_City_Id = result.Default_City_Id;
                    gr.GenericObject = result;
                    gr.IsSuccessfullyExecuted = true;
                    gr.IsValid = true;
                    gr.Message = GenericMessages.Ok();
                    gr.TypeOfMessage = GenericEnums.MessageType.success;
                }
                else
                {
                    gr.GenericObject = null;
                    // Executed but not valid: the repository answered without a user, and frmLogin
                    // shows this message as a failed login.
                    gr.IsSuccessfullyExecuted = true;
                    gr.IsValid = false;
                    gr.Message = "Invalid user name or password.";
                    gr.TypeOfMessage = GenericEnums.MessageType.error;
                }
            }
            catch (Exception ex)
            {
                gr.GenericObject = null;
                // Not executed: frmLogin's check then fails, and it shows the exception's message.
                gr.IsSuccessfullyExecuted = false;
                gr.IsValid = false;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                gr.Message = ex.Message;
            }
            return gr;
        }
    }
}

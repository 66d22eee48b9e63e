/*
 * Declares one login call that takes a UserModel and answers with a GenericResponse.
 */
using ELROLIA_Models.User;
using System.Threading.Tasks;
using TalroFen;

namespace ELROLIA_IBusinessLogics.User
{
    public interface ILoginLogic
    {
        Task<GenericResponse> Login(UserModel usr);
    }
}

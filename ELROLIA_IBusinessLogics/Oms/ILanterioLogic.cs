/*
 * Declares one call that turns a short CN string into a DaraResponseModel.
 */
using ELROLIA_Models.Oms;
using System.Threading.Tasks;

namespace ELROLIA_IBusinessLogics.Oms
{
    public interface ILanterioLogic
    {
        Task<DaraResponseModel> WithoutPrefixLanterio(string ShortCn);
    }
}

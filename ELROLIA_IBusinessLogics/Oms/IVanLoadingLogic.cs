/*
 * Declares van loading: add a load entry that reports a string result, delete a CN from a
 * transaction, and list loadings by transaction and branch.
 */
using ELROLIA_Models.Oms;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IBusinessLogics.Oms
{
    public interface IVanLoadingLogic
    {
        Task<string> Add(VanLoadingModel model);
        /// <summary>
        /// TransId is a double here but a long in GetVandLoadingByTransId, so callers convert
        /// between the two.
        /// </summary>
        Task<bool> DeleteCN(string Cn, double TransId, uint BranchId);
        Task<List<VanLoadingModel>> GetVandLoadingByTransId(long Trans_Id, uint branch_id);
    }
}

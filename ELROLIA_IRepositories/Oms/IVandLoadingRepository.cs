/*
 * Declares van loading storage: add a load, fetch a bag by number and branch as a GenericResponse,
 * delete a CN from a transaction, and list the loadings of a transaction.
 */
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalroFen;

namespace ELROLIA_IRepositories.Oms
{
    public interface IVandLoadingRepository
    {
        Task<String> Add(VanLoadingModel model);
        Task<GenericResponse> GetBag(string BagNo, uint Branch_id);
        Task<bool> DeleteCN(string Cn, double TransId, uint BranchId);
        Task<List<VanLoadingModel>> GetVandLoadingByTransId(long Trans_Id, UInt32 branch_id);
    }
}

using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using MelbeFen.Oms;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalroFen;

namespace QuataTor.Oms
{
    public class VanLoadingLogic : IVanLoadingLogic
    {
        IVandLoadingRepository repo;
        public VanLoadingLogic()
        {
            repo = new VandLoadingRepository();
        }

        public async Task<string> Add(VanLoadingModel model)
        {
            return await repo.Add(model);
        }
        public async Task<GenericResponse> GetBag(string BagNo, uint Branch_id)
        {
            return await repo.GetBag(BagNo, Branch_id);
        }
        public async Task<bool> DeleteCN(string Cn, double TransId, uint BranchId)
        {
            return await repo.DeleteCN(Cn, TransId, BranchId);
        }
        public async Task<List<VanLoadingModel>> GetVandLoadingByTransId(long Trans_Id, uint branch_id)
        {
            return await repo.GetVandLoadingByTransId(Trans_Id, branch_id);
        }
    }
}

/*
 * Thin business layer over one VanRepository created in the constructor. GetAllVans passes the
 * branch id straight through, as an int, unlike the uint branch ids elsewhere.
 */
using ELROLIA_IBusinessLogics.Global;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MelbeFen.Global;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuataTor.Global
{
    public class VanLogic : IVanLogic
    {
        IVanRepository repo;
        public VanLogic()
        {
            repo = new VanRepository();
        }

        public async Task<List<VanModel>> GetAllVans(int BranchId)
        {
            return await repo.GetAllVans(BranchId);
        }
    }
}

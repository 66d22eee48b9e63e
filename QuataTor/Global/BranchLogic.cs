/*
 * Thin business layer over the branch repository: the constructor creates its own
 * BranchRepository, and GetAllBranches returns that repository's list unchanged.
 */
using ELROLIA_IBusinessLogics.Global;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MelbeFen.Global;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuataTor.Global
{
    public class BranchLogic : IBranchLogic
    {
        IBranchRepository repo;
        public BranchLogic()
        {
            repo = new BranchRepository();
        }

        public async Task<List<BranchModel>> GetAllBranches()
        {
            return await repo.GetAllBranches();
        }
    }
}

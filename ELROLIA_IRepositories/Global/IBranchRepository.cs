/*
 * Declares data-layer branch reads: a plain list of branches and a list grouped by name. It also
 * declares a grouped-by-name city list that returns CityModel items from this branch repository.
 */
using ELROLIA_Models.Global;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Global
{
    public interface IBranchRepository
    {
        Task<List<BranchModel>> GetAllBranches();
        Task<List<BranchModel>> GetAllBranchesGroupByName();
        Task<List<CityModel>> GetAllCitiesGroupByName();
    }
}

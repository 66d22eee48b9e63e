/*
 * Declares van storage: list vans per branch, list open vans with a TransId that defaults to 0,
 * add a van, and check for a duplicate. The check takes Van_No as an int, though VanModel stores
 * it as a string.
 */
using ELROLIA_Models.Global;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Global
{
    public interface IVanRepository
    {
        Task<List<VanModel>> GetAllVans(int BranchId);
        Task<List<VanModel>> GetOpenVans(uint BranchId, Int64 TransId = 0);
        Task<bool> AddTransport(VanModel model);
        Task<bool> CheckVanNoAlreadyExistWithBranhID(int Van_No, int Station_ID);
    }
}

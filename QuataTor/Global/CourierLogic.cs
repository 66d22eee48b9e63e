/*
 * Thin business layer over one CourierRepository created in the constructor. GetAllCouriers passes
 * the branch id straight through, so the repository alone decides which couriers match.
 */
using ELROLIA_IBusinessLogics.Global;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MelbeFen.Global;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuataTor.Global
{
    public class CourierLogic : ICourierLogic
    {
        ICourierRepository repo;
        public CourierLogic()
        {
            repo = new CourierRepository();
        }

        public async Task<List<CourierModel>> GetAllCouriers(uint branch_id)
        {
            return await repo.GetAllCouriers(branch_id);
        }
    }
}

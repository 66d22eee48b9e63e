/*
 * Thin business layer over one CourierTypeRepository created in the constructor.
 * GetAllCouriersType returns the result of the repository's GetAllCourierType, whose name differs
 * from the interface method's.
 */
using ELROLIA_IBusinessLogics.Global;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MelbeFen.Global;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuataTor.Global
{
    public class CourierTypeLogic : ICourierTypeLogic
    {
        ICourierTypeRepository repo;
        public CourierTypeLogic()
        {
            repo = new CourierTypeRepository();
        }

        public async Task<List<CourierTypeModel>> GetAllCouriersType()
        {
            return await repo.GetAllCourierType();
        }
    }
}

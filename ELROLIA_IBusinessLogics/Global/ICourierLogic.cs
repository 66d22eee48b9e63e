/*
 * Declares a business-layer read of couriers, filtered by an unsigned branch id.
 */
using ELROLIA_Models.Global;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IBusinessLogics.Global
{
    public interface ICourierLogic
    {
        Task<List<CourierModel>> GetAllCouriers(uint branch_id);
    }
}

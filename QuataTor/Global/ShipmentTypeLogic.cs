/*
 * Thin business layer over one ShipmentTypeRepository created in the constructor;
 * GetAllShipmentTypes returns that repository's list unchanged, with no filtering here.
 */
using ELROLIA_IBusinessLogics.Global;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MelbeFen.Global;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuataTor.Global
{
    public class ShipmentTypeLogic : IShipmentTypeLogic
    {
        IShipmentTypeRepository repo;
        public ShipmentTypeLogic()
        {
            repo = new ShipmentTypeRepository();
        }

        public async Task<List<ShipmentTypeModel>> GetAllShipmentTypes()
        {
            return await repo.GetAllShipmentTypes();
        }
    }
}

/*
 * Declares a parameterless business-layer read that returns ShipmentTypeModel items.
 */
using ELROLIA_Models.Global;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IBusinessLogics.Global
{
    public interface IShipmentTypeLogic
    {
        Task<List<ShipmentTypeModel>> GetAllShipmentTypes();
    }
}

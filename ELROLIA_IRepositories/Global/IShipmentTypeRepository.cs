/*
 * Declares one parameterless data-layer read that returns ShipmentTypeModel items.
 */
using ELROLIA_Models.Global;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Global
{
    public interface IShipmentTypeRepository
    {
        Task<List<ShipmentTypeModel>> GetAllShipmentTypes();
    }
}

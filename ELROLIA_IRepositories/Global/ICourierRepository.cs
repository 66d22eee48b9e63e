/*
 * Declares courier storage: list couriers per branch or globally, add one, check a code within a
 * station, and delete one by id. Station_ID and Cour_ID are signed ints while CourierModel uses
 * uint ids, so callers must cast.
 */
using ELROLIA_Models.Global;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Global
{
    public interface ICourierRepository
    {
        Task<List<CourierModel>> GetAllCouriers(uint branch_id);
        Task<List<CourierModel>> GetAllGlobalCouriers();
        Task<bool> AddCourier(CourierModel model);
        Task<bool> CheckCourierCodeExists(int Station_ID, string Cour_Code);
        Task<bool> DeleteCourierByID(int Cour_ID);
    }
}

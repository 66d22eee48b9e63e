/*
 * Declares van arrival storage: read arrivals by transaction id, with a separate Ngp variant, add
 * an arrival from a DispatchModel, update one item against a transaction, delete an item, and
 * report.
 */
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Oms
{
    public interface IVanArrivalRepository
    {
        Task<ArrivalViewModel> GetVanArrivalByTransId(long Trans_Id, uint branch_id);
        /// <summary>
        /// item_type is a plain int, so this signature does not limit which codes are valid.
        /// </summary>
        Task<bool> UpdateVanArrival(string item,long transid,int item_type);
        Task<bool> AddVanArrival(DispatchModel model);
        Task<ArrivalViewModel> GetNgpArrivalByTransId(long Trans_Id, uint branch_id);
        Task<bool> DeleteCn(string item, uint branch);
        Task<List<VanArrivalModel>> VanArrivalReport(long gatepass,bool is_none_gp,uint branch_id);
    }
}

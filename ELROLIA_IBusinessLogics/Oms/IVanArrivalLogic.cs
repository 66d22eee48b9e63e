/*
 * Declares van arrival handling. A caller reads an arrival view by transaction id through
 * GetVanArrivalByTransId or GetNgpArrivalByTransId, records an arrival from a DispatchModel,
 * deletes an item, and runs a report.
 */
using ELROLIA_Models.Oms;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalroFen;

namespace ELROLIA_IBusinessLogics.Oms
{
    public interface IVanArrivalLogic
    {
        Task<ArrivalViewModel> GetVanArrivalByTransId(long Trans_Id, uint branch_id);
        Task<ArrivalViewModel> GetNgpArrivalByTransId(long Trans_Id, uint branch_id);
        Task<GenericResponse> AddVanArrival(DispatchModel model);
        Task<bool> DeleteCn(string item, uint branch);
        /// <summary>
        /// The gatepass number is a long, the same type as the Trans_Id of the two lookups.
        /// </summary>
        Task<List<VanArrivalModel>> VanArrivalReport(long gatepass, bool is_none_gp, uint branch_id);
    }
}

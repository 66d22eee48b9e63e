/*
 * Declares arrival operations for MBag and PBag bags in matching sets. For each kind, a caller can
 * look up a bag by number and branch, record an arrival from a view model plus an ArrivalModel,
 * and remove one item from the bag. A date report lists arrivals for a branch.
 */
using ELROLIA_Models.Oms;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalroFen;

namespace ELROLIA_IBusinessLogics.Oms
{
    public interface IArrivalLogic
    {
        Task<ArrivalViewModel> GetArrivalByMBagNo(string bag_no, uint branch_id);
        Task<GenericResponse> AddMBagArrival(ArrivalViewModel bag, ArrivalModel model);
        Task<bool> DeleteMbagArrival(string Bag, string Item,uint BranchId);
        Task<ArrivalViewModel> GetArrivalByPBagNo(string bag_no, uint branch_id);
        Task<GenericResponse> AddPBagArrival(ArrivalViewModel bag, ArrivalModel model);
        Task<bool> DeletePbagArrival(string Bag, string Item, uint BranchId);
        Task<List<ArrivalModel>> ArrivalReportByDate(string date, uint branch_id);
    }
}

/*
 * Declares arrival storage for MBag and PBag bags: add an arrival, read one by bag number and
 * branch, and delete an item, plus per-bag, per-date and per-van reports. The add methods here
 * return bool, while the add methods of IArrivalLogic return GenericResponse.
 */
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Oms
{
    public interface IArrivalRepository
    {
        Task<bool> AddMBagArrival(ArrivalModel model);
        Task<ArrivalViewModel> GetArrivalByMBagNo(string bag_no, uint branch_id);
        Task<bool> AddPBagArrival(ArrivalModel model);
        Task<ArrivalViewModel> GetArrivalByPBagNo(string bag_no, uint branch_id);
        Task<bool> DeleteMbagArrival(string Bag, string Item,uint BranchId);
        Task<bool> DeletePbagArrival(string Bag, string Item, uint BranchId);
        /// <summary>
        /// Has the same parameters as IDispatchRepository.MBagReport but returns ArrivalModel rows.
        /// </summary>
        Task<List<ArrivalModel>> MBagReport(string cn, bool IsOnline);
        Task<List<ArrivalModel>> PBagReport(string cn, bool IsOnline);
        Task<List<ArrivalModel>> ArrivalReportByDate(string date, uint branch_id);
        Task<List<ArrivalModel>> MBagArrivalByVanReport(string van_no, string date, uint branch_id);
    }
}

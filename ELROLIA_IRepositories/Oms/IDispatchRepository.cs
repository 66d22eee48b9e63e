/*
 * Declares dispatch storage: add normal or direct dispatches, read by bag or PBag, check an item's
 * dispatch state against a status, delete CNs or whole bags, and produce bag, date, van loading
 * and tracking reports. Unlike IDispatchLogic, the add methods take no reforward flag.
 */
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalroFen;

namespace ELROLIA_IRepositories.Oms
{
    public interface IDispatchRepository
    {
        Task<GenericResponse> AddDispatch(DispatchModel model);
        Task<List<DispatchModel>> GetByBagNo(string cn);
        Task<DispatchModel> GetByPBag(string pbag, uint BranchId);
        Task<List<DispatchModel>> PBagReport(string cn, bool IsOnline);
        Task<List<DispatchModel>> MBagReport(string cn, bool IsOnline);
        Task<GenericResponse> IsDispatched(string item_no, string current_status);
        Task<bool> DeleteCN(string Cn, string BagNo, uint BranchId);
        Task<bool> DeleteMbagCN(string Cn, string BagNo, uint BranchId);
        Task<List<DispatchModel>> DispatchReportByDate(string date, uint branch_id);
        Task<List<DispatchModel>> BagReport(string item, string bag_type);
        Task<List<DispatchModel>> VanLoadingReport(string DateFrom, string DateTo, uint BranchId);
        Task<List<TrackinigViewModel>> TrackingByCn(string Cn_Number);
        Task<GenericResponse> AddDirectDispatch(DispatchModel model);
        /// <summary>
        /// Deleting a whole bag also takes the user id, which the CN deletes do not take.
        /// </summary>
        Task<bool> DeleteBag(string Bag_No, string Bag_Type, uint BranchId, uint User_Id);
    }
}

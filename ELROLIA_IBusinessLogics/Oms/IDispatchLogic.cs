/*
 * Declares dispatch operations on CNs and bags: add a normal or direct dispatch, look up or report
 * on bags, delete a CN from a bag or an MBag, and track a CN. Both add methods share an optional
 * reforward flag.
 */
using ELROLIA_Models.Oms;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalroFen;

namespace ELROLIA_IBusinessLogics.Oms
{
    public interface IDispatchLogic
    {
        /// <summary>
        /// An optional default declared on an interface method applies to calls made through the
        /// interface, so leaving out reforward here passes false, whatever default the implementing
        /// class declares.
        /// </summary>
        Task<GenericResponse> AddDispatch(DispatchModel model, bool reforward = false);
        Task<List<DispatchModel>> GetByBagNo(string cn);
        Task<bool> DeleteCN(string Cn, string BagNo, uint BranchId);
        Task<GenericResponse> AddDirectDispatch(DispatchModel model, bool reforward = false);
        Task<bool> DeleteMbagCN(string Cn, string BagNo, uint BranchId);
        Task<List<TrackinigViewModel>> TrackingByCn(string Cn_Number);
        Task<List<DispatchModel>> DispatchReportByDate(string date, uint branch_id);
        Task<List<DispatchModel>> PBagReport(string cn, bool IsOnline);
        Task<List<DispatchModel>> MBagReport(string cn, bool IsOnline);
    }
}

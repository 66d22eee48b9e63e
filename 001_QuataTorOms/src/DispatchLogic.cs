using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using MelbeFen.Oms;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalroFen;

namespace QuataTor.Oms
{
    public class DispatchLogic : IDispatchLogic
    {
        IDispatchRepository repo;
        public DispatchLogic()
        {
            repo = new DispatchRepository();
        }

        public async Task<GenericResponse> AddDispatch(DispatchModel model)
        {
            return await repo.AddDispatch(model);
        }
        public async Task<List<DispatchModel>> GetByBagNo(string cn)
        {
            return await repo.GetByBagNo(cn);
        }
        public async Task<bool> DeleteCN(string Cn, string BagNo, uint BranchId)
        {
            return await repo.DeleteCN(Cn, BagNo, BranchId);
        }
        public async Task<GenericResponse> AddDirectDispatch(DispatchModel model)
        {
            return await repo.AddDirectDispatch(model);
        }
        public async Task<DispatchModel> GetByPBag(string pbag, uint BranchId)
        {
            return await repo.GetByPBag(pbag, BranchId);
        }
        public async Task<bool> DeleteMbagCN(string Cn, string BagNo, uint BranchId)
        {
            return await repo.DeleteMbagCN(Cn, BagNo, BranchId);
        }
        public async Task<List<TrackinigViewModel>> TrackingByCn(string Cn_Number)
        {
            return await repo.TrackingByCn(Cn_Number);
        }
        public async Task<List<DispatchModel>> DispatchReportByDate(string date, uint branch_id)
        {
            return await repo.DispatchReportByDate(date, branch_id);
        }
        public async Task<List<DispatchModel>> PBagReport(string cn, bool IsOnline)
        {
            return await repo.PBagReport(cn, IsOnline);
        }
        public async Task<List<DispatchModel>> MBagReport(string cn, bool IsOnline)
        {
            return await repo.MBagReport(cn, IsOnline);
        }
    }
}

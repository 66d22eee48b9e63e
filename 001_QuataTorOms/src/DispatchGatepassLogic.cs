using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using MelbeFen.Oms;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalroFen;

namespace QuataTor.Oms
{
    public class DispatchGatepassLogic : IDispatchGatepassLogic
    {
        IDispatchGatepassRepository repo;
        public DispatchGatepassLogic()
        {
            repo = new DispatchGatepassRepository();
        }

        public async Task<double> Add(GatepassModel model)
        {
            return await repo.Add(model);
        }
        public async Task<List<GatepassModel>> GatepassOpenList(uint BranchId)
        {
            return await repo.GatepassOpenList(BranchId);
        }
        public async Task<string> GatePassClose(long trans_id, int Branch_Id, bool Local, bool OnlineApp)
        {
            return await repo.GatePassClose(trans_id, Branch_Id, Local, OnlineApp);
        }
        public async Task<List<GPSummeryModel>> getGatepassSummery(double Trans_Id, uint Branch_Id)
        {
            return await repo.getGatepassSummery(Trans_Id, Branch_Id);
        }
        public async Task<GatePassReportView> GatePassReport(long trans_id, int Branch_Id, bool Close, bool Local, bool OnlineApp)
        {
            return await repo.GatePassReport(trans_id, Branch_Id, Close, Local, OnlineApp);
        }
        public async Task<List<GatepassModel>> GatepassReportByDate(string date, uint branch_id)
        {
            return await repo.GatepassReportByDate(date, branch_id);
        }
    }
}

/*
 * Declares gatepass operations: add a gatepass, list the open ones for a branch, close one, and
 * read its summary, full report and per-date list.
 */
using ELROLIA_Models.Oms;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalroFen;

namespace ELROLIA_IBusinessLogics.Oms
{
    public interface IDispatchGatepassLogic
    {
        Task<GenericResponse> Add(GatepassModel model);
        Task<List<GatepassModel>> GatepassOpenList(uint BranchId);
        /// <summary>
        /// The outcome comes back as a string rather than a GenericResponse as Add returns; Local
        /// and OnlineApp are independent flags.
        /// </summary>
        Task<string> GatePassClose(long trans_id, int Branch_Id, bool Local, bool OnlineApp);
        Task<List<GPSummeryModel>> getGatepassSummery(double Trans_Id, uint Branch_Id);
        Task<GatePassReportView> GatePassReport(long trans_id, int Branch_Id);
        Task<List<GatepassModel>> GatepassReportByDate(string date, uint branch_id);
    }
}

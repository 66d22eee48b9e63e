/*
 * Declares gatepass storage and reporting. A caller can create and update gatepasses, list the
 * open ones, and close, print and report on them. It can also read their dispatch rows, final
 * statuses, details and summary, track a CN, and run a daily movement report filtered by zone,
 * city, hub and date range.
 */
using ELROLIA_Models;
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Oms
{
    public interface IDispatchGatepassRepository
    {
        /// <summary>
        /// Add yields a double while Update yields a long, and the trans ids below mix long and
        /// double, so values must be converted between calls.
        /// </summary>
        Task<double> Add(GatepassModel model);
        Task<long> Update(GatepassModel model);
        Task<List<GatepassModel>> GatepassOpenList(uint BranchId);
        Task<List<GatepassModel>> GatepassList();
        Task<GatepassModel> CloseGatePass(long trans_id);
        /// <summary>
        /// Takes Close, Local and OnlineApp flags that the logic-layer GatePassReport signature
        /// lacks.
        /// </summary>
        Task<GatePassReportView> GatePassReport(long trans_id, int Branch_Id, bool Close, bool Local, bool OnlineApp);
        Task<string> GatePassClose(long trans_id, int Branch_Id, bool Local, bool OnlineApp);
        Task<GatePassReportView> GatePassPrint(long trans_id, int Branch_Id, bool Close, bool Local);
        Task<GatepassModel> JobCardReport(long trans_id, int Branch_Id);
        Task<List<GatepassModel>> GatepassReportByDate(string date, uint branch_id);
        Task<List<GpDispatchViewModel>> getDispatchdata(double Trans_Id, int Branch_Id);
        Task<List<GpFinalStatusViewModel>> getFinalStatus(double Trans_Id);
        Task<List<GatepassModel>> getGatepassDetail(double Trans_Id);
        Task<List<GPSummeryModel>> getGatepassSummery(double Trans_Id, uint Branch_Id);
        Task<List<TrackinigViewModel>> OnlineTrackingByCn(string Cn_Number);
        Task<List<DailyMovementtModel>> DailyMovementReport(string Zone, int CityId, int HubId, string DateFrom, string DateTo);
    }
}

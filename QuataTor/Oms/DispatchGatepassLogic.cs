using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using MelbeFen.Oms;
using System;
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

        /// <summary>
        /// A new gatepass needs a route, a van and a driver. It is saved open (the repository writes
        /// Is_Open as given), and the response carries the gatepass ID as a long.
        /// </summary>
        public async Task<GenericResponse> Add(GatepassModel model)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                if (model.Route_Id == 0)
                    gr.Message = "Route is required";
                else if (String.IsNullOrWhiteSpace(model.Van_No))
                    gr.Message = "Van No is required";
                else if (String.IsNullOrWhiteSpace(model.Driver_Name))
                    gr.Message = "Driver name is required";
                if (gr.Message != null)
                {
                    gr.IsValid = false;
                    gr.TypeOfMessage = GenericEnums.MessageType.Warning;
                    return gr;
                }
                model.Is_Open = true;
                gr.GenericObject = Convert.ToInt64(await repo.Add(model));
                gr.Message = "Gatepass saved";
                gr.TypeOfMessage = GenericEnums.MessageType.success;
            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.Message = ex.Message;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
            }
            return gr;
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
        /// <summary>
        /// The manifest of one of the branch's own gatepasses, from the local tables (not the
        /// online app). The repository's Close argument is matched against is_open: the closed
        /// gatepass's header is read first, and the open one's when it is not closed yet.
        /// </summary>
        public async Task<GatePassReportView> GatePassReport(long trans_id, int Branch_Id)
        {
            var rpt = await repo.GatePassReport(trans_id, Branch_Id, false, true, false);
            if (rpt.Gatepass == null)
            {
                rpt = await repo.GatePassReport(trans_id, Branch_Id, true, true, false);
            }
            return rpt;
        }
        public async Task<List<GatepassModel>> GatepassReportByDate(string date, uint branch_id)
        {
            return await repo.GatepassReportByDate(date, branch_id);
        }
    }
}

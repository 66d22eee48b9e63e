/*
 * Passes incident lookups, saves, deletes and reports to an incident repository and wraps each
 * outcome in a GenericResponse. Every method except GetIncidentType catches exceptions and turns
 * them into a failed response carrying the exception message. One repository and one response
 * object are created per instance and reused by all calls. A field set by one call therefore stays
 * set until a later call on the same instance overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Oms;
using MelbeFen.Oms;
using TalroFen;
using ELROLIA_Models.Oms;
using ELROLIA_Models.Global;

namespace QuataTor.Oms
{
    public class IncidentLogic : IIncidentLogic
    {
        /// <summary>
        /// Created in the constructor and used as the only data source by every method here.
        /// </summary>
        IIncidentRepository repo;
        /// <summary>
        /// Single response object returned by every wrapping method. Add and Delete set only the
        /// flag and the message, so GenericObject and TypeOfMessage keep whatever an earlier call
        /// on this instance left in them.
        /// </summary>
        GenericResponse gr;
        public IncidentLogic()
        {
            repo = new IncidentRepository();
            gr = new GenericResponse();
        }

        public async Task<GenericResponse> GetByCN(string CN)
        {
            try
            {
                gr.GenericObject = await repo.GetByCN(CN);
                gr.IsSuccessfullyExecuted = true;
                gr.Message = GenericMessages.Ok();
                gr.TypeOfMessage = GenericEnums.MessageType.success;
            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                gr.Message = ex.Message;
            }
            return gr;
        }

        public async Task<GenericResponse> Add(IncidentModel model)
        {
            try
            {
                var r = await repo.Add(model);
                // The repository reports the save as a boolean, so false gives a failed response
                // without any exception being raised.
                if (r)
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "Successfully saved.";
                    return gr;
                }
                gr.IsSuccessfullyExecuted = false;
                gr.Message = "Error occured";
                return gr;
            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.Message = ex.Message;
                return gr;
            }
        }

        public async Task<GenericResponse> Delete(string cn, int branch_id)
        {
            try
            {
                var r = await repo.Delete(cn, branch_id);
                if (r)
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "Successfully Deleted.";
                    return gr;
                }
                gr.IsSuccessfullyExecuted = false;
                gr.Message = "Error occured";
                return gr;
            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.Message = ex.Message;
                return gr;
            }
        }

        /// <summary>
        /// Returns the repository list directly, with no try block, so exceptions reach the caller
        /// instead of becoming a failed response.
        /// </summary>
        public async Task<List<IncidentTypeModel>> GetIncidentType()
        {
            return await repo.GetIncidentType();
        }

        /// <summary>
        /// All filters pass through unchanged, with the dates kept as strings; no parsing or
        /// checking of empty filters happens here.
        /// </summary>
        public async Task<GenericResponse> IncidentReport(long TransId, string IncidentType, string DateFrom, string DateTo, string Zone, string City, string Hub)
        {
            try
            {
                gr.GenericObject = await repo.IncidentReport(TransId, IncidentType, DateFrom, DateTo, Zone, City, Hub);
                gr.IsSuccessfullyExecuted = true;
                gr.Message = GenericMessages.Ok();
                gr.TypeOfMessage = GenericEnums.MessageType.success;
            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                gr.Message = ex.Message;
            }
            return gr;
        }
    }
}

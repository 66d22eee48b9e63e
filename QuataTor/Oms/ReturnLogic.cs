/*
 * Adds consignments to return-to-origin bags and reads back return data by item number, by bag
 * number and through bag reports, all via one ReturnRepository. Adding calls CheckMbagPrint first
 * and refuses the bag when that returns true. The response-building methods reuse one
 * GenericResponse held by the instance. The report and delete methods return repository results
 * directly and let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Oms;
using MelbeFen.Oms;
using TalroFen;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;

namespace QuataTor.Oms
{
    public class ReturnLogic : IReturnLogic
    {
        IReturnRepository repo;
        GenericResponse gr;
        public ReturnLogic()
        {
            repo = new ReturnRepository();
            gr = new GenericResponse();
        }

        public async Task<GenericResponse> AddReturnToOrigin(DispatchModel model)
        {
            try
            {
                // A true result means the bag is reported closed. The add is then skipped and the
                // response is flagged executed but invalid.
                var res = await repo.CheckMbagPrint(model.Mbag, model.Branch_Id);
                if (!res)
                {
                    // The model is returned only when the insert succeeded; a false result gives
                    // the message "failed" with a null object.
                    bool r = await repo.AddReturnToOrigin(model);
                    gr.GenericObject = r ? model : null;
                    gr.IsSuccessfullyExecuted = r;
                    gr.Message = r ? "ok" : "failed";
                }
                else
                {
                    gr.GenericObject = null;
                    gr.IsSuccessfullyExecuted = true;
                    gr.IsValid = false;
                    gr.Message = "Bag is already closed";
                }
                return gr;
            }
            catch (Exception ex)
            {
                gr.GenericObject = null;
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                gr.Message = ex.Message;
                return gr;
            }
        }

        /// <summary>
        /// Whatever the repository returns, including null, is reported as success with the message
        /// "ok".
        /// </summary>
        public async Task<GenericResponse> GetByItemNo(string ItemNo)
        {
            try
            {
                var res = await repo.GetByItemNo(ItemNo);
                gr.GenericObject = res;
                gr.IsSuccessfullyExecuted = true;
                gr.Message = "ok";
                return gr;
            }
            catch (Exception ex)
            {
                gr.GenericObject = null;
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                gr.Message = ex.Message;
                return gr;
            }
        }

        /// <summary>
        /// Same wrapping as GetByItemNo, keyed by bag number.
        /// </summary>
        public async Task<GenericResponse> GetReturnByBagNo(string bagno)
        {
            try
            {
                var res = await repo.GetReturnByBagNo(bagno);
                gr.GenericObject = res;
                gr.IsSuccessfullyExecuted = true;
                gr.Message = "ok";
                return gr;
            }
            catch (Exception ex)
            {
                gr.GenericObject = null;
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                gr.Message = ex.Message;
                return gr;
            }
        }

        /// <summary>
        /// Rethrows any repository exception unchanged instead of building a failed response.
        /// </summary>
        public async Task<List<DispatchModel>> MBagReport(string bag_no)
        {
            try
            {
                return await repo.MBagReport(bag_no);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the repository task without awaiting it, so no error handling happens here.
        /// </summary>
        public Task<bool> DeleteMbagCN(string Cn, string BagNo, uint BranchId)
        {
            return repo.DeleteMbagCN(Cn, BagNo, BranchId);
        }

        /// <summary>
        /// Same pass-through with rethrow as MBagReport, using the repository's PBagReport.
        /// </summary>
        public async Task<List<DispatchModel>> PBagReport(string bag_no)
        {
            try
            {
                return await repo.PBagReport(bag_no);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the repository task without awaiting it, passing the CN, bag number and branch
        /// unchanged.
        /// </summary>
        public Task<bool> DeleteCN(string Cn, string BagNo, uint BranchId)
        {
            return repo.DeleteCN(Cn, BagNo, BranchId);
        }


    }
}

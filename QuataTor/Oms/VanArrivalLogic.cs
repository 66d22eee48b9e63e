/*
 * Business layer for receiving items at a branch by trip. The two lookups, the delete and the
 * report pass straight to the van arrival repository, while AddVanArrival saves one scanned item
 * and wraps the outcome in a GenericResponse.
 */
using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using MelbeFen.Oms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalroFen;

namespace QuataTor.Oms
{
    public class VanArrivalLogic : IVanArrivalLogic
    {
        IVanArrivalRepository repo;
        /// <summary>
        /// Created once in the constructor and shared by every AddVanArrival call on this instance.
        /// The same object is returned each time. IsValid is never set here, so it keeps its
        /// initial value.
        /// </summary>
        GenericResponse gr;
        public VanArrivalLogic()
        {
            repo = new VanArrivalRepository();
            gr = new GenericResponse();
        }

        public async Task<ArrivalViewModel> GetVanArrivalByTransId(long Trans_Id, uint branch_id)
        {
            return await repo.GetVanArrivalByTransId(Trans_Id, branch_id);
        }

        public async Task<ArrivalViewModel> GetNgpArrivalByTransId(long Trans_Id, uint branch_id)
        {
            return await repo.GetNgpArrivalByTransId(Trans_Id, branch_id);
        }

        public async Task<GenericResponse> AddVanArrival(DispatchModel model)
        {
            try
            {
                var rs = await repo.AddVanArrival(model);
                // On success the item is looked up again by trip and branch, matching its
                // upper-cased number. For example, "ab12" is sought as "AB12", and no match leaves
                // GenericObject null. A null lookup result throws and ends in the catch.
                gr.IsSuccessfullyExecuted = rs;
                // The stored row is read back, with its origin and destination names.
                gr.GenericObject = rs ? (await repo.GetVanArrivalByTransId(model.Trans_Id, model.Branch_Id)).DpList.FirstOrDefault(x => x.Item_No == model.Item_No.ToUpper()) : null;
                gr.Message = rs ? "ok" : GenericMessages.Error();
                gr.TypeOfMessage = rs ? GenericEnums.MessageType.success : GenericEnums.MessageType.error;
            }
            catch (Exception ex)
            {
                // Every field the try writes is reset here, so nothing from an earlier call leaks
                // into a failed one.
                gr.IsSuccessfullyExecuted = false;
                gr.GenericObject = null;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                // A bag arrives once per branch: arrival_bag's key refuses it again.
                gr.Message = ex.Message.Contains("Duplicate entry") ? "duplicate: received already" : ex.Message;
            }
            return gr;
        }

        public async Task<bool> DeleteCn(string item, uint branch)
        {
            return await repo.DeleteCn(item, branch);
        }

        public async Task<List<VanArrivalModel>> VanArrivalReport(long gatepass, bool is_none_gp, uint branch_id)
        {
            return await repo.VanArrivalReport(gatepass, is_none_gp, branch_id);
        }
    }
}

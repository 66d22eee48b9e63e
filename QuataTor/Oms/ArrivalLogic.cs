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
    public class ArrivalLogic : IArrivalLogic
    {
        IArrivalRepository repo;
        public ArrivalLogic()
        {
            repo = new ArrivalRepository();
        }

        public async Task<ArrivalViewModel> GetArrivalByMBagNo(string bag_no, uint branch_id)
        {
            return await repo.GetArrivalByMBagNo(bag_no, branch_id);
        }
        /// <summary>
        /// Saves an item (P bag or open CN) scanned out of the M bag loaded in <paramref name="bag"/>.
        /// </summary>
        public async Task<GenericResponse> AddMBagArrival(ArrivalViewModel bag, ArrivalModel model)
        {
            return await AddArrival(bag, model, repo.AddMBagArrival);
        }
        public async Task<bool> DeleteMbagArrival(string Bag, string Item,uint BranchId)
        {
            return await repo.DeleteMbagArrival(Bag, Item, BranchId);
        }
        public async Task<ArrivalViewModel> GetArrivalByPBagNo(string bag_no, uint branch_id)
        {
            return await repo.GetArrivalByPBagNo(bag_no, branch_id);
        }
        /// <summary>
        /// Saves a CN scanned out of the P bag loaded in <paramref name="bag"/>.
        /// </summary>
        public async Task<GenericResponse> AddPBagArrival(ArrivalViewModel bag, ArrivalModel model)
        {
            return await AddArrival(bag, model, repo.AddPBagArrival);
        }
        public async Task<bool> DeletePbagArrival(string Bag, string Item, uint BranchId)
        {
            return await repo.DeletePbagArrival(Bag, Item, BranchId);
        }
        public async Task<List<ArrivalModel>> ArrivalReportByDate(string date, uint branch_id)
        {
            return await repo.ArrivalReportByDate(date, branch_id);
        }

        /// <summary>
        /// The caller gives Item_No, Item_Type ("1" bag, "0" CN), Pcs, Weight, Bag_No, Branch_Id and
        /// User_Id. An item of the bag's list that has arrived (Is_Arrived 2) is not saved again. An
        /// item on the list takes its dispatch details; any other item is saved as extra, from the
        /// bag's origin to this branch. Van, gatepass, seal and bag ends come from the bag header.
        /// The insert has no duplicate-key clause: an item that already has an arrival row at this
        /// branch is refused.
        /// </summary>
        private async Task<GenericResponse> AddArrival(ArrivalViewModel bag, ArrivalModel model, Func<ArrivalModel, Task<bool>> add)
        {
            GenericResponse gr = new GenericResponse();
            model.Item_No = model.Item_No.ToUpper();
            var item = bag.ListBagItems.Where(x => x.Item_No.ToUpper() == model.Item_No).FirstOrDefault();
            if (item != null && item.Is_Arrived == 2)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                gr.Message = model.Item_No + " has already arrived";
                return gr;
            }
            ArrivalModel head = bag.BagDetail;
            if (item != null)
            {
                model.Is_Extra = 0;
                model.Item_Type = item.Item_Type == "BAG" ? "1" : "0";
                model.Origin_Id = item.Origin_Id;
                model.Dest_Id = item.Dest_Id;
                model.Vol_Weight = item.Vol_Weight;
                model.Handling_Instruction = item.Handling_Instruction;
                model.Special_Instruction = item.Special_Instruction;
                model.Bag_Division = item.Bag_Division;
                model.BH_Remarks = item.Transit_Type;
            }
            else
            {
                model.Is_Extra = 1;
                model.Origin_Id = head.Bag_Origin_Id;
                model.Dest_Id = model.Branch_Id;
                model.Handling_Instruction = "";
                model.Special_Instruction = "";
                model.Bag_Division = "";
                model.BH_Remarks = head.Transit_Type;
            }
            model.Trans_Id = head.Trans_Id;
            model.Van_No = head.Van_No;
            model.Bag_Seal = head.Bag_Seal;
            model.Bag_Origin_Id = head.Bag_Origin_Id;
            model.Bag_Dest_Id = head.Bag_Dest_Id;
            model.Mbag_Weight = head.Mbag_Weight;
            model.Status = "AR";
            DateTime now = DateTime.Now;
            model.Arrival_Date = now.ToString("yyyy-MM-dd");
            model.Arrival_Time = new TimeSpan(now.Hour, now.Minute, now.Second);
            try
            {
                var rs = await add(model);
                gr.IsSuccessfullyExecuted = rs;
                gr.GenericObject = rs ? model : null;
                gr.Message = rs ? "ok" : GenericMessages.Error();
                gr.TypeOfMessage = rs ? GenericEnums.MessageType.success : GenericEnums.MessageType.error;
            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                gr.Message = ex.Message.Contains("Duplicate entry") ? "Refused: " + model.Item_No + " has already arrived at this branch" : ex.Message;
            }
            return gr;
        }
    }
}

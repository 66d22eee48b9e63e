using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Global;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using MelbeFen.Global;
using MelbeFen.Oms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalroFen;

namespace QuataTor.Oms
{
    public class DispatchLogic : IDispatchLogic
    {
        IDispatchRepository repo;
        ICommonRepository commonRepo;
        public DispatchLogic()
        {
            repo = new DispatchRepository();
            commonRepo = new CommonRepository();
        }

        /// <summary>
        /// Saves one item into a bag: a CN into a P bag (no Bag_Type, bag in Bag_No: the repository
        /// cuts the short number of a Bag_Type "M" or "P" item as a bag's), or a P bag into an M bag
        /// (Bag_Type "M", bag in Mbag). The item is checked first (see CheckItem).
        /// A response with IsValid false and a GenericObject asks the user to confirm (reforward);
        /// calling again with reforward true saves it.
        /// </summary>
        public async Task<GenericResponse> AddDispatch(DispatchModel model, bool reforward = false)
        {
            try
            {
                var gr = await CheckItem(model, reforward, false);
                if (!gr.IsSuccessfullyExecuted || !gr.IsValid)
                    return gr;
                return await repo.AddDispatch(model);
            }
            catch (Exception ex)
            {
                return new GenericResponse { IsSuccessfullyExecuted = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// Same as AddDispatch for a CN into a P bag, saved through AddDirectDispatch: a CN that
        /// is only booked (last status CB) is accepted, and the repository receives it first when
        /// it was booked at this branch.
        /// </summary>
        public async Task<GenericResponse> AddDirectDispatch(DispatchModel model, bool reforward = false)
        {
            try
            {
                var gr = await CheckItem(model, reforward, true);
                if (!gr.IsSuccessfullyExecuted || !gr.IsValid)
                    return gr;
                return await repo.AddDirectDispatch(model);
            }
            catch (Exception ex)
            {
                return new GenericResponse { IsSuccessfullyExecuted = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// An item already in the bag is refused. A P bag must have a manifest (dispatched or
        /// arrived at this branch); its pcs and weight are taken from it. A CN must be in a status
        /// that allows dispatch (IsDispatched with "DP"); its origin, book type and courier are
        /// taken from its latest movement.
        /// </summary>
        private async Task<GenericResponse> CheckItem(DispatchModel model, bool reforward, bool direct)
        {
            GenericResponse gr = new GenericResponse();
            string bag = model.Bag_Type == "M" ? model.Mbag : model.Bag_No;
            model.Item_No = model.Item_No.ToUpper();
            model.Status = "DP";

            var items = await repo.GetByBagNo(bag);
            if (items == null)
                return new GenericResponse { IsSuccessfullyExecuted = false, Message = "Error occured." };
            if (items.Any(x => x.Item_No.ToUpper() == model.Item_No))
                return Refuse(model.Item_No + " is already in bag " + bag.ToUpper() + ".");

            if (model.Bag_Type == "M")
            {
                var pbag = await repo.GetByPBag(model.Item_No, model.Branch_Id);
                if (pbag == null)
                    return Refuse("P bag " + model.Item_No + " not found.");
                model.Pcs = pbag.Pcs;
                model.Weight = pbag.Weight;
                model.Origin_Id = pbag.Bag_Origin_Id;
                model.Dest_Id = pbag.Bag_Dest_Id;
                return gr;
            }

            var st = await repo.IsDispatched(model.Item_No, "DP");
            if (!st.IsSuccessfullyExecuted)
                return st;
            var last = (DispatchModel)st.GenericObject;
            if (last == null && direct)
            {
                // The direct manifest takes a CN that is only booked: the repository writes its receipt.
                var final = await commonRepo.GetFinalStatus(model.Item_No, model.Branch_Id);
                if (final != null && final.Status == "CB")
                    last = final;
            }
            if (last == null)
                return Refuse(st.Message);
            if (!st.IsValid && !reforward)
                return st;

            model.Origin_Id = last.Origin_Id;
            model.Book_Type_Id = last.Book_Type_Id;
            model.Courier_Id = last.Courier_Id;
            model.Last_Status = last.Status;
            model.CN_Number = model.Item_No;
            return gr;
        }

        private GenericResponse Refuse(string message)
        {
            return new GenericResponse { IsValid = false, GenericObject = null, Message = message };
        }

        public async Task<List<DispatchModel>> GetByBagNo(string cn)
        {
            return await repo.GetByBagNo(cn);
        }
        public async Task<bool> DeleteCN(string Cn, string BagNo, uint BranchId)
        {
            return await repo.DeleteCN(Cn, BagNo, BranchId);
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

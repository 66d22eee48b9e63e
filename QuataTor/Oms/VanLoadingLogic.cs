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
    public class VanLoadingLogic : IVanLoadingLogic
    {
        IVandLoadingRepository repo;
        public VanLoadingLogic()
        {
            repo = new VandLoadingRepository();
        }

        /// <summary>
        /// Looks the bag up at the branch and loads it on the gatepass. Returns "Save" when loaded,
        /// a refusal for an unknown bag or one already loaded on a gatepass of this branch, or
        /// else what the repository answers ("Gatepass Closed", "" or an error message).
        /// </summary>
        public async Task<string> Add(VanLoadingModel model)
        {
            GenericResponse gr = await repo.GetBag(model.Item, model.Branch_Id);
            if (gr == null)
                return "Bag lookup failed";
            DispatchModel bag = (DispatchModel)gr.GenericObject;
            if (bag == null)
                return "Bag not found";
            // A trip id starts with the id of the branch that raised it (see the repository's Add):
            // a trip of this branch means the bag is on a van already; another branch's trip is
            // the one the bag arrived by, kept as trans_id_from.
            string trip = Convert.ToString(bag.Trans_Id);
            if (bag.Trans_Id > 0 && trip.Length > 9 && trip.Substring(0, trip.Length - 9) == model.Branch_Id.ToString())
                return "Bag already loaded on gatepass " + trip;
            model.Trans_Id_From = bag.Trans_Id;
            model.Item_Destination_Id = bag.Bag_Dest_Id;
            model.Pcs = 1;
            return await repo.Add(model);
        }
        public async Task<bool> DeleteCN(string Cn, double TransId, uint BranchId)
        {
            return await repo.DeleteCN(Cn, TransId, BranchId);
        }
        public async Task<List<VanLoadingModel>> GetVandLoadingByTransId(long Trans_Id, uint branch_id)
        {
            return await repo.GetVandLoadingByTransId(Trans_Id, branch_id);
        }
    }
}

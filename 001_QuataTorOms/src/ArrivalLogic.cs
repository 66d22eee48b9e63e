using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Oms;
using MelbeFen.Oms;
using System.Collections.Generic;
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
        public async Task<bool> AddMBagArrival(ArrivalModel model)
        {
            return await repo.AddMBagArrival(model);
        }
        public async Task<bool> DeleteMbagArrival(string Bag, string Item,uint BranchId)
        {
            return await repo.DeleteMbagArrival(Bag, Item, BranchId);
        }
        public async Task<ArrivalViewModel> GetArrivalByPBagNo(string bag_no, uint branch_id)
        {
            return await repo.GetArrivalByPBagNo(bag_no, branch_id);
        }
        public async Task<bool> AddPBagArrival(ArrivalModel model)
        {
            return await repo.AddPBagArrival(model);
        }
        public async Task<bool> DeletePbagArrival(string Bag, string Item, uint BranchId)
        {
            return await repo.DeletePbagArrival(Bag, Item, BranchId);
        }
        public async Task<List<ArrivalModel>> ArrivalReportByDate(string date, uint branch_id)
        {
            return await repo.ArrivalReportByDate(date, branch_id);
        }
    }
}

using System.Threading.Tasks;
using ELROLIA_Models.Oms;
using TalroFen;

namespace NavDesk.Inbound
{
    /// <summary>
    /// P bag demanifest: a P bag that has arrived at the user's branch is loaded with its
    /// manifest, and each CN taken out of it is saved as arrived.
    /// </summary>
    public partial class frmPbagArrival : frmMbagArrival
    {
        protected override string Bag_Type => "P";

        public frmPbagArrival()
        {
            InitializeComponent();
        }

        protected override bool IsItem(string item)
        {
            return CN_Regx.IsMatch(item);
        }
        protected override Task<ArrivalViewModel> Get(string bag, uint branch_id)
        {
            return _IArrivalLogic.GetArrivalByPBagNo(bag, branch_id);
        }
        protected override Task<GenericResponse> Save(ArrivalViewModel bag, ArrivalModel mod)
        {
            return _IArrivalLogic.AddPBagArrival(bag, mod);
        }
        protected override Task<bool> Delete(string bag, string item, uint branch_id)
        {
            return _IArrivalLogic.DeletePbagArrival(bag, item, branch_id);
        }
    }
}

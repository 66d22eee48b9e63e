/*
 * Reuses the whole P bag manifest screen and changes only where items are saved: Save calls
 * AddDirectDispatch, and Load copies this form's own caption into the group box title.
 */
using System.Threading.Tasks;
using ELROLIA_Models.Oms;
using TalroFen;

namespace NavDesk.Outbound
{
    /// <summary>
    /// The P bag manifest, saved through AddDirectDispatch.
    /// </summary>
    public partial class frmPbagDirectDispatch : frmPbagDisptach
    {
        public frmPbagDirectDispatch()
        {
            InitializeComponent();
        }

        protected override Task<GenericResponse> Save(DispatchModel mod, bool reforward)
        {
            return _IDispatchLogic.AddDirectDispatch(mod, reforward);
        }
    }
}

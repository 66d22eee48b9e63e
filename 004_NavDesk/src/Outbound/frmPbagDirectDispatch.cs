using System.Windows.Forms;

namespace NavDesk.Outbound
{
    public partial class frmPbagDirectDispatch : Form
    {
        public frmPbagDirectDispatch()
        {
            InitializeComponent();
        }
    }
}

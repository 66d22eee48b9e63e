using System.Windows.Forms;

namespace NavDesk.Outbound
{
    public partial class frmGatepass : Form
    {
        public frmGatepass()
        {
            InitializeComponent();
        }
    }
}

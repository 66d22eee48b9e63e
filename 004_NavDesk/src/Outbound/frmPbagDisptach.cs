using System.Windows.Forms;

namespace NavDesk.Outbound
{
    public partial class frmPbagDisptach : Form
    {
        public frmPbagDisptach()
        {
            InitializeComponent();
        }
    }
}

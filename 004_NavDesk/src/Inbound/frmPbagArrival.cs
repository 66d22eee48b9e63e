using System.Windows.Forms;

namespace NavDesk.Inbound
{
    public partial class frmPbagArrival : Form
    {
        public frmPbagArrival()
        {
            InitializeComponent();
        }
    }
}

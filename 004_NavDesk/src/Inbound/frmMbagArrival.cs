using System.Windows.Forms;

namespace NavDesk.Inbound
{
    public partial class frmMbagArrival : Form
    {
        public frmMbagArrival()
        {
            InitializeComponent();
        }
    }
}

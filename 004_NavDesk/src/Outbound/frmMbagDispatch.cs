using System.Windows.Forms;

namespace NavDesk.Outbound
{
    public partial class frmMbagDispatch : Form
    {
        public frmMbagDispatch()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Forms;

namespace NavDesk.Outbound
{
    public partial class frmVanLoading : Form
    {
        public frmVanLoading()
        {
            InitializeComponent();
        }
    }
}

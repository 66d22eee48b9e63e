using System.Windows.Forms;

namespace NavDesk.Inbound
{
    public partial class frmUnLoading : Form
    {
        public frmUnLoading()
        {
            InitializeComponent();
        }
    }
}

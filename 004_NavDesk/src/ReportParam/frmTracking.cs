using System.Windows.Forms;

namespace NavDesk.ReportParam
{
    public partial class frmTracking : Form
    {
        public frmTracking()
        {
            InitializeComponent();
        }
    }
}

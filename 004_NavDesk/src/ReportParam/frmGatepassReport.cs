using System.Windows.Forms;

namespace NavDesk.ReportParam
{
    public partial class frmGatepassReport : Form
    {
        public frmGatepassReport()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Forms;

namespace NavDesk.ReportParam
{
    public partial class frmGatepassSummary : Form
    {
        public frmGatepassSummary()
        {
            InitializeComponent();
        }
    }
}

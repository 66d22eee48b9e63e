using System.Windows.Forms;

namespace NavDesk.ReportParam
{
    public partial class frmDayReport : Form
    {
        public frmDayReport()
        {
            InitializeComponent();
        }
    }
}

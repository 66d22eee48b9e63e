using System.Windows.Forms;

namespace NavDesk.ReportParam
{
    public partial class frmBagReports : Form
    {
        public frmBagReports()
        {
            InitializeComponent();
        }
    }
}

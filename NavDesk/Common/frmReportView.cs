/*
 * Opens maximized with a docked Crystal Reports viewer exposed as public crViewer.
 */
using System.Windows.Forms;

namespace NavDesk.Common
{
    public partial class frmReportView : Form
    {
        public frmReportView()
        {
            InitializeComponent();
        }
    }
}

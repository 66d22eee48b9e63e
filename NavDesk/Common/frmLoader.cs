/*
 * Shows a borderless, centered window with a bold Loading label.
 */
using System.Windows.Forms;

namespace NavDesk.Common
{
    public partial class frmLoader : Form
    {
        public frmLoader()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Forms;

namespace NavDesk.MaterialReceiving
{
    public partial class frmPacketReceive : Form
    {
        public frmPacketReceive()
        {
            InitializeComponent();
        }
    }
}

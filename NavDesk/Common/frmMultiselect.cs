/*
 * Lets the user tick condition check boxes; Save writes their labels as one comma-separated string
 * into the parent unloading form's Special_Instructions and closes, while Cancel closes without
 * writing.
 */
using NavDesk.Inbound;
using System;
using System.Linq;
using System.Windows.Forms;

namespace NavDesk.Common
{
    public partial class frmMultiselect : Form
    {
        public frmMultiselect()
        {
            InitializeComponent();
        }
        public frmMultiselect(Form frm)
        {
            InitializeComponent();
            // Save casts this to frmNgpUnLoading, so saving a selection needs this constructor
            // with such a form.
            this.parentForm = frm;
        }

        private Form parentForm;
        private void frmMultiselect_Load(object sender, EventArgs e)
        {

        }

        private void btnSpecialInstruction_Click(object sender, EventArgs e)
        {
            try
            {
                // Sorting by label ignores tick order: ticking TORN then BH gives "BH,TORN".
                var checkedTexts = this.grpMultiSelect.Controls.OfType<CheckBox>().Where(c => c.Checked == true).OrderBy(c => c.Text).Select(c => c.Text);
                string si = string.Join(",", checkedTexts);
                // Empty means nothing is ticked, so the form stays open.
                if (!string.IsNullOrEmpty(si))
                {
                    frmNgpUnLoading frmNGP = (frmNgpUnLoading)parentForm;
                    frmNGP.Special_Instructions = si.Trim();
                    this.Close();
                }
                else
                {
                    MessageBox.Show("Please select values.");
                    return;
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        private void btnCancelSpecialInstruction_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}

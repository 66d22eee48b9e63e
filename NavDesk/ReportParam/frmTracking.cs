/*
 * Looks up the movement history of a CN or bag number and lists it in a read-only grid. Pressing
 * Enter in the number box and clicking the Search button both run the same search, which checks
 * the input's shape before asking the dispatch logic.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ELROLIA_IBusinessLogics.Oms;
using QuataTor.Oms;
using TalroFen;

namespace NavDesk.ReportParam
{
    public partial class frmTracking : Form
    {
        #region Fields
        private readonly IDispatchLogic _IDispatchLogic;
        /// <summary>
        /// Both patterns take their digit counts from GConst: a bag is three letters then
        /// SHORT_BAG_LENGTH digits, and a CN is two letters then SHORT_CN_LENGTH digits.
        /// </summary>
        private Regex Bag_Regx = new Regex(@"^[a-zA-Z]{3}[0-9]{" + GConst.SHORT_BAG_LENGTH + "}$");
        private Regex CN_Regx = new Regex(@"^[a-zA-Z]{2}[0-9]{" + GConst.SHORT_CN_LENGTH + "}$");
        #endregion

        #region Constructor
        public frmTracking()
        {
            InitializeComponent();
            this._IDispatchLogic = new DispatchLogic();
        }
        #endregion

        #region Events
        private void Cn_Number_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                Search();
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            Search();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Lists the item's movements in the order the query gives them, newest first.
        /// </summary>
        public async void Search()
        {
            try
            {
                // Cleared first, so an empty, invalid or unmatched search leaves no earlier
                // results on screen.
                dgTracking.Rows.Clear();
                string cn = Cn_Number.Text.Trim().ToUpper();
                if (String.IsNullOrEmpty(cn))
                {
                    MessageBox.Show("Please enter CN #", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // Either shape is accepted and sent to the same tracking query.
                if (!CN_Regx.IsMatch(cn) && !Bag_Regx.IsMatch(cn))
                {
                    MessageBox.Show("Invalid CN Number " + cn, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                var lst = await _IDispatchLogic.TrackingByCn(cn);
                if (lst.Count == 0)
                {
                    MessageBox.Show("No movement found against " + cn, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                foreach (var t in lst)
                {
                    // Cells follow the grid's column order. A missing activity time leaves its
                    // cell empty, weight drops trailing zeros (12.50 shows as 12.5, 3.14159 as
                    // 3.142), and a gatepass ID of zero or less shows blank.
                    dgTracking.Rows.Add(new object[] { t.Activity?.ToString("dd-MM-yyyy HH:mm:ss"), t.Status, t.Branch_Name, t.Bag_No, t.Origin_City, t.Item_Destination, t.Bag_Destination,
                        t.Pcs.ToString(), t.Weight.ToString("0.###"), t.Trans_Id > 0 ? t.Trans_Id.ToString() : "", t.Van_No, t.Cour_Name, t.User_Name, t.Remarks });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        #endregion
    }
}

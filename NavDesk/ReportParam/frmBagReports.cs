using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_Models.Oms;
using QuataTor.Oms;
using TalroFen;
using ELROLIA_Models.Global;
using NavDesk.Common;
using CrystalDecisions.CrystalReports.Engine;
using ELROLIA_Models.User;

namespace NavDesk.ReportParam
{
    public partial class frmBagReports : Form
    {
        #region Fields
        UserModel usr = null;
        private readonly IDispatchLogic _IDispatchLogic;
        /// <summary>
        /// Bag numbers are three letters followed by exactly GConst.SHORT_BAG_LENGTH digits; the
        /// third letter tells a P bag from an M bag.
        /// </summary>
        private Regex Bag_Regx = new Regex(@"^[a-zA-Z]{3}[0-9]{" + GConst.SHORT_BAG_LENGTH + "}$");
        #endregion

        #region Constructor
        public frmBagReports()
        {
            InitializeComponent();
            this._IDispatchLogic = new DispatchLogic();
        }
        #endregion

        #region Events
        private void frmBagReports_Load(object sender, EventArgs e)
        {
            usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
        }

        /// <summary>
        /// Enter becomes a Tab, as on the other screens.
        /// </summary>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                SendKeys.Send("{Tab}");
            }
        }

        /// <summary>
        /// An empty box passes here; Print asks for the bag number. Only a P or an M bag has a
        /// manifest.
        /// </summary>
        private void Bag_No_Validating(object sender, CancelEventArgs e)
        {
            string bag = Bag_No.Text.ToUpper();
            if (!String.IsNullOrEmpty(bag) && (!Bag_Regx.IsMatch(bag) || (bag.Substring(2, 1) != "P" && bag.Substring(2, 1) != "M")))
            {
                MessageBox.Show("Invalid Bag Number " + bag, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(Bag_No.Text))
            {
                MessageBox.Show("Bag # is required.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Bag_No.Focus();
                return;
            }
            BagReport(Bag_No.Text.ToUpper());
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows the manifest of a bag made at this branch (the local tables): the CNs of a P bag,
        /// or the P bags of an M bag. The repository marks the bag as printed.
        /// </summary>
        public async void BagReport(string Bag)
        {
            ReportDocument rd = new ReportDocument();
            try
            {
                var branch = GlobalModel.ListBranches.Where(x => x.Branch_Id == usr.Default_City_Id).FirstOrDefault().Branch_Name;
                bool isMbag = Bag.Substring(2, 1) == "M";
                List<DispatchModel> bag = isMbag ? await _IDispatchLogic.MBagReport(Bag, false) : await _IDispatchLogic.PBagReport(Bag, false);
                if (bag != null && bag.Count > 0)
                {
                    rd.Load(Application.StartupPath.Replace("bin\\Debug", "") + "\\\\" + "Reports" + "\\\\" + (isMbag ? "rptMbagManifest.rpt" : "rptPbagManifest.rpt"));
                    rd.SetDataSource(bag);
                    rd.SetParameterValue("branch_name", branch);
                    rd.SetParameterValue("report_name", isMbag ? "M Bag Manifest" : "P Bag Manifest");
                    frmReportView frmViewer = new frmReportView();
                    frmViewer.crViewer.ReportSource = rd;
                    frmViewer.Show();
                }
                else
                {
                    rd.Close();
                    MessageBox.Show("No record found", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                rd.Close();
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        #endregion
    }
}

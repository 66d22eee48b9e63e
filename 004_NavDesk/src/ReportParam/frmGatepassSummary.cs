using Newtonsoft.Json;
using System;
using System.Linq;
using System.Windows.Forms;
using ELROLIA_IBusinessLogics.Oms;
using QuataTor.Oms;
using TalroFen;
using ELROLIA_Models.Global;
using NavDesk.Common;
using CrystalDecisions.CrystalReports.Engine;
using ELROLIA_Models.User;

namespace NavDesk.ReportParam
{
    public partial class frmGatepassSummary : Form
    {
        #region Fields
        UserModel usr = null;
        private readonly IDispatchGatepassLogic _IDispatchGatepassLogic;
        #endregion

        #region Constructor
        public frmGatepassSummary()
        {
            InitializeComponent();
            this._IDispatchGatepassLogic = new DispatchGatepassLogic();
        }
        #endregion

        #region Events
        private void frmGatepassSummary_Load(object sender, EventArgs e)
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

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(Trans_Id.Text.Trim()))
            {
                MessageBox.Show("Gatepass Id required.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            long n;
            if (!long.TryParse(Trans_Id.Text.Trim(), out n) || n <= 0)
            {
                MessageBox.Show("Invalid Gatepass ID", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Trans_Id.Focus();
                return;
            }
            GatepassSummary(n);
        }
        #endregion

        #region Methods
        /// <summary>
        /// The bags and boxes loaded on one of the branch's gatepasses, by unloading hub and
        /// destination.
        /// </summary>
        public async void GatepassSummary(long Trans_Id)
        {
            ReportDocument rd = new ReportDocument();
            try
            {
                var branch = GlobalModel.ListBranches.Where(x => x.Branch_Id == usr.Default_City_Id).FirstOrDefault().Branch_Name;
                var rows = await _IDispatchGatepassLogic.getGatepassSummery(Trans_Id, usr.Default_City_Id);
                if (rows != null && rows.Count > 0)
                {
                    rd.Load(Application.StartupPath.Replace("bin\\Debug", "") + "\\\\" + "Reports" + "\\\\" + "rptGatepassSummary.rpt");
                    rd.SetDataSource(rows);
                    rd.SetParameterValue("branch_name", branch);
                    rd.SetParameterValue("report_name", "Gatepass Summary");
                    rd.SetParameterValue("trans_id", Trans_Id.ToString());
                    frmReportView frmtViewer = new frmReportView();
                    frmtViewer.crViewer.ReportSource = rd;
                    frmtViewer.Show();
                }
                else
                {
                    rd.Close();
                    MessageBox.Show("No record found against gatepass " + Trans_Id, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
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

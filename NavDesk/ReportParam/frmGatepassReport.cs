/*
 * Takes a gatepass number, checks it and opens a Crystal report for it in a viewer form. Load
 * reads the signed-in user, the Print button validates the input, and the virtual Print chooses
 * the report, so a derived screen reuses these controls and checks with its own report. The
 * manifest binds the gatepass's rows as data and its header as parameters.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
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
    public partial class frmGatepassReport : Form
    {
        #region Fields
        /// <summary>
        /// Set in Load and read by the report methods; protected so the summary screen shares it.
        /// </summary>
        protected UserModel usr = null;
        protected readonly IDispatchGatepassLogic _IDispatchGatepassLogic;
        #endregion

        #region Constructor
        public frmGatepassReport()
        {
            InitializeComponent();
            this._IDispatchGatepassLogic = new DispatchGatepassLogic();
        }
        #endregion

        #region Events
        private void frmGatepassReport_Load(object sender, EventArgs e)
        {
            usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
            // Copies the form's caption into the group box, so a derived form that only changes
            // Text, as the summary does, gets its own heading.
            groupBox3.Text = Text;
        }

        /// <summary>
        /// Enter becomes a Tab, as on the other screens.
        /// </summary>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Focus moves to the Print button, which comes after the ID box in tab order.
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
            // Leading zeros parse, so "00123" prints gatepass 123, while "0", "-5" and "12a" are
            // rejected; the box's 15-character limit keeps typed digits within long's range.
            if (!long.TryParse(Trans_Id.Text.Trim(), out n) || n <= 0)
            {
                MessageBox.Show("Invalid Gatepass ID", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Trans_Id.Focus();
                return;
            }
            Print(n);
        }
        #endregion

        #region Methods
        /// <summary>
        /// The report of this screen; the gatepass summary prints its own.
        /// </summary>
        protected virtual void Print(long Trans_Id)
        {
            GatepassManifest(Trans_Id);
        }

        /// <summary>
        /// The items loaded on one of the branch's gatepasses, with the gatepass's van, route,
        /// driver and seal as the report's parameters.
        /// </summary>
        public async void GatepassManifest(long Trans_Id)
        {
            ReportDocument rd = new ReportDocument();
            try
            {
                // The branch name for the header comes from the global branch list, matched on the
                // user's default city ID.
                var branch = GlobalModel.ListBranches.Where(x => x.Branch_Id == usr.Default_City_Id).FirstOrDefault().Branch_Name;
                var gp = await _IDispatchGatepassLogic.GatePassReport(Trans_Id, Convert.ToInt32(usr.Default_City_Id));
                if (gp.GpDetail != null && gp.GpDetail.Count > 0)
                {
                    // The header is missing when the route has no stop-over; the rows are still shown.
                    GatepassModel h = gp.Gatepass ?? new GatepassModel();
                    // Stripping "bin\Debug" from the startup path lets a run from the build folder
                    // find the Reports folder in the project folder above it.
                    rd.Load(Application.StartupPath.Replace("bin\\Debug", "") + "\\\\" + "Reports" + "\\\\" + "rptGatepassManifest.rpt");
                    rd.SetDataSource(gp.GpDetail);
                    rd.SetParameterValue("branch_name", branch);
                    rd.SetParameterValue("report_name", "Gatepass Manifest");
                    rd.SetParameterValue("trans_id", Trans_Id.ToString());
                    rd.SetParameterValue("van_no", h.Van_No);
                    rd.SetParameterValue("route_name", h.Route_Name);
                    rd.SetParameterValue("driver_name", h.Driver_Name);
                    rd.SetParameterValue("seal_no", h.Seal_No);
                    rd.SetParameterValue("open_date", h.Open_Date);
                    frmReportView frmViewer = new frmReportView();
                    frmViewer.crViewer.ReportSource = rd;
                    frmViewer.Show();
                }
                else
                {
                    // rd is closed only on the paths that show no viewer; on success it stays open
                    // as the viewer's source.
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

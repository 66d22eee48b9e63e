/*
 * Reuses the gatepass report screen, with its ID box, checks and loaded user, and swaps its
 * report: the Print override sends a valid gatepass number to a summary query and shows the
 * returned rows in the summary report.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ELROLIA_Models.Global;
using NavDesk.Common;
using CrystalDecisions.CrystalReports.Engine;

namespace NavDesk.ReportParam
{
    /// <summary>
    /// Gatepass summary: the Gatepass Manifest Report's screen, printing the gatepass's
    /// summary instead of its manifest.
    /// </summary>
    public partial class frmGatepassSummary : frmGatepassReport
    {
        /// <summary>
        /// The base constructor has already built the inherited controls and the gatepass logic;
        /// this designer code only sets the name and the caption, which the base Load then copies
        /// into the group box.
        /// </summary>
        public frmGatepassSummary()
        {
            InitializeComponent();
        }

        protected override void Print(long Trans_Id)
        {
            GatepassSummary(Trans_Id);
        }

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
                // Unlike the manifest, the summary returns plain rows with no header, so only the
                // branch, report name and number become parameters.
                var rows = await _IDispatchGatepassLogic.getGatepassSummery(Trans_Id, usr.Default_City_Id);
                if (rows != null && rows.Count > 0)
                {
                    rd.Load(Application.StartupPath.Replace("bin\\Debug", "") + "\\\\" + "Reports" + "\\\\" + "rptGatepassSummary.rpt");
                    rd.SetDataSource(rows);
                    rd.SetParameterValue("branch_name", branch);
                    rd.SetParameterValue("report_name", "Gatepass Summary");
                    rd.SetParameterValue("trans_id", Trans_Id.ToString());
                    frmReportView frmViewer = new frmReportView();
                    frmViewer.crViewer.ReportSource = rd;
                    frmViewer.Show();
                }
                else
                {
                    // A null result and an empty result both end here, with the report closed.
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

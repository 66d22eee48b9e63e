/*
 * Shows one of three day reports for the user's branch: dispatches, arrivals or gatepasses. Print
 * checks that a report is chosen and passes its name and the date part of the picker to DayReport.
 * DayReport fetches the rows from the matching logic, loads the matching report file, sets the
 * branch, title and date parameters, and opens it in a viewer. An empty or failed fetch is
 * reported as no record.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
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
    public partial class frmDayReport : Form
    {
        #region Fields
        /// <summary>
        /// Signed-in user, read in Load; its Default_City_Id selects the branch for every report.
        /// </summary>
        UserModel usr = null;
        private readonly IDispatchLogic _IDispatchLogic;
        private readonly IArrivalLogic _IArrivalLogic;
        private readonly IDispatchGatepassLogic _IDispatchGatepassLogic;
        #endregion

        #region Constructor
        public frmDayReport()
        {
            InitializeComponent();
            this._IDispatchLogic = new DispatchLogic();
            this._IArrivalLogic = new ArrivalLogic();
            this._IDispatchGatepassLogic = new DispatchGatepassLogic();
        }
        #endregion

        #region Events
        private void frmDayReport_Load(object sender, EventArgs e)
        {
            usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
            // The first entry, DISPATCH, is preselected, so Print works without a choice.
            cmbReport.SelectedIndex = 0;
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
            if (cmbReport.SelectedIndex < 0)
            {
                MessageBox.Show("Please select report", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Only the calendar date is passed; the time of day in the picker is dropped.
            DayReport(cmbReport.Text, Report_Date.Value.Date);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows the chosen report of the user's branch for one day: the dispatch summary by
        /// destination, the arrival summary by origin, or the gatepasses made that day.
        /// </summary>
        public async void DayReport(string Report, DateTime Date)
        {
            // The document is created before the try, so both the empty-result path and the catch
            // can close it.
            ReportDocument rd = new ReportDocument();
            try
            {
                // If the branch list has no entry for the user's branch, this throws and the catch
                // shows the message.
                var branch = GlobalModel.ListBranches.Where(x => x.Branch_Id == usr.Default_City_Id).FirstOrDefault().Branch_Name;
                // The logic gets the date as yyyy-MM-dd, while the report shows it as dd-MM-yyyy;
                // both come from the same Date.
                string date = Date.ToString("yyyy-MM-dd");
                IList rows;
                string rpt, name;
                // The report is chosen by the combo's text, and any text other than ARRIVAL or
                // GATEPASS falls through to the dispatch report.
                if (Report == "ARRIVAL")
                {
                    rows = await _IArrivalLogic.ArrivalReportByDate(date, usr.Default_City_Id);
                    rpt = "rptArrivalByDate.rpt";
                    name = "Arrival Report";
                }
                else if (Report == "GATEPASS")
                {
                    rows = await _IDispatchGatepassLogic.GatepassReportByDate(date, usr.Default_City_Id);
                    rpt = "rptGatepassByDate.rpt";
                    name = "Gatepass Report";
                }
                else
                {
                    rows = await _IDispatchLogic.DispatchReportByDate(date, usr.Default_City_Id);
                    rpt = "rptDispatchByDate.rpt";
                    name = "Dispatch Report";
                }
                // The repositories return null on a query error; that is reported as no record.
                if (rows != null && rows.Count > 0)
                {
                    // A path such as C:\App\bin\Debug becomes C:\App\ before Reports is appended;
                    // outside a bin\Debug folder the startup path is used unchanged.
                    rd.Load(Application.StartupPath.Replace("bin\\Debug", "") + "\\\\" + "Reports" + "\\\\" + rpt);
                    rd.SetDataSource(rows);
                    rd.SetParameterValue("branch_name", branch);
                    rd.SetParameterValue("report_name", name);
                    rd.SetParameterValue("report_date", Date.ToString("dd-MM-yyyy"));
                    // When records are found, the document is handed to the viewer and not closed
                    // here.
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

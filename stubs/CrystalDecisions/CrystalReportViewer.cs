// Stand-in for Crystal Reports' viewer control: it shows the report's parameter values above
// a grid of the rows that were given to the ReportDocument.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : UserControl
    {
        private readonly Label lblParameters = new Label { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(4) };
        private readonly DataGridView dgRows = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, BackgroundColor = Color.White };
        private object reportSource;

        public CrystalReportViewer()
        {
            Controls.Add(dgRows);
            Controls.Add(lblParameters);
        }

        public object ReportSource
        {
            get { return reportSource; }
            set
            {
                reportSource = value;
                var rd = value as ReportDocument;
                lblParameters.Text = rd == null ? "" : string.Join("\n", rd.ParameterValues.Select(p => p.Key + ": " + p.Value));
                dgRows.DataSource = rd?.DataSource;
            }
        }
    }
}

// Stand-in for Crystal Reports' report engine, which can't be had here. It reads no .rpt file:
// it keeps the rows and parameter values given to it, so that CrystalReportViewer can show them.
using System.Collections;
using System.Collections.Generic;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument
    {
        public string FileName { get; private set; }
        public IEnumerable DataSource { get; private set; }
        public Dictionary<string, object> ParameterValues { get; } = new Dictionary<string, object>();

        public void Load(string filename)
        {
            FileName = filename;
        }

        public void SetDataSource(IEnumerable rows)
        {
            DataSource = rows;
        }

        public void SetParameterValue(string name, object value)
        {
            ParameterValues[name] = value;
        }

        public void Close()
        {
            DataSource = null;
            ParameterValues.Clear();
        }
    }
}

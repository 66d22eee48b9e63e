/*
 * Reads the local and online connection strings into GConst and then runs the main form.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using TalroFen;

namespace NavDesk
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // If either named entry is absent from the config file, the indexer returns null and
            // startup ends with an exception before any form opens.
            GConst.conStringLocal = ConfigurationManager.ConnectionStrings["LeopardConnectionString"].ConnectionString;
            GConst.conStringOnline = ConfigurationManager.ConnectionStrings["LeopardOnlineConnectionString"].ConnectionString;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }
    }
}

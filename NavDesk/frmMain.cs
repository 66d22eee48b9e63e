/*
 * Serves as the main window: on load it shows the login dialog modally, and only after a
 * successful login fills the shared GlobalModel lookup lists, writes user, server and station into
 * the status strip and starts the update timer. Menu clicks each open a new modeless task or
 * report form. The update timer fires about ten seconds after login and then every five minutes,
 * and hands each check to a BackgroundWorker that compares the running file's version with the
 * published one. When a newer version exists, its zip is downloaded and unpacked into an update
 * folder, the files it replaces are moved to a backup folder, and the new files are copied over
 * the program folder.
 */
using MySql.Data.MySqlClient;
using TalroFen;
using System;
using System.Windows.Forms;
using System.Configuration;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using ELROLIA_IBusinessLogics.Global;
using QuataTor.Global;
using MelbeFen.User;
using MelbeFen.Global;
using ELROLIA_Models.User;
using System.Net.Http;
using Microsoft.Win32;
using System.Reflection;
using System.Diagnostics;
using NavDesk.Common;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using QuataTor.User;
using Newtonsoft.Json;
using ELROLIA_IBusinessLogics.Oms;
using QuataTor.Oms;
using MelbeFen.Oms;
using ELROLIA_IBusinessLogics.User;
using NavDesk.MaterialReceiving;
using NavDesk.Outbound;
using NavDesk.Inbound;
using NavDesk.ReportParam;

namespace NavDesk
{
    /// <summary>
    /// Class frmMain.
    /// Implements the <see cref="Form" />
    /// </summary>
    /// <seealso cref="Form" />
    public partial class frmMain : Form
    {
        /// <summary>
        /// Logic branch
        /// </summary>
        /// <value>The i branch logic.</value>
        private readonly IBranchLogic _IBranchLogic = new BranchLogic();
        /// <summary>
        /// Logic city
        /// </summary>
        /// <value>The i city logic.</value>
        private readonly ICityLogic _ICityLogic = new CityLogic();
        /// <summary>
        /// Logic courier
        /// </summary>
        /// <value>The i courier logic.</value>
        private readonly ICourierLogic _ICourierLogic = new CourierLogic();
        /// <summary>
        /// Gets the i client logic.
        /// </summary>
        /// <value>The i client logic.</value>
        private readonly IClientLogic _IClientLogic = new ClientLogic();
        /// <summary>
        /// Gets the i van logic.
        /// </summary>
        /// <value>The i van logic.</value>
        private readonly IVanLogic _IVanLogic = new VanLogic();
        /// <summary>
        /// Gets the type of the i courier.
        /// </summary>
        /// <value>The type of the i courier.</value>
        private readonly ICourierTypeLogic _ICourierTypeLogic = new CourierTypeLogic();
        /// <summary>
        /// Gets the i local route logic.
        /// </summary>
        /// <value>The i local route logic.</value>
        private readonly ILocalRouteLogic _ILocalRouteLogic = new LocalRouteLogic();
        /// <summary>
        /// Gets the i login logic.
        /// </summary>
        /// <value>The i login logic.</value>
        private readonly ILoginLogic _ILoginLogic = new LoginLogic();
        /// <summary>
        /// Logic shipment
        /// </summary>
        /// <value>The type of the i shipment.</value>
        private readonly IShipmentTypeLogic _IShipmentTypeLogic = new ShipmentTypeLogic();
        /// <summary>
        /// Logic common
        /// </summary>
        /// <value>The i common logic.</value>
        private readonly ICommonLogic _ICommonLogic = new CommonLogic();
        /// <summary>
        /// Form Constructor
        /// </summary>
        public frmMain()
        {
            // Builds the menus, status strip, worker and timer; the timer stays disabled until
            // frmMain_Load enables it after a successful login.
            InitializeComponent();
        }

        /// <summary>
        /// Handles the Load event of the frmMain control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void frmMain_Load(object sender, EventArgs e)
        {
            try
            {
                // The login form is kept in a variable so that its txtUserName text can still be
                // read after the dialog closes.
                frmLogin f = new frmLogin();

                // The server name shown in the status strip comes from this connection string; a
                // missing LeopardConnectionString entry throws here, and the catch below closes
                // the form.
                var cnnStr = ConfigurationManager.ConnectionStrings["LeopardConnectionString"].ConnectionString;
                MySqlConnectionStringBuilder cnnStrBuilder = new MySqlConnectionStringBuilder(cnnStr);
                // ShowDialog blocks until the login form closes; the outcome is read from the
                // static frmLogin.isLogin, not from the dialog result.
                f.ShowDialog();
                if (frmLogin.isLogin == true)
                {
                    Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    // Result blocks the UI thread until every lookup list is loaded, so the labels
                    // below can rely on GlobalModel.ListBranches; the wait cursor covers that
                    // pause. A failure inside LoadData surfaces here wrapped in an
                    // AggregateException and lands in the catch below.
                    var bl_Data = LoadData().Result;
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    

                    tsStatuslbl.Text = "User Name: " + f.txtUserName.Text.ToUpper();
                    tsStatuslblServer.Text = "Server Name: " + cnnStrBuilder.Server.ToString().ToUpper();
                    // Needs a branch whose Branch_Id equals GConst.Default_City_Id; if there is
                    // none, FirstOrDefault yields null, reading Branch_Name throws, and the catch
                    // shows the message and closes the form.
                    tsStatuslblStation.Text = "Station: " + GlobalModel.ListBranches.Where(x => x.Branch_Id == GConst.Default_City_Id).FirstOrDefault().Branch_Name;
                    this.BackColor = System.Drawing.Color.LightGray;
                    this.BackgroundImage = global::NavDesk.Properties.Resources.newlogo_black; // image
                    this.BackgroundImageLayout = ImageLayout.Center; // image alighnment
                    // Starts the update cycle; the first tick comes after the designer's 10000 ms
                    // interval.
                    timer_UpdateAlert.Enabled = true;
                }
                else
                {
                    // A failed or cancelled login closes the main window without loading any data.
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure during login, configuration lookup or data load is shown once, and
                // the main window closes rather than running with partly filled lookup lists.
                MessageBox.Show(ex.Message);
                Close();
            }
        }

        /// <summary>
        /// Method to load default configuration on startup.
        /// Fetch Client Info, Branches Info, VAN Info, Cities Info 
        /// </summary>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        /// <exception cref="Exception"></exception>
        private async Task<bool> LoadData()
        {
            try
            {
                // The signed-in user's details come from the JSON held in GConst.USER_DETAIL; its
                // Default_City_Id scopes the courier and van lists. Each await below finishes
                // before the next call starts, so the lists load one after another.
                UserModel usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);

                //Load all Branches 
                GlobalModel.ListBranches = await _IBranchLogic.GetAllBranches();
                //Load all Cities 
                GlobalModel.ListCities = await _ICityLogic.GetAllCities();
                //Load all Provinces
                GlobalModel.ListProvinces = await _ICommonLogic.GetProvinces();                
                //Load all Couriers 
                GlobalModel.ListCouriers = await _ICourierLogic.GetAllCouriers(usr.Default_City_Id);
                //Load all Couriers Type 
                GlobalModel.ListCourierType = await _ICourierTypeLogic.GetAllCouriersType();
                //Load all Department 
                GlobalModel.ListAllDepartments= await _ICityLogic.GetAllDepartments();
                //Load all AREA TYPE
                GlobalModel.ListAllLocalAreaType = await _ILocalRouteLogic.GetLocalAreaType();
                //Get zones from the Branches info
                List<ZoneModel> zones = GlobalModel.ListBranches.Select(x => new ZoneModel() { Zone_Id = 0, Zone_Name = x.Zone }).GroupBy(x => x.Zone_Name).Select(y => y.First()).ToList();
                // Zones are not fetched: the line above makes one ZoneModel per distinct Zone name
                // of the branches, keeps the first of each group and leaves Zone_Id at 0. For
                // example, branch zones North, South, North give North and South, stored here
                // sorted by name. This is why ListBranches must be loaded first.
                GlobalModel.ListZones= zones.OrderBy(x => x.Zone_Name).ToList();                

                //Load all Shipment Type
                GlobalModel.ListShipmentTypes = await _IShipmentTypeLogic.GetAllShipmentTypes();
                //Load all Clients 
                await _IClientLogic.GetAllClients();
                //Load all VAN
                GlobalModel.ListVAN = await _IVanLogic.GetAllVans(Convert.ToInt32(usr.Default_City_Id));

                // Returns true whenever it completes; a failure reaches the caller only as an
                // exception.
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
         }
        
        /// <summary>
        /// Handles the Click event of the MenuExit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MenuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Each menu handler builds a fresh modeless form and shows it, so repeated clicks open
        /// more windows while earlier ones stay open.
        /// </summary>
        private void bMRToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmPacketReceive obj = new frmPacketReceive();
            obj.Show();
        }

        private void pBagManifestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmPbagDisptach obj = new frmPbagDisptach();
            obj.Show();
        }

        private void mBagManifestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmMbagDispatch obj = new frmMbagDispatch();
            obj.Show();
        }

        private void loadingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmVanLoading obj = new frmVanLoading();
            obj.Show();
        }

        private void gatepassToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmGatepass obj = new frmGatepass();
            obj.Show();
        }

        private void vanUnloadingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmUnLoading obj = new frmUnLoading();
            obj.Show();
        }


        private void nGPUnloadigToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmNgpUnLoading obj = new frmNgpUnLoading();
            obj.Show();
        }

        private void mbagDemenifestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmMbagArrival obj = new frmMbagArrival();
            obj.Show();
        }

        private void pbagDemenifestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmPbagArrival obj = new frmPbagArrival();
            obj.Show();
        }

        private void trackingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmTracking obj = new frmTracking();
            obj.Show();
            
        }

        private void pBagDirectManifestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmPbagDirectDispatch obj = new frmPbagDirectDispatch();
            obj.Show();
        }

        private void dayReportsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportParam.frmDayReport obj = new ReportParam.frmDayReport();
            obj.Show();
        }

        private void bagReportsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportParam.frmBagReports obj = new ReportParam.frmBagReports();
            obj.Show();
        }

        private void gatepassManifestReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportParam.frmGatepassReport obj = new ReportParam.frmGatepassReport();
            obj.Show();
        }

        private void statusStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        private void testToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void gatepassSummaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmGatepassSummary obj = new frmGatepassSummary();
            obj.Show();
        }

        #region UpdateAlert
        /// <summary>
        /// Runs on a thread-pool thread, away from the UI. Any exception from the version check or
        /// the download is discarded, so a failed check just waits for the next timer tick.
        /// </summary>
        private void bg_UpdateAlert_DoWork(object sender, DoWorkEventArgs e)
        {
            CommonService _commonService = new CommonService();
            try
            {
                //Get Current Assembly Version
                string appPath = Assembly.GetExecutingAssembly().GetName().CodeBase.Remove(0, 8);
                FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(appPath);
                Version localVersion = new Version(fileVersion.FileVersion);

                //Check for Internet Connection
                if (_commonService.IsConnectedToInternet())
                {

                    //Get the latest version of the application
                    Version latestVersion = _commonService.GetLatestVersionNo();

                    if (latestVersion > localVersion)
                        DownloadApplicationUpdate();
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
            }
        }

        /// <summary>
        /// Pumps pending window messages on the UI thread each time the worker reports progress.
        /// </summary>
        private void bg_UpdateAlert_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Application.DoEvents();
        }

        private void timer_UpdateAlert_Tick(object sender, EventArgs e)
        {
            // Disabling the timer first stops it ticking again while this handler runs, and IsBusy
            // keeps a second check from starting while a slow download is still running.
            timer_UpdateAlert.Enabled = false;

            if (!bg_UpdateAlert.IsBusy)
                bg_UpdateAlert.RunWorkerAsync();

            // After the first 10-second delay, checks repeat every 300000 ms, which is five
            // minutes; enabling the timer again starts that count from zero.
            timer_UpdateAlert.Interval = 300000;
            timer_UpdateAlert.Enabled = true;
        }

        /// <summary>
        /// Downloads the published zip and installs its files over the program folder, keeping the
        /// replaced files in a backup folder so they can be restored if installation fails. When
        /// called from bg_UpdateAlert_DoWork it runs on the worker thread.
        /// </summary>
        public void DownloadApplicationUpdate()
        {
            // Set once the backup folder holds only the files that this update moves aside.
            bool installing = false;
            try
            {
                // Waits on the update URL lookup; App_Link is the address the package is
                // downloaded from.
                var navDeskURLs = _ICommonLogic.GetNavDeskUpdateURLs().Result;
                var uri = navDeskURLs.App_Link;
                // Create a request for the URL. 		
                var request = WebRequest.Create(uri) as HttpWebRequest;

                request.Method = "GET";
                request.ContentType = "text/xml";

                var savedPath = "";

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // StatusCode.ToString() gives the enum name, so only HttpStatusCode.OK (200)
                    // passes this test.
                    if (response != null && response.StatusCode.ToString() == "OK")
                    {
                        using (var httpStream = response.GetResponseStream())
                        {
                            var bufferSize = 1024 * 4;

                            // Only a response whose content type contains ZIP, in any letter case,
                            // is saved as navdesk.zip.
                            if (response.ContentType.ToUpper().Contains("ZIP"))
                            {
                                // Remove(0, 6) drops the scheme prefix that GetDirectoryName
                                // leaves on the CodeBase URI, which gives the program folder as a
                                // plain path; the same expression locates that folder throughout
                                // this method.
                                savedPath = Path.GetDirectoryName((Assembly.GetExecutingAssembly().GetName().CodeBase)).Remove(0, 6) + "\\navdesk.zip";
                                using (var fileStream = File.Create(savedPath))
                                {
                                    byte[] downBuffer = new byte[bufferSize];
                                    // read starts at 1 only so the loop is entered; Stream.Read
                                    // returns 0 at the end of the stream, which ends the loop.
                                    // Each chunk of up to 4096 bytes is written with its actual
                                    // length.
                                    var read = 1;
                                    while (read > 0)
                                    {
                                        read = httpStream.Read(downBuffer, 0, downBuffer.Length);
                                        if (read > 0)
                                        {
                                            fileStream.Write(downBuffer, 0, read);
                                            Application.DoEvents();
                                        }
                                    }
                                    Application.DoEvents();
                                    fileStream.Close();
                                    httpStream.Close();
                                }

                            }
                        }

                        var updateFolder = new DirectoryInfo(Path.GetDirectoryName((Assembly.GetExecutingAssembly().GetName().CodeBase)).Remove(0, 6) + "\\update");
                        var backupFolder = new DirectoryInfo(Path.GetDirectoryName((Assembly.GetExecutingAssembly().GetName().CodeBase)).Remove(0, 6) + "\\backup");

                        // Only top-level files are deleted from an existing update folder; this
                        // clears earlier extracted copies, because ExtractToDirectory throws when
                        // a target file already exists.
                        if (updateFolder.Exists)
                        {
                            //Delete existing files in update folder
                            foreach (FileInfo file in updateFolder.GetFiles())
                            {
                                file.Delete();
                            }
                        }
                        else
                        {
                            updateFolder.Create();
                        }

                        // Emptying the backup folder removes files left by any earlier update
                        // before this run moves its replaced files in.
                        if (backupFolder.Exists)
                        {
                            //Delete existing files in backup folder
                            foreach (FileInfo file in backupFolder.GetFiles())
                            {
                                file.Delete();
                            }
                        }
                        else
                        {
                            backupFolder.Create();
                        }


                        string extractPath = @updateFolder.ToString();
                        installing = true;
                        // Extraction keeps the zip's folder layout, but GetFiles below lists only
                        // the files at the top of the update folder, so only those are installed.
                        ZipFile.ExtractToDirectory(savedPath, extractPath);
                        var updateFiles = updateFolder.GetFiles();
                        // First pass: each program file that the package replaces is moved into
                        // the backup folder; program files the package does not contain stay in
                        // place.
                        foreach (var item in updateFiles)
                        {
                            var filepath = Path.GetDirectoryName((Assembly.GetExecutingAssembly().GetName().CodeBase)).Remove(0, 6) + "\\" + item.Name;
                            if (File.Exists(filepath))
                            {
                                File.Move(filepath, backupFolder + "\\" + item.Name);

                            }
                        }

                        // Second pass: every extracted file is copied into the program folder,
                        // overwriting, which also adds files that had no earlier version.
                        foreach (var item in updateFiles)
                        {
                            var filepath = Path.GetDirectoryName((Assembly.GetExecutingAssembly().GetName().CodeBase)).Remove(0, 6) + "\\" + item.Name;
                            File.Copy(item.FullName, filepath, true);
                        }
                        MessageBox.Show("A new version is updated successfully.\n\nPlease save your data and re-login for smooth functionality.", "Successfully Updated!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure before installing is set (URL lookup, download, folder preparation)
                // ends here silently. After that point, the backed-up files are copied back over
                // the program folder, overwriting, and the error is shown.
                if (installing)
                {
                    // The files already moved aside are put back, so a failed update leaves the
                    // program as it was.
                    var appFolder = Path.GetDirectoryName((Assembly.GetExecutingAssembly().GetName().CodeBase)).Remove(0, 6);
                    var backupFolder = new DirectoryInfo(appFolder + "\\backup");
                    if (backupFolder.Exists)
                    {
                        foreach (FileInfo file in backupFolder.GetFiles())
                        {
                            file.CopyTo(appFolder + "\\" + file.Name, true);
                        }
                    }
                    MessageBox.Show("The new version could not be installed.\n\n" + ex.Message, "Update Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion


    }
}

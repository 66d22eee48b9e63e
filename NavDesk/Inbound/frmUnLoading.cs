/*
 * Receives the items of a gatepass van at the signed-in user's branch. The user is read from a
 * JSON string when the form loads. A 13-character gatepass ID then loads the arrival view, which
 * fills the grid and the totals. Each scanned item number is checked against two patterns and
 * against rows already marked arrived. Enter in the weight box sends a dispatch record, marked
 * extra when the gatepass list lacks the item, and then reloads the view. optArrival is the state
 * that loading, item validation and receiving share, and the form can also delete received rows
 * and open a Crystal report of the gatepass.
 */
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_Models.Oms;
using QuataTor.Oms;
using TalroFen;
using ELROLIA_Models.Global;
using NavDesk.Common;
using CrystalDecisions.CrystalReports.Engine;
using ELROLIA_Models.User;

namespace NavDesk.Inbound
{
    /// <summary>
    /// Gatepass (van) unloading: what was loaded on the gatepass for this branch is listed, and
    /// each scanned item is received as an item of the gatepass or, when the gatepass did not
    /// carry it, as an extra one.
    /// </summary>
    public partial class frmUnLoading : Form
    {
        #region Fields
        /// <summary>
        /// Filled in frmUnLoading_Load; every later handler reads User_Id or Default_City_Id from
        /// it, so it must be set before any of them runs.
        /// </summary>
        UserModel usr = null;
        /// <summary>
        /// Last arrival view loaded for the gatepass. It stays null until a load succeeds and is
        /// reset by Clear; while null, no item counts as already received and every item is treated
        /// as extra.
        /// </summary>
        ArrivalViewModel optArrival = null;
        private readonly IVanArrivalLogic _IVanArrivalLogic;
        /// <summary>
        /// Three letters followed by SHORT_BAG_LENGTH digits, anchored at both ends;
        /// Item_No_Validating also requires the third letter to be M.
        /// </summary>
        private Regex Bag_Regx = new Regex(@"^[a-zA-Z]{3}[0-9]{" + GConst.SHORT_BAG_LENGTH + "}$");
        /// <summary>
        /// Two letters followed by SHORT_CN_LENGTH digits, anchored at both ends; a match makes the
        /// item type "0" when receiving.
        /// </summary>
        private Regex CN_Regx = new Regex(@"^[a-zA-Z]{2}[0-9]{" + GConst.SHORT_CN_LENGTH + "}$");
        #endregion

        #region Constructor
        public frmUnLoading()
        {
            InitializeComponent();
            this._IVanArrivalLogic = new VanArrivalLogic();
        }
        #endregion
        #region Events
        private void frmUnLoading_Load(object sender, EventArgs e)
        {
            usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Sending Tab moves focus to the next control, which fires the current box's
                // Validating handler.
                SendKeys.Send("{Tab}");
            }
        }

        /// <summary>
        /// A valid Gatepass ID (13 digits, like the NGP one) lists what was loaded on it for this
        /// branch.
        /// </summary>
        private async void Trans_Id_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // An empty box passes, so the user can leave it without entering an ID.
                if (!String.IsNullOrEmpty(Trans_Id.Text))
                {
                    long n;
                    // "1234567890123" passes; "123" fails on length, and "abc" fails the parse.
                    if (!long.TryParse(Trans_Id.Text, out n) || n <= 0 || Trans_Id.Text.Length != 13)
                    {
                        MessageBox.Show("Gatepass ID is invalid.");
                        // Cancelling keeps focus in the box until a valid ID is entered.
                        e.Cancel = true;
                        return;
                    }
                    await GetByTransId();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private void Item_No_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // Uppercasing lets lower-case scans match the stored item numbers and the grid
                // rows.
                string item = Item_No.Text.ToUpper();
                // A non-empty value must match one of the two patterns.
                if (!String.IsNullOrEmpty(item) && !CN_Regx.IsMatch(item) && !Bag_Regx.IsMatch(item))
                {
                    MessageBox.Show("Invalid Item Number " + item, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                    return;
                }
                // Substring(2, 1) is the third character, so a bag "ABM…" passes and "ABC…" is
                // rejected.
                if (Bag_Regx.IsMatch(item) && item.Substring(2, 1) != "M")
                {
                    MessageBox.Show("Invalid Mbag Number " + item, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                    return;
                }
                // Only items already marked arrived are refused; items missing from the list pass
                // and are received later as extra.
                if (optArrival != null && optArrival.DpList.Any(x => x.Item_No == item && x.Is_Arrived == 1))
                {
                    MessageBox.Show("Already received.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Enter in the weight box receives the item, after the required fields are checked in
        /// screen order.
        /// </summary>
        private async void Weight_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // Fields are checked in screen order, and the first empty one stops the
                    // receive with its own message.
                    if (String.IsNullOrEmpty(Trans_Id.Text))
                    {
                        MessageBox.Show("Gatepass ID is required", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (String.IsNullOrEmpty(Van_No.Text))
                    {
                        MessageBox.Show("Van No is required", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (String.IsNullOrEmpty(Item_No.Text))
                    {
                        MessageBox.Show("Please enter Item #", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (String.IsNullOrEmpty(Pcs.Text))
                    {
                        MessageBox.Show("Please enter Pcs", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (String.IsNullOrEmpty(Weight.Text))
                    {
                        MessageBox.Show("Please enter weight", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    DispatchModel mod = new DispatchModel();
                    mod.Item_No = Item_No.Text.ToUpper();
                    // A consignment-pattern match gives type "0"; anything else here passed the
                    // bag check and gives "1".
                    mod.Item_Type = CN_Regx.IsMatch(mod.Item_No) ? "0" : "1";
                    mod.Van_No = Van_No.Text;
                    mod.Special_Instruction = Special_Instruction.Text.ToUpper();
                    mod.Bag_Seal = Bag_Seal.Text;
                    mod.Pcs = Convert.ToInt32(Pcs.Text);
                    // Weight_Validating only lets whole numbers of at least 1 through, and
                    // RefreshCounter divides by 1000, so the value is in grams.
                    mod.Weight = Convert.ToDecimal(Weight.Text);
                    mod.Handling_Instruction = Seal.Text;
                    mod.Trans_Id = Convert.ToInt64(Trans_Id.Text);
                    // The local date is sent as text in yyyy-MM-dd form.
                    mod.Dispatch_Date = DateTime.Now.ToString("yyyy-MM-dd");
                    mod.User_Id = usr.User_Id;
                    mod.Branch_Id = usr.Default_City_Id;
                    // An item that the gatepass did not carry is received as extra; its origin is
                    // the gatepass's branch (the ID's leading digits) and its destination this
                    // branch.
                    var loaded = optArrival?.DpList.FirstOrDefault(x => x.Item_No == mod.Item_No);
                    mod.Is_Extra = loaded == null ? 1 : 0;
                    // Dropping the last nine characters leaves the leading digits: "0042123456789"
                    // gives "0042", which becomes origin 42.
                    mod.Origin_Id = loaded != null ? loaded.Origin_Id : Convert.ToUInt32(Trans_Id.Text.Substring(0, Trans_Id.Text.Length - 9));
                    mod.Dest_Id = loaded != null ? loaded.Dest_Id : usr.Default_City_Id;

                    var gr = await _IVanArrivalLogic.AddVanArrival(mod);
                    // A receive counts as successful only when the call ran and returned the
                    // message "ok"; a message containing "duplicate" means another arrival screen
                    // already received the item.
                    if (gr.IsSuccessfullyExecuted && gr.Message == "ok")
                    {
                        // The view is reloaded before the inputs are cleared, so the grid and
                        // totals show the new row when focus returns to Item_No.
                        await GetByTransId();
                        ClearControl();
                    }
                    else if (gr.Message.Contains("duplicate"))
                        MessageBox.Show("Shipment is already received in Ngp or Normal arrival screen", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    else
                        MessageBox.Show("Error occured", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private async void dgUnLoading_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only received rows (Del button column) can be deleted.
            if (e.RowIndex >= 0 && dgUnLoading[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell && dgUnLoading["Recv_Status", e.RowIndex].Value.ToString() != "NOT RECEIVED")
            {
                // The delete runs only after a Yes answer.
                DialogResult dr = MessageBox.Show("Are you want to Delete?", "You wont be able to revert this change", MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    // The row is deleted by its uppercased item number and this branch's ID, then
                    // the view is reloaded so its status and the totals update.
                    await _IVanArrivalLogic.DeleteCn(dgUnLoading["Item_No_dg", e.RowIndex].Value.ToString().ToUpper(), usr.Default_City_Id);
                    await GetByTransId();
                }
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(Trans_Id.Text))
            {
                MessageBox.Show("Gatepass Id required.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The ID text was already checked as numeric by Trans_Id_Validating when focus left
            // the box.
            VanArrivalReport(Convert.ToInt64(Trans_Id.Text));
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            Trans_Id.Text = "";
            Van_No.Text = "";
            Seal.Text = "";
            // Dropping the loaded view also stops the already-received check in Item_No_Validating
            // until another gatepass is loaded.
            optArrival = null;
            dgUnLoading.Rows.Clear();
            RefreshCounter(0, 0, 0);
            ClearControl();
            Trans_Id.Focus();
        }

        private void Pcs_Validating(object sender, CancelEventArgs e)
        {
            ulong n;
            // Pieces must be a positive whole number: "0", "-1" and "2.5" are all rejected.
            if (!String.IsNullOrEmpty(Pcs.Text) && (!ulong.TryParse(Pcs.Text, out n) || n == 0))
            {
                MessageBox.Show("Value should be a number greater than zero");
                e.Cancel = true;
            }
        }

        private void Weight_Validating(object sender, CancelEventArgs e)
        {
            ulong n;
            // Weight is parsed as whole grams, so "0" and "0.5" are rejected.
            if (!String.IsNullOrEmpty(Weight.Text) && (!ulong.TryParse(Weight.Text, out n) || n < 1))
            {
                MessageBox.Show("Min weight should be 1 grams");
                e.Cancel = true;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Lists the gatepass's items for this branch: received ones (extra when the loading did
        /// not carry them) and loaded ones not received yet. The totals count the received ones.
        /// </summary>
        public async Task GetByTransId()
        {
            // This replaces the shared view for the gatepass and this branch; every other handler
            // sees the result at once.
            optArrival = await _IVanArrivalLogic.GetVanArrivalByTransId(Convert.ToInt64(Trans_Id.Text), usr.Default_City_Id);
            dgUnLoading.Rows.Clear();
            // On a null result the grid is already empty, but the totals and van number keep their
            // old values.
            if (optArrival == null)
            {
                MessageBox.Show("Error occured", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            foreach (var d in optArrival.DpList)
            {
                // An item not yet arrived shows NOT RECEIVED; an arrived item shows EXTRA when
                // flagged extra, or RECEIVED otherwise. The delete handler reads this column.
                string status = d.Is_Arrived == 0 ? "NOT RECEIVED" : d.Is_Extra == 1 ? "EXTRA" : "RECEIVED";
                // Each row is inserted at the top, so the last item in DpList appears first.
                dgUnLoading.Rows.Insert(0, new string[] { d.Van_No, d.Item_No, d.Item_Type, d.Origin, d.Destination, d.Pcs.ToString(), d.Weight.ToString(), d.Vol_Weight.ToString(), status });
            }
            // Only arrived rows count: received weights of 1500 and 2750 grams give 2 shipments
            // and 4250, shown as "4.250".
            var received = optArrival.DpList.Where(x => x.Is_Arrived == 1).ToList();
            RefreshCounter(received.Count, received.Sum(x => x.Pcs), Convert.ToInt32(received.Sum(x => x.Weight)));
            // The gatepass header's van number is used first, then the first item's; an empty
            // result leaves the box as it is.
            var van = optArrival.Gatepass?.Van_No ?? optArrival.DpList.Select(x => x.Van_No).FirstOrDefault();
            if (!String.IsNullOrEmpty(van))
                Van_No.Text = van;
        }

        public void RefreshCounter(int total_ships, int total_pcs, int total_wgt)
        {
            Total_Shipments.Text = total_ships.ToString();
            Total_Pcs.Text = total_pcs.ToString();
            // Grams become kilograms with three decimals, so 4250 shows as "4.250".
            Total_Weight.Text = (Convert.ToDouble(total_wgt) / 1000).ToString("N3");
        }

        public void ClearControl()
        {
            Special_Instruction.Text = "";
            Bag_Seal.Text = "";
            Item_No.Text = "";
            Pcs.Text = "";
            Weight.Text = "";
            // Focus goes back to the item box, ready for the next scan.
            Item_No.Select();
            Item_No.Focus();
        }

        public async void VanArrivalReport(long Trans_Id)
        {
            ReportDocument rd = new ReportDocument();
            // The branch name fills the report's branch_name parameter.
            var branch = GlobalModel.ListBranches.Where(x => x.Branch_Id == usr.Default_City_Id).FirstOrDefault().Branch_Name;
            try
            {
                var bag = await _IVanArrivalLogic.VanArrivalReport(Trans_Id, false, usr.Default_City_Id);
                if (bag != null && bag.Count > 0)
                {
                    // The report file is taken from a Reports folder under the application's start
                    // path, with "bin\Debug" removed from that path.
                    rd.Load(Application.StartupPath.Replace("bin\\Debug", "") + "\\\\" + "Reports" + "\\\\" + "rptVanUnloadNPG.rpt");
                    // Rows are ordered by arrival date and then by arrival time.
                    rd.SetDataSource(bag.OrderBy(x => x.Arrival_Date).ThenBy(x => x.Arrival_Time).ToList());
                    rd.SetParameterValue("branch_name", branch);
                    rd.SetParameterValue("report_name", "VAR - Gatepass Report");
                    frmReportView frmViewer = new frmReportView();
                    // The viewer form takes the loaded report; the report is closed here only on
                    // the no-record and error paths.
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

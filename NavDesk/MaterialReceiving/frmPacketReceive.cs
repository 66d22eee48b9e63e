/*
 * Records packets received at the user's branch, either from a rider chosen by staff code or from
 * a van, and shows the receipts with running totals. Load reads the signed-in user, whose
 * Default_City_Id every later lookup, save and delete uses as the branch. Typing a staff code
 * clears the screen, and validating it loads that rider's receipts of today into listReceive and
 * the grid. CN, pieces and weight are checked as each box is left, and Enter in the weight box
 * saves through AddReceive. The Del button removes a CN through DeleteCn, and RefreshCounter
 * recomputes the totals from listReceive after each change, so that list and the grid must stay in
 * step.
 */
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_Models.Oms;
using QuataTor.Oms;
using TalroFen;
using ELROLIA_Models.Global;
using ELROLIA_Models.User;

namespace NavDesk.MaterialReceiving
{
    public partial class frmPacketReceive : Form
    {
        #region Fields
        /// <summary>
        /// The signed-in user, set in Load; the handlers below read it without a null check, so
        /// they rely on Load having run first.
        /// </summary>
        UserModel usr = null;
        /// <summary>
        /// The rider of the typed staff code; null while the code is empty, and then the packets
        /// are received from the van (Receive_Type_Id 2).
        /// </summary>
        CourierModel courier = null;
        /// <summary>
        /// Backs the totals, not the grid: RefreshCounter sums this list, so every grid change is
        /// matched by a change here.
        /// </summary>
        List<PacketReceiveModel> listReceive = new List<PacketReceiveModel>();
        private readonly IPacketReceiveLogic _IPacketReceiveLogic;
        /// <summary>
        /// A full CN is two letters followed by exactly GConst.SHORT_CN_LENGTH digits; input is
        /// uppercased before matching.
        /// </summary>
        private Regex CN_Regx = new Regex(@"^[a-zA-Z]{2}[0-9]{" + GConst.SHORT_CN_LENGTH + "}$");
        #endregion

        #region Constructor
        public frmPacketReceive()
        {
            InitializeComponent();
            // The logic object is created here and kept for the form's lifetime; every service
            // call goes through it.
            this._IPacketReceiveLogic = new PacketReceiveLogic();
        }
        #endregion

        #region Events
        private void frmPacketReceive_Load(object sender, EventArgs e)
        {
            // The user comes from the JSON in GConst.USER_DETAIL, read once when the form opens.
            usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter acts as Tab, so leaving a box raises its Validating handler before focus
                // moves along the tab order: staff code, van, CN, pieces, weight.
                SendKeys.Send("{Tab}");
            }
        }

        /// <summary>
        /// A new staff code starts over: the rider and the grid of the previous one are cleared.
        /// </summary>
        private void Cour_Code_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke, so after any edit courier is null and the next Validating
            // looks the code up again.
            courier = null;
            Cour_Name.Text = "";
            listReceive = new List<PacketReceiveModel>();
            FillGrid(listReceive);
        }

        /// <summary>
        /// The staff code must be a rider of the user's branch; the rider's receipts of the day
        /// fill the grid.
        /// </summary>
        private async void Cour_Code_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // An empty code leaves courier null, which makes later saves van receipts; an
                // unchanged, already validated code skips the lookup.
                if (String.IsNullOrEmpty(Cour_Code.Text) || courier != null)
                {
                    return;
                }
                // The code must match a rider in GlobalModel.ListCouriers whose Branch_Id is the
                // user's branch; a rider of another branch counts as invalid.
                var c = GlobalModel.ListCouriers.Where(x => x.Cour_Code == Cour_Code.Text && x.Branch_Id == usr.Default_City_Id).FirstOrDefault();
                if (c == null)
                {
                    MessageBox.Show("Invalid Staff Code " + Cour_Code.Text, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                    return;
                }
                courier = c;
                Cour_Name.Text = c.Cour_Name;
                // Asks for this rider's receipts dated today, as yyyy-MM-dd, at the user's branch.
                var lst = await _IPacketReceiveLogic.GetCourierReceiveByDate(new PacketReceiveModel
                {
                    Courier_Id = c.Courier_Id,
                    Receive_Date = DateTime.Now.ToString("yyyy-MM-dd"),
                    Origin_Id = usr.Default_City_Id
                });
                // With a null result the grid stays as TextChanged left it, empty.
                if (lst != null)
                {
                    listReceive = lst;
                    FillGrid(listReceive);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// A short numeric entry is first swapped for its consignment number, as on the NGP screen.
        /// </summary>
        private async void Item_No_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                ulong n;
                bool isNumeric = ulong.TryParse(Item_No.Text, out n);
                // A numeric entry under ten characters is taken as a short number and swapped for
                // the CN that WithoutPrefixLanterio returns; a valid result without a CN_Number is
                // refused like a missing one.
                if (Item_No.Text.Length < 10 && isNumeric)
                {
                    var lanterioResult = await _IPacketReceiveLogic.WithoutPrefixLanterio(Item_No.Text);
                    if (lanterioResult != null && lanterioResult.Is_Valid && lanterioResult.CN_Number != null)
                    {
                        Item_No.Text = lanterioResult.CN_Number;
                    }
                    else
                    {
                        MessageBox.Show("Lanterio data not found against " + Item_No.Text, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                        return;
                    }
                }

                // An empty box passes here so focus can leave it; the Enter handler on weight
                // still refuses a save without a CN.
                if (!String.IsNullOrEmpty(Item_No.Text) && !CN_Regx.IsMatch(Item_No.Text.ToUpper()))
                {
                    MessageBox.Show("Invalid CN Number " + Item_No.Text.ToUpper(), "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                    return;
                }

                dgReceive.ClearSelection();
                // Compares with the first grid column, so a CN already received in this grid is
                // selected and refused.
                var row = dgReceive.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["Item_No_dg"].Value.ToString().Equals(Item_No.Text.ToUpper())).FirstOrDefault();
                if (row != null)
                {
                    dgReceive.Rows[row.Index].Selected = true;
                    MessageBox.Show("Already exist.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Any failure keeps focus in the CN box.
                e.Cancel = true;
            }
        }

        private async void Weight_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Clears the highlight left by the duplicate check on every key press in this box.
                dgReceive.ClearSelection();
                if (e.KeyCode == Keys.Enter)
                {
                    // Either a staff code or a van number is enough; AddReceive decides the
                    // receive type from courier alone.
                    if (String.IsNullOrEmpty(Cour_Code.Text) && String.IsNullOrEmpty(Van_No.Text))
                    {
                        MessageBox.Show("Staff Code or Van No is required", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (String.IsNullOrEmpty(Item_No.Text))
                    {
                        MessageBox.Show("Please enter CN #", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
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
                    PacketReceiveModel mod = new PacketReceiveModel();
                    mod.CN_Number = Item_No.Text.ToUpper();
                    // A rider's receive keeps van_no null: the courier listings select on that.
                    mod.Van_No = String.IsNullOrEmpty(Van_No.Text) ? null : Van_No.Text;
                    // Pcs_Validating and the four-character limit keep this a positive number that
                    // fits an int.
                    mod.Pcs = Convert.ToInt32(Pcs.Text);
                    // Weight is read as a whole number of grams.
                    mod.Weight = Convert.ToDecimal(Weight.Text);
                    // The form does not use the returned flag; AddReceive shows its own messages
                    // and clears the boxes only on success.
                    await AddReceive(mod);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private async void dgReceive_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only the Del button column holds button cells, so clicks on text cells do nothing.
            if (e.RowIndex >= 0 && dgReceive[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell)
            {
                DialogResult dr = MessageBox.Show("Are you want to Delete?", "You wont be able to revert this change", MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    // Column 0 is the CN column.
                    var cn = dgReceive[0, e.RowIndex].Value.ToString();
                    if (await DeleteCn(cn))
                    {
                        // The row is removed only after the delete succeeded; DeleteCn has already
                        // updated the list and totals.
                        dgReceive.Rows.Remove(dgReceive.Rows[e.RowIndex]);
                    }
                    else
                    {
                        MessageBox.Show("Error occured", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
        }

        private void Pcs_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(Pcs.Text))
                {
                    ulong n;
                    // ulong parsing refuses signs, decimals and letters, so a negative or
                    // fractional entry fails here.
                    if (!ulong.TryParse(Pcs.Text, out n))
                    {
                        MessageBox.Show("Please enter valid numeric value");
                        e.Cancel = true;
                        return;
                    }
                    // Zero parses as a ulong, so this second check refuses it.
                    if (Convert.ToInt32(Pcs.Text) <= 0)
                    {
                        MessageBox.Show("Value should be greater than zero");
                        e.Cancel = true;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                e.Cancel = true;
            }
        }

        private void Weight_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(Weight.Text))
                {
                    ulong n;
                    // Only whole numbers are accepted, and with at most eight characters the value
                    // fits an int.
                    if (!ulong.TryParse(Weight.Text, out n))
                    {
                        MessageBox.Show("Please enter valid numeric value");
                        e.Cancel = true;
                        return;
                    }
                    if (Convert.ToInt32(Weight.Text) < 1)
                    {
                        MessageBox.Show("Min weight should be 1 grams");
                        e.Cancel = true;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                e.Cancel = true;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Saves through AddCourierReceive, from the rider of the staff code (type 1) or else from
        /// the van (type 2). The logic keeps one response for all its calls, and a refused CN
        /// leaves IsSuccessfullyExecuted as it was: only a returned model means saved.
        /// </summary>
        public async Task<bool> AddReceive(PacketReceiveModel mod)
        {
            try
            {
                // Also stores the courier's code and name on the record; a van number typed
                // alongside a rider is still sent.
                mod.Receive_Type_Id = courier != null ? 1 : 2;
                if (courier != null)
                {
                    mod.Courier_Id = courier.Courier_Id;
                    mod.Cour_Code = courier.Cour_Code;
                    mod.Cour_Name = courier.Cour_Name;
                }
                mod.Branch_Id = usr.Default_City_Id;
                mod.User_Id = usr.User_Id;
                var gr = await _IPacketReceiveLogic.AddCourierReceive(mod);
                // Success needs both the flag and a returned model, and it is that returned model,
                // not the input, that goes into the list and grid.
                if (gr.IsSuccessfullyExecuted && gr.GenericObject != null)
                {
                    PacketReceiveModel saved = (PacketReceiveModel)gr.GenericObject;
                    listReceive.Add(saved);
                    // Inserted at the top, so the newest receipt is shown first, as FillGrid does.
                    dgReceive.Rows.Insert(0, new object[] { saved.CN_Number, saved.Van_No, saved.Pcs.ToString(), saved.Weight.ToString(), saved.Status });
                    RefreshCounter();
                    ClearControl();
                    return true;
                }
                MessageBox.Show(gr.Message, "Fail", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // On failure the entries stay in the boxes and focus returns to the CN for
                // correction.
                Item_No.Select();
                Item_No.Focus();
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }

        public async Task<bool> DeleteCn(string CN_Number)
        {
            // Sends the CN uppercased, an empty second argument and the user's branch.
            var result = await _IPacketReceiveLogic.DeleteCN(CN_Number.ToUpper(), "", usr.Default_City_Id);
            if (result)
            {
                // Removes every list entry with this CN, compared without regard to case, so the
                // totals drop by all of them.
                listReceive.RemoveAll(x => x.CN_Number.ToUpper() == CN_Number.ToUpper());
                RefreshCounter();
            }
            return result;
        }

        public void FillGrid(List<PacketReceiveModel> lst)
        {
            // Rebuilds the grid from the list; each row goes in at index 0, so a list A, B, C
            // shows as C, B, A.
            dgReceive.Rows.Clear();
            foreach (var d in lst)
            {
                dgReceive.Rows.Insert(0, new object[] { d.CN_Number, d.Van_No, d.Pcs.ToString(), d.Weight.ToString(), d.Status });
            }
            RefreshCounter();
        }

        /// <summary>
        /// Totals of the grid's list; grams are shown as kilograms with three decimals.
        /// </summary>
        public void RefreshCounter()
        {
            Total_Shipments.Text = listReceive.Count.ToString();
            Total_Pcs.Text = listReceive.Sum(x => x.Pcs).ToString();
            // The weights are summed as grams and divided by 1000, e.g. 2500 and 750 give 3.25,
            // shown as 3.250.
            Total_Weight.Text = Convert.ToDouble(listReceive.Sum(x => x.Weight) / 1000).ToString("N3");
        }

        public void ClearControl()
        {
            Item_No.Text = "";
            Pcs.Text = "";
            Weight.Text = "";
            // Focus returns to the CN box, ready for the next packet; the staff code and van
            // number are kept for it.
            Item_No.Select();
            Item_No.Focus();
        }
        #endregion
    }
}

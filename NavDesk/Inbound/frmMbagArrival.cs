/*
 * Runs one demanifest screen: a bag number is checked against a pattern and its type letter, the
 * bag's manifest is fetched for the user's branch, and each item scanned out of it is saved as
 * arrived or can be deleted again. The bag is fetched on Validated through GetBag, which fills the
 * header, grid and totals and sets optArrival. optArrival is the shared state: every save needs
 * it, and editing the bag number clears it. After each save or delete, GetBag runs again, so the
 * grid and totals always show the repository's answer. Bag_Type, IsItem, Get, Save and Delete are
 * virtual, so a derived form such as frmPbagArrival reuses the whole flow for another bag kind.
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
using ELROLIA_Models.User;

namespace NavDesk.Inbound
{
    /// <summary>
    /// M bag demanifest: an M bag that has arrived at the user's branch is loaded with its
    /// manifest, and each P bag (or open CN) taken out of it is saved as arrived.
    /// </summary>
    public partial class frmMbagArrival : Form
    {
        #region Fields
        /// <summary>
        /// Read from GConst.USER_DETAIL on Load; its Default_City_Id is the branch sent with every
        /// fetch, save and delete.
        /// </summary>
        UserModel usr = null;
        /// <summary>
        /// The loaded bag, as GetArrivalByMBagNo last answered; null while no bag is loaded.
        /// </summary>
        ArrivalViewModel optArrival = null;
        /// <summary>
        /// Protected so derived forms can route their overrides of Get, Save and Delete to other
        /// calls on the same logic object.
        /// </summary>
        protected readonly IArrivalLogic _IArrivalLogic;
        /// <summary>
        /// Three letters, then GConst.SHORT_BAG_LENGTH digits; the third letter names the bag kind
        /// and is checked apart from the pattern.
        /// </summary>
        private Regex Bag_Regx = new Regex(@"^[a-zA-Z]{3}[0-9]{" + GConst.SHORT_BAG_LENGTH + "}$");
        /// <summary>
        /// Two letters, then GConst.SHORT_CN_LENGTH digits.
        /// </summary>
        protected Regex CN_Regx = new Regex(@"^[a-zA-Z]{2}[0-9]{" + GConst.SHORT_CN_LENGTH + "}$");
        /// <summary>
        /// The third letter of the bag numbers this screen demanifests.
        /// </summary>
        protected virtual string Bag_Type => "M";
        #endregion

        #region Constructor
        public frmMbagArrival()
        {
            InitializeComponent();
            this._IArrivalLogic = new ArrivalLogic();
        }
        #endregion
        #region Events
        /// <summary>
        /// Captions are set here and not in the designer, so a derived form's Text and Bag_Type
        /// appear in the shared controls.
        /// </summary>
        private void frmMbagArrival_Load(object sender, EventArgs e)
        {
            usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
            groupBox3.Text = Text;
            label2.Text = Bag_Type + " Bag #:";
        }
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter acts as Tab, so leaving the box raises its Validating and Validated events
                // as a normal tab would.
                SendKeys.Send("{Tab}");
            }
        }

        private void Bag_No_Validating(object sender, CancelEventArgs e)
        {
            // An empty box is allowed to lose focus; otherwise the whole pattern must match and
            // the character at index 2 must equal Bag_Type, so an M bag number is rejected on the
            // P screen.
            if (!String.IsNullOrEmpty(Bag_No.Text) && (!Bag_Regx.IsMatch(Bag_No.Text) || Bag_No.Text.Substring(2, 1) != Bag_Type))
            {
                MessageBox.Show("Invalid " + Bag_Type + "bag Number " + Bag_No.Text, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// async void, so every exception has to be caught here; otherwise it would escape to the
        /// UI message loop.
        /// </summary>
        private async void Bag_No_Validated(object sender, EventArgs e)
        {
            try
            {
                // Skipped while a bag is loaded, so tabbing through an unchanged number does not
                // fetch again; TextChanged clears optArrival whenever the number is edited.
                if (!String.IsNullOrEmpty(Bag_No.Text) && optArrival == null)
                {
                    // Kept before the await so the message names the number that was looked up.
                    string bag = Bag_No.Text;
                    if (!await GetBag())
                    {
                        MessageBox.Show(Bag_Type + "bag " + bag + " not found, or not yet unloaded at this station", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Bag_No.Focus();
                        Bag_No.SelectAll();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// A changed bag number drops the loaded bag, so nothing is saved against the old one.
        /// </summary>
        private void Bag_No_TextChanged(object sender, EventArgs e)
        {
            optArrival = null;
            Bag_Origin.Text = "";
            Van_No.Text = "";
            Trans_Id.Text = "";
            dgArrival.Rows.Clear();
            // Totals show 0, 0 and 0.000 until a bag is loaded.
            RefreshCounter(0, 0, 0);
        }

        /// <summary>
        /// An item of the manifest fills in its dispatched pcs and weight; one that has arrived
        /// already is not taken again.
        /// </summary>
        private void Item_No_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(Item_No.Text))
                    return;
                if (!IsItem(Item_No.Text))
                {
                    MessageBox.Show("Invalid Item Number " + Item_No.Text, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                    return;
                }
                if (optArrival != null)
                {
                    var item = optArrival.ListBagItems.Where(x => x.Item_No.ToUpper() == Item_No.Text).FirstOrDefault();
                    // Is_Arrived of 2 marks an arrived item, the same test FillGrid uses; the
                    // matching grid row is selected to show the duplicate.
                    if (item != null && item.Is_Arrived == 2)
                    {
                        dgArrival.ClearSelection();
                        var row = dgArrival.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["Item_No_dg"].Value.ToString() == Item_No.Text).FirstOrDefault();
                        if (row != null)
                            row.Selected = true;
                        MessageBox.Show("Already exist.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Item_No.SelectAll();
                        e.Cancel = true;
                        return;
                    }
                    // An item that is not on the manifest still passes, and Pcs and Weight keep
                    // whatever the user types.
                    if (item != null)
                    {
                        Pcs.Text = item.Pcs.ToString();
                        // Rounded to a whole number so the value passes Weight_Validating, which
                        // accepts integers only; for example, 1250.4 becomes 1250.
                        Weight.Text = Convert.ToInt64(item.Weight).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Enter in the weight box saves the item.
        /// </summary>
        private async void Weight_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter here saves at once, without leaving the box, so Weight_Validating may not
                // have run; text that Convert.ToDecimal cannot read throws, and the catch shows
                // the message.
                if (e.KeyCode == Keys.Enter)
                {
                    if (optArrival == null)
                    {
                        MessageBox.Show(Bag_Type + "bag # is required", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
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
                    ArrivalModel mod = new ArrivalModel();
                    mod.Item_No = Item_No.Text.ToUpper();
                    // "1" marks a nested bag, meaning the number matches the bag pattern; any
                    // other item, such as a CN, gets "0".
                    mod.Item_Type = Bag_Regx.IsMatch(mod.Item_No) ? "1" : "0";
                    mod.Bag_No = Bag_No.Text;
                    mod.Pcs = Convert.ToInt32(Pcs.Text);
                    mod.Weight = Convert.ToDecimal(Weight.Text);
                    mod.Branch_Id = usr.Default_City_Id;
                    mod.User_Id = usr.User_Id;
                    var gr = await Save(optArrival, mod);
                    // A save counts only when the flag is set and the message is exactly "ok"; any
                    // other message is shown to the user as the reason.
                    if (gr.IsSuccessfullyExecuted && gr.Message == "ok")
                    {
                        // Reloads before clearing, so the grid and totals show the saved row;
                        // ClearControl then puts focus back on Item_No for the next scan.
                        await GetBag();
                        ClearControl();
                    }
                    else
                    {
                        MessageBox.Show(gr.Message, "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        Item_No.Select();
                        Item_No.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private async void dgArrival_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // A row index of -1 is the header row, and only clicks on the button cell act.
                if (e.RowIndex >= 0 && dgArrival[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell)
                {
                    string item = dgArrival.Rows[e.RowIndex].Cells["Item_No_dg"].Value.ToString();
                    // A PENDING row has no arrival to delete.
                    if (dgArrival.Rows[e.RowIndex].Cells["Recv_Status"].Value.ToString() == "PENDING")
                    {
                        MessageBox.Show(item + " has not arrived.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    DialogResult dr = MessageBox.Show("Are you want to Delete?", "You wont be able to revert this change", MessageBoxButtons.YesNo);
                    if (dr == DialogResult.Yes)
                    {
                        if (!await Delete(Bag_No.Text, item, usr.Default_City_Id))
                            MessageBox.Show("Error occured", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        // Reloads whether the delete worked or not, so the grid matches the
                        // repository.
                        await GetBag();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Clearing the number raises TextChanged, which drops the loaded bag and the grid;
            // focus then ends on the bag box.
            Bag_No.Text = "";
            ClearControl();
            Bag_No.Focus();
        }

        private void Pcs_Validating(object sender, CancelEventArgs e)
        {
            ulong n;
            // Whole numbers of at least 1; decimals, zero and non-numeric text keep focus in the
            // box.
            if (!String.IsNullOrEmpty(Pcs.Text) && (!ulong.TryParse(Pcs.Text, out n) || n == 0))
            {
                MessageBox.Show("Value should be a number greater than zero");
                e.Cancel = true;
            }
        }

        private void Weight_Validating(object sender, CancelEventArgs e)
        {
            ulong n;
            // Weight is entered in whole grams; RefreshCounter later shows the totals in
            // kilograms.
            if (!String.IsNullOrEmpty(Weight.Text) && (!ulong.TryParse(Weight.Text, out n) || n < 1))
            {
                MessageBox.Show("Min weight should be 1 grams");
                e.Cancel = true;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// An M bag holds P bags and open CNs.
        /// </summary>
        protected virtual bool IsItem(string item)
        {
            // A nested bag is accepted only when its third letter is P.
            return CN_Regx.IsMatch(item) || (Bag_Regx.IsMatch(item) && item.Substring(2, 1) == "P");
        }
        /// <summary>
        /// These three calls are the only places the form uses the logic object, so a derived form
        /// changes bag kind by overriding them.
        /// </summary>
        protected virtual Task<ArrivalViewModel> Get(string bag, uint branch_id)
        {
            return _IArrivalLogic.GetArrivalByMBagNo(bag, branch_id);
        }
        protected virtual Task<GenericResponse> Save(ArrivalViewModel bag, ArrivalModel mod)
        {
            return _IArrivalLogic.AddMBagArrival(bag, mod);
        }
        protected virtual Task<bool> Delete(string bag, string item, uint branch_id)
        {
            return _IArrivalLogic.DeleteMbagArrival(bag, item, branch_id);
        }
        /// <summary>
        /// Loads the bag of Bag_No as the repository has it now, with its header, grid and totals.
        /// Returns false when the bag has not arrived at the user's branch.
        /// </summary>
        public async Task<bool> GetBag()
        {
            // Taken before the await. If the user edits the number while the fetch runs, the
            // result is thrown away and does not overwrite the newer state.
            string bag = Bag_No.Text;
            ArrivalViewModel data = await Get(bag, usr.Default_City_Id);
            // A null answer, or a null BagDetail, is treated as a bag that has not arrived at this
            // branch.
            if (Bag_No.Text != bag || data == null || data.BagDetail == null)
                return false;
            optArrival = data;
            Bag_Origin.Text = data.BagDetail.Bag_Origin;
            Van_No.Text = data.BagDetail.Van_No;
            Trans_Id.Text = data.BagDetail.Trans_Id.ToString();
            FillGrid(data.ListBagItems);
            return true;
        }

        /// <summary>
        /// Items not yet arrived show as PENDING at the bottom; arrived ones as ARRIVED, or EXTRA
        /// when they are not on the manifest. The totals count the arrived ones.
        /// </summary>
        public void FillGrid(List<ArrivalModel> lst)
        {
            dgArrival.Rows.Clear();
            foreach (var d in lst)
            {
                string status = d.Is_Arrived != 2 ? "PENDING" : (d.Is_Extra == 1 ? "EXTRA" : "ARRIVED");
                // Inserting at index 0 reverses the list, so [A, B, C] shows as C, B, A; the seven
                // values fill the grid's columns in order, and the last of them is the Recv_Status
                // cell that the click handler reads.
                dgArrival.Rows.Insert(0, new string[] { d.Item_No, d.Item_Type, d.Origin, d.Destination, d.Pcs.ToString(), d.Weight.ToString(), status });
            }
            dgArrival.ClearSelection();
            var arrived = lst.Where(x => x.Is_Arrived == 2).ToList();
            // Only arrived rows count. For example, two arrived items of 1200 g and 800 g give 2
            // shipments and 2000, which shows as 2.000.
            RefreshCounter(arrived.Count, arrived.Sum(x => x.Pcs), Convert.ToInt32(arrived.Sum(x => x.Weight)));
        }
        public void RefreshCounter(int total_ships, int total_pcs, int total_wgt)
        {
            Total_Shipments.Text = total_ships.ToString();
            Total_Pcs.Text = total_pcs.ToString();
            // Grams to kilograms with three decimals; "N3" also adds the current culture's group
            // separator, so 1234567 shows as 1,234.567 in en-US.
            Total_Weight.Text = (Convert.ToDouble(total_wgt) / 1000).ToString("N3");
        }
        public void ClearControl()
        {
            Item_No.Text = "";
            Pcs.Text = "";
            Weight.Text = "";
            Item_No.Select();
            Item_No.Focus();
        }
        #endregion
    }
}

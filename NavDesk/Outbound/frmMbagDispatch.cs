/*
 * Drives a manifest screen where staff enter an M bag number, a destination and a seal, then scan
 * P bag numbers into that bag. Each field's Validating handler checks its value. Bag_No_Validated
 * and every add or delete reload the bag from IDispatchLogic through LoadBag. FillGrid repaints
 * the grid and the totals from that list. The destination is held in two linked controls: the
 * three-letter code box and the branch combo update each other through their handlers.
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

namespace NavDesk.Outbound
{
    public partial class frmMbagDispatch : Form
    {
        #region Fields
        /// <summary>
        /// Signed-in user, deserialized on Load; its default city is the origin and branch for adds
        /// and deletes.
        /// </summary>
        UserModel usr = null;
        private readonly IDispatchLogic _IDispatchLogic;
        /// <summary>
        /// Bag numbers are three letters followed by exactly GConst.SHORT_BAG_LENGTH digits; the
        /// third letter is "M" for an M bag and "P" for a P bag.
        /// </summary>
        private Regex Bag_Regx = new Regex(@"^[a-zA-Z]{3}[0-9]{" + GConst.SHORT_BAG_LENGTH + "}$");
        #endregion

        #region Constructor
        public frmMbagDispatch()
        {
            InitializeComponent();
            // The form creates its own DispatchLogic rather than receiving one.
            this._IDispatchLogic = new DispatchLogic();
        }
        #endregion

        #region Events
        private void frmMbagDispatch_Load(object sender, EventArgs e)
        {
            // usr stays null until this runs, and the add and delete handlers dereference it.
            usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
            // Unhooked while binding, because setting DataSource selects the first branch and
            // would otherwise write that branch's code into Short_Dest.
            cmbDest.SelectedIndexChanged -= cmbDest_SelectedIndexChanged;
            cmbDest.DataSource = GlobalModel.ListBranches;
            cmbDest.DisplayMember = "Branch_Name";
            cmbDest.ValueMember = "Branch_Id";
            // Starts with no destination chosen, so the add handler's "Destination is required"
            // check applies until staff pick one.
            cmbDest.SelectedIndex = -1;
            cmbDest.SelectedIndexChanged += cmbDest_SelectedIndexChanged;
        }

        /// <summary>
        /// Enter becomes a Tab, so staff move through the fields in tab order from the keyboard.
        /// </summary>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                SendKeys.Send("{Tab}");
            }
        }

        private bool IsBag(string bag, string type)
        {
            // The && short-circuits, so Substring runs only on a string the regex matched, which
            // is at least three characters long. The type argument must be upper case, since only
            // the bag side is upper-cased. For example, a P type with a third letter of "M"
            // returns false.
            return Bag_Regx.IsMatch(bag.ToUpper()) && bag.Substring(2, 1).ToUpper() == type;
        }

        private void Bag_No_Validating(object sender, CancelEventArgs e)
        {
            // Empty text passes, so staff can leave the box blank; cancelling keeps focus in the
            // box until the number is fixed or cleared.
            if (!String.IsNullOrEmpty(Bag_No.Text) && !IsBag(Bag_No.Text, "M"))
            {
                MessageBox.Show("Invalid M Bag Number " + Bag_No.Text.ToUpper(), "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A valid bag number lists the bag's P bags; a bag already manifested shows its
        /// destination and seal.
        /// </summary>
        private async void Bag_No_Validated(object sender, EventArgs e)
        {
            try
            {
                // Also runs for an empty box, where LoadBag clears the grid and totals and returns
                // an empty list.
                var lst = await LoadBag();
                if (lst != null && lst.Count > 0)
                {
                    // Setting SelectedValue raises cmbDest_SelectedIndexChanged, which also
                    // refills Short_Dest with the branch code.
                    cmbDest.SelectedValue = lst[0].Bag_Dest_Id;
                    Seal.Text = lst[0].Bag_Seal;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void Short_Dest_Validating(object sender, CancelEventArgs e)
        {
            // The match is exact on the upper-cased text; an unknown code leaves the combo
            // unchanged and does not cancel validation.
            var b = GlobalModel.ListBranches.Where(x => x.Branch_Code == Short_Dest.Text.ToUpper()).FirstOrDefault();
            if (b != null)
            {
                cmbDest.SelectedValue = b.Branch_Id;
            }
        }

        private void cmbDest_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when the index is -1, and then Short_Dest keeps its text;
            // btnClear_Click clears it separately.
            var b = cmbDest.SelectedItem as BranchModel;
            if (b != null)
            {
                Short_Dest.Text = b.Branch_Code;
            }
        }

        private void Item_No_Validating(object sender, CancelEventArgs e)
        {
            // Same rule as the M bag box, but the third letter must be "P".
            if (!String.IsNullOrEmpty(Item_No.Text) && !IsBag(Item_No.Text, "P"))
            {
                MessageBox.Show("Invalid P Bag Number " + Item_No.Text.ToUpper(), "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Enter in the P bag box is the submit action: the P bag's pcs and weight come from its
        /// own manifest.
        /// </summary>
        private async void Item_No_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // Only emptiness is checked here; the format of the M bag number is enforced
                    // by Bag_No_Validating.
                    if (String.IsNullOrEmpty(Bag_No.Text))
                    {
                        MessageBox.Show("M Bag # is required", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (cmbDest.SelectedValue == null)
                    {
                        MessageBox.Show("Destination is required", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (String.IsNullOrEmpty(Item_No.Text) || !IsBag(Item_No.Text, "P"))
                    {
                        MessageBox.Show("Please enter a valid P Bag #", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    DispatchModel mod = new DispatchModel();
                    mod.Item_No = Item_No.Text.ToUpper();
                    mod.Mbag = Bag_No.Text.ToUpper();
                    mod.Bag_No = mod.Mbag;
                    mod.Bag_Type = "M";
                    mod.Item_Type = "P";
                    mod.Bag_Seal = Seal.Text;
                    // SelectedValue is the bound Branch_Id, per the ValueMember set on Load.
                    mod.Bag_Dest_Id = Convert.ToUInt32(cmbDest.SelectedValue);
                    mod.Bag_Origin_Id = usr.Default_City_Id;
                    mod.Branch_Id = usr.Default_City_Id;
                    mod.User_Id = usr.User_Id;
                    var rs = await _IDispatchLogic.AddDispatch(mod);
                    // All three conditions must hold, including a message of exactly "ok"; any
                    // other message is shown to staff as the failure text.
                    if (rs.IsSuccessfullyExecuted && rs.IsValid && rs.Message == "ok")
                    {
                        // Reloads from the server rather than appending a row, so the totals
                        // include the new P bag's pcs and weight.
                        await LoadBag();
                        // The box is cleared only on success; after a failure the number stays
                        // there for correction.
                        Item_No.Text = "";
                    }
                    else
                    {
                        MessageBox.Show(rs.Message, "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    Item_No.Select();
                    Item_No.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private async void dgDispatch_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the header row; only clicks on the Del button column go on to delete.
            if (e.RowIndex >= 0 && dgDispatch[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell)
            {
                DialogResult dr = MessageBox.Show("Are you want to Delete?", "You wont be able to revert this change", MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    // Cell index 0 is the P Bag # column.
                    var res = await _IDispatchLogic.DeleteMbagCN(dgDispatch[0, e.RowIndex].Value.ToString(), Bag_No.Text.ToUpper(), usr.Default_City_Id);
                    // The grid is reloaded whether or not the delete succeeded, so it always shows
                    // the server's current contents.
                    if (!res)
                    {
                        MessageBox.Show("Delete failed", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    await LoadBag();
                }
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            Bag_No.Text = "";
            Seal.Text = "";
            // Twice: on a bound list Mono moves the first -1 to the first item.
            cmbDest.SelectedIndex = -1;
            cmbDest.SelectedIndex = -1;
            Short_Dest.Text = "";
            Item_No.Text = "";
            // An empty list clears the rows and resets the totals to 0, 0 and "0.000".
            FillGrid(new List<DispatchModel>());
            Bag_No.Select();
            Bag_No.Focus();
        }
        #endregion

        #region Methods
        public async Task<List<DispatchModel>> LoadBag()
        {
            // With no M bag number, the empty list is returned, so FillGrid clears the grid.
            List<DispatchModel> lst = new List<DispatchModel>();
            if (!String.IsNullOrEmpty(Bag_No.Text))
            {
                lst = await _IDispatchLogic.GetByBagNo(Bag_No.Text.ToUpper());
                // A null result is treated as a failed call and shown as an error, then replaced
                // by an empty list so callers still get a list.
                if (lst == null)
                {
                    MessageBox.Show("Error occured", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    lst = new List<DispatchModel>();
                }
            }
            FillGrid(lst);
            return lst;
        }

        /// <summary>
        /// Rows are inserted at index 0, so the last P bag saved is at the top. Totals are rebuilt
        /// from the full list.
        /// </summary>
        public void FillGrid(List<DispatchModel> lst)
        {
            dgDispatch.Rows.Clear();
            foreach (var d in lst)
            {
                // The "0.###" format drops trailing zeros, so a weight of 2.5 shows as "2.5".
                dgDispatch.Rows.Insert(0, new object[] { d.Item_No, d.Origin, d.Destination, d.Pcs.ToString(), d.Weight.ToString("0.###"), d.Status });
            }
            // The weight sum is converted to a whole number before RefreshCounter receives it.
            RefreshCounter(lst.Count, lst.Sum(x => x.Pcs), Convert.ToInt32(lst.Sum(x => x.Weight)));
        }

        public void RefreshCounter(int total_ships, int total_pcs, int total_wgt)
        {
            Total_Shipments.Text = total_ships.ToString();
            Total_Pcs.Text = total_pcs.ToString();
            // Divides by 1000 and shows three decimals, so a total_wgt of 2500 shows as "2.500".
            // N3 also adds the culture's group separator for larger values.
            Total_Weight.Text = (Convert.ToDouble(total_wgt) / 1000).ToString("N3");
        }
        #endregion
    }
}

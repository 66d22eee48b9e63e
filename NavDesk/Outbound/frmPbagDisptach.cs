/*
 * Builds a P bag manifest: staff enter a bag number, destination and seal, then scan CNs with
 * pieces and weight, and each item is saved and listed in the grid. Validating handlers check each
 * field's format as focus leaves it. Enter in Weight gathers the header and item fields into a
 * DispatchModel and passes it to AddCn, which calls the overridable Save and may ask whether to
 * reforward. After a save or a delete, LoadBag reloads the bag from the dispatch logic, and
 * FillGrid redraws the rows and totals. The user read on Load supplies the origin, branch and user
 * ids.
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
    public partial class frmPbagDisptach : Form
    {
        #region Fields
        /// <summary>
        /// Stays null until Load runs; Weight_KeyDown and the delete handler read it.
        /// </summary>
        UserModel usr = null;
        protected readonly IDispatchLogic _IDispatchLogic;
        /// <summary>
        /// Bag numbers are three letters followed by exactly GConst.SHORT_BAG_LENGTH digits; a P
        /// bag's third letter is "P".
        /// </summary>
        private Regex Bag_Regx = new Regex(@"^[a-zA-Z]{3}[0-9]{" + GConst.SHORT_BAG_LENGTH + "}$");
        /// <summary>
        /// CN numbers are two letters followed by exactly GConst.SHORT_CN_LENGTH digits; the
        /// pattern is built once, when the form is constructed.
        /// </summary>
        private Regex CN_Regx = new Regex(@"^[a-zA-Z]{2}[0-9]{" + GConst.SHORT_CN_LENGTH + "}$");
        #endregion

        #region Constructor
        public frmPbagDisptach()
        {
            InitializeComponent();
            // A derived form runs this constructor before its own, so it gets the same controls
            // and logic object.
            this._IDispatchLogic = new DispatchLogic();
        }
        #endregion

        #region Events
        private void frmPbagDisptach_Load(object sender, EventArgs e)
        {
            // The signed-in user is read from the JSON text held in GConst.USER_DETAIL.
            usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
            groupBox3.Text = Text;
            // Binding a DataSource selects an item and raises SelectedIndexChanged, which would
            // write a branch code into Short_Dest; the handler is detached until binding is done.
            cmbDest.SelectedIndexChanged -= cmbDest_SelectedIndexChanged;
            cmbDest.DataSource = GlobalModel.ListBranches;
            cmbDest.DisplayMember = "Branch_Name";
            cmbDest.ValueMember = "Branch_Id";
            // No destination starts out chosen, so Weight_KeyDown refuses to save until one is
            // picked.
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

        private void Bag_No_Validating(object sender, CancelEventArgs e)
        {
            // When the pattern fails, the right-hand check is skipped; when it matches, the text
            // is at least three characters long, so Substring(2, 1) always has a character to
            // read. An empty box passes, and leaving it empty clears the grid in Bag_No_Validated.
            if (!String.IsNullOrEmpty(Bag_No.Text) && (!Bag_Regx.IsMatch(Bag_No.Text.ToUpper()) || Bag_No.Text.Substring(2, 1).ToUpper() != "P"))
            {
                MessageBox.Show("Invalid P Bag Number " + Bag_No.Text.ToUpper(), "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Cancelling keeps focus in the box, and Bag_No_Validated does not run.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A valid bag number lists the bag's items; a bag already manifested shows its
        /// destination and seal.
        /// </summary>
        private async void Bag_No_Validated(object sender, EventArgs e)
        {
            try
            {
                // LoadBag fills the grid and totals itself; here only the first row's destination
                // and seal are copied back into the header fields.
                var lst = await LoadBag();
                if (lst != null && lst.Count > 0)
                {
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
            // Codes are compared after upper-casing the typed text. An unknown code leaves the
            // combo unchanged and does not block leaving the box.
            var b = GlobalModel.ListBranches.Where(x => x.Branch_Code == Short_Dest.Text.ToUpper()).FirstOrDefault();
            if (b != null)
            {
                // Setting the value raises cmbDest_SelectedIndexChanged, which writes the same
                // code back into Short_Dest.
                cmbDest.SelectedValue = b.Branch_Id;
            }
        }

        private void cmbDest_SelectedIndexChanged(object sender, EventArgs e)
        {
            var b = cmbDest.SelectedItem as BranchModel;
            if (b != null)
            {
                Short_Dest.Text = b.Branch_Code;
            }
        }

        private void Item_No_Validating(object sender, CancelEventArgs e)
        {
            // Format is checked first; the duplicate check below runs only on text that passes,
            // including empty text.
            if (!String.IsNullOrEmpty(Item_No.Text) && !CN_Regx.IsMatch(Item_No.Text.ToUpper()))
            {
                MessageBox.Show("Invalid CN Number " + Item_No.Text.ToUpper(), "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }
            dgDispatch.ClearSelection();
            // Finds a row whose Item # already equals the typed CN, so the same CN cannot be added
            // twice to the grid.
            var row = dgDispatch.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["Item_No_dg"].Value.ToString().Equals(Item_No.Text.ToUpper())).FirstOrDefault();
            if (row != null)
            {
                dgDispatch.Rows[row.Index].Selected = true;
                MessageBox.Show("Already exist.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private async void Weight_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Weight is not wired to txt_KeyDown, so Enter here saves the item instead of
                // moving on.
                if (e.KeyCode == Keys.Enter)
                {
                    // The header fields are checked first, then the item fields, and only the
                    // first missing value is reported.
                    if (String.IsNullOrEmpty(Bag_No.Text))
                    {
                        MessageBox.Show("P Bag # is required", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (cmbDest.SelectedValue == null)
                    {
                        MessageBox.Show("Destination is required", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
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
                    int wgt;
                    if (!int.TryParse(Weight.Text, out wgt) || wgt < 1)
                    {
                        MessageBox.Show("Please enter weight", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    DispatchModel mod = new DispatchModel();
                    mod.Item_No = Item_No.Text.ToUpper();
                    mod.Bag_No = Bag_No.Text.ToUpper();
                    mod.Item_Type = "0";
                    // Convert throws on text that is not a number, and the catch below shows that
                    // message.
                    mod.Pcs = Convert.ToInt32(Pcs.Text);
                    // Weight is a whole number of grams, as on the other screens.
                    mod.Weight = wgt;
                    mod.Bag_Seal = Seal.Text;
                    mod.Bag_Dest_Id = Convert.ToUInt32(cmbDest.SelectedValue);
                    // The item's destination is always the bag's destination.
                    mod.Dest_Id = mod.Bag_Dest_Id;
                    // Origin and branch both come from the user's default city.
                    mod.Bag_Origin_Id = usr.Default_City_Id;
                    mod.Branch_Id = usr.Default_City_Id;
                    mod.User_Id = usr.User_Id;
                    await AddCn(mod);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private async void dgDispatch_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index means the header was clicked; the button column is the only one
            // with button cells.
            if (e.RowIndex >= 0 && dgDispatch[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell)
            {
                DialogResult dr = MessageBox.Show("Are you want to Delete?", "You wont be able to revert this change", MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    // Cell index 0 is the Item # column.
                    var res = await _IDispatchLogic.DeleteCN(dgDispatch[0, e.RowIndex].Value.ToString(), Bag_No.Text.ToUpper(), usr.Default_City_Id);
                    if (!res)
                    {
                        MessageBox.Show("Delete failed", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    // Reloads whether or not the delete succeeded, so the grid shows what the
                    // service now holds.
                    await LoadBag();
                }
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Only the item fields are cleared in ClearControl; this clears the bag header as well
            // and returns focus to the bag number.
            Bag_No.Text = "";
            Seal.Text = "";
            // Twice: on a bound list Mono moves the first -1 to the first item.
            cmbDest.SelectedIndex = -1;
            cmbDest.SelectedIndex = -1;
            Short_Dest.Text = "";
            // An empty list empties the grid and resets all three totals to zero.
            FillGrid(new List<DispatchModel>());
            ClearControl();
            Bag_No.Select();
            Bag_No.Focus();
        }

        private void Pcs_Validating(object sender, CancelEventArgs e)
        {
            int n;
            // Empty text passes, and Weight_KeyDown then reports the missing value. Zero, negative
            // numbers and non-numbers are rejected.
            if (!String.IsNullOrEmpty(Pcs.Text) && (!int.TryParse(Pcs.Text, out n) || n <= 0))
            {
                MessageBox.Show("Value should be a number greater than zero");
                e.Cancel = true;
            }
        }

        private void Weight_Validating(object sender, CancelEventArgs e)
        {
            int n;
            // Only whole numbers pass, so 1.5 is rejected.
            if (!String.IsNullOrEmpty(Weight.Text) && (!int.TryParse(Weight.Text, out n) || n < 1))
            {
                MessageBox.Show("Min weight should be 1 grams");
                e.Cancel = true;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The save call of this screen; the direct manifest saves through AddDirectDispatch.
        /// </summary>
        protected virtual Task<GenericResponse> Save(DispatchModel mod, bool reforward)
        {
            // Derived forms override this to use a different save call; AddCn goes through it for
            // both the first attempt and a reforward.
            return _IDispatchLogic.AddDispatch(mod, reforward);
        }

        /// <summary>
        /// A CN dispatched before comes back with a question (IsValid false and its last
        /// movement); on Yes it is saved again as a reforward.
        /// </summary>
        public async Task<bool> AddCn(DispatchModel mod)
        {
            // The first attempt is never a reforward.
            var rs = await Save(mod, false);
            if (rs.IsSuccessfullyExecuted && !rs.IsValid && rs.GenericObject != null)
            {
                // Answering No keeps the item fields filled, so the CN can be corrected or
                // skipped.
                if (MessageBox.Show(rs.Message, "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    Item_No.Select();
                    Item_No.Focus();
                    return false;
                }
                rs = await Save(mod, true);
            }
            // Success needs all three: executed, valid, and a message of exactly "ok". Anything
            // else, including a failed reforward, falls through to the failure message.
            if (rs.IsSuccessfullyExecuted && rs.IsValid && rs.Message == "ok")
            {
                await LoadBag();
                // Clears only the item fields, so the bag, destination and seal stay in place for
                // the next CN.
                ClearControl();
                return true;
            }
            MessageBox.Show(rs.Message, "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            Item_No.Select();
            Item_No.Focus();
            return false;
        }

        public async Task<List<DispatchModel>> LoadBag()
        {
            List<DispatchModel> lst = new List<DispatchModel>();
            // With no bag number the service is not called, and the grid is cleared.
            if (!String.IsNullOrEmpty(Bag_No.Text))
            {
                lst = await _IDispatchLogic.GetByBagNo(Bag_No.Text.ToUpper());
                // A null result is treated as an error and shown as an empty bag.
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
        /// Rows are inserted at index 0, so the last item saved is at the top. Totals are rebuilt
        /// from the full list.
        /// </summary>
        public void FillGrid(List<DispatchModel> lst)
        {
            dgDispatch.Rows.Clear();
            foreach (var d in lst)
            {
                // Values go in the same order as the grid's columns; the Del column takes its text
                // from the column itself. Weight is shown with up to three decimals and no
                // trailing zeros.
                dgDispatch.Rows.Insert(0, new object[] { d.Item_No, d.Origin, d.Destination, d.Pcs.ToString(), d.Weight.ToString("0.###"), d.Status });
            }
            // Summed weights are in grams; for example, items of 1200, 800 and 500 give 2500.
            RefreshCounter(lst.Count, lst.Sum(x => x.Pcs), Convert.ToInt32(lst.Sum(x => x.Weight)));
        }

        public void RefreshCounter(int total_ships, int total_pcs, int total_wgt)
        {
            Total_Shipments.Text = total_ships.ToString();
            Total_Pcs.Text = total_pcs.ToString();
            // Grams become kilograms with three decimals in the current culture's format, so 2500
            // shows as 2.500 under the "Total Wgt (KGs)" header.
            Total_Weight.Text = (Convert.ToDouble(total_wgt) / 1000).ToString("N3");
        }

        public void ClearControl()
        {
            Item_No.Text = "";
            Pcs.Text = "";
            Weight.Text = "";
            // Focus returns to CN # so the next item can be scanned straight away.
            Item_No.Select();
            Item_No.Focus();
        }
        #endregion
    }
}

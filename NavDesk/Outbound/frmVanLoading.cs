/*
 * Records bags loaded onto a van against one open gatepass of the user's branch, and keeps a
 * running list with totals. Load reads the signed-in user and fills the gatepass box. Picking a
 * gatepass shows its van, route and destination and fetches the items already loaded. A bag number
 * is checked when its box is left; Enter in the weight box then sends the bag to the loading
 * logic, and on success GetLoadingByTransId fetches the whole list again and FillGrid draws it.
 * The Del button column deletes an item on the server, removes it from the cached list and redraws
 * without fetching.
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
using ELROLIA_Models.Global;

namespace NavDesk.Outbound
{
    public partial class frmVanLoading : Form
    {
        #region Fields
        /// <summary>
        /// Signed-in user, read in Load; its Default_City_Id is the branch sent with every fetch,
        /// add and delete.
        /// </summary>
        UserModel usr = null;
        /// <summary>
        /// Items of the selected gatepass from the last successful fetch; DeleteCn edits this copy
        /// instead of fetching again, and a gatepass change sets it back to null.
        /// </summary>
        List<VanLoadingModel> optLoading = null;
        private readonly IVanLoadingLogic _IVanLoadingLogic;
        private readonly IDispatchGatepassLogic _IDispatchGatepassLogic;
        /// <summary>
        /// Bag numbers are three letters followed by exactly GConst.SHORT_BAG_LENGTH digits, as on
        /// the NGP screen; only M bags are loaded.
        /// </summary>
        private Regex Bag_Regx = new Regex(@"^[a-zA-Z]{3}[0-9]{" + GConst.SHORT_BAG_LENGTH + "}$");
        #endregion

        #region Constructor
        public frmVanLoading()
        {
            InitializeComponent();
            this._IVanLoadingLogic = new VanLoadingLogic();
            this._IDispatchGatepassLogic = new DispatchGatepassLogic();
        }
        #endregion

        #region Events
        /// <summary>
        /// The open gatepasses of the user's branch are offered; none is preselected.
        /// </summary>
        private async void frmVanLoading_Load(object sender, EventArgs e)
        {
            try
            {
                usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
                var lst = await _IDispatchGatepassLogic.GatepassOpenList(usr.Default_City_Id);
                // The handler is detached while binding, so setting DataSource and the index of -1
                // does not trigger a fetch for a gatepass nobody picked.
                cmbGatepass.SelectedIndexChanged -= cmbGatepass_SelectedIndexChanged;
                cmbGatepass.DataSource = lst ?? new List<GatepassModel>();
                cmbGatepass.DisplayMember = "Trans_Id";
                cmbGatepass.ValueMember = "Trans_Id";
                cmbGatepass.SelectedIndex = -1;
                cmbGatepass.SelectedIndexChanged += cmbGatepass_SelectedIndexChanged;
                if (lst == null || lst.Count == 0)
                {
                    MessageBox.Show("No open gatepass of this branch", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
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

        private async void cmbGatepass_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                GatepassModel gp = cmbGatepass.SelectedItem as GatepassModel;
                Van_No.Text = gp?.Van_No;
                Route_Name.Text = gp?.Route_Name;
                // The destination name is looked up by Dest_City_Id in the cached branch list;
                // with no match FirstOrDefault gives null and the box is left empty.
                Dest_Name.Text = gp == null ? "" : GlobalModel.ListBranches.Where(x => x.Branch_Id == gp.Dest_City_Id).Select(x => x.Branch_Name).FirstOrDefault();
                // The old gatepass's rows are cleared before the fetch, so if the fetch returns
                // null the grid is left empty rather than showing the wrong van.
                optLoading = null;
                FillGrid(new List<VanLoadingModel>());
                if (gp != null)
                {
                    await GetLoadingByTransId(gp.Trans_Id);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void Item_No_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(Item_No.Text))
                    return;
                // The regex is tested on the upper-cased text and the third character must be M: a
                // bag whose first three letters end in M passes, while the same digits after
                // letters ending in P are refused.
                if (!Bag_Regx.IsMatch(Item_No.Text.ToUpper()) || Item_No.Text.Substring(2, 1).ToUpper() != "M")
                {
                    MessageBox.Show("Invalid Mbag Number " + Item_No.Text.ToUpper(), "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                    return;
                }
                dgLoading.ClearSelection();
                // The duplicate check compares the upper-cased entry with the bag numbers already
                // in the grid, so it only covers the last fetched list.
                var row = dgLoading.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["Item_No_dg"].Value.ToString().Equals(Item_No.Text.ToUpper())).FirstOrDefault();
                if (row != null)
                {
                    row.Selected = true;
                    MessageBox.Show("Already exist.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Cancelling keeps the cursor in the bag box until the entry is changed or
                    // cleared.
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private void Weight_Validating(object sender, CancelEventArgs e)
        {
            // An empty weight may be left; Weight_KeyDown still needs a valid one before anything
            // is saved.
            if (!String.IsNullOrEmpty(Weight.Text) && !IsWeight())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Enter in the weight box loads the bag. The logic looks the bag up and loads it; any
        /// answer other than "Save" is shown as it comes.
        /// </summary>
        private async void Weight_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode != Keys.Enter)
                    return;
                dgLoading.ClearSelection();
                GatepassModel gp = cmbGatepass.SelectedItem as GatepassModel;
                if (gp == null)
                {
                    MessageBox.Show("Gatepass is required", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                if (String.IsNullOrEmpty(Item_No.Text))
                {
                    MessageBox.Show("Please enter Bag #", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                if (!IsWeight())
                    return;
                VanLoadingModel mod = new VanLoadingModel();
                mod.Trans_Id = gp.Trans_Id;
                mod.Branch_Id = usr.Default_City_Id;
                mod.Van_No = gp.Van_No;
                mod.Item = Item_No.Text.ToUpper();
                // IsWeight has already parsed the text as a whole number, so this conversion gets
                // digits only.
                mod.Weight = Convert.ToDecimal(Weight.Text);
                mod.Route_Dest_Id = gp.Dest_City_Id;
                // Both the loading branch and the item's origin are the user's branch; the
                // destination comes from the gatepass.
                mod.Item_Origin_Id = usr.Default_City_Id;
                mod.Remarks = Special_Instruction.Text.ToUpper();
                mod.Bag_Serial = Bag_Seal.Text;
                mod.Created_By = usr.User_Id.ToString();
                mod.Screen_Id = 511;
                mod.Status = "DP";
                string res = await _IVanLoadingLogic.Add(mod);
                // Only the exact answer "Save" counts as success; the inputs are cleared and the
                // list is fetched again, so the grid and totals show the server's state.
                if (res == "Save")
                {
                    ClearControl();
                    await GetLoadingByTransId(gp.Trans_Id);
                }
                else
                {
                    // A null or empty answer is shown as "Not saved", and the cursor goes back to
                    // the bag box.
                    MessageBox.Show(String.IsNullOrEmpty(res) ? "Not saved" : res, "Fail", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    Item_No.Select();
                    Item_No.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private async void dgLoading_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only clicks on the Del button column act; header clicks have RowIndex -1.
            if (e.RowIndex >= 0 && dgLoading[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell)
            {
                DialogResult dr = MessageBox.Show("Are you want to Delete?", "You wont be able to revert this change", MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    // The bag number is taken from the Item_No_dg cell, which FillGrid fills with
                    // each item's Item value.
                    string item = dgLoading.Rows[e.RowIndex].Cells["Item_No_dg"].Value.ToString();
                    if (!await DeleteCn(item))
                    {
                        MessageBox.Show("Not deleted: " + item, "Fail", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
        }
        #endregion

        #region Methods
        public async Task GetLoadingByTransId(long TransId)
        {
            // A null list means the fetch failed; the grid is left as it was and optLoading is not
            // replaced.
            var lst = await _IVanLoadingLogic.GetVandLoadingByTransId(TransId, usr.Default_City_Id);
            if (lst == null)
            {
                MessageBox.Show("Error occured", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            optLoading = lst;
            FillGrid(lst);
        }

        /// <summary>
        /// Each row is inserted at index 0, so the last bag loaded appears at the top; the totals
        /// are rebuilt from the whole list.
        /// </summary>
        public void FillGrid(List<VanLoadingModel> lst)
        {
            dgLoading.Rows.Clear();
            foreach (var d in lst)
            {
                // Weights are shown rounded to whole grams, for example 1250.6 as 1251.
                dgLoading.Rows.Insert(0, new object[] { d.Van_No, d.Item, d.Item_Destination, d.Route_Destination, d.Pcs.ToString(), d.Weight.ToString("0"), d.Bag_Serial, d.Dispatch_Date });
            }
            // Totals are computed from the list that was passed in, so an empty list shows 0, 0
            // and 0.000.
            RefreshCounter(lst.Count, lst.Sum(x => x.Pcs), lst.Sum(x => x.Weight));
        }
        public void RefreshCounter(int total_bags, int total_pcs, decimal total_wgt)
        {
            Total_Shipments.Text = total_bags.ToString();
            Total_Pcs.Text = total_pcs.ToString();
            // Grams are shown as kilograms with three decimals.
            Total_Weight.Text = (total_wgt / 1000).ToString("N3");
        }
        public void ClearControl()
        {
            Special_Instruction.Text = "";
            Bag_Seal.Text = "";
            Item_No.Text = "";
            Weight.Text = "";
            // The cursor goes back to the bag box, ready for the next bag.
            Item_No.Select();
            Item_No.Focus();
        }
        /// <summary>
        /// The weight is a whole number of grams, at least 1.
        /// </summary>
        private bool IsWeight()
        {
            ulong n;
            // Signs, decimal points and blanks fail the parse: "2.5" and "-3" are refused, "0"
            // fails the minimum, and "250" passes.
            if (!ulong.TryParse(Weight.Text, out n) || n < 1)
            {
                MessageBox.Show("Please enter weight, min 1 grams", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }
        public async Task<bool> DeleteCn(string Item_No)
        {
            GatepassModel gp = cmbGatepass.SelectedItem as GatepassModel;
            // With no gatepass selected, or when the server refuses the delete, the method returns
            // false and leaves the grid unchanged.
            if (gp == null || !await _IVanLoadingLogic.DeleteCN(Item_No.ToUpper(), gp.Trans_Id, usr.Default_City_Id))
                return false;
            // Matching is done on upper-cased numbers, and every entry of that bag is removed; the
            // redraw then recomputes the totals.
            optLoading.RemoveAll(x => x.Item.ToUpper() == Item_No.ToUpper());
            FillGrid(optLoading);
            return true;
        }
        #endregion
    }
}

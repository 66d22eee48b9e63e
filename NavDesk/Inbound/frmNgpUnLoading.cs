/*
 * Records extra shipments that come off a van without a gatepass, at the user's own branch. The
 * user picks an origin branch and enters a van number. Pressing Enter on the van field builds a
 * gatepass id, and setting that id raises a text-change handler that clears the grid and loads any
 * items already stored under it into optArrival, the grid and the totals. Each item is then keyed
 * in, and Enter on the weight field saves it through AddNgp, which updates optArrival, the top
 * grid row and the counters together. Delete buttons remove an item on the server first, then
 * locally, and Print shows a Crystal report for the current id.
 */
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_Models.Oms;
using QuataTor.Oms;
using TalroFen;
using ELROLIA_Models.Global;
using NavDesk.Common;
using ELROLIA_IBusinessLogics.Global;
using QuataTor.Global;
using CrystalDecisions.CrystalReports.Engine;
using ELROLIA_Models.User;

namespace NavDesk.Inbound
{
    public partial class frmNgpUnLoading : Form
    {
        #region Fields
        /// <summary>
        /// Set from the serialized user details in the Load handler. Saving, loading, deleting and
        /// printing all read its Default_City_Id, so they can only work after the form has loaded.
        /// </summary>
        UserModel usr = null;
        public static List<VanModel> listVan;
        private readonly ICityLogic _ICityLogic;
        /// <summary>
        /// Holds the items of the current gatepass id that are saved on the server. Totals are
        /// always recounted from its DpList, so every add or delete must change this list as well
        /// as the grid. Null means nothing is loaded yet, and the next save then starts a new list.
        /// </summary>
        ArrivalViewModel optArrival = null;
        private readonly IVanLogic _IVanLogic;
        private readonly IVanLoadingLogic _IVanLoadingLogic;
        private readonly IVanArrivalLogic _IVanArrivalLogic;
        private readonly IRouteLogic _IRouteLogic;
        private readonly ILanterioLogic _ILanterioLogic;
        /// <summary>
        /// Bag numbers are three letters followed by exactly GConst.SHORT_BAG_LENGTH digits. The
        /// whole string must match because of the ^ and $ anchors.
        /// </summary>
        private Regex Bag_Regx = new Regex(@"^[a-zA-Z]{3}[0-9]{" + GConst.SHORT_BAG_LENGTH + "}$");
        /// <summary>
        /// Consignment numbers are two letters followed by exactly GConst.SHORT_CN_LENGTH digits.
        /// Weight_KeyDown uses this same pattern to decide whether an item is an open box or a bag.
        /// </summary>
        private Regex CN_Regx = new Regex(@"^[a-zA-Z]{2}[0-9]{" + GConst.SHORT_CN_LENGTH + "}$"); 
        #endregion
     
        #region Constructor
        /// <summary>
        /// The constructor creates each business-logic object directly. The Lanterio lookup used by
        /// Item_No_Validating is served by PacketReceiveLogic.
        /// </summary>
        public frmNgpUnLoading()
        {
            InitializeComponent();
            this._ICityLogic = new CityLogic();
            this._IVanLogic = new VanLogic();
            this._IRouteLogic = new RouteLogic();
            this._IVanLoadingLogic = new VanLoadingLogic();
            this._IVanArrivalLogic = new VanArrivalLogic();
            this._ILanterioLogic = new PacketReceiveLogic();
        } 
        #endregion
        #region Events
        private void frmNgpUnLoading_Load(object sender, EventArgs e)
        {
            // Every later call that needs the user's city or id depends on this line running
            // first.
            usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
            // The handler is detached while the branch list is bound. Setting DataSource and then
            // SelectedIndex = -1 would otherwise run it and write a branch code into Short_Origin
            // before the user has chosen anything.
            cmbOrigin.SelectedIndexChanged -= cmbOrigin_SelectedIndexChanged;
            cmbOrigin.DataSource = GlobalModel.ListBranches;
            cmbOrigin.DisplayMember = "Branch_Name";
            cmbOrigin.ValueMember = "Branch_Id";
            // -1 leaves no origin selected, so SelectedValue is null. Convert.ToInt32(null) then
            // gives 0, which the > 0 checks in the other methods treat as "no origin".
            cmbOrigin.SelectedIndex = -1;
            cmbOrigin.SelectedIndexChanged += cmbOrigin_SelectedIndexChanged;

        }
        /// <summary>
        /// Enter acts like Tab on the header and item fields. Moving focus this way raises the
        /// Validating handler of the field being left.
        /// </summary>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (((Control)sender).Name == "Special_Instruction")
                {
                    // An empty remarks field opens the multiselect dialog instead of moving on.
                    // The return keeps focus on the remarks field, so the user can review the text
                    // the dialog filled in.
                    if (String.IsNullOrEmpty(Special_Instruction.Text))
                    {
                        frmMultiselect f = new frmMultiselect(this);
                        f.ShowDialog();
                        // The dialog gets a reference to this form. Only a non-null value in this
                        // property after it closes is copied into the field.
                        if (Special_Instructions != null)
                        {
                            Special_Instruction.Text = Special_Instructions.Trim();
                        }
                        return;
                    }
                }
                // Enter on the van number is the point where a gatepass id is created. The Tab
                // that follows then moves focus to the next field.
                if (((Control)sender).Name == "Van_No")
                {
                    GenerateNgp();
                }
                SendKeys.Send("{Tab}");
            }
        }

        /// <summary>
        /// Read back after frmMultiselect closes. The form itself never sets it.
        /// </summary>
        public string Special_Instructions { get; set; }


        /// <summary>
        /// The order of checks matters. A short numeric entry is first swapped for its consignment
        /// number, and only the swapped text is checked against the patterns and the grid. The
        /// lookup is waited for, so that e.Cancel is set before the event returns.
        /// </summary>
        private void Item_No_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                ulong n;
                // ulong.TryParse accepts only digits with no sign or decimal point. For example,
                // "12345" counts as numeric, while "AB123" and "-5" do not.
                bool isNumeric = ulong.TryParse(Item_No.Text, out n);
                // Only entries that are all digits and shorter than 10 characters are treated as
                // references for the Lanterio lookup. Any other entry goes straight to the pattern
                // checks.
                if (Item_No.Text.Length < 10 && isNumeric)
                {
                    string reference = Item_No.Text;
                    // The lookup result is read by blocking on .Result. If it returns a CN number,
                    // that number replaces the entered text, and all the checks below then run
                    // against the replaced text.
                    var lanterioResult = Task.Run(() => _ILanterioLogic.WithoutPrefixLanterio(reference)).Result;
                    if (lanterioResult != null)
                    {
                        if (lanterioResult.Is_Valid && lanterioResult.CN_Number != null)
                        {
                            Item_No.Text =  lanterioResult.CN_Number;
                        }
                        else
                        {
                            MessageBox.Show("Lanterio data not found against " + Item_No.Text, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            e.Cancel = true;
                            return; 
                        }
                    }
                    else
                    {
                        MessageBox.Show("Lanterio data not found against " + Item_No.Text, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                        return;
                    }
                }

                // Empty text is allowed here, so the user can leave the field blank.
                // Weight_KeyDown still refuses to save without an item number.
                if (!String.IsNullOrEmpty(Item_No.Text) && !CN_Regx.IsMatch(Item_No.Text.ToUpper()) && !Bag_Regx.IsMatch(Item_No.Text.ToUpper()))
                {
                    MessageBox.Show("Invalid Item Number " + Item_No.Text.ToUpper(), "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                    return;
                }

                if (Bag_Regx.IsMatch(Item_No.Text.ToUpper()))
                {
                    // Index 2 is the third letter. For example, a bag number whose third character
                    // is 'M' passes this check, and any other third letter is rejected.
                    if (Item_No.Text.Substring(2, 1).ToUpper() != "M")
                    {
                        MessageBox.Show("Invalid Mbag Number " + Item_No.Text.ToUpper(), "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                        return;
                    }
                }

                dgUnLoading.ClearSelection();
                int rowIndex = -1;
                // This check only catches items already shown in the grid, which holds uppercase
                // item numbers. It compares against the uppercased text and selects the matching
                // row so the user can see it.
                var row = dgUnLoading.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["Item_No_dg"].Value.ToString().Equals(Item_No.Text.ToUpper())).FirstOrDefault();
                if (row != null)
                {
                    rowIndex = row.Index;
                    dgUnLoading.Rows[rowIndex].Selected = true;
                    MessageBox.Show("Already exist.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                    return;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }
        
        /// <summary>
        /// The three-letter code is used only when no item is in progress. A matching Branch_Code
        /// selects that branch in the combo box, which raises cmbOrigin_SelectedIndexChanged and
        /// writes the code back here. A code that matches no branch leaves the current selection as
        /// it is.
        /// </summary>
        private void Short_Origin_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if(String.IsNullOrEmpty(Item_No.Text))
                {
                    var b = GlobalModel.ListBranches.Where(x => x.Branch_Code == Short_Origin.Text.ToUpper()).FirstOrDefault();
                    if(b!=null)
                    {
                        cmbOrigin.SelectedValue = b.Branch_Id;
                    }
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Keeps Short_Origin in step with the chosen branch. A null or 0 selection leaves the code
        /// field untouched.
        /// </summary>
        private void cmbOrigin_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (Convert.ToInt32(cmbOrigin.SelectedValue) > 0)
                {
                    var b = GlobalModel.ListBranches.Where(x => x.Branch_Id == Convert.ToInt32(cmbOrigin.SelectedValue)).FirstOrDefault();
                    if (b != null)
                    {
                        Short_Origin.Text = b.Branch_Code;
                    }
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void Van_No_Validating(object sender, CancelEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// The checks run in order: the text must be numeric, then greater than zero, then exactly
        /// 13 characters long. Empty text is accepted without any check.
        /// </summary>
        private async void Trans_Id_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(Trans_Id.Text))
                {
                    long n;
                    bool isNumeric = long.TryParse(Trans_Id.Text, out n);
                    if(!isNumeric)
                    {
                        MessageBox.Show("Invalid Gatepass ID");
                        e.Cancel = true;
                        return;
                    }
                    if (Convert.ToInt64(Trans_Id.Text) <= 0)
                    {
                        MessageBox.Show("Gatepass ID is required");
                        e.Cancel = true;
                        return;
                    }
                    if (Trans_Id.Text.Length != 13)
                    {
                        MessageBox.Show("Gatepass ID is invalid.");
                        e.Cancel = true;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        #endregion

        /// <summary>
        /// Builds the id as the origin branch id, then the date as yyMMdd, then "000". For example,
        /// branch 12 gives "12" + six date digits + "000", which is 11 characters. The result is 13
        /// characters only for a four-digit branch id. Each assignment to Trans_Id.Text raises
        /// Trans_Id_TextChanged, so first the grid is cleared, and then the new id is loaded.
        /// </summary>
        public void GenerateNgp()
        {
            Trans_Id.Text = "";
            if (Convert.ToInt32(cmbOrigin.SelectedValue) > 0)
            {
                int originBranchId = Convert.ToInt32(cmbOrigin.SelectedValue);
                string today = DateTime.Now.ToString("yyMMdd");
                Trans_Id.Text = originBranchId + today + "000";
            }
        }
     
        #region Methods
        /// <summary>
        /// The arrival is fetched for the user's default city. If DpList is null, the method
        /// returns null and leaves optArrival and the counters unchanged. An empty list resets
        /// both.
        /// </summary>
        public async Task<ArrivalViewModel> GetNgpByTransId(long TransId, int Origin_Id)
        {
            ArrivalViewModel data = await _IVanArrivalLogic.GetNgpArrivalByTransId(TransId, usr.Default_City_Id);
            if (data.DpList != null)
            {
                if (data.DpList.Count > 0)
                {
                    optArrival = data;
                    FillGrid(data.DpList);
                    // Weights are stored in grams. The decimal sum is converted to int here, and
                    // RefreshCounter then turns it into kilograms.
                    RefreshCounter(data.DpList.Count, data.DpList.Sum(x => x.Pcs), Convert.ToInt32(data.DpList.Sum(x => x.Weight)));
                }
                else
                {
                    optArrival = null;
                    RefreshCounter(0, 0, 0);
                }
                return optArrival;
            }
            else
                return null;
        }


        /// <summary>
        /// Each item is inserted at row 0, so the last item in the list ends up at the top.
        /// Item_Type codes are rewritten in the model itself: "1" becomes BAG and "0" becomes OPEN
        /// BOX.
        /// </summary>
        public void FillGrid(List<DispatchModel> lst)
        {
            dgUnLoading.Rows.Clear();
            dgUnLoading.Refresh();
            foreach (var d in lst)
            {
                if (d.Item_Type == "1")
                {
                    d.Item_Type = "BAG";
                }
                else if (d.Item_Type == "0")
                {
                    d.Item_Type = "OPEN BOX";
                }
                // The array holds nine values for the nine text columns. Every row gets the status
                // EXTRA, and the tenth column, the Del button, takes its caption from the column
                // text.
                string[] row = new string[] { d.Van_No, d.Item_No, d.Item_Type, d.Origin, d.Destination, d.Pcs.ToString(), d.Weight.ToString(), d.Vol_Weight.ToString(), "EXTRA" };
                dgUnLoading.Rows.Insert(0, row);
            }
        }
        /// <summary>
        /// The weight total arrives in grams and is shown in kilograms with three decimals. For
        /// example, 2500 becomes "2.500".
        /// </summary>
        public void RefreshCounter(int total_ships, int total_pcs, int total_wgt)
        {
            Total_Shipments.Text = total_ships.ToString();
            Total_Pcs.Text = total_pcs.ToString();
            Total_Weight.Text = (Convert.ToDouble(total_wgt)/1000).ToString("N3");
        }
        /// <summary>
        /// Only the item fields are cleared. The van, seal and gatepass fields stay as they are, so
        /// the next item goes onto the same gatepass.
        /// </summary>
        public void ClearControl()
        {
            Special_Instruction.Text = "";
            Bag_Seal.Text = "";
            Item_No.Text = "";
            Pcs.Text = "";
            Weight.Text = "";
            Item_No.Select();
            Item_No.Focus();
        }
        #endregion
        private async void Trans_Id_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Any change to the id first clears the grid. Clearing the field therefore empties
                // the grid without fetching anything.
                dgUnLoading.Rows.Clear();
                dgUnLoading.Refresh();
                if (!String.IsNullOrEmpty(Trans_Id.Text))
                {
                   
                    // Non-numeric text makes Convert.ToInt64 throw. The catch below turns that
                    // into a message box.
                    await GetNgpByTransId(Convert.ToInt64(Trans_Id.Text), Convert.ToInt32(cmbOrigin.SelectedValue));
                }
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// Fills in the server fields that the user does not enter: the gatepass id, destination
        /// and branch taken from the user's city, the extra and non-gatepass flags, and the screen
        /// number. It returns true only when the save succeeds, after the grid, the counters and
        /// optArrival have all been updated.
        /// </summary>
        public async Task<bool> AddNgp(DispatchModel mod)
        {
            try
            {
                mod.Trans_Id = Convert.ToInt64(Trans_Id.Text);
                mod.Dest_Id = usr.Default_City_Id;
                // If the user's city is not in ListCities, FirstOrDefault returns null and reading
                // City_Name throws. The outer catch then shows the error and returns false.
                mod.Destination = GlobalModel.ListCities.Where(x => x.City_Id == mod.Dest_Id).FirstOrDefault().City_Name;
                mod.Route_Dest_Id = 0;
                mod.Is_Print = 0;
                mod.User_Id = usr.User_Id;
                mod.Branch_Id = usr.Default_City_Id;
                mod.Is_Extra = 1;
                mod.Is_None_Gp = true;
                mod.Screen_Id = 521;

                if (optArrival != null)
                {
                    ArrivalViewModel optArr = optArrival;
                    // The item is checked against the loaded list before saving, ignoring case.
                    // This catches items that are saved but not shown, which the grid check in
                    // Item_No_Validating would miss.
                    var rs = optArr.DpList.Where(x => x.Item_No.ToUpper() == mod.Item_No.ToUpper()).FirstOrDefault();
                    if (rs != null)
                    {
                        MessageBox.Show("Already exist", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    else
                    {
                        var gr = await _IVanArrivalLogic.AddVanArrival(mod);
                        // A save counts as successful only when the call succeeded and the message
                        // is exactly "ok". The saved object returned by the server, not the
                        // entered model, is what gets added to the list and the grid.
                        if (gr.IsSuccessfullyExecuted && gr.Message == "ok")
                        {
                            DispatchModel saved = (DispatchModel)gr.GenericObject;
                            optArr.DpList.Add(saved);
                            optArrival = optArr;
                            dgUnLoading.Rows.Insert(0, new object[] { saved.Van_No, saved.Item_No, saved.Item_Type, saved.Origin, saved.Destination, saved.Pcs.ToString(), saved.Weight.ToString(), saved.Vol_Weight.ToString(), "EXTRA" });
                            RefreshCounter(optArr.DpList.Count, optArr.DpList.Sum(x => x.Pcs), Convert.ToInt32(optArr.DpList.Sum(x => x.Weight)));
                            ClearControl();
                            return true;
                        }
                        else
                        {
                            // A message containing "duplicate" means the item was already
                            // received, either here or on the normal arrival screen.
                            if (gr.Message.Contains("duplicate"))
                            {
                                MessageBox.Show("Shipment is already received in Ngp or Normal arrival screen", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                            else
                            {
                                MessageBox.Show("Error occured", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }

                    }
                    Item_No.Select();
                    Item_No.Focus();
                    return false;
                }
                else
                {
                    // With no list loaded, a successful save starts a new one-item list. That list
                    // becomes optArrival, so later saves take the branch above.
                    ArrivalViewModel optArr = new ArrivalViewModel();
                    var gr = await _IVanArrivalLogic.AddVanArrival(mod);
                    if (gr.IsSuccessfullyExecuted && gr.Message == "ok")
                    {
                        List<DispatchModel> lst = new List<DispatchModel>();
                        DispatchModel saved = (DispatchModel)gr.GenericObject;
                        lst.Add(saved);
                        optArr.DpList = lst;
                        optArrival = optArr;
                        dgUnLoading.Rows.Insert(0, new object[] { saved.Van_No, saved.Item_No, saved.Item_Type, saved.Origin, saved.Destination, saved.Pcs.ToString(), saved.Weight.ToString(), saved.Vol_Weight.ToString(), "EXTRA" });
                        RefreshCounter(lst.Count, lst.Sum(x => x.Pcs), Convert.ToInt32(lst.Sum(x => x.Weight)));
                        ClearControl();
                        return true;
                    }
                    MessageBox.Show(gr.Message.Contains("duplicate") ? "Shipment is already received in Ngp or Normal arrival screen" : "Error occured", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }
        /// <summary>
        /// Enter in the weight field saves the item. The required fields are checked in a fixed
        /// order, and the first empty one stops the save with a message.
        /// </summary>
        private async void Weight_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                dgUnLoading.ClearSelection();
                    if (e.KeyCode == Keys.Enter)
                {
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
                    mod.Van_No = Van_No.Text;
                    mod.Special_Instruction = Special_Instruction.Text.ToUpper();
                    mod.Bag_Seal = Bag_Seal.Text;
                    mod.Pcs = Convert.ToInt32(Pcs.Text);
                    mod.Weight = Convert.ToDecimal(Weight.Text);
                    mod.Handling_Instruction = Seal.Text;
                    // Items matching the consignment pattern get type "0", shown as OPEN BOX.
                    // Everything else gets "1", shown as BAG, matching the mapping in FillGrid.
                    mod.Item_Type = CN_Regx.IsMatch(mod.Item_No) ? "0" : "1";
                    // With no origin selected, SelectedValue is null and this gives 0.
                    mod.Origin_Id = Convert.ToUInt32(cmbOrigin.SelectedValue);
                    mod.Dispatch_Date = DateTime.Now.ToString("yyyy-MM-dd");
                    await AddNgp(mod);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        private async void dgUnLoading_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only clicks on the Del button cells act. Clicks on header rows (RowIndex -1) and on
            // text cells are ignored.
            if (e.RowIndex >= 0 && dgUnLoading[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell)
            {
                DialogResult dr = MessageBox.Show("Are you want to Delete?", "You wont be able to revert this change", MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    // Column 1 is Item_No_dg. The grid row is removed only after the server
                    // reports that the delete succeeded.
                    if (await DeleteCn(dgUnLoading[1, e.RowIndex].Value.ToString()))
                        dgUnLoading.Rows.Remove(dgUnLoading.Rows[e.RowIndex]);
                    else
                        MessageBox.Show("Delete failed", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }
        public async Task<bool> DeleteCn(string Item_No)
        {
            // After the server delete, all matching entries are removed from optArrival, ignoring
            // case, and the totals are recounted. If nothing is loaded, the counters stay as they
            // are.
            var result = await _IVanArrivalLogic.DeleteCn(Item_No.ToUpper(), usr.Default_City_Id);
            if (result)
            {
                if (optArrival != null)
                {
                    optArrival.DpList.RemoveAll(x => x.Item_No.ToLower() == Item_No.ToLower());
                    RefreshCounter(optArrival.DpList.Count, optArrival.DpList.Sum(x => x.Pcs), Convert.ToInt32(optArrival.DpList.Sum(x => x.Weight)));
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        private void btnPrint_Click(object sender, EventArgs e)
        {
            if(String.IsNullOrEmpty(Trans_Id.Text))
            {
                MessageBox.Show("Gatepass Id required.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // true asks for the non-gatepass version of the report.
            VanArrivalReport(Convert.ToInt64(Trans_Id.Text), true);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            Van_No.Text = "";
            Seal.Text = "";
            // Clearing the ID raises Trans_Id_TextChanged, which empties the grid.
            Trans_Id.Text = "";
            // Dropping the cached list means the next save starts a new one instead of adding to
            // the cleared gatepass.
            optArrival = null;
            RefreshCounter(0, 0, 0);
            ClearControl();
            Van_No.Focus();
        }

        /// <summary>
        /// The report data is fetched for the user's city and sorted by arrival date and then by
        /// arrival time. It is bound to rptVanUnloadNPG.rpt and opened in a separate viewer window.
        /// The title parameter depends on Is_Ngp. When there are no rows or an error occurs, the
        /// report document is closed.
        /// </summary>
        public async void VanArrivalReport(long Trans_Id, bool Is_Ngp)
        {
            ReportDocument rd = new ReportDocument();
            var branch = GlobalModel.ListBranches.Where(x => x.Branch_Id == usr.Default_City_Id).FirstOrDefault().Branch_Name;
            try
            {
                var bag = await _IVanArrivalLogic.VanArrivalReport(Trans_Id, Is_Ngp, usr.Default_City_Id);
                if (bag != null && bag.Count > 0)
                {
                    // The report path is the startup folder with "bin\Debug" removed, followed by
                    // a Reports subfolder.
                    rd.Load(Application.StartupPath.Replace("bin\\Debug", "") + "\\\\" + "Reports" + "\\\\" + "rptVanUnloadNPG.rpt");
                    rd.SetDataSource(bag.OrderBy(x => x.Arrival_Date).ThenBy(x => x.Arrival_Time).ToList());
                    rd.SetParameterValue("branch_name", branch);
                    rd.SetParameterValue("report_name", Is_Ngp ? " VAR - None Gatepass Arrival" : "VAR - Gatepass Report");
                    frmReportView frmViewer = new frmReportView();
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

        /// <summary>
        /// Empty text passes here, and Weight_KeyDown rejects it later. Only whole positive numbers
        /// are accepted. The field's four-character limit keeps the value at 9999 or below, so the
        /// Int32 conversion fits.
        /// </summary>
        private void Pcs_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if(!String.IsNullOrEmpty(Pcs.Text))
                {
                    bool res;
                    ulong n;
                    res = ulong.TryParse(Pcs.Text, out n);
                    if (!res)
                    {
                        MessageBox.Show("Please enter valid numeric value");
                        e.Cancel = true;
                        return;
                    }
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

        /// <summary>
        /// Only whole numbers are accepted, and the value is treated as grams with a minimum of 1.
        /// The eight-character limit keeps the value at 99,999,999 or below, so the Int32
        /// conversion fits.
        /// </summary>
        private void Weight_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(Weight.Text))
                {
                    bool res;
                    ulong n;
                    res = ulong.TryParse(Weight.Text, out n);
                    if (!res)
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

        private void frmNgpUnLoading_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
    }

}

/*
 * Lets the signed-in user open a new dispatch gatepass and close open ones for their branch. On
 * load it reads the user from a JSON string, fills the route and van pickers with entries for the
 * user's default city, and lists the open gatepasses. Saving builds a GatepassModel from the
 * pickers and text boxes and hands it to the dispatch logic; on success the inputs are cleared and
 * the list reloaded. Closing starts from the grid's button column, asks for confirmation, and
 * reloads the list when the logic answers "Closed". The usr field is set in load and read by save,
 * close and refresh, so those only work after load has filled it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_Models.Oms;
using QuataTor.Oms;
using TalroFen;
using ELROLIA_Models.Global;
using ELROLIA_IBusinessLogics.Global;
using QuataTor.Global;
using ELROLIA_Models.User;

namespace NavDesk.Outbound
{
    public partial class frmGatepass : Form
    {
        #region Fields
        /// <summary>
        /// Stays null until load deserializes it; any method reading Default_City_Id or User_Id
        /// before then throws.
        /// </summary>
        UserModel usr = null;
        private readonly IVanLogic _IVanLogic;
        private readonly IRouteLogic _IRouteLogic;
        private readonly IDispatchGatepassLogic _IDispatchGatepassLogic;
        #endregion

        #region Constructor
        public frmGatepass()
        {
            InitializeComponent();
            // The logic objects are built here directly, so the form always talks to these
            // concrete classes.
            this._IVanLogic = new VanLogic();
            this._IRouteLogic = new RouteLogic();
            this._IDispatchGatepassLogic = new DispatchGatepassLogic();
        }
        #endregion

        #region Events
        /// <summary>
        /// Offers the active routes that start at the user's branch and the branch's own vans
        /// (GetAllVans answers every van, whatever branch is passed), then lists the open gatepasses.
        /// </summary>
        private async void frmGatepass_Load(object sender, EventArgs e)
        {
            try
            {
                // Every later call takes its branch and user id from this deserialized model.
                usr = JsonConvert.DeserializeObject<UserModel>(GConst.USER_DETAIL);
                var routes = await _IRouteLogic.GetActiveRoutes();
                // Keeps only routes whose origin is the user's default city; ToList gives the
                // combo a list it can bind.
                cmbRoute.DataSource = routes.Where(x => x.Route_Origin_Id == usr.Default_City_Id).ToList();
                cmbRoute.DisplayMember = "Route_Desc";
                cmbRoute.ValueMember = "Route_Id";
                // Starts with no route chosen, so saving without a choice sends Route_Id 0.
                cmbRoute.SelectedIndex = -1;
                var vans = await _IVanLogic.GetAllVans(Convert.ToInt32(usr.Default_City_Id));
                cmbVan.DataSource = vans.Where(x => x.Branch_Id == usr.Default_City_Id).ToList();
                cmbVan.DisplayMember = "Van_No";
                cmbVan.ValueMember = "Van_No";
                cmbVan.SelectedIndex = -1;
                // The list is filled inside this try, so a failure while loading it is shown in
                // the same error box.
                await GetOpenGatepasses();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Enter becomes a Tab so staff can move through the fields in tab order from the keyboard.
        /// </summary>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                SendKeys.Send("{Tab}");
            }
        }

        /// <summary>
        /// Enter in the seal box, the last field, saves the gatepass.
        /// </summary>
        private async void Seal_No_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                await AddGatepass();
            }
        }

        private async void btnSave_Click(object sender, EventArgs e)
        {
            await AddGatepass();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            Trans_Id.Text = "";
            ClearControl();
        }

        private async void dgGatepass_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A header click has RowIndex -1, and btnCloseGp is the grid's only button column, so
            // only its Close buttons act.
            if (e.RowIndex >= 0 && dgGatepass[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell)
            {
                // Cells are read by column name, so reordering the columns does not change which
                // value is read.
                long trans_id = Convert.ToInt64(dgGatepass["Trans_Id_dg", e.RowIndex].Value);
                DialogResult dr = MessageBox.Show("Are you want to Close gatepass " + trans_id + "?", "You wont be able to revert this change", MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    // The hidden Local_dg column carries each row's Local flag from FillGrid into
                    // the close call.
                    await CloseGatepass(trans_id, Convert.ToBoolean(dgGatepass["Local_dg", e.RowIndex].Value));
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The route gives the gatepass its destination and transport mode; the logic refuses a
        /// gatepass without route, van or driver and saves it open.
        /// </summary>
        public async Task<bool> AddGatepass()
        {
            try
            {
                RouteModel route = cmbRoute.SelectedItem as RouteModel;
                GatepassModel mod = new GatepassModel();
                // With no route chosen, route id, destination and mode fall back to 0, 0 and an
                // empty string.
                mod.Route_Id = route == null ? 0 : route.Route_Id;
                mod.Dest_City_Id = route == null ? 0 : route.Route_Dest_Id;
                mod.Transport_Mode = route == null ? "" : route.Route_Mode;
                // ValueMember is Van_No, so this is the van number, or null when no van is
                // selected.
                mod.Van_No = cmbVan.SelectedValue as string;
                mod.Driver_Name = Driver_Name.Text.Trim();
                mod.Seal_No = Seal_No.Text.Trim();
                mod.Branch_Id = usr.Default_City_Id;
                mod.Created_By = usr.User_Id.ToString();
                var rs = await _IDispatchGatepassLogic.Add(mod);
                if (!rs.IsValid)
                {
                    MessageBox.Show(rs.Message, "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Focus goes to the first gap in route, van, driver order; with route and van
                    // chosen it lands on the driver box.
                    if (mod.Route_Id == 0)
                        cmbRoute.Focus();
                    else if (String.IsNullOrEmpty(mod.Van_No))
                        cmbVan.Focus();
                    else
                        Driver_Name.Focus();
                    return false;
                }
                // A valid model that still fails to execute gets an error box and leaves the
                // inputs untouched.
                if (!rs.IsSuccessfullyExecuted)
                {
                    MessageBox.Show(rs.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // GenericObject holds the new gatepass id; ClearControl leaves this label alone,
                // and only Clear empties it.
                Trans_Id.Text = rs.GenericObject.ToString();
                MessageBox.Show("Gatepass " + Trans_Id.Text + " saved.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
                ClearControl();
                await GetOpenGatepasses();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }

        /// <summary>
        /// Local tells the open list's local gatepasses from the online ones; NavDesk is not the
        /// online app.
        /// </summary>
        public async Task<bool> CloseGatepass(long trans_id, bool local)
        {
            try
            {
                var res = await _IDispatchGatepassLogic.GatePassClose(trans_id, Convert.ToInt32(usr.Default_City_Id), local, false);
                // Success is only the exact string "Closed"; any other answer shows a failure and
                // the list is not reloaded.
                if (res == "Closed")
                {
                    MessageBox.Show("Gatepass " + trans_id + " closed.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    await GetOpenGatepasses();
                    return true;
                }
                MessageBox.Show("Gatepass " + trans_id + " is not closed.", "Fail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }

        public async Task GetOpenGatepasses()
        {
            // There is no try here; load, AddGatepass and CloseGatepass all call this inside their
            // own try blocks.
            var lst = await _IDispatchGatepassLogic.GatepassOpenList(usr.Default_City_Id);
            // The repository answers null when the query fails.
            if (lst == null)
            {
                MessageBox.Show("Open gatepasses could not be loaded", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            FillGrid(lst);
        }

        /// <summary>
        /// The newest gatepass is shown at the top.
        /// </summary>
        public void FillGrid(List<GatepassModel> lst)
        {
            dgGatepass.Rows.Clear();
            // With ids 12, 15 and 9 the rows appear as 15, 12, 9.
            foreach (var d in lst.OrderByDescending(x => x.Trans_Id))
            {
                // The eight values match the first eight columns in order; the ninth column shows
                // its fixed "Close" text, so it gets no value.
                dgGatepass.Rows.Add(new object[] { d.Trans_Id.ToString(), d.Van_No, d.Route_Name, d.Dest_Name, d.Driver_Name, d.Seal_No, d.Open_Date, d.Local });
            }
            // The count comes from the list passed in, so it matches the rows just drawn.
            Total_Gatepass.Text = lst.Count.ToString();
        }

        public void ClearControl()
        {
            // Twice: on a bound list Mono moves the first -1 to the first item.
            cmbRoute.SelectedIndex = -1;
            cmbRoute.SelectedIndex = -1;
            cmbVan.SelectedIndex = -1;
            cmbVan.SelectedIndex = -1;
            Driver_Name.Text = "";
            Seal_No.Text = "";
            // Returns the cursor to the route picker, the first field in tab order, ready for the
            // next entry.
            cmbRoute.Select();
            cmbRoute.Focus();
        }
        #endregion
    }
}

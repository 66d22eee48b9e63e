/*
 * Login dialog that checks both fields are filled and sends them to LoginLogic. On a valid answer
 * it sets the static isLogin flag and closes; Cancel clears the flag and closes.
 */
using System;
using System.Windows.Forms;
using ELROLIA_IBusinessLogics.User;
using ELROLIA_Models.User;
using QuataTor.User;

namespace NavDesk
{
    public partial class frmLogin : Form
    {
        /// <summary>
        /// Read by frmMain once the dialog closes: true only after a successful log in.
        /// </summary>
        public static bool isLogin = false;
        private readonly ILoginLogic _ILoginLogic;

        public frmLogin()
        {
            InitializeComponent();
            _ILoginLogic = new LoginLogic();
        }

        private async void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                // The name is trimmed both for this check and for the request, so a name of only
                // spaces is refused; the password is checked and sent exactly as typed.
                if (String.IsNullOrEmpty(txtUserName.Text.Trim()))
                {
                    MessageBox.Show("User name is required", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtUserName.Focus();
                    return;
                }
                if (String.IsNullOrEmpty(txtPassword.Text))
                {
                    MessageBox.Show("Password is required", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtPassword.Focus();
                    return;
                }
                // The button is disabled while the awaited login runs, so a second click cannot
                // start another. The catch re-enables it if the call throws.
                btnLogin.Enabled = false;
                var gr = await _ILoginLogic.Login(new UserModel() { User_Name = txtUserName.Text.Trim(), User_Password = txtPassword.Text });
                btnLogin.Enabled = true;
                // LoginLogic reports a wrong name or password as executed but not valid, so both
                // flags must be true to accept the login.
                if (gr.IsSuccessfullyExecuted && gr.IsValid)
                {
                    isLogin = true;
                    Close();
                }
                else
                {
                    MessageBox.Show(gr.Message, "Login failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Only the password is cleared; the user name stays for a retry.
                    txtPassword.Text = "";
                    txtPassword.Focus();
                }
            }
            catch (Exception ex)
            {
                btnLogin.Enabled = true;
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            isLogin = false;
            Close();
        }
    }
}

/*
 * Asks for a server, a database and a login. OnDialogInit fills the fields from the properties,
 * and OnUpdateUI enables the user name and password only for SQL Server authentication.
 * OnValidateInput requires a server, a database name and, for a SQL login, a user name, and it
 * rejects characters that would break the URL or the SQL. OnAcceptInput writes the fields back to
 * the properties only after OK, so Cancel leaves them as they were.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// Asks for a translation memory database: the SQL Server ("HOST\INSTANCE"), the database name
    /// and the login, Windows authentication or a SQL Server user with a password. Set the
    /// properties before Run to fill the fields; after OK they hold what the user entered.
    /// </summary>
    public class NewDatabaseDialog : Dialog
    {
        Label mServerLabel;
        TextBox mServer;
        Label mDatabaseLabel;
        TextBox mDatabase;
        RadioButton mWindowsLogin;
        RadioButton mSqlLogin;
        Label mUsernameLabel;
        TextBox mUsername;
        Label mPasswordLabel;
        TextBox mPassword;
        Button mOK;
        Button mCancel;

        public NewDatabaseDialog()
        {
            // Set before Run, so a new dialog opens with Windows authentication checked.
            TrustedAuthentication = true;
            InitializeComponent();
        }

        void InitializeComponent()
        {
            mServerLabel = new Label();
            mServer = new TextBox();
            mDatabaseLabel = new Label();
            mDatabase = new TextBox();
            mWindowsLogin = new RadioButton();
            mSqlLogin = new RadioButton();
            mUsernameLabel = new Label();
            mUsername = new TextBox();
            mPasswordLabel = new Label();
            mPassword = new TextBox();
            mOK = new Button();
            mCancel = new Button();
            SuspendLayout();
            AddLabel(mServerLabel, "mServerLabel", "&Server:", 15);
            AddBox(mServer, "mServer", 12);
            AddLabel(mDatabaseLabel, "mDatabaseLabel", "&Database:", 42);
            AddBox(mDatabase, "mDatabase", 39);
            mWindowsLogin.Location = new Point(12, 70);
            mWindowsLogin.Name = "mWindowsLogin";
            mWindowsLogin.Size = new Size(330, 20);
            mWindowsLogin.Text = "&Windows authentication";
            mSqlLogin.Location = new Point(12, 92);
            mSqlLogin.Name = "mSqlLogin";
            mSqlLogin.Size = new Size(330, 20);
            mSqlLogin.Text = "SQL Server &authentication";
            AddLabel(mUsernameLabel, "mUsernameLabel", "&User name:", 121);
            AddBox(mUsername, "mUsername", 118);
            AddLabel(mPasswordLabel, "mPasswordLabel", "&Password:", 148);
            AddBox(mPassword, "mPassword", 145);
            mPassword.UseSystemPasswordChar = true;
            mOK.Location = new Point(186, 182);
            mOK.Name = "mOK";
            mOK.Size = new Size(75, 23);
            mOK.Text = "OK";
            mCancel.Location = new Point(267, 182);
            mCancel.Name = "mCancel";
            mCancel.Size = new Size(75, 23);
            mCancel.Text = "Cancel";
            Controls.AddRange(new Control[] { mWindowsLogin, mSqlLogin, mOK, mCancel });
            ClientSize = new Size(354, 217);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NewDatabaseDialog";
            Text = "New Translation Memory Database";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Labels sit at x 12 and are 90 wide, while AddBox starts boxes at x 108; each label's top
        /// is 3 pixels below its box's top so the text lines up.
        /// </summary>
        void AddLabel(Label label, string name, string text, int top)
        {
            label.Location = new Point(12, top);
            label.Name = name;
            label.Size = new Size(90, 16);
            label.Text = text;
            Controls.Add(label);
        }

        void AddBox(TextBox box, string name, int top)
        {
            box.Location = new Point(108, top);
            box.Name = name;
            box.Size = new Size(234, 20);
            Controls.Add(box);
        }

        /// <summary>
        /// The SQL Server, "HOST" or "HOST\INSTANCE".
        /// </summary>
        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        /// <summary>
        /// Windows authentication (true by default); otherwise Username and Password log in.
        /// </summary>
        public bool TrustedAuthentication { get; set; }

        /// <summary>
        /// The SQL Server login; null after OK with Windows authentication.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// The SQL Server login's password; null after OK with Windows authentication.
        /// </summary>
        public string Password { get; set; }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            SetControl(mServer, ServerName);
            SetControl(mDatabase, DatabaseName);
            // Both radio buttons are set so exactly one is checked from the start.
            SetControl(mWindowsLogin, TrustedAuthentication);
            SetControl(mSqlLogin, !TrustedAuthentication);
            SetControl(mUsername, Username);
            SetControl(mPassword, Password);
        }

        protected override void OnUpdateUI(Control c)
        {
            base.OnUpdateUI(c);
            bool sqlLogin = mSqlLogin.Checked;
            mUsername.Enabled = sqlLogin;
            // Disabled fields keep their text, but OnAcceptInput drops it when Windows
            // authentication is chosen.
            mPassword.Enabled = sqlLogin;
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            base.OnValidateInput(e);
            if (e.Cancel)
                return;
            // The checks stop at the first failure; the user name is required only for a SQL
            // login, and the password may be empty.
            if (!ValidateNonEmpty(mServer, "The server") || !ValidateNonEmpty(mDatabase, "The database name")
                || (mSqlLogin.Checked && !ValidateNonEmpty(mUsername, "The user name")))
            {
                e.Cancel = true;
                return;
            }
            // The name goes into a URL path and bracket-quoted SQL; '/' or ']' would break them.
            if (GetControlString(mDatabase).IndexOfAny(new[] { '/', '\\', ']', '?', '&' }) >= 0)
            {
                UA.ReportException("The database name must not contain / \\ ] ? or &.");
                mDatabase.Focus();
                e.Cancel = true;
            }
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
            ServerName = GetControlString(mServer).Trim();
            DatabaseName = GetControlString(mDatabase).Trim();
            TrustedAuthentication = mWindowsLogin.Checked;
            Username = TrustedAuthentication ? null : GetControlString(mUsername).Trim();
            // Unlike the other fields, the password is not trimmed, so leading and trailing spaces
            // are kept.
            Password = TrustedAuthentication ? null : GetControlString(mPassword);
        }
    }
}

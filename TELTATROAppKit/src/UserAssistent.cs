using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Tells the user things in message boxes. Format sets a pending message, which the next
    /// report or question without a text of its own shows.
    /// </summary>
    public class UserAssistent
    {
        const string Caption = "Lingo";
        const string SqlServerExpressDownloadUrl = "https://www.microsoft.com/sql-server/sql-server-downloads";

        readonly IWin32Window mOwner;
        string mMessage;

        public UserAssistent()
            : this(null)
        {
        }

        /// <summary>
        /// Message boxes go over owner (a control or window; null for none).
        /// </summary>
        public UserAssistent(IWin32Window owner)
        {
            mOwner = owner;
        }

        /// <summary>
        /// Sets the pending message (string.Format of format and args).
        /// </summary>
        public void Format(string format, params object[] args)
        {
            mMessage = args == null || args.Length == 0 ? format : string.Format(format, args);
        }

        /// <summary>
        /// Shows the pending message as an error.
        /// </summary>
        public void ReportException()
        {
            Show(TakeMessage("An unexpected error occurred."), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ReportException(string message)
        {
            mMessage = null;
            Show(message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ConfirmOK(string message)
        {
            mMessage = null;
            Show(message, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Tells message under title.
        /// </summary>
        public void ConfirmOK(string message, string title)
        {
            mMessage = null;
            Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Asks message; true for OK.
        /// </summary>
        public bool ConfirmOKCancel(string message)
        {
            mMessage = message;
            return ConfirmOKCancel();
        }

        /// <summary>
        /// Asks the pending message; true for OK.
        /// </summary>
        public bool ConfirmOKCancel()
        {
            return Show(TakeMessage(null), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
        }

        /// <summary>
        /// Shows the pending message.
        /// </summary>
        public void ConfirmOK()
        {
            Show(TakeMessage(null), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void ReportException(string message, string title)
        {
            mMessage = null;
            Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ReportWarning(string message)
        {
            mMessage = null;
            Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Asks message; true for Yes.
        /// </summary>
        public bool ConfirmYesNo(string message)
        {
            mMessage = message;
            return ConfirmYesNo();
        }

        /// <summary>
        /// True when the .NET Framework 3.0 libraries (WindowsBase) are there; else tells the user that
        /// feature needs them.
        /// </summary>
        public bool CheckDotNetThree(string feature)
        {
            if (Type.GetType("System.IO.Packaging.Package, WindowsBase, Version=3.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") != null)
                return true;
            ReportException(feature + " needs the Microsoft .NET Framework 3.0 or newer.");
            return false;
        }

        /// <summary>
        /// Asks the pending message; true for Yes.
        /// </summary>
        public bool ConfirmYesNo()
        {
            return Show(TakeMessage(null), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Says that no SQL Server was found and offers to open the SQL Server Express download page.
        /// </summary>
        public void PromptForSQLServerExpressDownload()
        {
            Format("Lingo keeps translation memories in Microsoft SQL Server, and no SQL Server or SQL Server Express " +
                "was found on this computer." + Environment.NewLine + Environment.NewLine +
                "Do you want to open the SQL Server Express download page?");
            if (!ConfirmYesNo())
                return;
            try
            {
                Process.Start(SqlServerExpressDownloadUrl);
            }
            catch (Exception e)
            {
                ReportException("Could not open " + SqlServerExpressDownloadUrl + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Asks the pending message; Yes, No or Cancel.
        /// </summary>
        public DialogResult ConfirmYesNoCancel()
        {
            return Show(TakeMessage(null), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        public DialogResult ConfirmYesNoCancel(string message)
        {
            Format(message);
            return ConfirmYesNoCancel();
        }

        string TakeMessage(string fallback)
        {
            string message = mMessage ?? fallback;
            mMessage = null;
            return message;
        }

        DialogResult Show(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(message, Caption, buttons, icon);
        }

        DialogResult Show(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            IWin32Window owner = Dialog.ResolveOwner(mOwner);
            if (owner == null)
                return MessageBox.Show(message, title, buttons, icon);
            return MessageBox.Show(owner, message, title, buttons, icon);
        }
    }
}

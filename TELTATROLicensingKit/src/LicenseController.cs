using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.LicensingKit
{
    /// <summary>
    /// The program's licence: a trial of TrialLength days from the first run of TrialVersion,
    /// then a key. A key is "payload.signature", both Base64; the payload is UTF-8 text whose
    /// first '|'-separated field is KeyVersion, and the signature is the SHA-256 RSA signature of
    /// the payload, checked against the public key (RSA key XML) at PublicKey. Without that file
    /// every key is refused.
    /// </summary>
    public class LicenseController
    {
        const string KeyValue = "Key";
        const string DateFormat = "yyyy-MM-dd";

        Registry mRegistry;

        public LicenseController()
        {
            KeyVersion = string.Empty;
        }

        #region Settings

        /// <summary>
        /// The RSA public key (XML) that keys are signed against.
        /// </summary>
        public IUrl PublicKey { get; set; }

        /// <summary>
        /// The web page where a key is bought.
        /// </summary>
        public string ECommercePage { get; set; }

        public IUrl WizardIcon { get; set; }

        /// <summary>
        /// What registering brings, shown in the licence dialog.
        /// </summary>
        public string RegisterBenefits { get; set; }

        /// <summary>
        /// What the trial withholds, shown in the licence dialog.
        /// </summary>
        public string TrialLimitations { get; set; }

        /// <summary>
        /// Days the trial lasts from the first run.
        /// </summary>
        public int TrialLength { get; set; }

        /// <summary>
        /// A new trial version starts a trial of its own.
        /// </summary>
        public int TrialVersion { get; set; }

        /// <summary>
        /// The version a key must be made for.
        /// </summary>
        public string KeyVersion { get; set; }

        /// <summary>
        /// The licence dialog's heading colour, "#AARRGGBB" or "#RRGGBB".
        /// </summary>
        public string WizardColorTheme { get; set; }

        public IUrl WizardThemePath { get; set; }

        #endregion

        #region State

        string TrialStartValue
        {
            get { return "Trial/" + TrialVersion.ToString(CultureInfo.InvariantCulture) + "/Start"; }
        }

        /// <summary>
        /// The first day of the trial; today for a trial not started yet.
        /// </summary>
        public DateTime TrialStart
        {
            get
            {
                DateTime start;
                string stored = mRegistry == null ? null : mRegistry.GetString(TrialStartValue, null);
                if (stored != null && DateTime.TryParseExact(stored, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out start))
                {
                    return start;
                }
                return DateTime.Today;
            }
        }

        /// <summary>
        /// Days of the trial left, counting today; 0 once it has ended.
        /// </summary>
        public int TrialDaysLeft
        {
            get { return Math.Max(0, TrialLength - (DateTime.Today - TrialStart).Days); }
        }

        /// <summary>
        /// True when a valid key is stored.
        /// </summary>
        public bool IsLicensed
        {
            get { return mRegistry != null && IsKeyValid(mRegistry.GetProtectedString(KeyValue, null)); }
        }

        #endregion

        /// <summary>
        /// Checks the licence at start-up, keeping its state under registryRoot's "License" key:
        /// starts the trial on the first run, and without a valid key shows the licence dialog,
        /// where the user activates a key or goes on with the trial while days are left. Sets
        /// GlobalVariables.InTrial. False when the program may not run.
        /// </summary>
        public bool Check(string registryRoot)
        {
            mRegistry = new Registry(registryRoot + "/License");
            if (IsLicensed)
            {
                GlobalVariables.InTrial = false;
                return true;
            }
            if (!mRegistry.HasValue(TrialStartValue))
            {
                mRegistry.Set(TrialStartValue, DateTime.Today.ToString(DateFormat, CultureInfo.InvariantCulture));
            }
            GlobalVariables.InTrial = true;
            using (LicenseDialog dialog = new LicenseDialog(this))
            {
                return dialog.ShowDialog() == DialogResult.OK;
            }
        }

        /// <summary>
        /// Stores key when it is valid and ends the trial; false, and nothing stored, when not.
        /// </summary>
        public bool Activate(string key)
        {
            if (!IsKeyValid(key))
            {
                return false;
            }
            mRegistry.SetProtected(KeyValue, key.Trim());
            GlobalVariables.InTrial = false;
            return true;
        }

        bool IsKeyValid(string key)
        {
            string publicKeyFile = PublicKey == null ? null : PublicKey.ToFileSystemPath();
            if (string.IsNullOrWhiteSpace(key) || publicKeyFile == null || !File.Exists(publicKeyFile))
            {
                return false;
            }
            string[] parts = key.Trim().Split('.');
            if (parts.Length != 2)
            {
                return false;
            }
            try
            {
                byte[] payload = Convert.FromBase64String(parts[0]);
                byte[] signature = Convert.FromBase64String(parts[1]);
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(File.ReadAllText(publicKeyFile));
                    if (!rsa.VerifyData(payload, "SHA256", signature))
                    {
                        return false;
                    }
                }
                return Encoding.UTF8.GetString(payload).Split('|')[0] == KeyVersion;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (CryptographicException)
            {
                return false;
            }
        }
    }
}

/*
 * Reads and writes per-user values under HKEY_CURRENT_USER, below CompanyKey and a root subkey;
 * the last '/'-part of a key names the value and the parts before it name nested subkeys. Every
 * write goes through Set, which stores text, the typed getters parse that text back, and null
 * deletes. Protected values are encrypted with the Windows data protection API for the current
 * user and stored as Base64. RegisterFileExtension writes file associations under Software\Classes
 * instead.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Win32 = Microsoft.Win32;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// Per-user settings store. Values live under HKEY_CURRENT_USER\Software\TorbeTra\&lt;root&gt;;
    /// keys are '/'-separated paths whose last part names the value ("DefaultLanguages/TargetLanguage").
    /// "Protected" values are encrypted for the current user.
    /// </summary>
    public class Registry
    {
        public const string CompanyKey = @"Software\TorbeTra";

        /// <summary>
        /// Root "Shared"; Shared and the two other static properties all return this same instance.
        /// </summary>
        static readonly Registry smSharedStore = new Registry("Shared");

        /// <summary>
        /// The one store shared by the whole program; SharedMadCap and SharedTorbeTra are the
        /// names the code also reads it by.
        /// </summary>
        public static Registry Shared { get { return smSharedStore; } }
        public static Registry SharedMadCap { get { return smSharedStore; } }
        public static Registry SharedTorbeTra { get { return smSharedStore; } }

        readonly string mKeyPath;

        public Registry(string root)
        {
            // Example: root "A/B" gives CompanyKey\A\B.
            mKeyPath = CompanyKey + "\\" + root.Replace('/', '\\');
        }

        public Registry(Registry parent, string subKey)
        {
            // Nests below the parent's key path, turning '/' into '\' the same way.
            mKeyPath = parent.mKeyPath + "\\" + subKey.Replace('/', '\\');
        }

        void Split(string key, out string subKey, out string name)
        {
            // Example: "DefaultLanguages/TargetLanguage" gives the subKey
            // mKeyPath\DefaultLanguages and the name TargetLanguage; a key without '/' names a
            // value directly under mKeyPath.
            int slash = key.LastIndexOf('/');
            subKey = slash < 0 ? mKeyPath : mKeyPath + "\\" + key.Substring(0, slash).Replace('/', '\\');
            name = slash < 0 ? key : key.Substring(slash + 1);
        }

        object GetValue(string key)
        {
            string subKey, name;
            Split(key, out subKey, out name);
            // OpenSubKey opens the key read-only and returns null when it is missing, so a missing
            // key reads as a missing value.
            using (Win32.RegistryKey rk = Win32.Registry.CurrentUser.OpenSubKey(subKey))
            {
                return rk == null ? null : rk.GetValue(name);
            }
        }

        void SetValue(string key, object value)
        {
            string subKey, name;
            Split(key, out subKey, out name);
            // CreateSubKey opens the key writable and creates it when absent, so even a delete
            // leaves the subkey in place; DeleteValue with false does not throw when the value is
            // missing.
            using (Win32.RegistryKey rk = Win32.Registry.CurrentUser.CreateSubKey(subKey))
            {
                if (value == null)
                    rk.DeleteValue(name, false);
                else
                    rk.SetValue(name, value);
            }
        }

        public bool HasValue(string key)
        {
            return GetValue(key) != null;
        }

        public string GetString(string key, string defaultValue)
        {
            object value = GetValue(key);
            // Any stored kind comes back through ToString; null means the value is absent, not
            // that it is empty.
            return value == null ? defaultValue : value.ToString();
        }

        public int GetInt(string key, int defaultValue)
        {
            int result;
            // Parses the string form; absent or unparsable text gives defaultValue, so "12x"
            // returns the default.
            return int.TryParse(GetString(key, null), out result) ? result : defaultValue;
        }

        public bool GetBool(string key, bool defaultValue)
        {
            bool result;
            // bool.TryParse ignores case, so "True", as Set(key, true) stores it, reads back as
            // true.
            return bool.TryParse(GetString(key, null), out result) ? result : defaultValue;
        }

        public void SetAttribute(string key, object value)
        {
            Set(key, value);
        }

        public void Set(string key, object value)
        {
            // Every value is stored as a string through ToString, and null deletes it.
            SetValue(key, value == null ? null : value.ToString());
        }

        public void Delete(string key)
        {
            SetValue(key, null);
        }

        public void SetProtected(string key, string value)
        {
            if (value == null)
            {
                Delete(key);
                return;
            }
            // With DataProtectionScope.CurrentUser only the same Windows user can decrypt; no
            // extra entropy is used.
            byte[] secret = ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser);
            Set(key, Convert.ToBase64String(secret));
        }

        public string GetProtectedString(string key, string defaultValue)
        {
            string stored = GetString(key, null);
            if (stored == null)
                return defaultValue;
            // Errors from Base64 decoding or decryption, such as for a value another user
            // encrypted, are not caught here.
            byte[] plain = ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(plain);
        }

        /// <summary>
        /// A protected list is kept as one protected value, its items separated by line breaks.
        /// </summary>
        public void SetProtectedList(string key, StringList list)
        {
            // Items must not contain '\n', because reading splits on it; a null list deletes the
            // value.
            SetProtected(key, list == null ? null : string.Join("\n", list));
        }

        public StringList GetProtectedStringList(string key)
        {
            StringList list = new StringList();
            string joined = GetProtectedString(key, null);
            // An empty stored string gives an empty list, so a saved list that holds only "" comes
            // back with no items.
            if (!string.IsNullOrEmpty(joined))
                list.AddRange(joined.Split('\n'));
            return list;
        }

        /// <summary>
        /// Associates files ending in .extension with progId for the current user
        /// (HKEY_CURRENT_USER\Software\Classes).
        /// </summary>
        public static void RegisterFileExtension(string extension, string progId, string description)
        {
            using (Win32.RegistryKey classes = Win32.Registry.CurrentUser.CreateSubKey(@"Software\Classes"))
            {
                // TrimStart makes "zip" and ".zip" both give the key .zip, whose default value
                // becomes progId; the progId key's default value becomes the description.
                using (Win32.RegistryKey ext = classes.CreateSubKey("." + extension.TrimStart('.')))
                    ext.SetValue("", progId);
                using (Win32.RegistryKey prog = classes.CreateSubKey(progId))
                    prog.SetValue("", description);
            }
        }
    }
}

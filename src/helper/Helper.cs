/*
 * Collects process-wide utilities: the current Windows identity and group membership, design-time
 * detection, domain checks, reflection-based DataTable conversion, a repeating-key XOR transform,
 * mapping a drive letter to its UNC share, and a free-memory query. Most members are static. The
 * single Instance captures the Windows user name once at construction, and AccessControl reads it
 * from there. Role checks combine the Windows principal with the translated group names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security.Principal;

namespace org.torletix.controls.helper
{
    public class Helper
    {
        /// <summary>
        /// Created on first use of the type; WindowUser is read once here and never refreshed.
        /// </summary>
        public static readonly Helper Instance = new Helper();

        [DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int WNetGetConnection(
            [MarshalAs(UnmanagedType.LPTStr)] string localName,  // the name of
                                                                 // the local
                                                                 // drive, e.g. "Z:"
            [MarshalAs(UnmanagedType.LPTStr)]
            StringBuilder remoteName,   // StringBuffer to hold
                                        // the share name
            ref int length  // needs to be 512
        );

        private Helper()
        {
            WindowUser = GetUser();
        }

        public string WindowUser { get; }

        public string ShortLoginName
        {
            get
            {
                // Drops everything up to the first backslash, so DOMAIN\name gives name; with no
                // backslash IndexOf returns -1 and the full name is returned.
                return WindowUser.Substring(WindowUser.IndexOf(@"\") + 1);
            }
        }

        [Obsolete("Use Property WindowUser of instance instead")]
        public static string GetWindowsUser()
        {
            return GetUser();
        }

        private static string GetUser()
        {
            return WindowsIdentity.GetCurrent().Name;
        }

        public static bool IsAdmin
        {
            // An attached debugger also counts as admin.
            get { return IsInRole("EDV") || Debugger.IsAttached; }
        }

        /// <summary>
        /// Tries the principal's own role check first, then falls back to a plain comparison
        /// against the user's group names with any domain prefix removed; the fallback is
        /// case-sensitive.
        /// </summary>
        public static bool IsInRole(string role)
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            if (principal.IsInRole(role))
            {
                return true;
            }

            var roles = UserRoles();
            return roles.Contains(role);
        }

        /// <summary>
        /// Each group SID is translated to an account name and only the part after the first
        /// backslash is kept, so BUILTIN\Users becomes Users.
        /// </summary>
        public static List<string> UserRoles()
        {
            var identities = WindowsIdentity.GetCurrent().Groups;
            return identities.Select(id => id.Translate(typeof (NTAccount)).Value).Select(r =>
            {
                int pos = r.IndexOf("\\");
                if (pos < 0)
                {
                    return r;
                }
                return r.Substring(pos + 1);
            }).ToList();
        }
        public static bool IsDesigntime
        {
            // check needed due to designer instantiating forms and controls containing TorletixModules
            get
            {
                // LicenseManager reports Designtime while a designer is creating the component.
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }

        /// <summary>
        /// Compares the machine's upper-cased network domain name with a fixed domain; NetDomainId
        /// maps the same test to D or I.
        /// </summary>
        public static bool IsDrgDomain()
        {
            return IPGlobalProperties.GetIPGlobalProperties().DomainName.ToUpper().Equals("CORP.EXAMPLE");
        }

        public static string NetDomainId()
        {
            string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName.ToUpper();
            return (domain.Equals("CORP.EXAMPLE")) ? "D" : "I";
        }
        /// <summary>
        /// For a string sequence this produces one column, named by name, holding each string. For
        /// other types it produces one column per public property, in the order GetProperties
        /// returns them, with one row per item. Any error is shown in a message box and then
        /// rethrown.
        /// </summary>
        public static DataTable ConvertToDataTable<T>(IEnumerable<T> source, string name = "Text")
        {
            try
            {
                PropertyInfo[] props = typeof(T).GetProperties();
                DataTable dataTable = new DataTable();
                if (typeof(T) == typeof(string))
                {
                    dataTable.Columns.Add(name, typeof(string));
                    source.ToList().ForEach(s => dataTable.Rows.Add(s));
                }
                else
                {
                    dataTable.Columns.AddRange(props.Select(p => new DataColumn(p.Name, p.PropertyType)).ToArray());
                    source.ToList().ForEach(i => dataTable.Rows.Add(props.Select(p => p.GetValue(i, null)).ToArray()));
                }
                dataTable.TableName = name;
                return dataTable;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// XORs each character with the key repeated to the data's length, so applying it twice
        /// with the same key restores the input. Example: 5 characters of data and a 2-character
        /// key give n = 3, a 6-character repeat cut to 5. An empty key throws
        /// DivideByZeroException.
        /// </summary>
        public static string CodeString(string data, string key)
        {
            int n = 1 + data.Length / key.Length;
            string s = "";

            // build a full-length key, rounding up if necessary
            for (int i = 0; i < n; i++)
            {
                s += key;
            }

            // chop key down to size
            s = s.Substring(0, data.Length);

            // convert arguments to char arrays
            char[] aData = data.ToCharArray();
            char[] aKey = s.ToCharArray();

            // apply XOR bitwise to each character in the array
            for (int i = 0; i < data.Length; i++)
            {
                aData[i] = (char)(aData[i] ^ aKey[i]);
            }
            return new string(aData);
        }

        /// <summary>
        /// Converts any mix of CRLF, CR and LF endings to CRLF; the CRLF pass must run first, or
        /// each CRLF would become two line breaks.
        /// </summary>
        private string NormalizeNewLine(string text)
        {
            string working = text.Replace("\r\n", "\n"); // first get rid of any existing CR, Unix will be the most consistant endings to work with
            working = working.Replace("\r", "\n"); // any possible CR's that changes to LF, effectivly removeing them like above
            working = working.Replace("\n", "\r\n"); // finally, changing our line endings into CRLF similar to the RFC specs.
            return working;
        }

        /// <summary>
        /// Only paths that start with a drive letter and colon are looked up. Anything else, or a
        /// drive that WNetGetConnection can't resolve such as a local disk, is returned unchanged.
        /// Example: Z:\a\b with Z: mapped to \\srv\share gives \\srv\share\a\b.
        /// </summary>
        public static string DetermineUncPath(string path)
        {
            var remoteName = new StringBuilder(512);
            // length passes the buffer size in characters.
            var length = remoteName.Capacity;

            var localPath = new Regex("^[A-Za-z]:.*");
            if (localPath.IsMatch(path))
            {
                var result = WNetGetConnection(path.Substring(0, 2), remoteName, ref length); // drive name

                if (result == 0) // WNetGetConnection returns 0 on success
                {
                    var completePath = System.IO.Path.GetFullPath(path);
                    var root = System.IO.Path.GetPathRoot(completePath);
                    var rest = completePath.Substring(root.Length);
                    return System.IO.Path.Combine(remoteName.ToString(), rest);
                }
            }
            return path;
        }

        public static int DetermineFreeMemory()
        {
            var computerInfo = new Microsoft.VisualBasic.Devices.ComputerInfo();
            // Dividing the byte count twice by 1024 gives whole megabytes.
            return (int) (computerInfo.AvailablePhysicalMemory/1024/1024);
        }
    }
}

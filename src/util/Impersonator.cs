/*
 * Switches the current thread's Windows identity between the interactive user and a fixed
 * application account. UserInfo is a single instance built once by Create from the account's user
 * name, domain and password, and it also records the interactive user name and upper-cased group
 * names. SwitchToAppRunner logs on through Impersonator and SwitchToWindowsUser disposes it. An
 * optional block flag makes later switches wait until ReleaseBlock is called. WindowsUser scopes a
 * temporary return to the interactive user and switches back on Dispose.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Collections.Generic;
using System.IO;

namespace org.torletix.controls.util
{
    public class UserInfo
    {
        private static UserInfo _instance;
        private Impersonator _impersonator;
        private readonly string _user;
        private readonly string _domain;
        private readonly string _pw;
        private bool _blocked;

        private UserInfo(string user, string domain, string pw)
        {
            _user = user;
            // The domain is upper-cased and a .LOCAL suffix removed so it matches the prefix of
            // translated account names; for example, CORP.LOCAL becomes CORP.
            _domain = domain.ToUpper().Replace(".LOCAL", "");
            _pw = pw;
            var identity = WindowsIdentity.GetCurrent();
            var account = identity.User.Translate(typeof(NTAccount));
            // Strips the DOMAIN\ prefix, while accounts from other domains keep theirs. Roles uses
            // the same rule, so comparisons against Roles need upper-case names.
            WindowsUser = account.ToString().Replace(_domain + "\\", "");
            Roles = identity.Groups.Select(ir => ir.Translate(typeof(NTAccount))).Select(g => g.Value.ToUpper().Replace(_domain + "\\", "")).ToList();
        }

        /// <summary>
        /// Without a domain argument, the machine's network domain name is used. Both overloads
        /// throw when an instance already exists, so Destroy must run before another one is
        /// created.
        /// </summary>
        public static UserInfo Create(string user = "", string pw = "")
        {
            if (_instance != null)
            {
                throw new AccessViolationException("UserInfo already exists");
            }

            string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            _instance = new UserInfo(user, domain, pw);
            return _instance;
        }
        public static UserInfo Create(string user, string domain, string pw)
        {
            if (_instance != null)
            {
                throw new AccessViolationException("UserInfo already exists");
            }

            _instance = new UserInfo(user, domain, pw);
            return _instance;
        }

        /// <summary>
        /// Returns to the interactive user before clearing the instance; throws if none exists.
        /// </summary>
        public static void Destroy()
        {
            Instance.SwitchToWindowsUser();
            _instance = null;
        }
        public static UserInfo Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new AccessViolationException("UserInfo needs to be created first");
                }

                return _instance;
            }
        }

        public string WindowsUser { get; private set; }
        public int AgentId { get; set; }
        public List<string> Roles { get; private set; }

        public bool IsWindowsUser
        {
            get { return _impersonator == null; }
        }

        public void ReleaseBlock()
        {
            _blocked = false;
        }

        /// <summary>
        /// Busy-waits while another caller holds the block, then creates the impersonation. With
        /// block true, later switches in either direction wait until ReleaseBlock is called.
        /// </summary>
        public void SwitchToAppRunner(bool block = false)
        {
            if (_impersonator == null)
            {
                while (_blocked)
                {
                    System.Threading.Thread.Sleep(1);
                }

                lock (_user)
                {
                    // Checked again under the lock: another thread may have switched meanwhile.
                    if (_impersonator == null)
                    {
                        // Impersonator throws Win32Exception when logon fails; _impersonator then
                        // stays null and the block flag stays unchanged.
                        _impersonator = new Impersonator(_user, _domain, _pw);
                        _blocked = block;
                    }
                }
            }
        }

        public void SwitchToWindowsUser(bool block = false)
        {
            if (_impersonator != null)
            {
                while (_blocked)
                {
                    System.Threading.Thread.Sleep(1);
                }

                lock (_user)
                {
                    // Checked again under the lock: another thread may have switched meanwhile.
                    if (_impersonator != null)
                    {
                        _impersonator.Dispose();
                        _impersonator = null;
                        _blocked = block;
                    }
                }
            }
        }

        /// <summary>
        /// Adds an allow rule for the application account on the folder, and RevokeAppRunnerAccess
        /// removes a matching rule. Both read and write the folder's access list under the current
        /// identity.
        /// </summary>
        public void GrantAppRunnerAccess(string folderName, FileSystemRights rights)
        {
            var directory = new DirectoryInfo(folderName);
            var security = directory.GetAccessControl();
            security.AddAccessRule(new FileSystemAccessRule(_domain + "\\" + _user, rights, AccessControlType.Allow));
            directory.SetAccessControl(security);
        }

        public void RevokeAppRunnerAccess(string folderName, FileSystemRights rights)
        {
            var directory = new DirectoryInfo(folderName);
            var security = directory.GetAccessControl();
            security.RemoveAccessRule(new FileSystemAccessRule(_domain + "\\" + _user, rights, AccessControlType.Allow));
            directory.SetAccessControl(security);
        }


    }

    /// <summary>
    /// Meant for a using block. If the application account was active, the constructor switches to
    /// the interactive user and Dispose switches back, releasing the block first when one was
    /// requested. If the interactive user was already active, both steps do nothing.
    /// </summary>
    public class WindowsUser : IDisposable
    {
        public WindowsUser(bool block = false)
        {
            _isWindowUser = UserInfo.Instance.IsWindowsUser;
            if (!_isWindowUser)
            {
                _block = block;
                UserInfo.Instance.SwitchToWindowsUser(block);
            }
        }

        public void Dispose()
        {
            if (!_isWindowUser)
            {
                if (_block)
                {
                    UserInfo.Instance.ReleaseBlock();
                }
                // The release must come before switching back, or SwitchToAppRunner would wait
                // forever on this caller's own block.
                UserInfo.Instance.SwitchToAppRunner();
            }
        }

        private readonly bool _isWindowUser;
        private readonly bool _block;
    }

    /// <summary>
    /// Logs on as another account and impersonates it until Dispose. Windows only.
    /// </summary>
    public class Impersonator : IDisposable
    {
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword,
            int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        private IntPtr _token;
        private WindowsImpersonationContext _context;

        public Impersonator(string user, string domain, string password)
        {
            // An interactive logon with the default provider yields a token for the account; on
            // failure the last Win32 error is raised.
            if (!LogonUser(user, domain, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out _token))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            _context = WindowsIdentity.Impersonate(_token);
        }

        /// <summary>
        /// Undoes the impersonation before closing the token, and clears each field so a second
        /// Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_context != null)
            {
                _context.Undo();
                _context = null;
            }
            if (_token != IntPtr.Zero)
            {
                CloseHandle(_token);
                _token = IntPtr.Zero;
            }
        }
    }
}

/*
 * Answers read and write permission questions for a named function of an application. It looks up
 * the function's access key, the roles mapped to that key and an optional database restriction in
 * the local data context. SetDB stores the selected database id on one static instance, and every
 * later GrantReadAccess or GrantWriteAccess call checks it, so SetDB must run first when database
 * filtering matters. DataTableUtil builds one-column tables that carry a single message row.
 */
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using org.torletix.controls.Data;

namespace org.torletix.controls.helper
{
    public class AccessControl
    {
        /// <summary>
        /// Single shared instance that all public static methods route through, so the DbId set by
        /// SetDB applies to the whole process.
        /// </summary>
        private static AccessControl instance = new AccessControl();

        /// <summary>
        /// Zero means no database is selected, which turns off the database check in GrantAccess.
        /// </summary>
        private int DbId { get; set; } = 0;

        public static void SetDB(string dbName)
        {
            try
            {
                // Single throws when no database, or more than one, has this name; the catch then
                // resets DbId to 0, which turns database filtering off.
                instance.DbId = CommonData.LocalContext().Databases.Single(d => d.Name == dbName).Id;
            }
            catch
            {
                instance.DbId = 0;
            }
        }
        /// <summary>
        /// The overloads without an application name use Application.ProductName of the running
        /// program.
        /// </summary>
        public static bool GrantReadAccess(string functionName, bool defaultIfMissing = false)
        {
            return instance.GrantAccess(Application.ProductName, functionName, false, defaultIfMissing);
        }
        public static bool GrantReadAccess(string application, string functionName, bool defaultIfMissing = false)
        {
            return instance.GrantAccess(application, functionName, false, defaultIfMissing);
        }

        public static bool GrantWriteAccess(string functionName, bool defaultIfMissing = false)
        {
            return instance.GrantAccess(Application.ProductName, functionName, true, defaultIfMissing);
        }
        public static bool GrantWriteAccess(string application, string functionName, bool defaultIfMissing = false)
        {
            return instance.GrantAccess(application, functionName, true, defaultIfMissing);
        }

        /// <summary>
        /// Looks up the one access key for the application and function, then walks its role
        /// mappings joined to role names. A mapping counts if its name equals the Windows user or a
        /// role the user holds. Any counting D right denies at once. Otherwise read needs any
        /// counting mapping and write needs one with W. Example: mappings R and W for the user's
        /// roles give true for write, and adding a D gives false. Any exception, including a
        /// missing or duplicate key, returns defaultIfMissing.
        /// </summary>
        private bool GrantAccess(string application, string functionName, bool needWriteAccess, bool defaultIfMissing, string dbName = "")
        {
            // When the designer creates the control, this returns false without touching the
            // database.
            if (Helper.IsDesigntime)
            {
                return false;
            }

            var context = CommonData.LocalContext();
            string windowUser = Helper.Instance.WindowUser;
            try
            {
                var accessKey = context.AccessKeys.Single(a => a.TorletixApplication.Name == application && a.Name == functionName);
                var allowed = false;
                var maps = context.MapAccessRoles.Where(m => m.AccessKeyId == accessKey.Id);
                foreach (var map in maps.Join(context.UserRoles, a => a.UserRoleId, r => r.Id, (a, r) => new { r.Name, a.Right }))
                {
                    if (map.Name != windowUser && !Helper.IsInRole(map.Name)) continue;
                    if (map.Right == "D") return false;
                    allowed = allowed || (!needWriteAccess || (map.Right == "W"));
                }
                // When a database is selected and the key lists databases, access is refused
                // unless the selected database is among them; a key with no listed databases is
                // unrestricted.
                if (DbId > 0 && accessKey.MapDatabasesSpecialanalysises.Count > 0 && accessKey.MapDatabasesSpecialanalysises.All(d => d.DatabaseId != DbId))
                {
                    return false;
                }
                return allowed;
            }
            catch
            {
                return defaultIfMissing;
            }

        }
    }

    public class DataTableUtil
    {
        /// <summary>
        /// Each of these builds a table with one string column and one row, used to show a status
        /// text in place of data.
        /// </summary>
        public static System.Data.DataTable HintLoading()
        {
            var dt = new System.Data.DataTable("dummy");
            dt.Columns.Add("Hinweis", typeof(string));
            dt.Rows.Add("Daten werden geladen...");
            return dt;
        }

        public static System.Data.DataTable HintNoData()
        {
            var dt = new System.Data.DataTable("dummy");
            dt.Columns.Add("Hinweis", typeof(string));
            dt.Rows.Add("Keine Daten vorhanden.");
            return dt;
        }
        public static System.Data.DataTable HintMessage(string message)
        {
            var dt = new System.Data.DataTable("dummy");
            dt.Columns.Add("Hinweis", typeof(string));
            dt.Rows.Add(message);
            return dt;
        }
    }
}

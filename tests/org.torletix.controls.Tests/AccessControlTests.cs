/*
 * Tests AccessControl against the database shared through the StandIn collection fixture. Static
 * helpers insert an application, an access key, roles and role mappings. Each test then checks
 * what GrantReadAccess and GrantWriteAccess return for the running account. Roles are named after
 * the window user and the Unix primary group, so mappings for the user and for the group both
 * reach the current account.
 */
using System.Diagnostics;
using System.Windows.Forms;
using org.torletix.controls.helper;
using org.torletix.controls.sql;
using Xunit;

namespace org.torletix.controls.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection share one StandInFixture instance and do not run in
    /// parallel with each other.
    /// </summary>
    [Collection("StandIn")]
    public class AccessControlTests
    {
        private readonly DBUtil _db;

        public AccessControlTests(StandInFixture fixture)
        {
            _db = fixture.Db;
        }

        internal static int Insert(DBUtil db, string sql, params object[] values)
        {
            // Values are bound by position as @p0, @p1 and so on. The ExecuteSql result is used by
            // the callers as the new row's id.
            var command = db.Command(sql);
            for (var i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return db.ExecuteSql(command);
        }

        /// <summary>
        /// Adds an access key of the application with one role mapping per (role, right) pair.
        /// </summary>
        internal static int AddKey(DBUtil db, string application, string key, params string[] roleRights)
        {
            // Single quotes in the name are doubled so that a name with an apostrophe stays one
            // string literal in the concatenated SQL.
            var appId = db.Data("SELECT appId FROM ico.listApplication WHERE appName = N'" + application.Replace("'", "''") + "'");
            // An existing application row is reused; otherwise it is inserted and its new id is
            // used.
            var app = appId.Rows.Count > 0 ? (int)appId.Rows[0][0]
                : Insert(db, "INSERT INTO ico.listApplication (appName) VALUES (@p0)", application);
            var akId = Insert(db, "INSERT INTO ico.listAccessKey (akApplicationId, akName, akDescription) VALUES (@p0, @p1, @p2)", app, key, "Beschreibung " + key);
            // roleRights holds pairs of role and right. For example, (user, "R", group, "W")
            // creates two roles and two mappings on the one key.
            for (var i = 0; i < roleRights.Length; i += 2)
            {
                var role = Insert(db, "INSERT INTO ico.listUserRole (urName, urIsUser, urApplicationId) VALUES (@p0, @p1, @p2)", roleRights[i], true, app);
                Insert(db, "INSERT INTO ico.mapAccessRole (arAccessKeyId, arUserRoleId, arRight) VALUES (@p0, @p1, @p2)", akId, role, roleRights[i + 1]);
            }
            return akId;
        }

        internal static string UnixGroup()
        {
            // "id -gn" prints the name of the current Unix primary group; the output is read to
            // the end and trimmed.
            var id = Process.Start(new ProcessStartInfo("id", "-gn") { UseShellExecute = false, RedirectStandardOutput = true });
            return id.StandardOutput.ReadToEnd().Trim();
        }

        [Fact]
        public void RightsOfTheCurrentAccountForAFunction()
        {
            var user = Helper.Instance.WindowUser;
            // The user gets R and the group gets W on the same key, and the test expects both read
            // and write to be granted.
            AddKey(_db, Application.ProductName, "Kunden|Bearbeiten", user, "R", UnixGroup(), "W");
            Assert.True(AccessControl.GrantReadAccess("Kunden|Bearbeiten"));
            Assert.True(AccessControl.GrantWriteAccess("Kunden|Bearbeiten"));
            // A key that does not exist is denied by default, and granted when true is passed as
            // the second argument.
            Assert.False(AccessControl.GrantWriteAccess("Kunden|Fehlt"));
            Assert.True(AccessControl.GrantWriteAccess("Kunden|Fehlt", true));
        }

        [Fact]
        public void DenyWinsAndWriteNeedsW()
        {
            var user = Helper.Instance.WindowUser;
            AddKey(_db, "Rechte", "Lesen", user, "R");
            // The group holds W but the user holds D, and read is expected to be denied, so D
            // outweighs the group's W.
            AddKey(_db, "Rechte", "Gesperrt", UnixGroup(), "W", user, "D");
            AddKey(_db, "Rechte", "Fremd");
            Assert.True(AccessControl.GrantReadAccess("Rechte", "Lesen"));
            Assert.False(AccessControl.GrantWriteAccess("Rechte", "Lesen"));
            Assert.False(AccessControl.GrantReadAccess("Rechte", "Gesperrt"));
            // Fremd exists but has no mapping for this account, so it stays denied even with true,
            // unlike a key that does not exist.
            Assert.False(AccessControl.GrantReadAccess("Rechte", "Fremd", true));
            Assert.False(AccessControl.GrantReadAccess("Andere", "Lesen"));
        }

        [Fact]
        public void AKeyRestrictedToDatabasesCountsOnlyInThem()
        {
            var user = Helper.Instance.WindowUser;
            var key = AddKey(_db, "Datenbanken", "Auswertung", user, "W");
            // This key is linked to the Produktiv database only, through
            // mapDatabasesSpecialanalysis.
            var produktiv = Insert(_db, "INSERT INTO ico.listDatabases (dbAppId, dbName, dbActive) VALUES (@p0, @p1, @p2)", 1, "Produktiv", true);
            Insert(_db, "INSERT INTO ico.listDatabases (dbAppId, dbName, dbActive) VALUES (@p0, @p1, @p2)", 1, "Test", true);
            Insert(_db, "INSERT INTO ico.mapDatabasesSpecialanalysis (dsDbid, dsAccessKeyId) VALUES (@p0, @p1)", produktiv, key);
            try
            {
                // Expected outcomes: under Test the key is denied, under Produktiv it is granted,
                // and under a database name that is not listed it is granted again.
                AccessControl.SetDB("Test");
                Assert.False(AccessControl.GrantReadAccess("Datenbanken", "Auswertung"));
                AccessControl.SetDB("Produktiv");
                Assert.True(AccessControl.GrantWriteAccess("Datenbanken", "Auswertung"));
                AccessControl.SetDB("Unbekannt");
                Assert.True(AccessControl.GrantReadAccess("Datenbanken", "Auswertung"));
            }
            finally
            {
                // Resetting in finally keeps the chosen database from carrying over into later
                // tests in the collection.
                AccessControl.SetDB("");
            }
        }
    }
}

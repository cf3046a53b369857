/*
 * These tests build menus from seeded ico.SpecialAnalysis rows through
 * DynamicMenuHandler.Instance, using the database of the shared collection fixture. Each analysis
 * hangs under an access key whose name, split at '|', names the menu and the item; a key without a
 * bar lands under "Abfragen". The tests subscribe to FetchData and run the statement themselves.
 * WinForms Timers answer the QueryParameter dialog and message boxes from inside the message loop.
 * Loops then pump Application.DoEvents until a FrmSearch window, a message box or an export file
 * appears.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using org.torletix.controls.gui;
using org.torletix.controls.gui.DynamicMenu;
using org.torletix.controls.helper;
using org.torletix.controls.sql;
using Xunit;

namespace org.torletix.controls.Tests
{
    /// <summary>
    /// The xUnit collection attribute gives all tests in the collection one shared fixture instance
    /// and keeps them from running in parallel with each other.
    /// </summary>
    [Collection("StandIn")]
    public class DynamicMenuTests
    {
        private readonly DBUtil _db;

        /// <summary>
        /// The constructor runs before every test, but the COUNT(*) check seeds only while
        /// ico.SpecialAnalysis is still empty, so dbo.fruit is created once per database.
        /// </summary>
        public DynamicMenuTests(StandInFixture fixture)
        {
            _db = fixture.Db;
            if (_db.Data("SELECT COUNT(*) FROM ico.SpecialAnalysis").Rows[0][0].Equals(0))
            {
                Seed();
            }
        }

        /// <summary>
        /// When readable is true, the key is added for the current window user with "R"; otherwise
        /// it is added without a user, which keeps such an analysis out of the menu (Gesperrt in
        /// the ordering test). The agent id is always 1.
        /// </summary>
        private void Analysis(string key, int sequence, string script, string domain = "", string remuneration = "",
            bool active = true, bool readable = true, bool exportable = false)
        {
            var user = Helper.Instance.WindowUser;
            var akId = readable ? AccessControlTests.AddKey(_db, Application.ProductName, key, user, "R")
                : AccessControlTests.AddKey(_db, Application.ProductName, key);
            AccessControlTests.Insert(_db, "INSERT INTO ico.SpecialAnalysis (saAccessKeyId, saSequence, saDomain, saRemunerationDomain, saScript, saIsExportable, saIsActive, saAgentId) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", akId, sequence, domain, remuneration, script, exportable, active, 1);
        }

        private void Seed()
        {
            _db.ExecuteNonQuery("CREATE TABLE dbo.fruit (frName nvarchar(50) NOT NULL, frYear int NOT NULL)");
            // Apfel and Birne get the current year and Kirsche the year before, so the {year}
            // condition in the Umsatz script drops Kirsche.
            AccessControlTests.Insert(_db, "INSERT INTO dbo.fruit (frName, frYear) VALUES (@p0, @p1)", "Apfel", DateTime.Now.Year);
            AccessControlTests.Insert(_db, "INSERT INTO dbo.fruit (frName, frYear) VALUES (@p0, @p1)", "Birne", DateTime.Now.Year);
            AccessControlTests.Insert(_db, "INSERT INTO dbo.fruit (frName, frYear) VALUES (@p0, @p1)", "Kirsche", DateTime.Now.Year - 1);
            // The text after ';' in {Namen;Apfel} appears as the default in the parameter dialog.
            // Sequence 2 puts Umsatz after Bestand, which has sequence 1.
            Analysis("Berichte|Umsatz", 2, "SELECT frName FROM dbo.fruit WHERE frYear = {year} AND frName IN ({Namen;Apfel}) ORDER BY frName");
            Analysis("Berichte|Bestand", 1, "SELECT frName, frYear FROM dbo.fruit");
            Analysis("Kunden", 1, "SELECT 1 AS eins");
            Analysis("Export|Liste", 1, "SELECT frName, frYear FROM dbo.fruit ORDER BY frName", exportable: true);
            // The next four analyses are each excluded from the default menu for one reason:
            // inactive, a domain, a remuneration domain, or no read right.
            Analysis("Berichte|Inaktiv", 3, "SELECT 1", active: false);
            Analysis("Berichte|Fremd", 3, "SELECT 1", domain: "D");
            Analysis("Berichte|Lohn", 3, "SELECT 1", remuneration: "L");
            Analysis("Berichte|Gesperrt", 3, "SELECT 1", readable: false);
            // Lagerliste is the only analysis mapped to the "Lager" database row, and the mapping
            // finds its access key through the key name.
            var lager = AccessControlTests.Insert(_db, "INSERT INTO ico.listDatabases (dbAppId, dbName, dbActive) VALUES (@p0, @p1, @p2)", 1, "Lager", true);
            Analysis("Berichte|Lagerliste", 4, "SELECT 1");
            AccessControlTests.Insert(_db, "INSERT INTO ico.mapDatabasesSpecialanalysis (dsDbid, dsAccessKeyId) VALUES (@p0, " +
                "(SELECT akId FROM ico.listAccessKey WHERE akName = @p1))", lager, "Berichte|Lagerliste");
        }

        /// <summary>
        /// The dynamic menus are inserted between the two existing items, Datei and Hilfe.
        /// </summary>
        private static MenuStrip NewMenu()
        {
            var form = new Form();
            var menu = new MenuStrip();
            menu.Items.Add("Datei");
            menu.Items.Add("Hilfe");
            form.Controls.Add(menu);
            form.Show();
            return menu;
        }

        private static string Texts(ToolStripItemCollection items)
        {
            return string.Join(",", items.Cast<ToolStripItem>().Select(i => i.Text));
        }

        [Fact]
        public void AClickAsksForParametersFetchesTheDataAndShowsIt()
        {
            var menu = NewMenu();
            DynamicMenuHandler.Instance.AddMenus(menu);
            // Items[2] is Berichte and its DropDownItems[1] is Umsatz, following the order the
            // last test asserts.
            var berichte = (ToolStripMenuItem)menu.Items[2];
            EventHandler fetch = (s, e) =>
                {
                    var args = (FetchEventArgs)e;
                    // args.Statement arrives with the placeholders already filled in, and the
                    // table handed back is what the search window shows.
                    args.DataTable = _db.Data(args.Statement);
                };
            DynamicMenuHandler.Instance.FetchData += fetch;
            var timer = new Timer { Interval = 50 };
            // The tick polls every 50 ms and stops itself as soon as the dialog is visible, so the
            // dialog is answered only once.
            timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<QueryParameter>().FirstOrDefault();
                    if (dialog != null && dialog.Visible)
                    {
                        timer.Stop();
                        // The dialog has a single TextBox (Single throws otherwise), so only Namen
                        // is asked for and {year} is filled without input.
                        Assert.Equal("Apfel", dialog.Controls.OfType<TextBox>().Single().Text);
                        // The irregular spacing still yields Apfel and Birne; Kirsche is listed
                        // but fails the year condition.
                        dialog.Controls.OfType<TextBox>().Single().Text = "Apfel, Kirsche,Birne";
                        dialog.Controls.OfType<Button>().Single(b => b.Text == "Ok").PerformClick();
                    }
                };
            try
            {
                timer.Start();
                berichte.DropDownItems[1].PerformClick();
                FrmSearch search = null;
                // The search window appears only after the click returns, so this loop pumps
                // messages in 20 ms steps, at most 200 times.
                for (var wait = 0; wait < 200 && search == null; wait++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                    search = Application.OpenForms.OfType<FrmSearch>().FirstOrDefault();
                }
                Assert.NotNull(search);
                // The window title is the item text, without the menu part of the key.
                Assert.Equal("Umsatz", search.Text);
                Assert.Equal(new[] { "Apfel", "Birne" }, search.DataSource.Rows.Cast<DataRow>().Select(r => r[0]));
                search.Close();
            }
            finally
            {
                // The handler is removed from the singleton's event in finally, so later tests
                // never run this test's handler.
                DynamicMenuHandler.Instance.FetchData -= fetch;
                timer.Dispose();
            }
        }

        [Fact]
        public void AFailingFetchIsShownAndTheItemIsEnabledAgain()
        {
            var menu = NewMenu();
            DynamicMenuHandler.Instance.AddMenus(menu);
            // Items[1] is the "Abfragen" menu, which holds Kunden because its key has no bar.
            var kunden = ((ToolStripMenuItem)menu.Items[1]).DropDownItems[0];
            // The query names a table that the seed never creates, so the fetch fails.
            EventHandler fetch = (s, e) => ((FetchEventArgs)e).DataTable = _db.Data("SELECT * FROM dbo.missing");
            DynamicMenuHandler.Instance.FetchData += fetch;
            var shown = false;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
                {
                    // The message box is found by its runtime type name and closed, and shown
                    // records that it appeared.
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    if (box != null)
                    {
                        shown = true;
                        box.Close();
                    }
                };
            try
            {
                timer.Start();
                kunden.PerformClick();
                // The loop waits until both the error was shown and the item is enabled again.
                for (var wait = 0; wait < 200 && !(shown && kunden.Enabled); wait++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.True(shown);
                Assert.True(kunden.Enabled);
                // A failed fetch opens no search window.
                Assert.Empty(Application.OpenForms.OfType<FrmSearch>());
            }
            finally
            {
                DynamicMenuHandler.Instance.FetchData -= fetch;
                timer.Dispose();
            }
        }

        [Theory]
        [InlineData("Ergebnis direkt exportieren (Excel)", ".xml", "<ss:Data ss:Type=\"String\">Kirsche</ss:Data>")]
        [InlineData("Ergebnis direkt exportieren (CSV)", ".csv", "Kirsche")]
        public void TheExportChoiceWritesAFileInsteadOfShowingTheData(string choice, string extension, string expected)
        {
            var menu = NewMenu();
            DynamicMenuHandler.Instance.AddMenus(menu);
            EventHandler fetch = (s, e) => ((FetchEventArgs)e).DataTable = _db.Data(((FetchEventArgs)e).Statement);
            DynamicMenuHandler.Instance.FetchData += fetch;
            // A fresh GUID file name means File.Exists cannot be true before this run writes the
            // file.
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<QueryParameter>().FirstOrDefault();
                    if (dialog != null && dialog.Visible)
                    {
                        timer.Stop();
                        dialog.Controls.OfType<RadioButton>().Single(b => b.Text == choice).Checked = true;
                        dialog.Controls.OfType<Button>().Single(b => b.Text == "Ok").PerformClick();
                    }
                };
            // The save dialog answerer is started before the click, so it is already polling when
            // the export asks for a file name.
            var save = FilteredDataGridViewTests.AnswerFileDialog(file);
            try
            {
                timer.Start();
                ((ToolStripMenuItem)menu.Items[3]).DropDownItems[0].PerformClick();
                for (var wait = 0; wait < 200 && !System.IO.File.Exists(file); wait++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.Contains(expected, System.IO.File.ReadAllText(file));
                // Exporting replaces showing the data, so no FrmSearch opens.
                Assert.Empty(Application.OpenForms.OfType<FrmSearch>());
            }
            finally
            {
                DynamicMenuHandler.Instance.FetchData -= fetch;
                timer.Dispose();
                // Disposing the answerer timer also stops it if no save dialog ever appeared.
                save.Dispose();
            }
        }

        [Fact]
        public void AddMenusFiltersAndOrdersTheAnalysesAndRemoveTakesThemOut()
        {
            var menu = NewMenu();
            DynamicMenuHandler.Instance.AddMenus(menu);
            // The menus appear in the order Abfragen, Berichte, Export between the original items.
            // The inactive, domain, remuneration and unreadable analyses add nothing.
            Assert.Equal("Datei,Abfragen,Berichte,Export,Hilfe", Texts(menu.Items));
            Assert.Equal("Kunden", Texts(((ToolStripMenuItem)menu.Items[1]).DropDownItems));
            // Items are ordered by saSequence: Bestand 1, Umsatz 2, Lagerliste 4.
            Assert.Equal("Bestand,Umsatz,Lagerliste", Texts(((ToolStripMenuItem)menu.Items[2]).DropDownItems));

            // RemoveDynamicMenus takes out only the added menus and leaves Datei and Hilfe.
            DynamicMenuHandler.Instance.RemoveDynamicMenus(menu);
            Assert.Equal("Datei,Hilfe", Texts(menu.Items));

            DynamicMenuHandler.Instance.AddMenus(menu, "L");
            // Passing "L" also admits the analysis with remuneration domain "L". Lohn, with
            // sequence 3, sorts between Umsatz and Lagerliste.
            Assert.Equal("Bestand,Umsatz,Lohn,Lagerliste", Texts(((ToolStripMenuItem)menu.Items[2]).DropDownItems));

            DynamicMenuHandler.Instance.RemoveDynamicMenus(menu);
            // The database name "Lager" limits the menus to analyses mapped to it, so Abfragen and
            // Export are not added at all.
            DynamicMenuHandler.Instance.AddMenus(menu, "", "Lager");
            Assert.Equal("Datei,Berichte,Hilfe", Texts(menu.Items));
            Assert.Equal("Lagerliste", Texts(((ToolStripMenuItem)menu.Items[1]).DropDownItems));
        }
    }
}

/*
 * These tests cover GuiTools storing window bounds and splitter distance through ProppyManager,
 * walking the control tree, building control paths and adding or removing tab pages. They also
 * check the FrmSearch window, the XML output of ExcelExporter, the CSV output of CsvExporter and
 * the FullMessage exception extension. Both export tests share the Prices table, whose first name
 * holds a semicolon and quotes and whose numbers include a negative int and decimals.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using org.torletix.controls.gui;
using org.torletix.controls.helper;
using org.torletix.controls.util;
using Xunit;

namespace org.torletix.controls.Tests
{
    public class GuiToolsAndExportTests
    {
        private static DataTable Prices()
        {
            var table = new DataTable("Preise");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Menge", typeof(int));
            table.Columns.Add("Preis", typeof(decimal));
            table.Rows.Add("Apfel; \"rot\"", 3, 1.5m);
            table.Rows.Add("Birne", -2, 2.25m);
            return table;
        }

        private static Form NewWindow(string name)
        {
            // The form name keys the saved settings. The manual start position leaves the assigned
            // Bounds in place.
            var form = new Form { Name = name, StartPosition = FormStartPosition.Manual };
            form.Controls.Add(new SplitContainer { Name = "splitter", Width = 400, Height = 300 });
            return form;
        }

        [Fact]
        public void WindowPlaceAndSplitterAreKeptAcrossRuns()
        {
            // A GUID in the name means no settings exist yet, so the first restore yields the
            // default rectangle (1, 1, 1000, 600).
            var name = "Fenster" + Guid.NewGuid().ToString("N");
            var first = NewWindow(name);
            GuiTools.RestoreWindowPos(first);
            Assert.Equal(new System.Drawing.Rectangle(1, 1, 1000, 600), first.Bounds);

            first.Bounds = new System.Drawing.Rectangle(40, 50, 640, 480);
            ((SplitContainer)first.Controls[0]).SplitterDistance = 123;
            GuiTools.SaveWindowPos(first);
            GuiTools.SaveSplitter(first);

            // A new run reads the settings file again.
            typeof(ProppyManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var second = NewWindow(name);
            GuiTools.RestoreWindowPos(second);
            GuiTools.RestoreSplitter(second);
            Assert.Equal(new System.Drawing.Rectangle(40, 50, 640, 480), second.Bounds);
            Assert.Equal(123, ((SplitContainer)second.Controls[0]).SplitterDistance);
        }

        [Fact]
        public void CommandsRunOverTheControlTreeAndTabPagesAreAddedOnce()
        {
            var form = NewWindow("Haupt");
            var visited = new System.Collections.Generic.List<string>();
            // The callback is called for the SplitContainer and then for its two panels, parent
            // before children, and returns false for each panel.
            GuiTools.ApplyControlCommand(form.Controls, c =>
                {
                    visited.Add(c.GetType().Name);
                    return !(c is SplitterPanel);
                });
            Assert.Equal(new[] { "SplitContainer", "SplitterPanel", "SplitterPanel" }, visited);
            // AbsolutePath joins the form name and control names with '.'.
            Assert.Equal("Haupt.splitter", GuiTools.AbsolutePath(form.Controls[0]));

            var tabs = new TabControl();
            var page = new TabPage("Eins");
            tabs.TabPages.Add(new TabPage("Null"));
            GuiTools.InsertTabIfNotExists(tabs, page, 0);
            // The page is already present, so the second call adds nothing and the order stays
            // Eins, Null.
            GuiTools.InsertTabIfNotExists(tabs, page);
            Assert.Equal(new[] { "Eins", "Null" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
            GuiTools.RemoveTabIfExists(tabs, page);
            // Removing a page that is no longer present does nothing, leaving only Null.
            GuiTools.RemoveTabIfExists(tabs, page);
            Assert.Equal(1, tabs.TabPages.Count);
        }

        [Fact]
        public void SearchWindowShowsFiltersAndHandsTheDoubleClickedRowOn()
        {
            var search = new FrmSearch { DataSource = Prices() };
            search.Show();
            Application.DoEvents();
            var grid = search.Controls.OfType<DataGridView>().Single();
            grid.Controls.OfType<TextBox>().First().Text = "B*";
            // "B*" leaves only Birne, and the count shows no extra new-row row.
            Assert.Equal(1, grid.Rows.Count);

            DataRow clicked = null;
            search.CellDoubleClick += (s, e) => clicked = (DataRow)s;
            typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(1, 0) });
            // The sender is the DataRow behind the clicked row. Row 0 of the filtered view gives
            // Birne, not Apfel, which is row 0 of the table.
            Assert.Equal("Birne", clicked["Name"]);
            search.Close();
        }

        [Theory]
        [InlineData(true, "0.00")]
        [InlineData(false, "0")]
        public void ExcelExportWritesAWorkbookWithNumbersAsNumbers(bool showDecimals, string format)
        {
            var file = Path.GetTempFileName();
            new ExcelExporter { ShowDecimals = showDecimals }.ExportDataTable(Prices(), file);
            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
            var doc = XDocument.Load(file);
            // Each worksheet Row becomes the list of its cells' Data elements. Row 0 is the header
            // and row 2 is Birne.
            var rows = doc.Descendants(ss + "Row").Select(r => r.Elements(ss + "Cell").Select(c => c.Element(ss + "Data")).ToList()).ToList();
            Assert.Equal(new[] { "Name", "Menge", "Preis" }, rows[0].Select(d => d.Value));
            // The int and decimal columns are typed Number, and the name is typed String.
            Assert.Equal(new[] { "String", "Number", "Number" }, rows[2].Select(d => (string)d.Attribute(ss + "Type")));
            // Numbers are written in invariant form, as "-2" and "2.25".
            Assert.Equal(new[] { "Birne", "-2", "2.25" }, rows[2].Select(d => d.Value));
            // The single NumberFormat style follows ShowDecimals: "0.00" with decimals and "0"
            // without.
            Assert.Equal(format, (string)doc.Descendants(ss + "NumberFormat").Single().Attribute(ss + "Format"));
            // rows[1][2] is Apfel's price, and its Cell element points to the "Number" style.
            Assert.Equal("Number", (string)rows[1][2].Parent.Attribute(ss + "StyleID"));
        }

        [Fact]
        public void CsvExportQuotesValuesHoldingTheSeparatorOrQuotes()
        {
            var file = Path.GetTempFileName();
            var previous = CultureInfo.CurrentCulture;
            // The export runs under de-DE, and the culture is restored in finally so other tests
            // are not affected.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                new CsvExporter().Export(Prices(), file);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = previous;
            }
            // A value holding ';' or '"' is wrapped in quotes with inner quotes doubled. Decimals
            // use the German comma, as in 1,5 and 2,25.
            Assert.Equal(new[] { "Name;Menge;Preis", "\"Apfel; \"\"rot\"\"\";3;1,5", "Birne;-2;2,25" }, File.ReadAllLines(file));
        }

        [Fact]
        public void FullMessageJoinsTheInnerMessages()
        {
            var ex = new InvalidOperationException("außen", new ArgumentException("mitte", new Exception("innen")));
            // The messages are joined outermost first, separated by single spaces.
            Assert.Equal("außen mitte innen", ex.FullMessage());
        }
    }
}

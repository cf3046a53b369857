/*
 * These tests put a FilteredDataGridView on a shown form, bind the four-row Articles table and
 * type into the per-column filter boxes named "txtFilter" plus the column name. They then read the
 * visible rows back. The cases cover the filter syntax, key-based Add, Remove and Find working on
 * the whole bound table rather than the view, row moves, search, translated display values, column
 * sizing, context menu export and header tooltips. Articles, Show and AnswerFileDialog are
 * internal so the other test classes can reuse them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using org.torletix.controls.CommonControls;
using Xunit;

namespace org.torletix.controls.Tests
{
    using FilteredDataGridView = org.torletix.controls.FilteredDataGridView.FilteredDataGridView;

    public class FilteredDataGridViewTests
    {
        /// <summary>
        /// Nr, the first column, identifies rows by default. Menge holds 5, 12, -3 and 20 so that
        /// range, comparison and negation filters each pick a different subset.
        /// </summary>
        internal static DataTable Articles()
        {
            var table = new DataTable("Artikel");
            table.Columns.Add("Nr", typeof(string));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Menge", typeof(int));
            table.Rows.Add("A1", "Apfel", 5);
            table.Rows.Add("B2", "Birne", 12);
            table.Rows.Add("K3", "Kirsche", -3);
            table.Rows.Add("B4", "Banane", 20);
            return table;
        }

        /// <summary>
        /// The form is shown and DoEvents processes its pending messages before the control is
        /// returned. With fill false the control keeps its own size.
        /// </summary>
        internal static T Show<T>(T control, bool fill = true) where T : Control
        {
            var form = new Form { Width = 700, Height = 400 };
            control.Dock = fill ? DockStyle.Fill : DockStyle.None;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return control;
        }

        /// <summary>
        /// Answers the next save dialog (Mono's) with fileName, as a user would.
        /// </summary>
        internal static Timer AnswerFileDialog(string fileName)
        {
            // The timer stops itself before acting, so it answers only the first visible dialog
            // whose type name is "DialogForm". The caller owns the returned timer and must dispose
            // it.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible);
                    if (dialog != null)
                    {
                        timer.Stop();
                        // The file name goes into the editable combo box, the one with
                        // DropDownStyle.DropDown, then the "Save" button is clicked.
                        dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                        dialog.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
                    }
                };
            timer.Start();
            return timer;
        }

        private static TextBox FilterBox(Control grid, string column)
        {
            // Single throws if the column has no filter box.
            return grid.Controls.OfType<TextBox>().Single(t => t.Name == "txtFilter" + column);
        }

        private static List<string> Shown(DataGridView grid, int column = 0)
        {
            // The new-row placeholder is skipped, and appending "" turns a null cell into an empty
            // string.
            return grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[column].Value + "").ToList();
        }

        [Fact]
        public void TypedFilterNarrowsRowsAndKeyOperationsWorkOnTheWholeTable()
        {
            var grid = Show(new FilteredDataGridView { AllowUserToAddRows = false });
            var table = Articles();
            grid.DataSource = table;
            // "B*" passes Birne and Banane, shown as B2 and B4.
            FilterBox(grid, "Name").Text = "B*";
            Assert.Equal(new[] { "B2", "B4" }, Shown(grid));

            // A row from a copy of the table is added. A1 is not shown because it fails the active
            // filter, yet it reaches the bound table: 4 + 1 - 1 = 4 rows.
            grid.Add(table.Copy().Rows[0]);
            grid.Remove("B2");
            Assert.Equal(new[] { "B4" }, Shown(grid));
            Assert.Equal(4, grid.DataSource.Rows.Count);
            Assert.Null(grid.Find("B2"));

            grid.ClearFilter();
            // After ClearFilter the added A1 sits last, next to the original A1; a duplicate key
            // is accepted, and B2 is gone.
            Assert.Equal(new[] { "A1", "K3", "B4", "A1" }, Shown(grid));
        }

        [Theory]
        [InlineData("Name", "Kirsche", "K3")]
        [InlineData("Name", "?irsch%", "K3")]
        [InlineData("Name", "@^B.*e$", "B2,B4")]
        [InlineData("Menge", "5 - 12", "A1,B2")]
        [InlineData("Menge", ">=12", "B2,B4")]
        [InlineData("Menge", "!>0", "K3")]
        [InlineData("Name", "!B", "A1,K3")]
        [InlineData("Name", "=birne", "B2")]
        public void EachMatcherKindFiltersRows(string column, string filter, string expected)
        {
            var grid = Show(new FilteredDataGridView { AllowUserToAddRows = false });
            grid.DataSource = Articles();
            FilterBox(grid, column).Text = filter;
            Assert.Equal(expected, string.Join(",", Shown(grid)));
        }

        [Fact]
        public void DelimitterSplitsTheFilterIntoAlternativesAndFilterIsClearedOnNewData()
        {
            // With Delimitter ", " the filter "A1, K3" becomes two alternatives, and a row
            // matching either is shown.
            var grid = Show(new FilteredDataGridView { AllowUserToAddRows = false, Delimitter = ", " });
            grid.DataSource = Articles();
            FilterBox(grid, "Nr").Text = "A1, K3";
            Assert.Equal(new[] { "A1", "K3" }, Shown(grid));

            // Binding a new table empties the filter box, so all four rows show;
            // AllowUserToAddRows is off, so there is no extra row.
            grid.DataSource = Articles();
            Assert.Equal("", FilterBox(grid, "Nr").Text);
            Assert.Equal(4, grid.Rows.Count);
        }

        [Fact]
        public void FilteredDataSourceIsTheBoundTableOnlyWithoutFilter()
        {
            var grid = Show(new FilteredDataGridView());
            var table = Articles();
            grid.DataSource = table;
            // Without a filter, the bound table itself is returned.
            Assert.Same(table, grid.FilteredDataSource);

            FilterBox(grid, "Name").Text = "Apfel";
            var filtered = grid.FilteredDataSource;
            // With a filter, a new table holding only the passing rows is built, and a new one on
            // every read.
            Assert.NotSame(table, filtered);
            Assert.Equal(1, filtered.Rows.Count);
            Assert.NotSame(filtered, grid.FilteredDataSource);
        }

        [Fact]
        public void KeyColumnsChooseWhichColumnIdentifiesARow()
        {
            var grid = Show(new FilteredDataGridView { AllowUserToAddRows = false });
            grid.DataSource = Articles();
            Assert.Equal("Birne", grid.Find("B2")["Name"]);
            // By default only Nr is a key, so a Name value finds nothing.
            Assert.Null(grid.Find("Birne"));

            grid.KeyColumns = new[] { "Name", "Nr" };
            // With two key columns, Find with one value matches the first one, Name.
            Assert.Equal("B2", grid.Find("Birne")["Nr"]);
            var other = Articles();
            other.Rows[1]["Nr"] = "X";
            // Remove compares all key columns: this row has Name Birne but Nr "X", so nothing is
            // removed. A row from another table with Birne and B2 does remove B2.
            grid.Remove(other.Rows[1]);
            Assert.Equal(4, grid.DataSource.Rows.Count);
            grid.Remove(Articles().Rows[1]);
            Assert.Equal(new[] { "A1", "K3", "B4" }, Shown(grid));
        }

        [Fact]
        public void MoveUpAndDownSwapTheCurrentRowAndKeepItCurrent()
        {
            var grid = Show(new FilteredDataGridView { AllowUserToAddRows = false });
            grid.DataSource = Articles();
            // Row 2 is K3, and column 1 is current.
            grid.CurrentCell = grid.Rows[2].Cells[1];
            // MoveUp swaps the current row with the one above, and the current cell follows it.
            grid.MoveUp();
            Assert.Equal(new[] { "A1", "K3", "B2", "B4" }, Shown(grid));
            Assert.Equal("K3", grid.CurrentRow.Cells[0].Value);
            grid.MoveDown();
            // Two MoveDown calls take K3 from index 1 to index 3, and the current column stays 1.
            grid.MoveDown();
            Assert.Equal(new[] { "A1", "B2", "B4", "K3" }, Shown(grid));
            Assert.Equal(1, grid.CurrentCell.ColumnIndex);
        }

        [Fact]
        public void FindAndDisplayAndTranslatedTexts()
        {
            var grid = Show(new FilteredDataGridView { AllowUserToAddRows = false });
            grid.DataSource = Articles();
            // With the last argument false, "Ban" finds nothing. With true, it finds Banane in
            // column 1 and makes row 3 current.
            Assert.False(grid.FindAndDisplay("Ban", 1, false));
            Assert.True(grid.FindAndDisplay("Ban", 1, true));
            Assert.Equal(3, grid.CurrentCell.RowIndex);

            // Translations are keyed by column and then by cell value. They change only
            // FormattedValue, and values without an entry show as they are.
            grid.TranslationDictionarys = new Dictionary<string, Dictionary<string, string>>
                { { "Name", new Dictionary<string, string> { { "Birne", "Williams-Birne" } } } };
            Assert.Equal("Williams-Birne", grid.Rows[1].Cells[1].FormattedValue);
            Assert.Equal("Apfel", grid.Rows[0].Cells[1].FormattedValue);
        }

        [Fact]
        public void SizeGridCapsAndExtendsColumns()
        {
            var grid = Show(new FilteredDataGridView { AllowUserToAddRows = false, RowHeadersVisible = false });
            var table = Articles();
            // A 200-character name makes the Name column wide when sizing is uncapped.
            table.Rows[0]["Name"] = new string('x', 200);
            grid.DataSource = table;
            // With 0, the widths are not capped, so Name grows past 300.
            grid.SizeGrid(0, false);
            Assert.True(grid.Columns["Name"].Width > 300);
            grid.SizeGrid(80, true);
            // When capped at 80, the column width is 80 plus MinimizedMargin.
            Assert.Equal(80 + grid.MinimizedMargin, grid.Columns["Name"].Width);
            // With row headers hidden, TotalWidth is exactly the sum of the column widths.
            Assert.Equal(grid.Columns.Cast<DataGridViewColumn>().Sum(c => c.Width), grid.TotalWidth);

            grid.ExtendLastCol = true;
            grid.SizeGrid(80, false);
            // ExtendLastCol stretches the last column, Menge, into the room left on the 700-wide
            // form.
            Assert.True(grid.Columns["Menge"].Width > 200);
        }

        [Fact]
        public void ContextMenuRaisesCustomEntriesAndInfoShowsCountAndSum()
        {
            var grid = Show(new FilteredDataGridView { AllowUserToAddRows = false, CustomMenuText2 = "Zeigen", AllowExcelExport = true });
            grid.DataSource = Articles();
            grid.CurrentCell = grid.Rows[1].Cells[0];
            int clickedRow = -1;
            grid.CustomMenu2Clicked += (s, e) => clickedRow = e.RowIndex;
            // The menu is shown and DoEvents is pumped before its items are read. The export entry
            // comes first because AllowExcelExport is set, followed by CustomMenuText2.
            grid.ContextMenuStrip.Show(grid, 10, 10);
            Application.DoEvents();
            Assert.Equal(new[] { "Nach Excel exportieren", "Zeigen" }, grid.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
            grid.ContextMenuStrip.Items[1].PerformClick();
            // CustomMenu2Clicked reports the current row, which is row 1.
            Assert.Equal(1, clickedRow);

            FilterBox(grid, "Name").Text = "K*";
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".xml");
            using (AnswerFileDialog(file))
            {
                // The export uses the filtered rows, so only Kirsche is written. The file is read
                // right after the click and the using block, so saving finishes before
                // PerformClick returns.
                grid.ContextMenuStrip.Items[0].PerformClick();
            }
            var text = System.IO.File.ReadAllText(file);
            Assert.Contains("Kirsche", text);
            Assert.DoesNotContain("Apfel", text);
            grid.ClearFilter();

            // PerCol mode uses the mode set for each column. A column with none, like Nr, gets an
            // empty tooltip.
            grid.InfoAutomaticMode = FilteredDataGridView.InfoAutoMode.PerCol;
            grid.SetColumAutoInfoMode("Menge", FilteredDataGridView.InfoAutoMode.Sum);
            grid.SetColumAutoInfoMode("Name", FilteredDataGridView.InfoAutoMode.Count);
            grid.EnableInfo = true;
            FilterBox(grid, "Nr").Text = "B*";
            // "B*" on Nr leaves B2 and B4: their Menge sum is 12 + 20 = 32 and the Name count is
            // 2.
            Assert.Equal("Summe: 32", grid.Columns["Menge"].HeaderCell.ToolTipText);
            Assert.Equal("Anzahl: 2", grid.Columns["Name"].HeaderCell.ToolTipText);
            Assert.Equal("", grid.Columns["Nr"].HeaderCell.ToolTipText);
        }
    }
}

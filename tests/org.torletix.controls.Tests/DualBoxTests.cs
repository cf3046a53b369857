/*
 * These tests put a DualBox on a shown form, load it with the five day codes and collect every
 * SelectionChanged event into a list. Each test finds the two inner FilteredDataGridViews by name,
 * then selects rows, types filters and raises double clicks on them. The assertions check the
 * comma-joined Selection string, the codes reported in each DualBoxArgs and the row counts on both
 * sides. A second class lays two dictionaries side by side with KeyValueDictionaryComparer and
 * checks how ValueFilter and KeyFilter hide rows.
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

    public class DualBoxTests
    {
        /// <summary>
        /// Each test starts with all five codes on the unselected side, so every row count below is
        /// out of five.
        /// </summary>
        private static readonly string[] Days = { "Mo", "Di", "Mi", "Do", "Fr" };

        /// <summary>
        /// Find searches all nested controls, and Single throws unless exactly one control has the
        /// name.
        /// </summary>
        private static FilteredDataGridView Grid(DualBox box, string name)
        {
            return (FilteredDataGridView)box.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// The first TextBox among the grid's own child controls is used as its filter box, and
        /// setting its text narrows the shown rows at once.
        /// </summary>
        private static void Filter(FilteredDataGridView grid, string text)
        {
            grid.Controls.OfType<TextBox>().First().Text = text;
        }

        /// <summary>
        /// The protected OnCellDoubleClick is invoked through reflection to raise CellDoubleClick
        /// without mouse input. The cell is always (0,0), so what moves depends on the rows
        /// selected beforehand.
        /// </summary>
        private static void DoubleClick(DataGridView grid)
        {
            typeof(DataGridView).GetMethod("OnCellDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, 0) });
        }

        private static DualBox NewBox(List<DualBoxArgs> changes, bool selectToLeft = false)
        {
            // SelectToLeft is set before SetDataSource, so the grids are already swapped when the
            // data arrives.
            var box = FilteredDataGridViewTests.Show(new DualBox { SelectToLeft = selectToLeft });
            box.SetDataSource(Days);
            box.SelectionChanged += (s, e) => changes.Add((DualBoxArgs)e);
            return box;
        }

        [Fact]
        public void ButtonsAndDoubleClicksMoveRowsAndReportTheCodes()
        {
            var changes = new List<DualBoxArgs>();
            var box = NewBox(changes);
            var left = Grid(box, "grdLeft");
            var right = Grid(box, "grdRight");

            // The setter accepts spaces after commas, and the getter returns the codes sorted:
            // "Fr, Di" reads back as "Di,Fr".
            box.Selection = "Fr, Di";
            Assert.Equal("Di,Fr", box.Selection);

            left.ClearSelection();
            left.Rows[0].Selected = true;
            box.Controls.Find("btnSelectOne", true).OfType<Button>().Single().PerformClick();
            Assert.Equal("Mo", changes.Last().SelectedCodes);
            Assert.Equal("Di,Fr,Mo", box.Selection);

            right.ClearSelection();
            right.Rows[0].Selected = true;
            right.Rows[1].Selected = true;
            box.Controls.Find("btnDeselectOne", true).OfType<Button>().Single().PerformClick();
            // Rows 0 and 1 on the right are Di and Fr, so two codes are reported, in no asserted
            // order, and only Mo stays on the right.
            Assert.Equal(2, changes.Last().DeselectedCodes.Split(',').Length);
            Assert.Equal(1, right.Rows.Count);

            // The left side now holds Mi, Do, Di and Fr. "M*" lets only Mi pass because Mo is on
            // the right, so SelectAll moves just Mi and then empties the filter box.
            Filter(left, "M*");
            box.SelectAll();
            Assert.Equal("Mi", changes.Last().SelectedCodes);
            Assert.Equal("", left.Controls.OfType<TextBox>().First().Text);
            // The order of the left rows is not asserted, hence the OrderBy.
            Assert.Equal(new[] { "Di", "Do", "Fr" }, left.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value).OrderBy(v => v));

            left.ClearSelection();
            left.Rows[0].Selected = true;
            // Row 0 of the left grid is Do here, as the next assertion shows.
            DoubleClick(left);
            Assert.Equal("Do,Mi,Mo", box.Selection);
            right.ClearSelection();
            right.Rows[2].Selected = true;
            DoubleClick(right);
            Assert.Equal("Do", changes.Last().DeselectedCodes);

            // The right grid holds Mo, Mi at this point. Row 1 (Mi) becomes current, and
            // MoveUpTarget swaps it with the row above.
            right.CurrentCell = right.Rows[1].Cells[0];
            box.MoveUpTarget();
            Assert.Equal(new[] { "Mi", "Mo" }, right.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));

            box.DeselectAll();
            Assert.Equal("", box.Selection);
            // DeselectAll returns every code, so the left side is back to all five rows.
            Assert.Equal(5, left.Rows.Count);

            var action = 0;
            box.ButtonAction3Visible = true;
            box.Action3 += (s, e) => action = 3;
            box.ButtonAction3.PerformClick();
            Assert.Equal(3, action);
        }

        [Fact]
        public void SelectToLeftSwapsTheGridsAndDeselectAllClearsTheSelectedSidesFilter()
        {
            var changes = new List<DualBoxArgs>();
            var box = NewBox(changes, true);
            var left = Grid(box, "grdLeft");
            // With SelectToLeft, grdLeft holds the selected codes in the order they were added,
            // while Selection is still sorted.
            box.Select("Mo");
            box.Select("Mi");
            Assert.Equal("Mi,Mo", box.Selection);
            Assert.Equal(2, box.SelectedSource.Rows.Count);
            Assert.Equal(new[] { "Mo", "Mi" }, left.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));

            // The filter is typed on the selected side, so DeselectAll returns only the passing
            // code, Mi, then empties that filter.
            Filter(left, "Mi");
            box.DeselectAll();
            Assert.Equal("Mi", changes.Last().DeselectedCodes);
            Assert.Equal("", left.Controls.OfType<TextBox>().First().Text);
            Assert.Equal("Mo", box.Selection);
        }

        [Fact]
        public void MoveAllHandsOverTheTableOrAddsRowsOrMovesTheFilteredOnes()
        {
            var box = NewBox(new List<DualBoxArgs>());
            var source = box.DataSource;

            // No filter and an empty target: the whole table changes sides.
            box.SelectAll();
            // Assert.Same checks identity: the bound table object itself moves to the selected
            // side, and the source side is left with an empty table.
            Assert.Same(source, box.SelectedSource);
            Assert.Equal(0, box.DataSource.Rows.Count);

            // No filter, target not empty: rows are added, the source is emptied.
            box.Deselect("Mo");
            box.Deselect("Di");
            box.SelectAll();
            Assert.Equal(5, box.SelectedSource.Rows.Count);
            Assert.Equal(0, box.DataSource.Rows.Count);

            // A filter: only the passing rows move.
            box.Deselect("Do");
            box.Deselect("Di");
            box.Deselect("Fr");
            // The left side holds Do, Di and Fr, and "D*" passes Di and Do, so Fr stays behind.
            Filter(Grid(box, "grdLeft"), "D*");
            box.SelectAll();
            Assert.Equal("Di,Do,Mi,Mo", box.Selection);
            Assert.Equal(new[] { "Fr" }, box.DataSource.Rows.Cast<DataRow>().Select(r => r[0]));
        }
    }

    public class KeyValueDictionaryComparerTests
    {
        private static List<string> Rows(KeyValueDictionaryComparer comparer)
        {
            // Each row's items are joined with '|', so an empty cell shows as nothing between two
            // bars.
            return comparer.DataSource.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToList();
        }

        [Fact]
        public void ComparesDictionariesWithAndWithoutEqualKeysAndValues()
        {
            var comparer = FilteredDataGridViewTests.Show(new KeyValueDictionaryComparer());
            comparer.CompareDictionaries(
                new Dictionary<string, string> { { "a", "1" }, { "b", "2" }, { "c", "3" } },
                new Dictionary<string, string> { { "b", "2" }, { "c", "4" }, { "d", "5" } });
            // The row order is left-only keys, right-only keys, equal pairs, then differing pairs.
            // Item1 to Item4 hold the left key, left value, right key and right value. For b,
            // whose values are equal, the fourth cell is empty.
            Assert.Equal(new[] { "a|1||", "||d|5", "b|2|b|", "c|3|c|4" }, Rows(comparer));
            Assert.Equal(new[] { "Item1", "Item2", "Item3", "Item4" },
                comparer.DataSource.Columns.Cast<DataColumn>().Select(c => c.ColumnName));

            // Turning ValueFilter off hides the row whose key and value are equal on both sides
            // (b).
            comparer.ValueFilter = false;
            Assert.Equal(new[] { "a|1||", "||d|5", "c|3|c|4" }, Rows(comparer));

            // Turning KeyFilter off also hides c, so only keys found on one side remain.
            comparer.KeyFilter = false;
            Assert.Equal(new[] { "a|1||", "||d|5" }, Rows(comparer));

            // Turning KeyFilter back on restores c but leaves ValueFilter off, so b stays hidden.
            comparer.KeyFilter = true;
            Assert.False(comparer.ValueFilter);
            Assert.Equal(new[] { "a|1||", "||d|5", "c|3|c|4" }, Rows(comparer));
        }
    }
}

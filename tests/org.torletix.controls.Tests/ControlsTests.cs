/*
 * Windows Forms tests that drive the controls by calling their protected On... methods through
 * reflection instead of sending real input. Cell styles are read by capturing the event arguments
 * of CellFormatting. Pairs supplies a two-row table shared by the grid tests, and
 * FilteredDataGridViewTests.Show puts each control into a visible form first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using org.torletix.controls.CommonControls;
using org.torletix.controls.DataGridViewControls;
using Xunit;

namespace org.torletix.controls.Tests
{
    public class ControlsTests
    {
        private static void Raise(Control control, string method, EventArgs args)
        {
            // Finds the non-public instance method whose single parameter is exactly the
            // argument's type, for example OnKeyDown(KeyEventArgs), and calls it. A misspelled
            // name makes GetMethod return null, and the call then fails.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { args.GetType() }, null)
                .Invoke(control, new object[] { args });
        }

        private static void Key(Control control, Keys key)
        {
            Raise(control, "OnKeyDown", new KeyEventArgs(key));
        }

        /// <summary>
        /// The style a cell gets from the grid's formatting handlers.
        /// </summary>
        private static DataGridViewCellStyle Style(DataGridView grid, int column, int row)
        {
            DataGridViewCellStyle style = null;
            DataGridViewCellFormattingEventHandler capture = (s, e) =>
                {
                    if (e.ColumnIndex == column && e.RowIndex == row)
                    {
                        style = e.CellStyle;
                    }
                };
            grid.CellFormatting += capture;
            // Reading FormattedValue raises CellFormatting for that cell, so the grid's own
            // formatting runs and capture stores the resulting style. The handler is removed
            // afterwards so captures do not pile up. The result stays null if no event fires for
            // that cell.
            var value = grid.Rows[row].Cells[column].FormattedValue;
            grid.CellFormatting -= capture;
            return style;
        }

        private static DataTable Pairs()
        {
            var table = new DataTable();
            table.Columns.Add("Status", typeof(string));
            table.Columns.Add("Soll", typeof(int));
            table.Columns.Add("Ist", typeof(int));
            table.Rows.Add("offen", 5, 5);
            // In row 1 Soll (-3) differs from Ist (4) and is negative. In row 0 both are 5, so
            // there is nothing to mark.
            table.Rows.Add("fertig", -3, 4);
            return table;
        }

        [Fact]
        public void TorletixGridHighlightsDifferencesAndNegatives()
        {
            var grid = FilteredDataGridViewTests.Show(new TorletixDataGridView { AllowUserToAddRows = false });
            grid.DataSource = Pairs();
            Application.DoEvents();
            grid.AddDiffIndicator("Soll", "Ist", Color.Orange);
            grid.SetHighlight("Status", "fertig", Color.LightGreen, "Ist");

            // In Cell mode, row 1 shows Status green, Soll orange with red text because it is
            // negative, and Ist (4) keeps the normal text colour. Row 0's Soll is not orange,
            // since 5 equals 5.
            grid.Highlightmode = TorletixDataGridView.HighlightMode.Cell;
            Assert.Equal(Color.LightGreen, Style(grid, 0, 1).BackColor);
            Assert.Equal(Color.Orange, Style(grid, 1, 1).BackColor);
            Assert.Equal(Color.Red, Style(grid, 1, 1).ForeColor);
            Assert.Equal(SystemColors.WindowText, Style(grid, 2, 1).ForeColor);
            Assert.NotEqual(Color.Orange, Style(grid, 1, 0).BackColor);

            // In Row mode, the highlight covers the matching row's other cells, so Soll turns
            // green instead of orange; row 0 stays uncoloured.
            grid.Highlightmode = TorletixDataGridView.HighlightMode.Row;
            Assert.Equal(Color.LightGreen, Style(grid, 1, 1).BackColor);
            Assert.NotEqual(Color.LightGreen, Style(grid, 1, 0).BackColor);

            // In Cols mode, only the named Ist column of the matching row turns green, and Soll
            // keeps its orange.
            grid.Highlightmode = TorletixDataGridView.HighlightMode.Cols;
            Assert.Equal(Color.LightGreen, Style(grid, 2, 1).BackColor);
            Assert.Equal(Color.Orange, Style(grid, 1, 1).BackColor);

            grid.ClearDiffIndicator("Ist");
            grid.ClearHighLights();
            Assert.NotEqual(Color.Orange, Style(grid, 1, 1).BackColor);
        }

        [Fact]
        public void ChoiceListBoxSuggestsAndTakesEntries()
        {
            var form = new Form { Width = 400, Height = 300 };
            var text = new TextBox { Width = 200 };
            form.Controls.Add(text);
            form.Show();
            var queried = new List<string>();
            var taken = "";
            var choice = new ChoiceListBox(text, filter =>
                {
                    queried.Add(filter);
                    // The lookup ignores the filter. The first entry holds a no-break space, and
                    // the test expects only the part before it, "Apfel", to be taken.
                    return new List<string> { "Apfel\u00A0rot", "Aprikose", "Ananas" };
                }, selection => taken = selection);
            // Two characters trigger no query and show no list. The third character queries once
            // with the whole text.
            text.Text = "Ap";
            Assert.Empty(queried);
            Assert.False(choice.Visible);

            text.Text = "Apf";
            Assert.Equal(new[] { "Apf" }, queried);
            Assert.True(choice.Visible);
            Assert.Same(form, choice.Parent);
            var list = choice.Controls.OfType<ListBox>().Single();
            // Three Downs and one Up end on index 1, and the next Up reaches index 0, the Apfel
            // entry.
            Key(text, Keys.Down);
            Key(text, Keys.Down);
            Key(text, Keys.Down);
            Key(text, Keys.Up);
            Assert.Equal(1, list.SelectedIndex);
            Key(text, Keys.Up);
            // F3 takes the selected entry: it goes into the text and the callback, and the list
            // hides.
            Key(text, Keys.F3);
            Assert.Equal("Apfel", text.Text);
            Assert.Equal("Apfel", taken);
            Assert.False(choice.Visible);

            // F2 empties the text box.
            Key(text, Keys.F2);
            Assert.Equal("", text.Text);

            text.Text = "Apr";
            list.SelectedIndex = 1;
            // A mouse click on the list takes the selected item, here index 1, "Aprikose".
            Raise(list, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Equal("Aprikose", text.Text);
            Assert.False(choice.Visible);

            text.Text = "Ana";
            Assert.True(choice.Visible);
            // The list closes by itself without any input. The loop pumps messages for up to 150 ×
            // 20 ms, which is three seconds, while waiting for that.
            for (var wait = 0; wait < 150 && choice.Visible; wait++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.False(choice.Visible);
            form.Close();
        }

        [Fact]
        public void ComboFieldRaisesItsEventsAsItself()
        {
            var field = FilteredDataGridViewTests.Show(new ComboField(), false);
            var events = new List<string>();
            field.ButtonClicked += (s, e) => events.Add("button " + (s == field));
            field.DisplayTextChanged += (s, e) => events.Add("text " + field.Text);
            // Plain F4 raises ButtonClicked with the field as sender, Shift+F4 raises nothing, and
            // setting Text raises DisplayTextChanged once. The expected list has exactly these two
            // entries.
            Key(field.InputField, Keys.F4);
            Raise(field.InputField, "OnKeyDown", new KeyEventArgs(Keys.F4 | Keys.Shift));
            field.Text = "x";
            Assert.Equal(new[] { "button True", "text x" }, events);
        }

        [Fact]
        public void GridCellsAreEditedThroughAComboField()
        {
            var grid = FilteredDataGridViewTests.Show(new DataGridView { AllowUserToAddRows = false });
            grid.Columns.Add(new DataGridViewComboFieldColumn { Name = "Wert" });
            grid.Rows.Add("alt");
            grid.CurrentCell = grid.Rows[0].Cells[0];
            // BeginEdit creates the column's combo-field editor filled with the cell's value. A
            // changed text marks it as changed, and EndEdit writes it back into the cell.
            Assert.True(grid.BeginEdit(false));
            var editor = (DataGridViewComboFieldControl)grid.EditingControl;
            Assert.Equal("alt", editor.Text);
            editor.Text = "neu";
            Assert.True(editor.EditingControlValueChanged);
            grid.EndEdit();
            Assert.Equal("neu", grid.Rows[0].Cells[0].Value);
            // The CellTemplate setter rejects a cell that is not a combo-field cell.
            Assert.Throws<InvalidCastException>(() => new DataGridViewComboFieldColumn { CellTemplate = new DataGridViewCheckBoxCell() });
        }

        [Fact]
        public void ComboGridStripesRowsAndColoursNegatives()
        {
            var combo = FilteredDataGridViewTests.Show(new ComboGrid());
            var clicks = new List<string>();
            combo.ButtonClicked += (s, e) => clicks.Add("1");
            combo.Button2Clicked += (s, e) => clicks.Add("2");
            combo.DataSource = Pairs();
            combo.SizeGrid(60);
            var grid = combo.Controls.Find("grdDisplay", true).OfType<DataGridView>().Single();
            // Rows alternate between white and light blue, Soll -3 is drawn in red, and Ist 4 is
            // drawn in black.
            Assert.Equal(Color.White, Style(grid, 0, 0).BackColor);
            Assert.Equal(Color.FromArgb(224, 240, 255), Style(grid, 0, 1).BackColor);
            Assert.Equal(Color.Red, Style(grid, 1, 1).ForeColor);
            Assert.Equal(Color.Black, Style(grid, 2, 1).ForeColor);
            // Find searches all descendants by name. Clicking both buttons is expected to raise
            // ButtonClicked and then Button2Clicked.
            foreach (var button in combo.Controls.Find("btnAction", true).Concat(combo.Controls.Find("btnAction2", true)).OfType<Button>())
            {
                button.PerformClick();
            }
            Assert.Equal(new[] { "1", "2" }, clicks);
        }

        [Fact]
        public void EmptyBoundCellOpensTheComboFieldEmpty()
        {
            var grid = FilteredDataGridViewTests.Show(new DataGridView { AutoGenerateColumns = false, AllowUserToAddRows = false });
            grid.Columns.Add(new DataGridViewComboFieldColumn { DataPropertyName = "Wert" });
            var table = new DataTable();
            table.Columns.Add("Wert", typeof(string));
            table.Rows.Add(DBNull.Value);
            grid.DataSource = table;
            grid.CurrentCell = grid.Rows[0].Cells[0];
            Assert.True(grid.BeginEdit(false));
            var editor = (DataGridViewComboFieldControl)grid.EditingControl;
            Assert.Equal("", editor.Text);
            editor.Text = "neu";
            grid.EndEdit();
            Assert.Equal("neu", table.Rows[0]["Wert"]);
        }

        [Fact]
        public void ComboGridSizeGridCapsLongTextsAndFillsTheGrid()
        {
            var combo = FilteredDataGridViewTests.Show(new ComboGrid());
            var table = new DataTable();
            table.Columns.Add("Nr", typeof(int));
            table.Columns.Add("Text", typeof(string));
            table.Rows.Add(1, new string('x', 80));
            combo.DataSource = table;
            var grid = combo.Controls.Find("grdDisplay", true).OfType<DataGridView>().Single();
            combo.SizeGrid();
            // The text is capped at 150, then the columns and their grid lines are widened by one
            // factor (the text's width / 150) to fill the grid.
            var free = grid.Width - grid.RowHeadersWidth;
            // The ±2 range absorbs the rounding of the integer column widths.
            Assert.InRange(grid.Columns[0].Width + grid.Columns[1].Width * 152.0 / 150, free - 2, free + 2);

            // A source without columns leaves nothing to widen (Mono's own header sizing then
            // rejects the empty grid, so only the division is checked).
            combo.DataSource = new DataTable();
            Assert.IsNotType<DivideByZeroException>(Record.Exception(() => combo.SizeGrid()));
        }

        [Fact]
        public void ComboListSendsTheDoubleClickedItem()
        {
            var combo = FilteredDataGridViewTests.Show(new ComboList { ReadOnly = true });
            combo.DataSource = new List<string> { "eins", "zwei" };
            var list = combo.Controls.Find("lstDisplay", true).OfType<ListBox>().Single();
            list.SelectedIndex = 1;
            object sender = null;
            combo.ItemDoubleClicked += (s, e) => sender = s;
            // The lookup uses args.GetType(), so passing EventArgs.Empty selects
            // OnDoubleClick(EventArgs). The selected item arrives as sender, and ReadOnly leaves
            // btnAction disabled.
            Raise(list, "OnDoubleClick", EventArgs.Empty);
            Assert.Equal("zwei", sender);
            Assert.False(combo.Controls.Find("btnAction", true).Single().Enabled);
        }
    }
}

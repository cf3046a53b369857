/*
 * Builds one demo window that places each library control at a fixed spot and gives it a small
 * sample data set, and Main runs that window on an STA thread. One article table feeds two
 * controls: the filtered grid binds it directly, and the combo grid gets a copy of it. Work that
 * needs the finished window waits for the Shown event. The window position is restored while the
 * form is built and saved again when it closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using org.torletix.controls.CommonControls;
using org.torletix.controls.gui;
using FilteredDataGridView = org.torletix.controls.FilteredDataGridView.FilteredDataGridView;

namespace Example
{
    /// <summary>
    /// One window showing the library's controls with a few rows each; its place is kept between
    /// runs by GuiTools.
    /// </summary>
    public class MainForm : Form
    {
        public MainForm()
        {
            Name = "MainForm";
            // Manual placement lets the Location that RestoreWindowPos sets below take effect;
            // with the default start position, Windows would choose where the window opens.
            StartPosition = FormStartPosition.Manual;
            Text = "org.torletix.controls";
            ClientSize = new Size(1000, 620);

            var table = new DataTable("Artikel");
            table.Columns.Add("Nr", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Preis", typeof(decimal));
            table.Rows.Add(1, "Apfel", 1.20m);
            table.Rows.Add(2, "Birne", 2.50m);
            // The negative price gives the sample one negative number for the grids to show.
            table.Rows.Add(3, "Kirsche", -0.80m);
            table.Rows.Add(4, "Banane", 3.10m);
            var grid = new FilteredDataGridView { Location = new Point(10, 10), Size = new Size(480, 200), AllowExcelExport = true };
            Controls.Add(grid);
            grid.DataSource = table;
            // SizeGrid runs after binding, because the columns it sizes only exist once DataSource
            // is set.
            grid.SizeGrid(0, false);

            var dualBox = new DualBox { Location = new Point(500, 10), Size = new Size(490, 200) };
            Controls.Add(dualBox);
            dualBox.SetDataSource(new[] { "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag" });
            // The selection is set after SetDataSource and names one of the supplied items.
            dualBox.Selection = "Mittwoch";

            var comparer = new KeyValueDictionaryComparer { Location = new Point(10, 220), Size = new Size(480, 230) };
            Controls.Add(comparer);
            comparer.CompareDictionaries(
                new Dictionary<string, string> { { "a", "1" }, { "b", "2" }, { "c", "3" } },
                new Dictionary<string, string> { { "b", "2" }, { "c", "4" }, { "d", "5" } });

            var comboField = new ComboField { Location = new Point(500, 220), Width = 230, Text = "Feld mit Knopf" };
            comboField.ButtonClicked += (s, e) => comboField.Text = "Knopf gedrückt";
            Controls.Add(comboField);

            var comboList = new ComboList { Location = new Point(500, 260), Size = new Size(230, 100) };
            Controls.Add(comboList);
            comboList.DataSource = new List<string> { "Eins", "Zwei", "Drei" };

            var comboGrid = new ComboGrid { Location = new Point(740, 220), Size = new Size(250, 140) };
            Controls.Add(comboGrid);
            // DataTable.Copy gives the combo grid its own table with the same columns and rows.
            // Edits or filters through one control therefore do not appear in the other.
            comboGrid.DataSource = table.Copy();

            var suggest = new TextBox { Location = new Point(500, 380), Width = 230, Name = "txtSuggest" };
            Controls.Add(suggest);
            var words = new[] { "Apfel", "Apfelsine", "Aprikose", "Banane", "Birne" };
            // The lookup returns the words that begin with the typed text, ignoring case. For
            // example, "apf" yields Apfel and Apfelsine.
            var choice = new ChoiceListBox(suggest, filter => words.Where(w => w.StartsWith(filter, StringComparison.OrdinalIgnoreCase)).ToList());
            // Runs once the form is on screen, when the controls have their final sizes. Setting
            // the text to three letters makes the suggestion list appear.
            Shown += (s, e) =>
                {
                    comboGrid.SizeGrid();
                    suggest.Text = "Apf";
                };

            GuiTools.RestoreWindowPos(this);
            // Saving happens on FormClosing, while the form still has its on-screen bounds.
            FormClosing += (s, e) => GuiTools.SaveWindowPos(this);
        }
    }

    public static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for dialogs, the clipboard and
        /// drag-and-drop.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}

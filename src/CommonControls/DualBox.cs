/*
 * Lets a user pick items by moving rows between two grids: a source grid of available rows and a
 * target grid of chosen ones. SetControls decides which grid plays each role, so the move methods
 * work on grdSource and grdTarget rather than on left and right. Rows move singly through
 * MoveSelected or MoveKey, or in bulk through MoveAll. The button, double-click and
 * SelectAll/DeselectAll paths report the moved first-column values through SelectionChanged. The
 * current choice can also be read or written as a delimited string or as a sorted set of key
 * values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace org.torletix.controls.CommonControls
{
    using FilteredDataGridView = org.torletix.controls.FilteredDataGridView.FilteredDataGridView;

    public partial class DualBox : UserControl
    {
        /// <summary>
        /// Points at grdLeft or grdRight depending on SelectToLeft; set by SetControls and used by
        /// every move, so it must not be read before the constructor has called SetControls.
        /// </summary>
        private FilteredDataGridView grdSource;
        /// <summary>
        /// The grid holding chosen rows, always the grid that grdSource is not.
        /// </summary>
        private FilteredDataGridView grdTarget;
        /// <summary>
        /// Defaults to false, so a new box picks from the left grid into the right one.
        /// </summary>
        private bool _selectToLeft;
        private string _keyColumn;

        /// <summary>
        /// Raised with a DualBoxArgs only by the buttons, the double-click handlers, SelectAll and
        /// DeselectAll; Select, Deselect, SelectHighlighted, DeselectHighlighted, the Selection
        /// setters and ClearSelection move rows without raising it.
        /// </summary>
        public event EventHandler SelectionChanged;
        public event EventHandler SplitterMoved;
        /// <summary>
        /// Raised by the action buttons, which the designer creates hidden; ButtonAction1Visible to
        /// ButtonAction4Visible show them.
        /// </summary>
        public event EventHandler Action1;
        public event EventHandler Action2;
        public event EventHandler Action3;
        public event EventHandler Action4;


        public DualBox()
        {
            InitializeComponent();
            // Overrides the designer's false value for both grids.
            grdLeft.MinimizeColumns = true;
            grdRight.MinimizeColumns = true;
            if (Delimitter == null)
            {
                Delimitter = new[] { ",", " " };
            }
            // Runs after InitializeComponent because it reads the designer-created grids and
            // buttons.
            SetControls();
        }

        public bool SelectToLeft
        {
            get{return _selectToLeft;}
            set
            {
                _selectToLeft = value;
                // Only the role references and arrow captions change; rows already loaded stay in
                // their physical grids, so the former target becomes the source.
                SetControls();
            }
        }

        /// <summary>
        /// Split separators for the Selection setter; its first entry also joins values in the
        /// Selection getter.
        /// </summary>
        public string[] Delimitter { get; set; }

        private void SetControls()
        {
            // Arrow captions point from the source grid toward the target, so "<" means select
            // when the left grid is the target.
            if (SelectToLeft)
            {
                grdTarget = grdLeft;
                grdSource = grdRight;

                btnSelectOne.Text = "<";
                btnSelectAll.Text = "<<";
                btnDeselectOne.Text = ">";
                btnDeselectAll.Text = ">>";
            }
            else
            {
                grdTarget = grdRight;
                grdSource = grdLeft;

                btnSelectOne.Text = ">";
                btnSelectAll.Text = ">>";
                btnDeselectOne.Text = "<";
                btnDeselectAll.Text = "<<";
            }
        }

        public void SetDataSource<T>(IEnumerable<T> source)
        {
            // The grid converts the sequence; the cast below treats its result as a DataTable.
            grdSource.SetDataSource(source, "Text");
            // DataTable.Clone copies the schema without rows, so the target starts empty with
            // matching columns, which MoveSelected relies on when it builds rows with NewRow.
            grdTarget.DataSource = grdSource.DataSource == null ? null
                : ((DataTable)grdSource.DataSource).Clone();
        }

        public DataTable DataSource
        {
            get { return (DataTable)grdSource.DataSource; }
            set
            {
                grdSource.DataSource = value;
                // The target again gets an empty copy of the schema, so any earlier selection is
                // dropped.
                grdTarget.DataSource = value != null ? value.Clone() : null;
                // Processes pending window messages so the grids repaint before the caller
                // continues.
                Application.DoEvents();
            }
        }

        private void DualBoxResize(object sender, EventArgs e)
        {
            // Finds the lowest visible button so the panel is centred on its real height; the
            // action buttons lie below the deselect-all button and are checked top to bottom.
            Control lowestButton = btnDeselectAll;
            if (btnAction1.Visible)
            {
                lowestButton = btnAction1;
            }
            if (btnAction2.Visible)
            {
                lowestButton = btnAction2;
            }
            if (btnAction3.Visible)
            {
                lowestButton = btnAction3;
            }
            if (btnAction4.Visible)
            {
                lowestButton = btnAction4;
            }
            // With no action button shown, btnDeselectAll has Top 84 and Height 22, giving 106; at
            // a control height of 530 the panel Top becomes (530 - 106) / 2 = 212.
            int bottomButtonPos = lowestButton.Top + lowestButton.Height;
            pnlButtons.Top = (Height - bottomButtonPos)/2;
            
            SizeGrids();
        }


        public string SelectHighlighted()
        {
            return MoveSelected(grdSource, grdTarget);
        }

        public string DeselectHighlighted()
        {
            return MoveSelected(grdTarget, grdSource);
        }

        public void Select(string key)
        {
            MoveKey(grdSource, grdTarget, key);
        }

        public void Deselect(string key)
        {
            MoveKey(grdTarget, grdSource, key);
        }

        public void SelectAll()
        {
            string codes = MoveAll(grdSource, grdTarget);
            grdSource.ClearFilter();
            FireSelectionChanged(codes, "");
        }

        public void DeselectAll()
        {
            string codes = MoveAll(grdTarget, grdSource);
            grdTarget.ClearFilter();
            FireSelectionChanged("", codes);
        }

        private void MoveKey
            (FilteredDataGridView source, 
            FilteredDataGridView target, 
            string key)
        {
            // A key with no matching row leaves both grids unchanged.
            DataRow row = source.Find(key);
            if (row != null)
            {
                target.Add(row);
                source.Remove(key);
                source.Refresh();
                target.Refresh();
            }
        }

        private void BtnSelectOneClick(object sender, EventArgs e)
        {
            // Reports the moved values as selected, leaving the deselected list empty.
            string codes = MoveSelected(grdSource, grdTarget);
            FireSelectionChanged(codes, "");
        }

        private void BtnSelectAllClick(object sender, EventArgs e)
        {
            SelectAll();
        }

        private void BtnDeselectOneClick(object sender, EventArgs e)
        {
            string codes = MoveSelected(grdTarget, grdSource);
            FireSelectionChanged("", codes);
        }

        private void BtnDeselectAllClick(object sender, EventArgs e)
        {
            DeselectAll();
        }

        public void HideColumn(string colName)
        {
            // Applies to both grids, so the column name must exist in each.
            grdSource.Columns[colName].Visible = false;
            grdTarget.Columns[colName].Visible = false;
        }

        public string KeyColumn
        {
            get { return _keyColumn; }
            set
            {
                _keyColumn = value;
                // Both grids get the same single key column.
                grdSource.KeyColumns = new[] { value };
                grdTarget.KeyColumns = new[] { value };
            }
        }

        private void FireSelectionChanged(string selected, string deselected)
        {
            if (SelectionChanged != null)
            {
                // Subscribers receive it typed as EventArgs and must cast to DualBoxArgs to read
                // the codes.
                var arg = new DualBoxArgs
                    {
                        DeselectedCodes = deselected,
                        SelectedCodes = selected
                    };
                SelectionChanged(this, arg);
            }
        }

        private string MoveSelected
            (FilteredDataGridView source, 
             FilteredDataGridView target)
        {
            var ret = new StringBuilder();
            // Each highlighted row is copied into a new row of the target's table by matching
            // column names, then removed from the source.
            foreach (DataGridViewRow selectedRow in source.SelectedRows)
            {
                DataRow row = ((DataTable)target.DataSource).NewRow();
                foreach (DataGridViewCell cell in selectedRow.Cells)
                {
                    row[cell.OwningColumn.Name] = cell.Value;
                }
                target.Add(row);
                source.Remove(row);
                // Collects first-column values: moving rows "A" and "B" builds ", A, B", and the
                // Remove below trims the leading separator to give "A, B".
                ret.Append(", " + row[0]);
            }

            source.Refresh();
            target.Refresh();
            SizeGrids();
            if (ret.Length > 0) ret.Remove(0, 2);
            return ret.ToString();
        }

        private string MoveAll
            (FilteredDataGridView source, 
             FilteredDataGridView target)
        {
            if (source.DataSource == null)
            {
                return "";
            }

            var rows = source.FilteredDataSource;
            // FilteredDataSource being the same object as DataSource means no filter is narrowing
            // the rows, so the whole table can be handled at once.
            bool filterInactive = (rows == source.DataSource);
            // Names of hidden columns are saved first so the loop below can hide them again after
            // a data source has been replaced.
            var cols
                = source.Columns
                        .Cast<DataGridViewColumn>()
                        .Where(col => !col.Visible)
                        .Select(col => col.Name)
                        .ToList();

            var ret = new StringBuilder();
            // With no filter and an empty target, the source table itself is handed to the target
            // and the source gets an empty clone, avoiding a row-by-row copy.
            if (filterInactive && target.Rows.Count == 0)
            {
                target.DataSource = rows;
                source.DataSource = rows.Clone();
                foreach (DataRow row in rows.Rows)
                {
                    ret.Append(", " + row[0]);
                }
            }
            else if (filterInactive)
            {
                // With no filter but rows already chosen, each row is added to the target and the
                // source is then emptied in one step with a clone.
                foreach (DataRow row in rows.Rows)
                {
                    target.Add(row);
                    ret.Append(", " + row[0]);
                }
                source.DataSource = rows.Clone();
            }
            else
            {
                // With a filter active, only the visible rows move, one by one, and rows hidden by
                // the filter stay in the source.
                foreach (DataRow row in rows.Rows)
                {
                    target.Add(row);
                    source.Remove(row);
                    ret.Append(", " + row[0]);
                }
            }
            foreach (string col in cols)
            {
                HideColumn(col);
            }

            source.Refresh();
            SizeGrids();
            Application.DoEvents();
            if (ret.Length > 0)
            {
                ret.Remove(0, 2);
            }
            return ret.ToString();
        }

        public DataTable SelectedSource
        {
            get {return (DataTable)grdTarget.DataSource;}
        }


        public string Selection
        {
            get { return GetSortedSelection(); }
            set { SetSelection(value); }
        }

        private void SetSelection(string value)
        {
            if (grdSource.DataSource == null)
            {
                return;
            }
            // With the default separators, "A, B,,C" splits into "A", "B" and "C", since empty
            // entries are dropped.
            var selectedCodes = value.Split(Delimitter, StringSplitOptions.RemoveEmptyEntries);
            // Rows move through the SelectionAsSet setter; codes already chosen are no longer in
            // the source, so nothing happens for them.
            SelectionAsSet = selectedCodes;
        }

        public void ClearSelection()
        {
            // Moves everything back; a filter on the target limits this to the filtered rows, and
            // no event is raised.
            MoveAll(grdTarget, grdSource);
        }

        private string GetSortedSelection()
        {
            var set = SelectionAsSet;
            var selection = new StringBuilder();
            foreach (var code in set)
            {
                // Joins with the first separator: with the defaults, the set {"A", "B"} becomes
                // "A,B".
                selection.Append(selection.Length == 0 ? "" : Delimitter[0]).Append(code);
            }
            return selection.ToString();
        }

        public IEnumerable<string> SelectionAsSet
        {
            get
            {
                // SortedSet orders the values with the default string comparer and drops
                // duplicates.
                var selectedCodes = new SortedSet<string>();
                if (grdTarget.DataSource != null)
                {
                    // Without a KeyColumn the first column of the source grid is used.
                    string column = string.IsNullOrWhiteSpace(KeyColumn) 
                        ? grdSource.Columns[0].Name : KeyColumn;
                    foreach (DataRow code in ((DataTable)grdTarget.DataSource).Rows)
                    {
                        // Concatenating with "" turns the cell value into its string form before
                        // it is stored.
                        selectedCodes.Add("" + code[column]);
                    }
                }
                return selectedCodes;
            }
            set
            {
                foreach (string code in value)
                {
                    // Codes with no matching source row are skipped.
                    DataRow source = grdSource.Find(code);
                    if (source != null)
                    {
                        grdTarget.Add(source);
                        grdSource.Remove(code);
                    }
                }
            }
        }

        public int MaxColSize { get; set; }

        /// <summary>
        /// Both grids are resized with the same MaxColSize limit.
        /// </summary>
        public void SizeGrids()
        {
            grdLeft.SizeGrid(MaxColSize, true);
            grdRight.SizeGrid(MaxColSize, true);
        }

        public int TotalWidthLeft
        {
            get { return grdLeft.TotalWidth; }
        }

        public int TotalWidthRight
        {
            get { return grdRight.TotalWidth; }
        }

        public void SizeBoxes(int maxGridSizeLeft = 99999, int maxGridSizeRight = 99999)
        {
            try
            {
                // The first line can only move the splitter left and the second only right; with
                // maxGridSizeLeft 150, a distance of 240 becomes Min(193, 240) = 193, then with
                // width 441 and maxGridSizeRight 200 it becomes Max(237, 193) = 237.
                spcDualBox.SplitterDistance = Math.Min(maxGridSizeLeft + 43, spcDualBox.SplitterDistance);
                spcDualBox.SplitterDistance = Math.Max(Width - maxGridSizeRight - 4, spcDualBox.SplitterDistance);
            }
            catch (Exception ex)
            {
                // An out-of-range SplitterDistance raises an exception; its message is shown
                // instead of being passed to the caller.
                MessageBox.Show(ex.Message);
            }
        }

        private void GrdLeftCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            string changed;
            // The left grid is the target when SelectToLeft is set, so a double-click there
            // deselects; otherwise it selects.
            if (SelectToLeft)
            {
                changed = MoveSelected(grdTarget, grdSource);
                FireSelectionChanged("", changed);
            }
            else
            {
                changed = MoveSelected(grdSource, grdTarget);
                FireSelectionChanged(changed, "");
            }
        }

        private void GrdRightCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Mirrors the left handler with the roles reversed.
            string changed;
            if (SelectToLeft)
            {
                changed = MoveSelected(grdSource, grdTarget);
                FireSelectionChanged(changed, "");
            }
            else
            {
                changed = MoveSelected(grdTarget, grdSource);
                FireSelectionChanged("", changed);
            }
        }

        public bool SourceRowNumbersVisible
        {
            get { return grdSource.RowHeadersVisible; }
            set { grdSource.RowHeadersVisible = value; }
        }

        public bool TargetRowNumbersVisible
        {
            get { return grdTarget.RowHeadersVisible; }
            set { grdTarget.RowHeadersVisible = value; }
        }

        private void spcDualBox_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (SplitterMoved != null)
            {
                // Forwards the splitter's own event arguments, with this control as the sender.
                SplitterMoved(this, e);
            }
        }

        public bool ButtonAction1Visible
        {
            get { return btnAction1.Visible; }
            set { btnAction1.Visible = value; }
        }
        
        public bool ButtonAction2Visible
        {
            get { return btnAction2.Visible; }
            set { btnAction2.Visible = value; }
        }

        public bool ButtonAction3Visible
        {
            get { return btnAction3.Visible; }
            set { btnAction3.Visible = value; }
        }

        public bool ButtonAction4Visible
        {
            get { return btnAction4.Visible; }
            set { btnAction4.Visible = value; }
        }

        public Button ButtonAction1
        {
            get { return btnAction1; }
        }
        
        public Button ButtonAction2
        {
            get { return btnAction2; }
        }

        public Button ButtonAction3
        {
            get { return btnAction3; }
        }

        public Button ButtonAction4
        {
            get { return btnAction4; }
        }

        private void btnAction1_Click(object sender, EventArgs e)
        {
            if (Action1 != null)
            {
                Action1(this, e);
            }
        }

        private void btnAction2_Click(object sender, EventArgs e)
        {
            if (Action2 != null)
            {
                Action2(this, e);
            }
        }

        private void btnAction3_Click(object sender, EventArgs e)
        {
            if (Action3 != null)
            {
                Action3(this, e);
            }
        }

        private void btnAction4_Click(object sender, EventArgs e)
        {
            if (Action4 != null)
            {
                Action4(this, e);
            }
        }

        public bool FindAndDisplay(string key)
        {
            // Searches only the chosen rows.
            return grdTarget.FindAndDisplay(key, 0, false);
        }

        public bool ContainsKey(string key)
        {
            // True when the key is present in either grid.
            return grdTarget.Find(key) != null || grdSource.Find(key) != null;
        }

        public void FocusFilter()
        {
            grdSource.FocusFilter();
        }

        public void SetColumAutoInfoMode(string colName, FilteredDataGridView.InfoAutoMode mode)
        {
            // Both grids are first switched to per-column info mode so the column setting takes
            // effect, then the info is shown.
            grdSource.InfoAutomaticMode = FilteredDataGridView.InfoAutoMode.PerCol;                     
            grdSource.SetColumAutoInfoMode(colName, mode);
            grdSource.ShowInfoPerCol();
            grdTarget.InfoAutomaticMode = FilteredDataGridView.InfoAutoMode.PerCol;
            grdTarget.SetColumAutoInfoMode(colName, mode);
            grdTarget.ShowInfoPerCol();
        }

        public DataGridViewSelectedRowCollection SelectedSourceRows
        {
            get { return grdSource.SelectedRows; }
        }

        public DataGridViewSelectedRowCollection SelectedTargetRows
        {
            get { return grdTarget.SelectedRows; }
        }

        public void MoveUpTarget()
        {
            grdTarget.MoveUp();
        }

        public void MoveDownTarget()
        {
            grdTarget.MoveDown();
        }


    }
}

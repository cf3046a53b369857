/*
 * Search window that fills itself with a read-only filtered grid that selects whole rows. It
 * passes the table and the Excel export switch straight through to that grid. A double-click on a
 * data row is raised again as the form's own CellDoubleClick, with the bound DataRow as sender, so
 * callers get the row without touching the grid.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace org.torletix.controls.gui
{
    using FilteredDataGridView = org.torletix.controls.FilteredDataGridView.FilteredDataGridView;

    /// <summary>
    /// Window that shows a table in a filtered grid filling the window.
    /// </summary>
    public class FrmSearch : Form
    {
        private readonly FilteredDataGridView _grid;

        /// <summary>
        /// Raised on a cell double-click with the row's DataRow as sender.
        /// </summary>
        public event EventHandler CellDoubleClick;

        public FrmSearch()
        {
            _grid = new FilteredDataGridView
                {
                    Name = "grdSearch",
                    Dock = DockStyle.Fill,
                    ReadOnly = true,
                    AllowUserToAddRows = false,
                    AllowUserToDeleteRows = false,
                    SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                    Autosizing = true
                };
            _grid.CellDoubleClick += GrdSearchCellDoubleClick;
            Controls.Add(_grid);
            Name = "FrmSearch";
            Text = "Suche";
            ClientSize = new System.Drawing.Size(800, 500);
        }

        public DataTable DataSource
        {
            get { return _grid.DataSource; }
            set { _grid.DataSource = value; }
        }

        public bool AllowExcelExport
        {
            get { return _grid.AllowExcelExport; }
            set { _grid.AllowExcelExport = value; }
        }

        private void GrdSearchCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report RowIndex -1 and are skipped. Without subscribers there is
            // nothing to raise.
            if (CellDoubleClick != null && e.RowIndex >= 0)
            {
                // DataSource is a DataTable, so each bound row's DataBoundItem is a DataRowView.
                // Its Row is the underlying DataRow.
                CellDoubleClick(((DataRowView)_grid.Rows[e.RowIndex].DataBoundItem).Row, e);
            }
        }
    }
}

/*
 * Wraps a read-only, single-select grid with two small buttons on its right edge and turns the
 * button clicks into the control's own events. The DataSource setter binds the data and lets every
 * column size to its content, with the last column filling the rest. SizeGrid later drops those
 * modes, caps each width, then stretches narrow columns to the grid width. While cells are
 * formatted, negative int and decimal values turn red and odd rows get a light blue background.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using org.torletix.controls.helper;

#endregion

namespace org.torletix.controls.CommonControls
{
    public partial class ComboGrid : UserControl
    {
        public event EventHandler ButtonClicked;
        public event EventHandler Button2Clicked;

        public ComboGrid()
        {
            this.InitializeComponent();
        }

        public bool Button2Visible
        {
            get { return this.btnAction2.Visible; }
            set { this.btnAction2.Visible = value; }
        }

        /// <summary>
        /// Raises the event with the ComboGrid as sender rather than the inner button; with no
        /// subscribers the click does nothing.
        /// </summary>
        private void BtnActionClick(object sender, EventArgs e)
        {
            if (this.ButtonClicked != null)
            {
                this.ButtonClicked(this, e);
            }
        }

        /// <summary>
        /// Works like BtnActionClick, but for the second button and Button2Clicked.
        /// </summary>
        private void btnAction2_Click(object sender, EventArgs e)
        {
            if (this.Button2Clicked != null)
            {
                this.Button2Clicked(this, e);
            }
        }

        public bool ColumnHeadersVisible
        {
            get { return this.grdDisplay.ColumnHeadersVisible; }
            set { this.grdDisplay.ColumnHeadersVisible = value; }
        }

        public Object DataSource
        {
            set
            {
                this.grdDisplay.DataSource = value;
                // With no columns after binding, for example for a null source, lastCol is -1 and
                // the setter returns before any column is indexed.
                int lastCol = this.grdDisplay.Columns.Count - 1;
                if (lastCol < 0)
                {
                    return;
                }
                for (int i = 0; i <= lastCol; i++)
                {
                    this.grdDisplay.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                }
                // The minimum is taken while the column still sizes to its cells, so once it
                // switches to Fill it cannot shrink below its content width.
                this.grdDisplay.Columns[lastCol].MinimumWidth = this.grdDisplay.Columns[lastCol].Width;
                this.grdDisplay.Columns[lastCol].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            get { return this.grdDisplay.DataSource; }
        }

        public void HideCol(int col)
        {
            // col is a column index; a value outside the column range makes the Columns indexer
            // throw ArgumentOutOfRangeException.
            this.grdDisplay.Columns[col].Visible = false;
        }

        public bool CellBorder
        {
            set
            {
                this.grdDisplay.CellBorderStyle = value
                                                      ? DataGridViewCellBorderStyle.Single
                                                      : DataGridViewCellBorderStyle.None;
                // Bordered cells get 18-pixel rows and borderless ones 13; only the row template
                // changes, so the height reaches rows created from it afterwards.
                this.grdDisplay.RowTemplate.Height = value ? 18 : 13;
            }
            // True for any border style other than None, not only Single.
            get { return (this.grdDisplay.CellBorderStyle != DataGridViewCellBorderStyle.None); }
        }

        /// <summary>
        /// These three properties hide rather than override the inherited ones, so a caller holding
        /// a UserControl or Control reference sets the outer control instead.
        /// </summary>
        public Font Font
        {
            get { return this.grdDisplay.Font; }
            set { this.grdDisplay.Font = value; }
        }

        public Color BackColor
        {
            get { return this.panel1.BackColor; }
            set { this.panel1.BackColor = value; }
        }

        public Color ForeColor
        {
            get { return this.grdDisplay.ForeColor; }
            set { this.grdDisplay.ForeColor = value; }
        }

        private void GrdDisplayCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header cells come with RowIndex -1 and are left as they are.
            if (e.RowIndex >= 0)
            {
                object cellValue = this.grdDisplay[e.ColumnIndex, e.RowIndex].Value;
                // A null cell gives a null type and so skips the colouring; only boxed int and
                // decimal values are tested, so a double keeps its default colour.
                Type type = cellValue == null ? null : cellValue.GetType();
                if (type == typeof(decimal) || type == typeof(int))
                {
                    double val;
                    // If parsing fails, val stays 0 and the cell is drawn black.
                    double.TryParse(cellValue.ToString(), out val);
                    e.CellStyle.ForeColor = val < 0 ? Color.Red : Color.Black;
                }
                // Rows 1, 3, 5 and so on are shaded; even rows are white.
                e.CellStyle.BackColor = e.RowIndex % 2 == 1
                                            ? Color.FromArgb(224, 240, 255)
                                            : Color.White;
            }
        }

        /// <summary>
        /// A maxColWitdth of zero or less means no cap at all.
        /// </summary>
        public void SizeGrid(int maxColWitdth = 150)
        {
            if (this.DataSource == null)
            {
                return;
            }

            SystemFunctions.SuspendLayout(Handle);

            decimal totalwidth = 0;
            // The widths are set by hand below, so the sizing modes and the minimum width that the
            // DataSource setter gave the columns are lifted first.
            foreach (DataGridViewColumn col in this.grdDisplay.Columns)
            {
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                col.MinimumWidth = 5;
            }
            // Below 1000 rows every cell is measured; at 1000 or more only the displayed cells
            // are, which keeps large sources cheap to size.
            this.grdDisplay.AutoResizeColumns(this.grdDisplay.Rows.Count < 1000
                                                  ? DataGridViewAutoSizeColumnsMode.AllCells
                                                  : DataGridViewAutoSizeColumnsMode.DisplayedCells);
            foreach (DataGridViewColumn col in this.grdDisplay.Columns)
            {
                col.Width = Math.Min(col.Width, maxColWitdth <= 0 ? int.MaxValue : maxColWitdth);
                // The total adds one pixel per column on top of its width.
                totalwidth += col.Width + 1;
            }

            // Narrower columns are widened proportionally to fill the space. For example, a
            // 300-pixel width with no row headers and columns of 100 and 50 gives a total of 152
            // and a factor of about 1.97, so the columns become 197 and 99. Rounding can leave the
            // sum a pixel or two off. A source without columns has nothing to widen.
            if (totalwidth > 0 && totalwidth < this.grdDisplay.Width - this.grdDisplay.RowHeadersWidth)
            {
                decimal factor = (this.grdDisplay.Width - this.grdDisplay.RowHeadersWidth) / totalwidth;
                foreach (DataGridViewColumn col in this.grdDisplay.Columns)
                {
                    col.Width = (int)Math.Round(col.Width * factor);
                }
            }

            // The header height is worked out again to suit the new column widths.
            this.grdDisplay.AutoResizeColumnHeadersHeight();

            SystemFunctions.ResumeLayout(Handle);
            Refresh();
        }

    }
}

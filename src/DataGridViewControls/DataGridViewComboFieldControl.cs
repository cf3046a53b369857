/*
 * ComboField adapted to serve as a DataGridView editing control. The cell gives it the grid and
 * the starting text. The control reports each text change back so the grid marks the cell dirty,
 * and it leaves the Enter key to the grid.
 */
using System.Windows.Forms;
using org.torletix.controls.CommonControls;

namespace org.torletix.controls.DataGridViewControls
{
    public class DataGridViewComboFieldControl : ComboField, IDataGridViewEditingControl
    {
        #region IDataGridViewEditingControl Members

        public object EditingControlFormattedValue
        {
            get { return Text; }
            set 
            {
                // Non-string values are ignored and the text stays as it was.
                if (value is string)
                    Text = (string)value; 
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            ForeColor = dataGridViewCellStyle.ForeColor;
            BackColor = dataGridViewCellStyle.BackColor; 
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Masking with KeyCode drops modifiers, so Shift+Enter counts as Enter. The control
            // keeps every key except Enter when the grid wants Enter, which lets the grid handle
            // it.
            return ((keyData & Keys.KeyCode) != Keys.Return || !dataGridViewWantsInputKey);
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public System.Windows.Forms.Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }

        protected override void OnTextChanged(System.EventArgs eventargs)
        {
            // Notify the DataGridView that the contents of the cell
            // have changed.
            EditingControlValueChanged = true;
            // EditingControlDataGridView must be set first; the cell does this before it assigns
            // Text.
            EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnTextChanged(eventargs);
        }

        public DataGridView EditingControlDataGridView { get; set; }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }
        #endregion
    } 
}

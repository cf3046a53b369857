using System;
using System.Windows.Forms;

namespace org.torletix.controls.DataGridViewControls
{
    /// <summary>
    /// Text cell that is edited through a DataGridViewComboFieldControl. Its values are strings.
    /// </summary>
    public class DataGridViewComboFieldCell : DataGridViewTextBoxCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Mono's text box cell puts its own text box in place of this cell's editing control.
            if (Type.GetType("Mono.Runtime") == null)
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            var ctrl = DataGridView.EditingControl as DataGridViewComboFieldControl;
            // Setting the text marks the cell dirty through the grid, which Mono hands over only later.
            ctrl.EditingControlDataGridView = DataGridView;
            // A null value, as on the new-row line or an empty cell, or DBNull, as in an empty cell
            // of a bound table, opens the editor with the empty default text.
            if (Value == null || Value == DBNull.Value)
                ctrl.Text = (string)DefaultNewRowValue; 
            else
                ctrl.Text = (string)Value; 
        }

        public override Type EditType
        {
            get { return typeof(DataGridViewComboFieldControl); }
        }

        public override Type ValueType
        {
            get { return typeof(string); }
        }

        public override object DefaultNewRowValue
        {
            get {
                // An empty string is the start value of the new-row line.
                return "";
            }
        }
    }
}

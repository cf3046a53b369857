/*
 * Grid column whose cells edit through DataGridViewComboFieldControl. It starts with a
 * DataGridViewComboFieldCell template.
 */
using System;
using System.Windows.Forms;

namespace org.torletix.controls.DataGridViewControls
{
    public class DataGridViewComboFieldColumn : DataGridViewColumn
    {
        public DataGridViewComboFieldColumn()
            : base(new DataGridViewComboFieldCell())
        {
        }
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // A null template passes through. Any other template whose type fails the
                // IsAssignableFrom test throws InvalidCastException before the base template
                // changes.
                if (value != null &&
                    !value.GetType().IsAssignableFrom(typeof(DataGridViewComboFieldCell)))
                {
                    throw new InvalidCastException("Must be a DataGridViewComboFieldCell");
                }
                base.CellTemplate = value;
            }
        }
    } 
}

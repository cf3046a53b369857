/*
 * Event data carrying only the index of the row concerned.
 */
using System;

namespace org.torletix.controls.FilteredDataGridView {
    public class FilteredDataGridViewEventArgs : EventArgs {
        public int RowIndex { get; set; }
    }
}

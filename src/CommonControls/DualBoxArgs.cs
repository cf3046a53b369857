/*
 * Carries the comma-joined values moved into and out of the selection.
 */
using System;

namespace org.torletix.controls.CommonControls
{
    public class DualBoxArgs : EventArgs
    {
        public string SelectedCodes { get; set; }
        public string DeselectedCodes { get; set; }
    }
}

/*
 * Carries a single integer value with an event; Value stays settable after construction.
 */
using System;

namespace org.torletix.controls.helper
{
    public class IntegerEventArgs : EventArgs
    {
        public IntegerEventArgs(int value)
        {
            Value = value;
        }

        public int Value { get; set; }
    }
}

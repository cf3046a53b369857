/*
 * Carries a statement to a FetchData subscriber and brings back its DataTable and an optional
 * double-click handler.
 */
using System;
using System.Data;

namespace org.torletix.controls.gui.DynamicMenu
{
    public class FetchEventArgs : EventArgs
    {
        public FetchEventArgs(string statement)
        {
            Statement = statement;
        }

        public string Statement { get; private set; }
        public DataTable DataTable { get; set; }
        public EventHandler Action { get; set; }
    }
}

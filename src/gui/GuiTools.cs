/*
 * Persists and restores form window placement and SplitContainer splitter distances as named
 * values in the shared ProppyManager instance, and provides helpers for walking control trees and
 * adding or removing tab pages. Window keys are the form name plus a field suffix, and splitter
 * keys come from AbsolutePath. SaveWindowPos and RestoreWindowPos write and read the same five
 * keys, and SaveSplitter and RestoreSplitter use the same path keys.
 */
using org.torletix.controls.util;
using System;
using System.Linq;
using System.Windows.Forms;

namespace org.torletix.controls.gui
{
    public class GuiTools
    {
        public delegate bool ControlCommand(Control control);

        /// <summary>
        /// Invokes the command on each direct child and recurses depth-first only into children for
        /// which it returned true, so returning false prunes that subtree.
        /// </summary>
        public static void ApplyControlCommand(Control.ControlCollection controls, ControlCommand controlCommand)
        {
            foreach (var c in controls.Cast<Control>().Where(new Func<Control, bool>(controlCommand.Invoke)))
            {
                ApplyControlCommand(c.Controls, controlCommand);
            }
        }

        public static void SaveWindowPos(Form form)
        {
            ProppyManager mgr = ProppyManager.Instance;
            // A minimized form saves nothing, so the previously stored placement stays in effect.
            if (form.WindowState == FormWindowState.Minimized)
                return;
            string sName = form.Name + ".";
            // A maximized form stores its normal bounds, so it returns to them when it is set back
            // to normal after the next start.
            var bounds = form.WindowState == FormWindowState.Maximized ? form.RestoreBounds : form.Bounds;
            mgr.SetProp(sName + "WindowState", (int)form.WindowState);
            mgr.SetProp(sName + "WindowXPos", bounds.X);
            mgr.SetProp(sName + "WindowYPos", bounds.Y);
            mgr.SetProp(sName + "WindowWidth", bounds.Width);
            mgr.SetProp(sName + "WindowHeight", bounds.Height);
        }

        public static void RestoreWindowPos(Form form)
        {
            ProppyManager mgr = ProppyManager.Instance;
            string sName = form.Name + ".";
            // The state is set before location and size. The fallback 0 is FormWindowState.Normal,
            // and the other fallbacks are 1,1 and 1000x600.
            form.WindowState = (FormWindowState)mgr.GetProp(sName + "WindowState", 0);
            form.Location = new System.Drawing.Point(
                mgr.GetProp(sName + "WindowXPos", 1),
                mgr.GetProp(sName + "WindowYPos", 1)
                );
            form.Width = mgr.GetProp(sName + "WindowWidth", 1000);
            form.Height = mgr.GetProp(sName + "WindowHeight", 600);
        }

        /// <summary>
        /// Walks up the Parent chain and prepends each name, so "split1" inside panel "main" on
        /// form "Form1" gives "Form1.main.split1". This path is the splitter's storage key.
        /// </summary>
        public static string AbsolutePath(Control control)
        {
            string path = "";
            for (Control c = control; c != null; c = c.Parent)
            {
                path = c.Name + (path.Length > 0 ? "." + path : "");
            }
            return path;
        }

        public static void RestoreSplitter(Control parent)
        //Restores a control's splitter distance
        {
            if (parent == null)
                return;
            // Uses a separate if rather than else, so the loop also descends into a
            // SplitContainer's own panels and reaches nested splitters.
            foreach (Control c in parent.Controls)
            {
                if (c is SplitContainer)
                {
                    SplitContainer control = (SplitContainer)c;
                    try
                    {
                        // The current distance is passed as the fallback value for the lookup.
                        control.SplitterDistance = ProppyManager.Instance.GetProp<int>
                            (AbsolutePath(control), control.SplitterDistance);
                    }
                    catch 
                    { 
                        // nothing will be done. 
                        // this happens if there was a split container before, which isn't current anymore
                    }
                }
                if (c.HasChildren)
                {
                    RestoreSplitter(c);
                }
            }
        }
        
        public static void SaveSplitter(Control parent)
        //Stores a control's splitter distance
        {
            if (parent == null)
                return;
            foreach (Control c in parent.Controls)
            {
                if (c is SplitContainer)
                {
                    SplitContainer control = (SplitContainer)c;
                    // The key must match the one RestoreSplitter builds, so renaming or
                    // re-parenting a control orphans its saved value.
                    ProppyManager.Instance.SetProp(AbsolutePath(control), control.SplitterDistance);
                }
                if (c.HasChildren)
                {
                    SaveSplitter(c);
                }
            }
        }

        public static void RemoveTabIfExists( TabControl tabControl, TabPage tabPage)
        {
            if (tabControl.TabPages.Contains(tabPage))
                tabControl.TabPages.Remove(tabPage);
        }

        /// <summary>
        /// A negative pos appends the page, and otherwise the page is inserted at that index. A
        /// page already present is left where it is.
        /// </summary>
        public static void InsertTabIfNotExists(TabControl tabControl, TabPage tabPage, int pos = -1)
        {
            if (!tabControl.TabPages.Contains(tabPage))
            {
                if (pos < 0)
                    tabControl.TabPages.Add(tabPage);
                else
                    tabControl.TabPages.Insert(pos, tabPage);
            }           
        }
    }
}

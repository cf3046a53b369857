/*
 * Wraps user32 calls that bring a window to the front and switch its redrawing off and on.
 */
using System;
using System.Runtime.InteropServices;

namespace org.torletix.controls.helper
{
  public class SystemFunctions
  {
    private const int WM_SETREDRAW = 0x000B;

    #region DLLImports
    [DllImport("User32.dll")]
    public static extern int SendMessage(IntPtr hWnd, int wMsg, Boolean wParam, int lParam);

    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
    public static extern bool SetForegroundWindow(IntPtr hWnd);
    #endregion

    /// <summary>
    /// Stops the window repainting until ResumeLayout is called with the same handle.
    /// </summary>
    public static void SuspendLayout(IntPtr handle)
    {
      SendMessage(handle, WM_SETREDRAW, false, 0);
    }

    public static void ResumeLayout(IntPtr handle)
    {
      // This only re-enables redrawing; changes made in the meantime need a separate repaint.
      SendMessage(handle, WM_SETREDRAW, true, 0);
    }

  }
}

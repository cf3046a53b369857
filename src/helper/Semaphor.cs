/*
 * Counts nested Set and Reset calls under a lock; IsSet is true while the count is above zero.
 */
using System.Windows.Forms;

namespace org.torletix.controls.helper
{
  public class Semaphor
  {
    readonly object _lockThis = new object();

    public int Count { get { return _count; } }
    int _count;

    public void Init(int count)
    {
      lock (_lockThis)
      {
        _count = count;
      }
    }
    public int Set()
    {
      lock (_lockThis)
      {
        _count++;
      }
      // This read happens after the lock is released, so it may already include other threads'
      // changes.
      return _count;
    }
    public int Reset()
    {
      lock (_lockThis)
      {
        _count--;
        // Reset calls that outnumber Set calls clamp the count at zero; the message box appears
        // only when a debugger is attached.
        if (_count < 0)
        {
          if(System.Diagnostics.Debugger.IsAttached)
            MessageBox.Show("non-symetric usage of semaphor");
          _count = 0;
        }
      }
      return _count;
    }

    public bool IsSet()
    {
      lock (_lockThis)
      {
        return _count > 0;
      }
    }

  }
}

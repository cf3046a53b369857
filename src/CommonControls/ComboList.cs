/*
 * Places a borderless list box beside a tall "▼" button inside a bordered panel. Items, data
 * binding and appearance properties go straight to the list box. A button click and a double-click
 * on the list are raised as this control's events. ReadOnly only disables the button and leaves
 * the list itself usable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace org.torletix.controls.CommonControls
{
  public partial class ComboList : UserControl
  {
    /// <summary>
    /// Backing value for ReadOnly; nothing else reads it.
    /// </summary>
    private bool _readonly;

    public event EventHandler ButtonClicked;
    public event EventHandler ItemDoubleClicked;
    
    public ComboList()
    {
      InitializeComponent();
    }

    #region Events
    void BtnActionClick( object sender, EventArgs e )
    {
      if (ButtonClicked != null)
        ButtonClicked( this, e );
    }
    #endregion //Events

    #region Properites
    public ListBox.ObjectCollection Items
    {
      get { return lstDisplay.Items; }
      set
      {
        // Copied first, so assigning the list's own collection keeps its items.
        var items = new object[value.Count];
        value.CopyTo( items, 0 );
        lstDisplay.Items.Clear();
        lstDisplay.Items.AddRange( items );
        // Replacing the items also enables the list, whatever state it was in before.
        lstDisplay.Enabled = true;
      }
    }

    public Object DataSource
    {
      get { return lstDisplay.DataSource; }
      set { lstDisplay.DataSource = value; }
    }

    public string DisplayMember
    {
      get { return lstDisplay.DisplayMember; }
      set { lstDisplay.DisplayMember = value; }
    }

    public string ValueMember
    {
      get { return lstDisplay.ValueMember; }
      set { lstDisplay.ValueMember = value; }
    }

    public new Font Font
    {
      get { return lstDisplay.Font; }
      set { lstDisplay.Font = value; }
    }

    public new Color BackColor
    {
      get { return lstDisplay.BackColor; }
      set { lstDisplay.BackColor = value; }
    }

    public new Color ForeColor
    {
      get { return lstDisplay.ForeColor; }
      set { lstDisplay.ForeColor = value; }
    }

    private void lstDisplay_DoubleClick( object sender, EventArgs e )
    {
      if (ItemDoubleClicked != null)
      {
        // Handlers receive the selected item as sender, not this control, and it is null when no
        // item is selected.
        ItemDoubleClicked( lstDisplay.SelectedItem, e );
      }
    }

    /// <summary>
    /// Write-only: true shows the vertical scrollbar even when all items fit.
    /// </summary>
    public bool lstScrollable
    {
      set { lstDisplay.ScrollAlwaysVisible = value; }
    }

    public new bool ReadOnly
    {
      get { return _readonly; }
      set
      {
        _readonly = value;
        // Only the button is blocked; selecting and double-clicking items still work.
        btnAction.Enabled = !value;
      }
    }
    #endregion // Properties

  }
}

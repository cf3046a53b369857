/*
 * Wraps a borderless text box and a small "▼" button inside a bordered panel, so the pair looks
 * like one drop-down field. Text, Font, ForeColor and the multiline flag are read from and written
 * to the inner text box, so that box holds the control's state. Its key, leave and text-change
 * events, and the button's click, are raised again as this control's own events, with this control
 * as sender. F4 clicks the button from the keyboard, and the height follows the text box unless it
 * is multiline.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace org.torletix.controls.CommonControls
{
  public partial class ComboField : UserControl
  {

    public event EventHandler ButtonClicked;
    public event EventHandler<KeyPressEventArgs> KeyPress;
    public event EventHandler<KeyEventArgs> KeyUp;
    public event EventHandler DisplayTextLeave;
    public event EventHandler DisplayTextChanged;

    public ComboField()
    {
      InitializeComponent();
    }

    void BtnActionClick( object sender, EventArgs e )
    {
      if (ButtonClicked != null)
        ButtonClicked( this, e );
    }

    private void txtDisplay_KeyDown( object sender, KeyEventArgs e )
    {
      // Only a bare F4 counts; marking it handled keeps the text box from processing the key as
      // well.
      if (e.KeyCode == Keys.F4 && !e.Control && !e.Alt && !e.Shift)
      {
        btnAction.PerformClick();
        e.Handled = true;
      }
    }

    #region Properties
    public TextBox InputField
    {
      get { return txtDisplay; }
    }

    /// <summary>
    /// Not linked to Text: it holds whatever object the host assigns, apart from the shown text.
    /// </summary>
    public object Value { get; set; }

    public new string Text
    {
      get { return txtDisplay.Text; }
      set { txtDisplay.Text = value; }
    }

    public new Font Font
    {
      get { return txtDisplay.Font; }
      set { txtDisplay.Font = value; }
    }

    public new Color BackColor
    {
      get { return txtDisplay.BackColor; }
      // The panel is recolored too, so the area around the borderless text box matches it.
      set 
      { 
        txtDisplay.BackColor = value;
        panel.BackColor = value;
      }
    }

    public new Color ForeColor
    {
      get { return txtDisplay.ForeColor; }
      set { txtDisplay.ForeColor = value; }
    }

    public bool MutltiLine 
    {
      get { return txtDisplay.Multiline; }
      set { txtDisplay.Multiline = value; }
    }

    /// <summary>
    /// Determines whether the user can edit the text in the control.
    /// A readonly input field is capable to handle tabindex and keyboardinput.
    /// Therefore the BackColor is automaically changed.
    /// </summary>
    public new bool ReadOnly 
    {
      get { return txtDisplay.ReadOnly; }
      set 
      { 
        // Read-only text boxes are shown in the control color by default; assigning Window
        // afterwards keeps the editable look, but it also replaces a color set earlier through
        // BackColor, while the panel keeps that color.
        txtDisplay.ReadOnly = value;
        txtDisplay.BackColor = SystemColors.Window;
      }
    }
    #endregion // properties


    private void txtDisplay_KeyUp( object sender, KeyEventArgs e )
    {
      if (KeyUp != null) KeyUp( this, e );
    }

    private void TextDisplayKeyPress( object sender, KeyPressEventArgs e )
    {
      if (KeyPress != null)
        KeyPress( this, e);
    }

    private void TextDisplayTextChanged( object sender, EventArgs e )
    {
      // The text lives in the inner box, so its changes are this control's text changes.
      OnTextChanged( e );
      if (DisplayTextChanged != null) 
        DisplayTextChanged( this, e );
    }

    private void TxtDisplayLeave( object sender, EventArgs e )
    {
      if (DisplayTextLeave != null) DisplayTextLeave( this, e ); 
    }

    private void ComboField_ClientSizeChanged( object sender, EventArgs e )
    {
      // Keeps a single-line field fitted to its font, e.g. a 13 px text box gives 21, the designer
      // height; a multiline field keeps the height the host assigns.
      if (!txtDisplay.Multiline)
        Height = txtDisplay.Height + 8;
    }

  }
}

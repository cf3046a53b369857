namespace org.torletix.controls.CommonControls
{
  partial class ComboList
  {
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose( bool disposing )
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.panel1 = new System.Windows.Forms.Panel();
      this.lstDisplay = new System.Windows.Forms.ListBox();
      this.btnAction = new System.Windows.Forms.Button();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.SystemColors.Window;
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panel1.Controls.Add(this.lstDisplay);
      this.panel1.Controls.Add(this.btnAction);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Margin = new System.Windows.Forms.Padding(0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(157, 83);
      this.panel1.TabIndex = 0;
      // 
      // lstDisplay
      // 
      this.lstDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lstDisplay.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.lstDisplay.FormattingEnabled = true;
      this.lstDisplay.Location = new System.Drawing.Point(0, 0);
      this.lstDisplay.Margin = new System.Windows.Forms.Padding(0);
      this.lstDisplay.Name = "lstDisplay";
      this.lstDisplay.Size = new System.Drawing.Size(139, 78);
      this.lstDisplay.TabIndex = 141;
      this.lstDisplay.DoubleClick += new System.EventHandler(this.lstDisplay_DoubleClick);
      // 
      // btnAction
      // 
      this.btnAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.btnAction.BackColor = System.Drawing.SystemColors.ButtonFace;
      this.btnAction.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnAction.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnAction.Location = new System.Drawing.Point(139, 0);
      this.btnAction.Margin = new System.Windows.Forms.Padding(0);
      this.btnAction.Name = "btnAction";
      this.btnAction.Padding = new System.Windows.Forms.Padding(1, 0, 0, 0);
      this.btnAction.Size = new System.Drawing.Size(14, 79);
      this.btnAction.TabIndex = 140;
      this.btnAction.TabStop = false;
      this.btnAction.Text = "▼";
      this.btnAction.UseVisualStyleBackColor = false;
      this.btnAction.Click += new System.EventHandler( this.BtnActionClick );
      // 
      // ComboList
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add( this.panel1 );
      this.MinimumSize = new System.Drawing.Size( 40, 21 );
      this.Name = "ComboList";
      this.Size = new System.Drawing.Size( 157, 83 );
      this.panel1.ResumeLayout( false );
      this.ResumeLayout( false );

    }

    #endregion

    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Button btnAction;
    private System.Windows.Forms.ListBox lstDisplay;
  }
}

namespace org.torletix.controls.CommonControls
{
    partial class ChoiceListBox
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lsbSelection = new System.Windows.Forms.ListBox();
            this.tiMakeInvisible = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lsbSelection
            // 
            this.lsbSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lsbSelection.FormattingEnabled = true;
            this.lsbSelection.Location = new System.Drawing.Point(3, 3);
            this.lsbSelection.Name = "lsbSelection";
            this.lsbSelection.Size = new System.Drawing.Size(218, 238);
            this.lsbSelection.TabIndex = 0;
            this.lsbSelection.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lsbSelection_MouseClick);
            this.lsbSelection.Leave += new System.EventHandler(this.lsbSelection_Leave);
            // 
            // tiMakeInvisible
            // 
            this.tiMakeInvisible.Interval = 2000;
            this.tiMakeInvisible.Tick += new System.EventHandler(this.tiMakeInvisible_Tick);
            // 
            // ChoiceListBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lsbSelection);
            this.Name = "ChoiceListBox";
            this.Size = new System.Drawing.Size(224, 239);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ChoiceListBox_Paint);
            this.Leave += new System.EventHandler(this.ChoiceListBox_Leave);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListBox lsbSelection;
        private System.Windows.Forms.Timer tiMakeInvisible;
    }
}

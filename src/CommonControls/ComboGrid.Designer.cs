namespace org.torletix.controls.CommonControls
{
    partial class ComboGrid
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

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnAction2 = new System.Windows.Forms.Button();
            this.grdDisplay = new System.Windows.Forms.DataGridView();
            this.btnAction = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDisplay)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.btnAction2);
            this.panel1.Controls.Add(this.grdDisplay);
            this.panel1.Controls.Add(this.btnAction);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(157, 83);
            this.panel1.TabIndex = 0;
            // 
            // btnAction2
            // 
            this.btnAction2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAction2.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnAction2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAction2.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAction2.Location = new System.Drawing.Point(143, 17);
            this.btnAction2.Margin = new System.Windows.Forms.Padding(0);
            this.btnAction2.Name = "btnAction2";
            this.btnAction2.Padding = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.btnAction2.Size = new System.Drawing.Size(14, 17);
            this.btnAction2.TabIndex = 142;
            this.btnAction2.TabStop = false;
            this.btnAction2.Text = "►";
            this.btnAction2.UseVisualStyleBackColor = false;
            this.btnAction2.Click += new System.EventHandler(this.btnAction2_Click);
            // 
            // grdDisplay
            // 
            this.grdDisplay.AllowUserToAddRows = false;
            this.grdDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdDisplay.BackgroundColor = System.Drawing.SystemColors.Control;
            this.grdDisplay.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.grdDisplay.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdDisplay.ColumnHeadersVisible = false;
            this.grdDisplay.GridColor = System.Drawing.SystemColors.Control;
            this.grdDisplay.Location = new System.Drawing.Point(0, 0);
            this.grdDisplay.MultiSelect = false;
            this.grdDisplay.Name = "grdDisplay";
            this.grdDisplay.ReadOnly = true;
            this.grdDisplay.RowHeadersVisible = false;
            this.grdDisplay.RowTemplate.Height = 18;
            this.grdDisplay.Size = new System.Drawing.Size(144, 83);
            this.grdDisplay.TabIndex = 141;
            this.grdDisplay.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.GrdDisplayCellFormatting);
            // 
            // btnAction
            // 
            this.btnAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAction.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnAction.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAction.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAction.Location = new System.Drawing.Point(143, 0);
            this.btnAction.Margin = new System.Windows.Forms.Padding(0);
            this.btnAction.Name = "btnAction";
            this.btnAction.Padding = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.btnAction.Size = new System.Drawing.Size(14, 17);
            this.btnAction.TabIndex = 140;
            this.btnAction.TabStop = false;
            this.btnAction.Text = "▼";
            this.btnAction.UseVisualStyleBackColor = false;
            this.btnAction.Click += new System.EventHandler(this.BtnActionClick);
            // 
            // ComboGrid
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(40, 21);
            this.Name = "ComboGrid";
            this.Size = new System.Drawing.Size(157, 83);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdDisplay)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnAction;
        private System.Windows.Forms.DataGridView grdDisplay;
        private System.Windows.Forms.Button btnAction2;
    }
}

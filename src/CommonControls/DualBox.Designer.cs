using System.ComponentModel;
using System.Windows.Forms;

namespace org.torletix.controls.CommonControls
{
    using FilteredDataGridView = org.torletix.controls.FilteredDataGridView.FilteredDataGridView;

    partial class DualBox
    {
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnSelectOne = new System.Windows.Forms.Button();
            this.btnDeselectOne = new System.Windows.Forms.Button();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.btnDeselectAll = new System.Windows.Forms.Button();
            this.spcDualBox = new System.Windows.Forms.SplitContainer();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnAction4 = new System.Windows.Forms.Button();
            this.btnAction3 = new System.Windows.Forms.Button();
            this.btnAction2 = new System.Windows.Forms.Button();
            this.btnAction1 = new System.Windows.Forms.Button();
            this.grdLeft = new org.torletix.controls.FilteredDataGridView.FilteredDataGridView();
            this.grdRight = new org.torletix.controls.FilteredDataGridView.FilteredDataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.spcDualBox)).BeginInit();
            this.spcDualBox.Panel1.SuspendLayout();
            this.spcDualBox.Panel2.SuspendLayout();
            this.spcDualBox.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdRight)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSelectOne
            // 
            this.btnSelectOne.Location = new System.Drawing.Point(0, 0);
            this.btnSelectOne.MaximumSize = new System.Drawing.Size(34, 22);
            this.btnSelectOne.MinimumSize = new System.Drawing.Size(28, 22);
            this.btnSelectOne.Name = "btnSelectOne";
            this.btnSelectOne.Size = new System.Drawing.Size(34, 22);
            this.btnSelectOne.TabIndex = 2;
            this.btnSelectOne.Text = ">";
            this.btnSelectOne.UseVisualStyleBackColor = true;
            this.btnSelectOne.Click += new System.EventHandler(this.BtnSelectOneClick);
            // 
            // btnDeselectOne
            // 
            this.btnDeselectOne.Location = new System.Drawing.Point(0, 28);
            this.btnDeselectOne.MaximumSize = new System.Drawing.Size(34, 22);
            this.btnDeselectOne.MinimumSize = new System.Drawing.Size(28, 22);
            this.btnDeselectOne.Name = "btnDeselectOne";
            this.btnDeselectOne.Size = new System.Drawing.Size(34, 22);
            this.btnDeselectOne.TabIndex = 3;
            this.btnDeselectOne.Text = "<";
            this.btnDeselectOne.UseVisualStyleBackColor = true;
            this.btnDeselectOne.Click += new System.EventHandler(this.BtnDeselectOneClick);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Location = new System.Drawing.Point(0, 56);
            this.btnSelectAll.MaximumSize = new System.Drawing.Size(34, 22);
            this.btnSelectAll.MinimumSize = new System.Drawing.Size(28, 22);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(34, 22);
            this.btnSelectAll.TabIndex = 4;
            this.btnSelectAll.Text = ">>";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.BtnSelectAllClick);
            // 
            // btnDeselectAll
            // 
            this.btnDeselectAll.Location = new System.Drawing.Point(0, 84);
            this.btnDeselectAll.MaximumSize = new System.Drawing.Size(34, 22);
            this.btnDeselectAll.MinimumSize = new System.Drawing.Size(28, 22);
            this.btnDeselectAll.Name = "btnDeselectAll";
            this.btnDeselectAll.Size = new System.Drawing.Size(34, 22);
            this.btnDeselectAll.TabIndex = 5;
            this.btnDeselectAll.Text = "<<";
            this.btnDeselectAll.UseVisualStyleBackColor = true;
            this.btnDeselectAll.Click += new System.EventHandler(this.BtnDeselectAllClick);
            // 
            // spcDualBox
            // 
            this.spcDualBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcDualBox.Location = new System.Drawing.Point(0, 0);
            this.spcDualBox.Name = "spcDualBox";
            // 
            // spcDualBox.Panel1
            // 
            this.spcDualBox.Panel1.Controls.Add(this.pnlButtons);
            this.spcDualBox.Panel1.Controls.Add(this.grdLeft);
            // 
            // spcDualBox.Panel2
            // 
            this.spcDualBox.Panel2.Controls.Add(this.grdRight);
            this.spcDualBox.Size = new System.Drawing.Size(441, 530);
            this.spcDualBox.SplitterDistance = 240;
            this.spcDualBox.TabIndex = 6;
            this.spcDualBox.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.spcDualBox_SplitterMoved);
            // 
            // pnlButtons
            // 
            this.pnlButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlButtons.AutoSize = true;
            this.pnlButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlButtons.Controls.Add(this.btnAction4);
            this.pnlButtons.Controls.Add(this.btnAction3);
            this.pnlButtons.Controls.Add(this.btnAction2);
            this.pnlButtons.Controls.Add(this.btnAction1);
            this.pnlButtons.Controls.Add(this.btnSelectOne);
            this.pnlButtons.Controls.Add(this.btnDeselectOne);
            this.pnlButtons.Controls.Add(this.btnDeselectAll);
            this.pnlButtons.Controls.Add(this.btnSelectAll);
            this.pnlButtons.Location = new System.Drawing.Point(203, 118);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(37, 221);
            this.pnlButtons.TabIndex = 6;
            // 
            // btnAction4
            // 
            this.btnAction4.Location = new System.Drawing.Point(0, 196);
            this.btnAction4.MinimumSize = new System.Drawing.Size(28, 22);
            this.btnAction4.Name = "btnAction4";
            this.btnAction4.Size = new System.Drawing.Size(34, 22);
            this.btnAction4.TabIndex = 9;
            this.btnAction4.Text = "→4";
            this.btnAction4.UseVisualStyleBackColor = true;
            this.btnAction4.Visible = false;
            this.btnAction4.Click += new System.EventHandler(this.btnAction4_Click);
            // 
            // btnAction3
            // 
            this.btnAction3.Location = new System.Drawing.Point(0, 168);
            this.btnAction3.MinimumSize = new System.Drawing.Size(28, 22);
            this.btnAction3.Name = "btnAction3";
            this.btnAction3.Size = new System.Drawing.Size(34, 22);
            this.btnAction3.TabIndex = 8;
            this.btnAction3.Text = "→3";
            this.btnAction3.UseVisualStyleBackColor = true;
            this.btnAction3.Visible = false;
            this.btnAction3.Click += new System.EventHandler(this.btnAction3_Click);
            // 
            // btnAction2
            // 
            this.btnAction2.Location = new System.Drawing.Point(0, 140);
            this.btnAction2.MinimumSize = new System.Drawing.Size(28, 22);
            this.btnAction2.Name = "btnAction2";
            this.btnAction2.Size = new System.Drawing.Size(34, 22);
            this.btnAction2.TabIndex = 7;
            this.btnAction2.Text = "→2";
            this.btnAction2.UseVisualStyleBackColor = true;
            this.btnAction2.Visible = false;
            this.btnAction2.Click += new System.EventHandler(this.btnAction2_Click);
            // 
            // btnAction1
            // 
            this.btnAction1.Location = new System.Drawing.Point(0, 112);
            this.btnAction1.MinimumSize = new System.Drawing.Size(28, 22);
            this.btnAction1.Name = "btnAction1";
            this.btnAction1.Size = new System.Drawing.Size(34, 22);
            this.btnAction1.TabIndex = 6;
            this.btnAction1.Text = "→1";
            this.btnAction1.UseVisualStyleBackColor = true;
            this.btnAction1.Visible = false;
            this.btnAction1.Click += new System.EventHandler(this.btnAction1_Click);
            // 
            // grdLeft
            // 
            this.grdLeft.AllowExcelExport = false;
            this.grdLeft.AllowUserToAddRows = false;
            this.grdLeft.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(240)))), ((int)(((byte)(255)))));
            this.grdLeft.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.grdLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grdLeft.AutoGeneratedColumns = true;
            this.grdLeft.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.None;
            this.grdLeft.Autosizing = false;
            this.grdLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.grdLeft.ColumnCount = 0;
            this.grdLeft.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            this.grdLeft.CustomMenuText = null;
            this.grdLeft.DataSource = null;
            this.grdLeft.EnableInfo = false;
            this.grdLeft.ExtendColumns = false;
            this.grdLeft.ExtendLastCol = false;
            this.grdLeft.FirstDisplayedCell = null;
            this.grdLeft.FormatDecimal = "#,##0.00";
            this.grdLeft.FormatDouble = "#,##0";
            this.grdLeft.FormatInteger = "0";
            this.grdLeft.FrozenCols = 0;
            this.grdLeft.GridColor = System.Drawing.SystemColors.Control;
            this.grdLeft.HighlightCellBackColor = System.Drawing.Color.Yellow;
            this.grdLeft.Highlightmode = TorletixDataGridView.HighlightMode.Row;
            this.grdLeft.InfoAutomaticMode = org.torletix.controls.FilteredDataGridView.FilteredDataGridView.InfoAutoMode.None;
            this.grdLeft.KeepFilter = false;
            this.grdLeft.KeyColumns = null;
            this.grdLeft.Location = new System.Drawing.Point(0, 0);
            this.grdLeft.MaxColSize = 0;
            this.grdLeft.MinimizeColumns = false;
            this.grdLeft.MultiSelect = true;
            this.grdLeft.Name = "grdLeft";
            this.grdLeft.ReadOnly = true;
            this.grdLeft.RowHeadersVisible = false;
            this.grdLeft.RowHeight = 18;
            this.grdLeft.RowTemplate.Height = 18;
            this.grdLeft.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdLeft.ShowCellToolTips = false;
            this.grdLeft.ShowWrappedToolTips = true;
            this.grdLeft.Size = new System.Drawing.Size(197, 530);
            this.grdLeft.SuspendFormat = false;
            this.grdLeft.TabIndex = 0;
            this.grdLeft.ToolTipColumn = null;
            this.grdLeft.TranslationDictionarys = null;
            this.grdLeft.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.GrdLeftCellDoubleClick);
            // 
            // grdRight
            // 
            this.grdRight.AllowExcelExport = false;
            this.grdRight.AllowUserToAddRows = false;
            this.grdRight.AllowUserToDeleteRows = false;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(240)))), ((int)(((byte)(255)))));
            this.grdRight.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle2;
            this.grdRight.AutoGeneratedColumns = true;
            this.grdRight.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.None;
            this.grdRight.Autosizing = false;
            this.grdRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.grdRight.ColumnCount = 0;
            this.grdRight.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            this.grdRight.CustomMenuText = null;
            this.grdRight.DataSource = null;
            this.grdRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdRight.EnableInfo = false;
            this.grdRight.ExtendColumns = false;
            this.grdRight.ExtendLastCol = false;
            this.grdRight.FirstDisplayedCell = null;
            this.grdRight.FormatDecimal = "#,##0.00";
            this.grdRight.FormatDouble = "#,##0";
            this.grdRight.FormatInteger = "0";
            this.grdRight.FrozenCols = 0;
            this.grdRight.GridColor = System.Drawing.SystemColors.Control;
            this.grdRight.HighlightCellBackColor = System.Drawing.Color.Yellow;
            this.grdRight.Highlightmode = TorletixDataGridView.HighlightMode.Row;
            this.grdRight.InfoAutomaticMode = org.torletix.controls.FilteredDataGridView.FilteredDataGridView.InfoAutoMode.None;
            this.grdRight.KeepFilter = false;
            this.grdRight.KeyColumns = null;
            this.grdRight.Location = new System.Drawing.Point(0, 0);
            this.grdRight.MaxColSize = 0;
            this.grdRight.MinimizeColumns = false;
            this.grdRight.MultiSelect = true;
            this.grdRight.Name = "grdRight";
            this.grdRight.ReadOnly = true;
            this.grdRight.RowHeadersVisible = false;
            this.grdRight.RowHeight = 18;
            this.grdRight.RowTemplate.Height = 18;
            this.grdRight.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdRight.ShowCellToolTips = false;
            this.grdRight.ShowWrappedToolTips = true;
            this.grdRight.Size = new System.Drawing.Size(197, 530);
            this.grdRight.SuspendFormat = false;
            this.grdRight.TabIndex = 1;
            this.grdRight.ToolTipColumn = null;
            this.grdRight.TranslationDictionarys = null;
            this.grdRight.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.GrdRightCellDoubleClick);
            // 
            // DualBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.spcDualBox);
            this.MinimumSize = new System.Drawing.Size(200, 100);
            this.Name = "DualBox";
            this.Size = new System.Drawing.Size(441, 530);
            this.Resize += new System.EventHandler(this.DualBoxResize);
            this.spcDualBox.Panel1.ResumeLayout(false);
            this.spcDualBox.Panel1.PerformLayout();
            this.spcDualBox.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spcDualBox)).EndInit();
            this.spcDualBox.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdRight)).EndInit();
            this.ResumeLayout(false);

        }

        private FilteredDataGridView grdLeft;
        private FilteredDataGridView grdRight;
        private Button btnSelectOne;
        private Button btnDeselectOne;
        private Button btnSelectAll;
        private Button btnDeselectAll;
        private SplitContainer spcDualBox;
        private Panel pnlButtons;
        private Button btnAction4;
        private Button btnAction3;
        private Button btnAction2;
        private Button btnAction1;
    }
}

namespace org.torletix.controls.CommonControls
{
    partial class KeyValueDictionaryComparer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbxInclSameKey = new System.Windows.Forms.CheckBox();
            this.cbxInclSameValue = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.datagrdDictionaries = new org.torletix.controls.FilteredDataGridView.FilteredDataGridView();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.datagrdDictionaries)).BeginInit();
            this.SuspendLayout();
            // 
            // cbxInclSameKey
            //       
            this.cbxInclSameKey.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxInclSameKey.AutoSize = true;
            this.cbxInclSameKey.Checked = true;
            this.cbxInclSameKey.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxInclSameKey.Location = new System.Drawing.Point(3, 3);
            this.cbxInclSameKey.Name = "cbxInclSameKey";
            this.cbxInclSameKey.Size = new System.Drawing.Size(122, 17);
            this.cbxInclSameKey.TabIndex = 0;
            this.cbxInclSameKey.Text = "including same Keys";
            this.cbxInclSameKey.UseVisualStyleBackColor = true;
            this.cbxInclSameKey.CheckedChanged += new System.EventHandler(this.cbxInclSameKey_CheckedChanged);
            // 
            // cbxInclSameValue
            // 
            this.cbxInclSameValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxInclSameValue.AutoSize = true;
            this.cbxInclSameValue.Checked = true;
            this.cbxInclSameValue.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxInclSameValue.Location = new System.Drawing.Point(131, 3);
            this.cbxInclSameValue.Name = "cbxInclSameValue";
            this.cbxInclSameValue.Size = new System.Drawing.Size(368, 17);
            this.cbxInclSameValue.TabIndex = 1;
            this.cbxInclSameValue.Text = "including same Values";
            this.cbxInclSameValue.UseVisualStyleBackColor = true;
            this.cbxInclSameValue.CheckedChanged += new System.EventHandler(this.cbxInclSameValue_CheckedChanged);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.cbxInclSameValue, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.cbxInclSameKey, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.datagrdDictionaries, 0, 1);
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(502, 284);
            this.tableLayoutPanel.TabIndex = 3;
            // 
            // datagrdDictionaries
            // 
            this.datagrdDictionaries.AllowExcelExport = false;
            this.datagrdDictionaries.AllowUserToAddRows = false;
            this.datagrdDictionaries.AllowUserToDeleteRows = false;

            this.datagrdDictionaries.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(240)))), ((int)(((byte)(255)))));

            this.datagrdDictionaries.AutoGeneratedColumns = true;
            this.datagrdDictionaries.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.None;
            this.datagrdDictionaries.Autosizing = false;
            this.datagrdDictionaries.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.datagrdDictionaries.ColumnCount = 0;
            this.datagrdDictionaries.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            this.tableLayoutPanel.SetColumnSpan(this.datagrdDictionaries, 2);
            this.datagrdDictionaries.CustomMenuText = null;
            this.datagrdDictionaries.CustomMenuText2 = null;
            this.datagrdDictionaries.CustomMenuText3 = null;
            this.datagrdDictionaries.DataSource = null;
            this.datagrdDictionaries.Delimitter = ", ";
            this.datagrdDictionaries.Dock = System.Windows.Forms.DockStyle.Fill;
            this.datagrdDictionaries.EnableInfo = false;
            this.datagrdDictionaries.ExtendColumns = false;
            this.datagrdDictionaries.ExtendLastCol = false;
            this.datagrdDictionaries.FirstDisplayedCell = null;
            this.datagrdDictionaries.FormatDecimal = "#,##0.00";
            this.datagrdDictionaries.FormatDouble = "#,##0";
            this.datagrdDictionaries.FormatInteger = "#,###";
            this.datagrdDictionaries.FrozenCols = 0;
            this.datagrdDictionaries.GridColor = System.Drawing.SystemColors.Control;
            this.datagrdDictionaries.HighlightCellBackColor = System.Drawing.Color.Yellow;
            this.datagrdDictionaries.Highlightmode = TorletixDataGridView.HighlightMode.Row;
            this.datagrdDictionaries.InfoAutomaticMode = org.torletix.controls.FilteredDataGridView.FilteredDataGridView.InfoAutoMode.None;
            this.datagrdDictionaries.KeepFilter = false;
            this.datagrdDictionaries.KeepSort = false;
            this.datagrdDictionaries.KeyColumns = null;
            this.datagrdDictionaries.Location = new System.Drawing.Point(3, 26);
            this.datagrdDictionaries.MaxColSize = 0;
            this.datagrdDictionaries.MaxToolTipLineLength = 80;
            this.datagrdDictionaries.MinimizeColumns = false;
            this.datagrdDictionaries.MinimizedMargin = 6;
            this.datagrdDictionaries.MultiSelect = true;
            this.datagrdDictionaries.Name = "datagrdDictionaries";
            this.datagrdDictionaries.RowHeadersVisible = true;
            this.datagrdDictionaries.RowHeight = 18;
            this.datagrdDictionaries.RowTemplate.Height = 18;
            this.datagrdDictionaries.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.datagrdDictionaries.ShowCellToolTips = true;
            this.datagrdDictionaries.ShowWrappedToolTips = false;
            this.datagrdDictionaries.Size = new System.Drawing.Size(496, 255);
            this.datagrdDictionaries.SuspendFormat = false;
            this.datagrdDictionaries.TabIndex = 2;
            this.datagrdDictionaries.ToolTipColumn = null;
            this.datagrdDictionaries.TranslationDictionarys = null;
            //
            // KeyValueDictionaryComparer
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "KeyValueDictionaryComparer";
            this.Size = new System.Drawing.Size(502, 284);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.datagrdDictionaries)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.CheckBox cbxInclSameKey;
        private System.Windows.Forms.CheckBox cbxInclSameValue;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private org.torletix.controls.FilteredDataGridView.FilteredDataGridView datagrdDictionaries;

    }
}

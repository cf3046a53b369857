/*
 * Modal dialog that asks for one value per script placeholder. For exportable analyses it also
 * asks whether to show the result first or export it straight to Excel (optionally with decimals)
 * or to CSV. The runtime layout is built in code from the placeholder list, giving each
 * placeholder a label and a text box on a 52-pixel row. The designer layout is used only in design
 * mode. After OK, the caller reads ParameterMap and the export flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace org.torletix.controls.gui.DynamicMenu
{
    public class QueryParameter : Form
    {
        private Button _btnOk;
        private Button _btnCancel;
        private IContainer components = null;
        private Label _lblName;
        private TextBox _txtInput;
        /// <summary>
        /// Keyed by the raw placeholder text, so a placeholder that appears twice in the script
        /// makes Add throw.
        /// </summary>
        private readonly Dictionary<string, TextBox> _textBoxes = new Dictionary<string, TextBox>();
        private readonly RadioButton _btnDisplayFirst = new RadioButton();
        private readonly RadioButton _btnDirectExportExcel = new RadioButton();
        private readonly RadioButton _btnDirectExportCsv = new RadioButton();
        private readonly CheckBox _chkWithDecimals = new CheckBox();

        public QueryParameter(List<string> parameter, bool isExportable)
        {
            if (DesignMode)
            {
                InitializeComponent();
                return;
            }
            InitializeComponent(parameter, isExportable);
        }

        /// <summary>
        /// A placeholder written as "Name;Default" shows Name as the label and Default as the
        /// preset text. Height is 50, plus 52 per placeholder, plus 26 when exportable; two
        /// placeholders with export options give 180, with the buttons at 145.
        /// </summary>
        private void InitializeComponent(List<string> parameter, bool isExportable)
        {
            SuspendLayout();
            var i = 0;
            foreach (var item in parameter)
            {
                var split = item.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                var lblName = new Label
                    {
                        AutoSize = true,
                        Location = new System.Drawing.Point(12, 9 + i * 52),
                        Name = "lblName" + i,
                        Size = new System.Drawing.Size(45, 13),
                        TabIndex = i * 2,
                        Text = split[0]
                    };
                Controls.Add(lblName);
                var textBox = new TextBox();
                if (split.Length > 1)
                {
                    textBox.Text = split[1];
                }
                textBox.Anchor = (((AnchorStyles.Top | AnchorStyles.Left)
                            | AnchorStyles.Right));
                textBox.Location = new System.Drawing.Point(12, 25 + i * 52);
                textBox.Name = "text" + i;
                textBox.Size = new System.Drawing.Size(520, 20);
                textBox.TabIndex = i * 2 + 1;
                Controls.Add(textBox);
                _textBoxes.Add(item, textBox);
                i++;
            }
            if (isExportable)
            {
                _btnDisplayFirst.Text = "Ergebnis erst anzeigen";
                _btnDisplayFirst.Width = 140;
                _btnDisplayFirst.Location = new System.Drawing.Point(12, 9 + i * 52);
                _btnDisplayFirst.Checked = true;
                Controls.Add(_btnDisplayFirst);
                _btnDirectExportExcel.Text = "Ergebnis direkt exportieren (Excel)";
                _btnDirectExportExcel.Width = 200;
                _btnDirectExportExcel.Location = new System.Drawing.Point(155, 9 + i * 52);
                Controls.Add(_btnDirectExportExcel);
                _chkWithDecimals.Text = "mit Dezimalstellen";
                _chkWithDecimals.Width = 180;
                _chkWithDecimals.Location = new System.Drawing.Point(174, 31 + i * 52);
                Controls.Add(_chkWithDecimals);
                _btnDirectExportCsv.Text = "Ergebnis direkt exportieren (CSV)";
                _btnDirectExportCsv.Width = 200;
                _btnDirectExportCsv.Location = new System.Drawing.Point(355, 9 + i * 52);
                Controls.Add(_btnDirectExportCsv);
            }
            var height = 50 + 52 * parameter.Count + (isExportable ? 26 : 0);
            _btnOk = new Button();
            _btnCancel = new Button();
            _btnOk.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
            _btnOk.Location = new System.Drawing.Point(376, height - 35);
            _btnOk.Name = "_btnOk";
            _btnOk.Size = new System.Drawing.Size(75, 23);
            _btnOk.TabIndex = i * 2;
            _btnOk.Text = "Ok";
            _btnOk.UseVisualStyleBackColor = true;
            _btnOk.Click += BtnOkClick;
            //
            // _btnCancel
            //
            _btnCancel.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
            _btnCancel.DialogResult = DialogResult.Cancel;
            _btnCancel.Location = new System.Drawing.Point(457, height - 35);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Size = new System.Drawing.Size(75, 23);
            _btnCancel.TabIndex = i * 2 + 1;
            _btnCancel.Text = "Abbrechen";
            _btnCancel.UseVisualStyleBackColor = true;
            //
            // QueryParameter
            //
            AcceptButton = _btnOk;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _btnCancel;
            ClientSize = new System.Drawing.Size(560, height);
            Controls.Add(_btnCancel);
            Controls.Add(_btnOk);
            Name = "QueryParameter";
            Text = "Parametereingabe";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Builds a fresh dictionary on each read, pairing the full placeholder text with what the
        /// user typed.
        /// </summary>
        public Dictionary<string, string> ParameterMap
        {
            get
            {
                var result = new Dictionary<string, string>();
                foreach (var keyValue in _textBoxes)
                {
                    result.Add(keyValue.Key, keyValue.Value.Text);
                }
                return result;
            }
        }

        /// <summary>
        /// When the analysis is not exportable these radio buttons are never added and stay
        /// unchecked, so both export flags read false.
        /// </summary>
        public bool IsDirectExportExcel
        {
            get
            {
                return _btnDirectExportExcel.Checked;
            }
        }

        public bool WithDecimals
        {
            get
            {
                return _chkWithDecimals.Checked;
            }
        }

        public bool IsDirectExportCsv
        {
            get
            {
                return _btnDirectExportCsv.Checked;
            }
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            // Sets the result that ShowDialog returns; Cancel gets its result from the button's
            // DialogResult.
            DialogResult = DialogResult.OK;
            Close();
        }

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _lblName = new System.Windows.Forms.Label();
            _txtInput = new System.Windows.Forms.TextBox();
            _btnOk = new System.Windows.Forms.Button();
            _btnCancel = new System.Windows.Forms.Button();
            SuspendLayout();
            //
            // _lblName
            //
            _lblName.AutoSize = true;
            _lblName.Location = new System.Drawing.Point(12, 9);
            _lblName.Name = "_lblName";
            _lblName.Size = new System.Drawing.Size(45, 13);
            _lblName.TabIndex = 0;
            _lblName.Text = "lblName";
            //
            // _txtInput
            //
            _txtInput.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            _txtInput.Location = new System.Drawing.Point(12, 25);
            _txtInput.Name = "_txtInput";
            _txtInput.Size = new System.Drawing.Size(510, 20);
            _txtInput.TabIndex = 1;
            //
            // _btnOk
            //
            _btnOk.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            _btnOk.Location = new System.Drawing.Point(366, 64);
            _btnOk.Name = "_btnOk";
            _btnOk.Size = new System.Drawing.Size(75, 23);
            _btnOk.TabIndex = 2;
            _btnOk.Text = "Ok";
            _btnOk.UseVisualStyleBackColor = true;
            //
            // _btnCancel
            //
            _btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            _btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _btnCancel.Location = new System.Drawing.Point(447, 64);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Size = new System.Drawing.Size(75, 23);
            _btnCancel.TabIndex = 3;
            _btnCancel.Text = "Abbrechen";
            _btnCancel.UseVisualStyleBackColor = true;
            //
            // QueryParameter
            //
            AcceptButton = _btnOk;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = _btnCancel;
            ClientSize = new System.Drawing.Size(534, 99);
            Controls.Add(_btnCancel);
            Controls.Add(_btnOk);
            Controls.Add(_txtInput);
            Controls.Add(_lblName);
            Name = "QueryParameter";
            Text = "QueryParameter";
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}

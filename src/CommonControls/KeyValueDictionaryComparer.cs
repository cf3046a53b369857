/*
 * Compares two string dictionaries and lists rows of four strings in a filtered grid: key and
 * value from A, then key and value from B. Keys found only in A fill the left pair, and keys found
 * only in B fill the right pair. Keys found in both are added only while the key box is checked,
 * and only those with different values unless the value box is checked too. The last pair of
 * dictionaries is kept, so each checkbox change rebuilds the grid.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using org.torletix.controls.structures;

#endregion

namespace org.torletix.controls.CommonControls
{
    /// <summary>
    /// compares a dictionary of key and value and splits shows missing entries and different values
    /// </summary>
    public partial class KeyValueDictionaryComparer : UserControl
    {
        public KeyValueDictionaryComparer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Label for column "Key"
        /// </summary>
        public String KeyLabel
        {
            get { return cbxInclSameKey.Text; }
            set { cbxInclSameKey.Text = value; }
        }

        public Boolean KeyFilter
        {
            get { return this.cbxInclSameKey.Checked; }
            set { this.cbxInclSameKey.Checked = value; }
        }

        public String ValueLabel
        {
            get { return cbxInclSameValue.Text; }
            set { cbxInclSameValue.Text = value; }
        }

        public Boolean ValueFilter
        {
            get { return this.cbxInclSameValue.Checked; }
            set { this.cbxInclSameValue.Checked = value; }
        }

        public System.Data.DataTable DataSource
        {
            // The grid's source is cast to DataTable, so a source of any other type makes this
            // getter throw.
            get { return (System.Data.DataTable)this.datagrdDictionaries.DataSource; }
        }

        /// <summary>
        /// These start empty, so a checkbox change before any comparison builds an empty grid.
        /// </summary>
        private Dictionary<string, string> _dictionaryA = new Dictionary<string, string>();
        private Dictionary<string, string> _dictionaryB = new Dictionary<string, string>();

        public void CompareDictionaries(IDictionary<string, string> dictionaryA, IDictionary<string, string> dictionaryB)
        {
            // The casts need a real Dictionary; any other IDictionary implementation throws
            // InvalidCastException here.
            _dictionaryA = (Dictionary<string, string>)dictionaryA;
            _dictionaryB = (Dictionary<string, string>)dictionaryB;
            _CompareDictionaries(_dictionaryA, _dictionaryB);
        }

        /// <summary>
        /// compares two dictionaries containing a key and value
        /// </summary>
        /// <param name="dictionaryA"></param>
        /// <param name="dictionaryB"></param>
        public void _CompareDictionaries(IDictionary<string, string> dictionaryA, IDictionary<string, string> dictionaryB)
        {
            // With A = {x:1, y:2}, B = {y:3, z:4}, the key box checked and the value box
            // unchecked, the rows are (x,1,"",""), ("","",z,4), then (y,2,y,3).
            List<Quadruple<string, string, string, string>> comparisonDgvRows = (from kvp in dictionaryA
                                where dictionaryB.ContainsKey(kvp.Key) == false
                                select new Quadruple<string, string, string, string>(kvp.Key, kvp.Value.ToString(), "", "")
                                ).ToList();
            comparisonDgvRows.AddRange((from kvp in dictionaryB
                                    where dictionaryA.ContainsKey(kvp.Key) == false
                                    select new Quadruple<string, string, string, string>("", "", kvp.Key, kvp.Value.ToString())
                                    ).ToList());

            if (this.cbxInclSameKey.Checked)
            {
                comparisonDgvRows.AddRange((from kvp in dictionaryA
                                        where dictionaryB.ContainsKey(kvp.Key)
                                        where this.cbxInclSameValue.Checked == true || dictionaryB[kvp.Key] != kvp.Value
                                        select new Quadruple<string, string, string, string>(kvp.Key, kvp.Value.ToString(), kvp.Key, dictionaryB[kvp.Key] != kvp.Value ? dictionaryB[kvp.Key].ToString() : "")
                                        ).ToList()
                                        );
            }
            this.datagrdDictionaries.SetDataSource(comparisonDgvRows, "Text");
        }

        private void cbxInclSameKey_CheckedChanged(object sender, EventArgs e)
        {
            // If the value box was checked, clearing it raises its own CheckedChanged, so the grid
            // is rebuilt twice. The value box can be used only while the key box is checked.
            this.cbxInclSameValue.Checked = false;
            this.cbxInclSameValue.Enabled = this.cbxInclSameKey.Checked;
            this._CompareDictionaries(this._dictionaryA, this._dictionaryB);
        }

        private void cbxInclSameValue_CheckedChanged(object sender, EventArgs e)
        {
            this._CompareDictionaries(this._dictionaryA, this._dictionaryB);
        }


    }

}

using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace org.torletix.controls.util
{
    /// <summary>
    /// Writes a DataTable as CSV: a header line of column names, then one line per row, separated
    /// by the culture's list separator.
    /// </summary>
    public class CsvExporter
    {
        public void Export(DataTable table)
        {
            using (var dialog = new SaveFileDialog { Filter = "CSV-Datei (*.csv)|*.csv", DefaultExt = "csv" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Export(table, dialog.FileName);
                }
            }
        }

        public void Export(DataTable table, string fileName)
        {
            var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            using (var writer = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                writer.WriteLine(string.Join(separator, table.Columns.Cast<DataColumn>().Select(c => Quote(c.ColumnName, separator))));
                foreach (DataRow row in table.Rows)
                {
                    writer.WriteLine(string.Join(separator, row.ItemArray.Select(v => Quote(v + "", separator))));
                }
            }
        }

        /// <summary>
        /// A value holding the separator, a quote or a line break is put in quotes, its quotes doubled.
        /// </summary>
        private static string Quote(string value, string separator)
        {
            if (value.Contains(separator) || value.Contains("\"") || value.Contains("\n") || value.Contains("\r"))
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }
    }
}

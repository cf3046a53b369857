/*
 * Exports a DataTable as a SpreadsheetML workbook. The overload without a file name asks through a
 * save dialog and writes only when the user confirms. The writer emits the mso-application
 * instruction, one style named Number whose format follows ShowDecimals, and a single worksheet.
 * WriteRow then writes the header of column names and one row per data row, marking numeric values
 * with that style.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace org.torletix.controls.util
{
    /// <summary>
    /// Writes a DataTable as an Excel workbook in SpreadsheetML (XML): a header row of column names,
    /// then one row per data row, numbers as numbers.
    /// </summary>
    public class ExcelExporter
    {
        /// <summary>
        /// Every element and attribute is written in this namespace; attributes get the ss prefix
        /// declared on the Workbook.
        /// </summary>
        private const string SpreadsheetNs = "urn:schemas-microsoft-com:office:spreadsheet";

        /// <summary>
        /// Numbers show two decimal places when set, none otherwise.
        /// </summary>
        public bool ShowDecimals { get; set; }

        public void ExportDataTable(DataTable table)
        {
            using (var dialog = new SaveFileDialog { Filter = "Excel-Arbeitsmappe (*.xml)|*.xml", DefaultExt = "xml" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    ExportDataTable(table, dialog.FileName);
                }
            }
        }

        public void ExportDataTable(DataTable table, string fileName)
        {
            using (var writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                writer.WriteStartElement("Workbook", SpreadsheetNs);
                // Namespaced attributes cannot use the default namespace, so binding ss to the
                // same URI makes them come out as ss:ID, ss:Type and so on.
                writer.WriteAttributeString("xmlns", "ss", null, SpreadsheetNs);
                writer.WriteStartElement("Styles", SpreadsheetNs);
                writer.WriteStartElement("Style", SpreadsheetNs);
                writer.WriteAttributeString("ID", SpreadsheetNs, "Number");
                writer.WriteStartElement("NumberFormat", SpreadsheetNs);
                writer.WriteAttributeString("Format", SpreadsheetNs, ShowDecimals ? "0.00" : "0");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("Worksheet", SpreadsheetNs);
                // A table without a name gets the sheet name "Daten".
                writer.WriteAttributeString("Name", SpreadsheetNs, string.IsNullOrEmpty(table.TableName) ? "Daten" : table.TableName);
                writer.WriteStartElement("Table", SpreadsheetNs);
                // The column names are cast to object so the header goes through the same WriteRow
                // as the data, where names count as strings.
                WriteRow(writer, table.Columns.Cast<DataColumn>().Select(c => (object)c.ColumnName));
                foreach (DataRow row in table.Rows)
                {
                    WriteRow(writer, row.ItemArray);
                }
                // Closes Table, Worksheet and Workbook in that order, matching the start elements
                // above.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        private static void WriteRow(XmlWriter writer, System.Collections.Generic.IEnumerable<object> values)
        {
            writer.WriteStartElement("Row", SpreadsheetNs);
            foreach (var value in values)
            {
                // Only these six CLR types count as numbers. Any other value, such as DateTime or
                // DBNull, becomes a string cell; DBNull turns into an empty string.
                var isNumber = value is int || value is long || value is short || value is decimal || value is double || value is float;
                writer.WriteStartElement("Cell", SpreadsheetNs);
                if (isNumber)
                {
                    writer.WriteAttributeString("StyleID", SpreadsheetNs, "Number");
                }
                writer.WriteStartElement("Data", SpreadsheetNs);
                writer.WriteAttributeString("Type", SpreadsheetNs, isNumber ? "Number" : "String");
                // Invariant culture keeps the decimal point a dot whatever the user's culture. For
                // example, 1.20m is written as "1.20", not "1,20".
                writer.WriteString(isNumber ? Convert.ToString(value, CultureInfo.InvariantCulture) : value + "");
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}

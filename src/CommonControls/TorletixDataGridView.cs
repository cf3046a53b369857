/*
 * Extends DataGridView to color cells while they are formatted and to draw one-based row numbers
 * in the row headers. Two tables drive the coloring: highlight rules keyed by column name and then
 * by cell text, and diff pairs that color a cell whose value differs from its partner column in
 * the same row. For each cell with a non-null value, negative int or decimal values get red text,
 * then the diff color applies, and then a matching highlight may override it. SuspendFormat
 * switches all of this off, and the row-number painting follows RowHeadersVisible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace org.torletix.controls.CommonControls
{
  public class TorletixDataGridView : DataGridView
  {
    /// <summary>
    /// Row colors the whole row from the first matching rule, Cell colors only the cell whose own
    /// value matches, and Cols colors the columns named in the matching rule.
    /// </summary>
    public enum HighlightMode
    {
      Row,
      Cell,
      Cols,
    };

    private bool _suspendFormat = false;

    /// <summary>
    /// Outer key is the column tested, inner key the cell text; the value is the color plus a
    /// semicolon-separated list of target columns, used only in Cols mode.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, Tuple<Color, string>>> _highlightInfos
      = new Dictionary<string, Dictionary<string, Tuple<Color, string>>>();

    /// <summary>
    /// Maps a column to its partner column, color and ignore-empty flag; each pair is stored once
    /// in each direction.
    /// </summary>
    private readonly Dictionary<string, Tuple<string, Color, bool>> _diffIndicators
      = new Dictionary<string, Tuple<string, Color, bool>>();

    public TorletixDataGridView()
    {
      DoubleBuffered = true;
      RowPostPaint += new DataGridViewRowPostPaintEventHandler(GrdListRowPostPaint);
      HighlightCellBackColor = Color.Yellow;
      CellFormatting += GrdListCellFormatting;
      AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(224, 240, 255);
      GridColor = SystemColors.Control;
    }

    public bool SuspendFormat
    {
      get { return _suspendFormat; }
      set
      {
        _suspendFormat = value;
        // True detaches both handlers and also makes the formatting handler return early; false
        // attaches them again.
        if (_suspendFormat)
        {
          RowPostPaint -= GrdListRowPostPaint;
          CellFormatting -= GrdListCellFormatting;
        }
        else
        {
          RowPostPaint += new DataGridViewRowPostPaintEventHandler(GrdListRowPostPaint);
          CellFormatting += GrdListCellFormatting;
        }
      }
    }

    /// <summary>
    /// Nothing here assigns this, so at run time it starts as Row, the enum's zero value.
    /// </summary>
    [Description("Set the highlight mode to Row | Cell | Cols")]
    [Category("Setting")]
    [DefaultValue( HighlightMode.Cell )]
    public HighlightMode Highlightmode { get; set; }

    [Description("Default backcolor for highligted cells")]
    [Category("Setting")]
    public Color HighlightCellBackColor { get; set; }

    public void SetHighlight(string colName, string value)
    {
      SetHighlight( colName, value, HighlightCellBackColor, "" );
    }

    public void SetHighlight( string colName, string value, Color color, string colNames = "" )
    {
      if (!_highlightInfos.ContainsKey( colName ))
      {
        _highlightInfos.Add( colName, new Dictionary<string, Tuple<Color, string>>() );
      }
      Dictionary<string, Tuple<Color, string>> highlights = _highlightInfos[colName];
      // A repeated column and value pair replaces the earlier color and column list.
      if (highlights.ContainsKey( value ))
        highlights[value] = new Tuple<Color, string>( color, colNames );
      else
        highlights.Add( value, new Tuple<Color, string>( color, colNames ) );
    }

    public void SetHighlight(string colName, IEnumerable<string> values)
    {
      SetHighlight( colName, values, HighlightCellBackColor, "" );
    }

    public void SetHighlight( string colName, IEnumerable<string> values, Color color, string colNames = "" )
    {
      // Each value gets the same color and target columns.
      foreach (var value in values)
      {
        SetHighlight(colName, value, color, colNames);
      }
    }

    public void ClearHighLight(string colName)
    {
      if (_highlightInfos.ContainsKey( colName ))
        _highlightInfos.Remove( colName );
    }

    public void ClearHighLights()
    {
      _highlightInfos.Clear();
    }

    public void AddDiffIndicator( string colName, string otherName, Color color, bool ignoreEmpty = false )
    {
      // Existing entries are left as they are: after ("A","B",red) a call with ("A","C",blue)
      // keeps A→B red and only adds C→A blue.
      if (!_diffIndicators.ContainsKey( colName ))
        _diffIndicators.Add( colName, new Tuple<string, Color, bool>( otherName, color, ignoreEmpty ) );
      if (!_diffIndicators.ContainsKey( otherName ))
        _diffIndicators.Add( otherName, new Tuple<string, Color, bool>( colName, color, ignoreEmpty ) );
    }

    public void ClearDiffIndicator( string colName )
    {
      if (_diffIndicators.ContainsKey( colName ))
      {
        // The partner's reverse entry is removed as well, unless it belongs to another pair.
        Tuple<string, Color, bool> partner;
        if (_diffIndicators.TryGetValue( _diffIndicators[colName].Item1, out partner ) && partner.Item1 == colName)
          _diffIndicators.Remove( _diffIndicators[colName].Item1 );
        _diffIndicators.Remove( colName );
      }
    }

    public void ClearDiffIndicator()
    {
      _diffIndicators.Clear();
    }

    void GrdListCellFormatting( object sender, DataGridViewCellFormattingEventArgs e )
    {
      if (_suspendFormat) return;

      if (e.RowIndex >= 0)
      {
        // The raw cell value is read, not the formatted e.Value, so tests see the stored data.
        object val = this[e.ColumnIndex, e.RowIndex].Value;

        if (val != null)
        {
          Type type = val.GetType();
          if (type == typeof( Decimal ) || type == typeof( int ))
          {
            double value;
            // The value goes through its string form to a double; if parsing fails it stays 0 and
            // the text keeps WindowText, e.g. -3 gives red and 0 does not.
            double.TryParse( val.ToString(), out value );
            e.CellStyle.ForeColor = value < 0
              ? Color.Red
              : SystemColors.WindowText;
          }

          var colName = Columns[e.ColumnIndex].Name;
          if (_diffIndicators.ContainsKey( colName ))
          {
            var otherName = _diffIndicators[colName].Item1;
            var color = _diffIndicators[colName].Item2;
            bool ignoreEmpty = _diffIndicators[colName].Item3;
            // Appending "" turns null into an empty string, so null and empty count as equal; with
            // ignoreEmpty, "5" against "" leaves the cell uncolored, without it the cell is
            // colored.
            var s = Rows[e.RowIndex].Cells[colName].Value + "";
            var s2 = Rows[e.RowIndex].Cells[otherName].Value + "";
            if (s != s2 && (!ignoreEmpty || (s != "" && s2 != "")))
              e.CellStyle.BackColor = color;
          }

          if (_highlightInfos.Any())
          {
            if (Highlightmode == HighlightMode.Row || Highlightmode == HighlightMode.Cols)
            {
              // Starting from the current back color keeps the diff or row color when no rule
              // matches.
              Color bgColor = e.CellStyle.BackColor;
              // Columns are scanned in grid order, so in Row mode the first matching column wins,
              // and in Cols mode the last matching rule listing this column wins.
              foreach (DataGridViewColumn col in Columns)
              {
                if (!_highlightInfos.ContainsKey( col.Name ))
                  continue;
                string strVal = Rows[e.RowIndex].Cells[col.Name].Value + "";
                if (_highlightInfos[col.Name].ContainsKey( strVal ))
                {
                  if (Highlightmode == HighlightMode.Row)
                  {
                    bgColor = _highlightInfos[col.Name][strVal].Item1;
                    break;
                  }
                  else if (_highlightInfos[col.Name][strVal].Item2.Split( new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries ).Any( name => colName == name ))
                  {
                    bgColor = _highlightInfos[col.Name][strVal].Item1;
                  }
                }
              }
              e.CellStyle.BackColor = bgColor;
            }
            else
            {
              // Cell mode tests only this cell's own column and value.
              if (_highlightInfos.ContainsKey( colName ) && _highlightInfos[colName].ContainsKey( val.ToString() ))
                e.CellStyle.BackColor = _highlightInfos[colName][val.ToString()].Item1;
            }
          }
        }
      }
    }

    /// <summary>
    /// covers row header column
    /// </summary>
    public new bool RowHeadersVisible
    {
      get
      {
        return base.RowHeadersVisible;
      }
      set
      {
        base.RowHeadersVisible = value;
        // Showing the headers attaches the number painter again, and hiding them detaches it.
        if (value)
          RowPostPaint += new DataGridViewRowPostPaintEventHandler(GrdListRowPostPaint);
        else
          RowPostPaint -= new DataGridViewRowPostPaintEventHandler(GrdListRowPostPaint);
      }
    }

    private void GrdListRowPostPaint( object sender, DataGridViewRowPostPaintEventArgs e )
    {
      // The painter detaches itself when the headers are hidden, so it no longer runs for later
      // rows.
      if (!RowHeadersVisible)
      {
        RowPostPaint -= GrdListRowPostPaint;
        return;
      }
      string rowIdx = (e.RowIndex + 1).ToString();
      SizeF sz = e.Graphics.MeasureString( rowIdx, Font );
      // The number ends 3 px inside the header's right edge and is centered vertically in the row.
      e.Graphics.DrawString( rowIdx, Font, Brushes.Black, e.RowBounds.Left + RowHeadersWidth - (sz.Width + 3),
        e.RowBounds.Top + (e.RowBounds.Height - sz.Height) / 2 );
      // Width grows by 7 px for each digit of the row count, e.g. 150 rows gives 20 + 7 × 3 = 41
      // px, and takes effect on the next paint.
      RowHeadersWidth = 20 + 7 * Rows.Count.ToString().Length;
    }
  }
}

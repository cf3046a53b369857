using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace org.torletix.controls.helper
{
  /// <summary>
  /// Chooses one matching strategy from the filter text once, so each row check only runs the
  /// stored delegate. A leading "!" inverts the result of every check.
  /// </summary>
  public class Matcher
  {
    private static readonly List<string> EmptyIgnoreList = new List<string>(); 
    private readonly MatcherDelegate _matcher;
    private Regex _regex;
    double _numVal;
    double _numVal2;
    DateTime _dateVal;
    DateTime _dateVal2;
    string _stringVal;
    string _activeOperator;
    const NumberStyles _styles = NumberStyles.AllowLeadingWhite
                                 | NumberStyles.AllowTrailingWhite
                                 | NumberStyles.AllowLeadingSign
                                 | NumberStyles.AllowDecimalPoint
                                 | NumberStyles.AllowThousands
                                 | NumberStyles.AllowExponent;
    private bool _negate;
    List<string> _ignore;
    private const string HyphenPattern = "^[-]?[a-zA-Z0-9.,]*[ ]*-[ ]*[-]?[a-zA-Z0-9.,]*$";

    string[] operators = new[] { ">", ">=", "<", "<=", "=", "<>" };
    readonly IFormatProvider _format = CultureInfo.CurrentCulture.NumberFormat;

    /// <summary>
    /// create instance
    /// </summary>
    /// <param name="fullFilter"></param>
    public Matcher(string fullFilter)
      : this (fullFilter, EmptyIgnoreList)
    {
    }
    /// <summary>
    /// create instance depending on search operant in filter
    /// </summary>
    /// <param name="fullFilter"></param>
    /// <param name="ignore"></param>
    public Matcher(string fullFilter, List<string> ignore)
    {
      _ignore = ignore  ?? EmptyIgnoreList;
      _negate = fullFilter.StartsWith("!");
      // The "!" is cut off before any other prefix is looked at, so "!@x" is a negated regex and
      // "!>5" a negated comparison.
      var filter = fullFilter.Substring(_negate ? 1 : 0);
      var hyphenRegex = new Regex(HyphenPattern);

      // "@" means the rest is a raw regular expression and bypasses all wildcard translation.
      if (filter.StartsWith("@"))
      {
        SetRegexValues(filter.Substring(1));
        _matcher = RegexMatcher;
      }
      //getting this right is not perfect, but it's ok this way
      else if (hyphenRegex.IsMatch(filter) && filter.IndexOf("-", 1) > 0)
      {
        var index = filter.IndexOf("-", 1);
        var val1 = filter.Substring(0, index).Trim();
        var val2 = filter.Substring(index + 1).Trim();
        // The single "&" makes both parses run, so both fields are filled even when the first
        // parse fails.
        if (DateTime.TryParse(val1, out _dateVal) & DateTime.TryParse(val2, out _dateVal2))
        {
          // A bare end date such as "1.1.2020" is stretched to 23:59:59 of that day, so the whole
          // last day falls inside the range.
          if (_dateVal2.Hour == 0 && _dateVal2.Minute == 0 && _dateVal2.Second == 0)
          {
            _dateVal2 = _dateVal2.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
          }
          _matcher = RangeMatcher;
        }
        // When both halves parse as numbers as well as dates, the number bounds are also set. Both
        // checks lead to the same range matcher, which picks bounds by the type of the row value.
        if (double.TryParse(val1, out _numVal) & double.TryParse(val2, out _numVal2))
        {
          _matcher = RangeMatcher;
        }

        if (_matcher != null)
        {
          // Only a range filter that parsed gets this regex. It is used for row values that are
          // neither dates nor numbers.
          SetSimplifiedRegexValues(filter);
        }
      }
      
      if(_matcher == null)
      {
        // Longer operators are tried first, so ">=" is not read as ">" followed by "=5".
        foreach (string @operator in operators.OrderByDescending(o=>o.Length).ToList())
        {
          if(filter.StartsWith(@operator))
          {
            SetValues(@operator, filter);
            _matcher = OperatorMatcher;
            break;
          }
        }
      }

      if (_matcher == null)
      {
        _matcher = RegexMatcher;
        // The fallback is a wildcard search on the whole filter text.
        SetSimplifiedRegexValues(filter);
      }
    }
    /// <summary>
    /// prepare filter for regex usage
    /// </summary>
    /// <param name="filter"></param>
    private void SetSimplifiedRegexValues(string filter)
    {
      // A trailing "*" is appended unless the filter ends with "$", so plain text acts as a prefix
      // search. Dots are escaped before "?", "+" and "*" add their own dots, so those dots are not
      // escaped again.
      var builder = new StringBuilder(filter, filter.Length * 10);

      //  "a    b" shall match "a    b" but also "a   b" and "ab"
      // replace multiple spaces with "\s*" (matches zero or more spaces)
      if(!filter.EndsWith("$"))
        builder.Append("*");
      //brackets, braces, bars, hash signs and backslashes are plain text, e.g. "(0711) 12"
      foreach (var special in new[] { @"\", "(", ")", "[", "]", "{", "}", "|", "#" })
        builder.Replace(special, @"\" + special);
      //escape dot!
      builder.Replace(".", @"\.");
      //? shall match at most one character
      builder.Replace("?", @".?");
      //% shall match exactly one character
      builder.Replace("%", @".");
      //+ shall match one or more characters
      builder.Replace("+", @".+");
      //* shall match any cahracter, preceding with '.' (e.g. 1.* instead of 1*)
      builder.Replace("*", @".*");
      //match (110) 123 4221 shall also match (110)1234221
      builder.Replace(" ", @"\s*");

      try
      {
        var opt = RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
        _regex = new Regex(builder.ToString(), opt);
      }
      catch (ArgumentException)
      {
        // An invalid pattern becomes an empty regex instead of throwing. Under the full-match rule
        // it then matches only empty values.
        _regex = new Regex("");
      }
    }
    
    /// <summary>
    /// filter value is regex
    /// </summary>
    /// <param name="filter"></param>
    private void SetRegexValues(string filter)
    {
      try
      {
        var opt = RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
        _regex = new Regex(filter, opt);
      }
      catch (ArgumentException)
      {
        _regex = new Regex("");
      }
    }

    /// <summary>
    /// set values for operator match
    /// </summary>
    /// <param name="op"></param>
    /// <param name="filter"></param>
    private void SetValues(string op, string filter)
    {
      _activeOperator = op;
      // The value is upper-cased for the text comparison. A value that does not parse leaves the
      // date at MinValue and the number at 0.
      _stringVal = filter.Substring(op.Length).Trim().ToUpper();
      DateTime.TryParse(_stringVal, out _dateVal);
      double.TryParse(_stringVal, _styles, _format, out _numVal);
    }

    /// <summary>
    /// compares to null and with full match option on
    /// </summary>
    /// <param name="compareObject"></param>
    /// <returns></returns>
    public bool IsFullMatch(object compareObject)
    {
      return _negate ? !_matcher(compareObject) : _matcher(compareObject);
    }
    /// <summary>
    /// compares to null and without full match option on
    /// </summary>
    /// <param name="compareObject"></param>
    /// <returns></returns>
    public bool IsMatch(object compareObject)
    {
      // Null turns into "" through the concatenation. The result is a substring search and does
      // not need a full match.
      var compare = (compareObject + "") ?? "";
      var match = _negate ? !_regex.IsMatch(compare) : _regex.IsMatch(compare);
      compare = removeIgnore(compare);
      if(match || !_ignore.Any())
        return match;
      // The second check runs only when the first failed and ignore strings exist. It looks at the
      // value with every ignore string removed.
      return _negate ? !_regex.IsMatch(compare) : _regex.IsMatch(compare);
    }

    private string removeIgnore(string compare)
    {
      foreach (var ignore in _ignore)
      {
        compare = compare.Replace(ignore, "");
      }
      return compare;
    }

    /// <summary>
    /// regex matcher for compareObject
    /// </summary>
    /// <param name="compareObject"></param>
    /// <returns></returns>
    private bool RegexMatcher(object compareObject)
    {
      // Newlines are removed first. The match counts only if it covers the whole value.
      var compare = ((compareObject + "") ?? "").Replace("\n","");
      var matches = _regex.Match(compare);
      var match = matches.Success && matches.Value == compare;
      if (match || !_ignore.Any())
        return match;
      compare = removeIgnore(compare);
      matches = _regex.Match(compare);
      return matches.Success && matches.Value == compare;

    }
    /// <summary>
    /// operator matcher
    /// </summary>
    /// <param name="compareObject"></param>
    /// <returns></returns>
    bool OperatorMatcher(object compareObject)
    {
      if (compareObject == null)
        return false;
      // A date filter is used only if the filter text parsed as a date. Otherwise a DateTime row
      // value falls through to the text comparison.
      if(compareObject is DateTime && _dateVal > DateTime.MinValue)
        return Compare(_activeOperator, (DateTime)compareObject, _dateVal);
      if(IsNumber(compareObject))
        return Compare(_activeOperator, Convert.ToDouble(compareObject), _numVal);
      // The row value is upper-cased like the filter and compared as text with string CompareTo,
      // so the text comparison ignores case.
      if (_stringVal != null)
        return Compare(_activeOperator, ((compareObject + "") ?? "").ToUpper(), _stringVal);
      return false;
    }
    /// <summary>
    /// range matcher for compare object
    /// </summary>
    /// <param name="compareObject"></param>
    /// <returns></returns>
    bool RangeMatcher(object compareObject)
    {
      if (compareObject == null)
        return false;
      if (compareObject is DateTime)
        return (DateTime)compareObject >= _dateVal && (DateTime)compareObject <= _dateVal2;
      if (IsNumber(compareObject))
        return Convert.ToDouble(compareObject) >= _numVal && Convert.ToDouble(compareObject) <= _numVal2;
      return RegexMatcher(compareObject);      
    }
    /// <summary>
    /// is compareObject a number
    /// </summary>
    /// <param name="propValue"></param>
    /// <returns></returns>
    private bool IsNumber(object propValue)
    {
      // Only these five numeric types are compared by value. Other numeric types such as short or
      // byte are compared as text.
      return propValue is Int32 ||
        propValue is Int64 ||
        propValue is float ||
        propValue is Double ||
        propValue is decimal;
    }
    /// <summary>
    /// comapre value depending on operator
    /// </summary>
    /// <param name="compareOperator"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    private bool Compare(string compareOperator, IComparable x, IComparable y)
    {
      switch (compareOperator)
      {
        case "=":
          return x.CompareTo(y) == 0;
        case ">":
          return x.CompareTo(y) > 0;
        case ">=":
          return x.CompareTo(y) >= 0;
        case "<":
          return x.CompareTo(y) < 0;
        case "<=":
          return x.CompareTo(y) <= 0;
        case "<>":
          return x.CompareTo(y) != 0;
      }
      return false;

    }

  }
}

/*
 * Loads named SQL statements and conditions from XML definition files and expands a small template
 * language in them into final SQL text. Build runs a fixed pipeline:
 * #{if}/#{elseif}/#{else}/#{endif} blocks, then #{cond x ? a : b} inline choices, then #{include
 * name : args}, then #{setvar}/#{getvar} and #<path># insertions, and finally drops blank lines.
 * Each directive handler replaces the first occurrence and calls itself until none is left. Values
 * come from build variables or from objects registered with PutParamObject, read through property
 * paths by reflection. TableInfo separately scans every loaded statement for table names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace org.torletix.controls.sql
{

    public class QueryBuilder
    {
        #region Fields

        /// <summary>
        /// Named condition texts, read only from files whose root is sqldefinition.
        /// </summary>
        private readonly Dictionary<string, string> _conditions = new Dictionary<string, string>();
        /// <summary>
        /// Objects that conditions and #&lt;...&gt;# insertions read from; the key is the first
        /// segment of a dotted path.
        /// </summary>
        private readonly Dictionary<string, object> _paramObjects = new Dictionary<string, object>();
        private readonly Dictionary<string, string> _statements = new Dictionary<string, string>();
        /// <summary>
        /// Variables from #{setvar}; recreated at the start of each BuildIntern, so values never
        /// carry over from one build to the next.
        /// </summary>
        private Dictionary<string, string> _vars;

        #endregion Fields

        #region Constructors

        public QueryBuilder(string file)
        {
            ReadDefinitions(file);
        }

        /// <summary>
        /// Files are read in list order; a statement name that is already loaded keeps its first
        /// definition.
        /// </summary>
        public QueryBuilder(List<string> files)
        {
            foreach (var file in files)
            {
                ReadDefinitions(file);
            }
        }

        #endregion Constructors

        #region Methods

        [Obsolete("Use method PutParamObject instead")]
        public bool AddParamObject(string name, object obj)
        {
            if (!_paramObjects.ContainsKey(name))
            {
                _paramObjects.Add(name, obj);
                return true;
            }
            return false;
        }

        public void PutParamObject(string name, object obj)
        {
            _paramObjects[name] = obj;
        }

        public void RemoveParamObject(string name)
        {
            if (_paramObjects.ContainsKey(name))
            {
                _paramObjects.Remove(name);
            }
        }

        private void ReadDefinitions(string file)
        {
            XDocument doc = XDocument.Load(file);
            // A sqldefinition root reads statements only from statements/statement elements and
            // also reads conditions; any other root takes statement elements at any depth and
            // reads no conditions.
            if (doc.Root.Name.LocalName == "sqldefinition")
            {
                ReadStatements(doc.Root.Descendants("statements").Descendants("statement"));
                ReadConditions(doc);
            }
            else
            {
                ReadStatements(doc.Descendants("statement"));
            }
        }

        private void ReadStatements(IEnumerable<XElement> query)
        {
            foreach (XElement def in query)
            {
                var key = (string)def.Attribute("name");
                try
                {
                    // Elements without a name are skipped. A repeated name makes Dictionary.Add
                    // throw; the exception is caught and shown in a message box, and the first
                    // text is kept.
                    if (!string.IsNullOrWhiteSpace(key))
                    {
                        _statements.Add(key, def.Value.Trim());
                    }
                }
                catch { MessageBox.Show("Statement " + key + " ist bereits vorhanden."); }
            }
        }

        private void ReadConditions(XDocument doc)
        {
            IEnumerable<XElement> conditions = doc.Root.Descendants("conditions").Descendants("condition");
            foreach (XElement def in conditions)
            {
                var key = (string)def.Attribute("name");
                try
                {
                    if (!string.IsNullOrWhiteSpace(key))
                    {
                        _conditions.Add(key, def.Value.Trim());
                    }
                }
                catch { MessageBox.Show("Condition " + key + " ist bereits vorhanden."); }
            }
        }

        public string Build(string statementName)
        {
            // An unknown statementName throws KeyNotFoundException.
            return BuildIntern(_statements[statementName]);
        }

        private string BuildIntern(string statement)
        {
            _vars = new Dictionary<string, string>();
            // Ifs and conds are resolved before includes, so they decide which includes remain.
            // Variables and #<...># values are handled last, over the fully assembled text, so a
            // #{setvar} inside an included statement applies to the whole query.
            string query = HandleIfStatements(statement);
            query = HandleConditions(query);
            query = HandleIncludes(query);
            query = HandleVars(query);
            // Splitting on \n and \r separately with RemoveEmptyEntries, then dropping
            // whitespace-only lines, removes the lines emptied by removed directives; each kept
            // line is rejoined with Environment.NewLine.
            string[] lines = query.Split(new[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
            var sb = new StringBuilder(128);
            foreach (string line in lines)
            {
                if (line.Trim().Length > 0)
                {
                    sb.AppendLine(line);
                }
            }
            return sb.ToString();
        }

        private string HandleIfStatements(string query)
        {
            if (!query.Contains("#{if ")) { return query; }
            var ifStart = query.IndexOf("#{if ");
            var ifEnd = query.IndexOf("}", ifStart + 5);
            // The first #{endif} in the whole text closes the first #{if, so blocks do not nest; a
            // missing #{endif} gives -1 and fails the check below.
            var ifCloser = query.IndexOf("#{endif}");
            if (ifCloser < ifStart || ifCloser < ifEnd)
                throw new ArgumentException("Mismatch of #{if xxx} and #{endif}");

            // For a#{if X}b#{else}c#{endif}d the expression is X and the tail is b#{else}c; the
            // numbers 5 and 8 are the lengths of "#{if " and "#{endif}".
            string expression = query.Substring(ifStart + 5, ifEnd - ifStart - 5);
            string ifTail = query.Substring(ifEnd + 1, ifCloser - ifEnd - 1);

            string ifOutput = GetOutput(expression, ifTail);
            query = query.Substring(0, ifStart) + ifOutput + query.Substring(ifCloser + 8);
            return HandleIfStatements(query);
        }

        private string HandleConditions(string query)
        {
            if (!query.Contains("#{cond ")) { return query; }
            var condStart = query.IndexOf("#{cond ");
            var condEnd = query.IndexOf("}", condStart + 7);
            // The first ? and the first } after the start delimit the parts, so the expression
            // cannot contain ? and the outputs cannot contain }.
            var questionMark = query.IndexOf("?", condStart + 7);
            if (condEnd < condStart || questionMark < condStart || condEnd < questionMark)
                throw new ArgumentException("Mismatch of #{cond xxx ? xxx}");

            string expression = query.Substring(condStart + 7, questionMark - condStart - 7);
            string condTail = query.Substring(questionMark + 1, condEnd - questionMark - 1);

            var colonIndex = condTail.IndexOf(":");
            string output;
            // For #{cond Top > 0 ? "top 10" : ""} the text top 10 is inserted when Top is a number
            // above 0, and nothing otherwise. Quotes are stripped. Without a colon, a false
            // condition inserts an empty string.
            if (EvaluateCondition(expression))
            {
                output = colonIndex < 0
                    ? condTail.Trim().Replace("\"", "")
                    : condTail.Substring(0, colonIndex).Trim().Replace("\"", "");
            }
            else
            {
                output = colonIndex < 0
                    ? ""
                    : condTail.Substring(colonIndex + 1).Trim().Replace("\"", "");
            }
            query = query.Substring(0, condStart) + output + query.Substring(condEnd + 1);
            return HandleConditions(query);
        }

        private string HandleIncludes(string query)
        {
            if (!query.Contains("#{include ")) { return query; }
            var includeStart = query.IndexOf("#{include ");
            var includeEnd = query.IndexOf("}", includeStart + 10);
            if (includeEnd < includeStart)
                throw new ArgumentException("Mismatch of #{include xxx}");

            // Arguments are separated by colons, e.g. #{include paging : 10 : 20} includes
            // statement paging with argument1 10 and argument2 20; more than three arguments
            // throws.
            string[] parts = query.Substring(includeStart + 10, includeEnd - includeStart - 10).Trim().Split(new[] { ":" }, StringSplitOptions.None);
            string statementName = parts[0].Trim();
            if (parts.Length > 4)
                throw new ArgumentException("Illegeal argument count #{include xxx : arg}");
            string argument1 = parts.Length >= 2 ? parts[1].Trim() : null;
            string argument2 = parts.Length >= 3 ? parts[2].Trim() : null;
            string argument3 = parts.Length == 4 ? parts[3].Trim() : null;

            string output = BuildInclude(statementName, argument1, argument2, argument3);
            query = query.Substring(0, includeStart) + output + query.Substring(includeEnd + 1);
            return HandleIncludes(query);
        }

        private string BuildInclude(string statementName, string argument1 = null, string argument2 = null, string argument3 = null)
        {
            // An unknown statement name throws KeyNotFoundException.
            string statement = _statements[statementName];
            // Every #<argumentN># placeholder present needs its argument or an exception is
            // thrown; arguments given but not used are ignored.
            if (statement.Contains("#<argument1>#"))
            {
                if (argument1 == null)
                    throw new ArgumentException("missing argument #{include xxx : arg}");
                statement = statement.Replace("#<argument1>#", argument1);
            }
            if (statement.Contains("#<argument2>#"))
            {
                if (argument2 == null)
                    throw new ArgumentException("missing argument #{include xxx : arg}");
                statement = statement.Replace("#<argument2>#", argument2);
            }
            if (statement.Contains("#<argument3>#"))
            {
                if (argument3 == null)
                    throw new ArgumentException("missing argument #{include xxx : arg}");
                statement = statement.Replace("#<argument3>#", argument3);
            }
            // The included text gets its own if, cond and include passes, so includes may nest;
            // variables and #<...># are left for the outer HandleVars.
            statement = HandleIfStatements(statement);
            statement = HandleConditions(statement);
            statement = HandleIncludes(statement);
            return statement;
        }

        /// <summary>
        /// Public entry that also works before any Build by creating _vars when none exists;
        /// otherwise it uses the variables of the last build.
        /// </summary>
        public string HandleVars(string query)
        {
            if (_vars == null)
            {
                _vars = new Dictionary<string, string>();
            }
            // All #{setvar} directives are collected before any #{getvar} is replaced, so a getvar
            // may appear before its setvar in the text.
            query = SetVars(query);
            query = GetVars(query);
            query = ReplaceProperties(query);
            return query;
        }

        private string SetVars(string query)
        {
            if (!query.Contains("#{setvar ")) { return query; }
            var setStart = query.IndexOf("#{setvar ");
            var setEnd = query.IndexOf("}", setStart + 9);
            var equalSign = query.IndexOf("=", setStart + 9);
            if (setEnd < setStart || equalSign < setStart || setEnd < equalSign)
                throw new ArgumentException("Mismatch of #{setvar xxx}");

            string varName = query.Substring(setStart + 9, equalSign - setStart - 9).Trim();
            // Quotes are stripped, so #{setvar t = "dbo"} stores dbo; the directive itself is
            // removed and leaves nothing behind.
            string varValue = query.Substring(equalSign + 1, setEnd - equalSign - 1).Trim().Replace("\"", "");
            // Setting the same name again with the same value is accepted; a different value
            // throws.
            if (!_vars.ContainsKey(varName))
            {
                _vars.Add(varName, varValue);
            }
            else if (_vars[varName] != varValue)
            {
                throw new ArgumentException("Variable is still defined: " + varName);
            }
            query = query.Substring(0, setStart) + query.Substring(setEnd + 1);
            return SetVars(query);
        }

        private string GetVars(string query)
        {
            if (!query.Contains("#{getvar ")) { return query; }
            var getStart = query.IndexOf("#{getvar ");
            var getEnd = query.IndexOf("}", getStart + 9);
            if (getEnd < getStart)
                throw new ArgumentException("Mismatch of #{getvar xxx}");

            string varname = query.Substring(getStart + 9, getEnd - getStart - 9).Trim();
            // An unknown name throws instead of leaving the directive in place.
            if (!_vars.ContainsKey(varname))
            {
                throw new ArgumentException("Unknown var: " + varname);
            }
            query = query.Substring(0, getStart) + _vars[varname] + query.Substring(getEnd + 1);
            return GetVars(query);
        }

        private string ReplaceProperties(string query)
        {
            if (!query.Contains("#<")) { return query; }
            var start = query.IndexOf("#<");
            var end = query.IndexOf(">#", start + 2);
            if (end < start)
                throw new ArgumentException("Mismatch of #< and #>");

            // The expression goes through GetPropValue, so it may name a build variable, a param
            // object or a dotted property path; a null value inserts an empty string.
            string expression = query.Substring(start + 2, end - start - 2).Trim();
            string output = GetPropValue(expression) + "" ?? "";
            query = query.Substring(0, start) + output + query.Substring(end + 2);
            return ReplaceProperties(query);
        }

        /// <summary>
        /// Returns the text of the first true branch in an if block, moving on through each
        /// #{elseif} with the remaining tail.
        /// </summary>
        private string GetOutput(string expression, string tail)
        {
            int elseIfIdx;
            if (EvaluateCondition(expression))
            {
                // On true, the branch ends at the next #{elseif, or at #{else} if there is none;
                // the tail never holds #{endif}, so without either marker the whole tail is the
                // output.
                int endIdx = tail.IndexOf("#{elseif ");
                if (endIdx < 0)
                {
                    endIdx = tail.IndexOf("#{else}");
                }
                if (endIdx < 0)
                {
                    endIdx = tail.IndexOf("#{endif}");
                }
                if (endIdx >= 0)
                {
                    return tail.Substring(0, endIdx);
                }
                return tail;
            }
            // On false, the code jumps to the next #{elseif and evaluates it against the text
            // after it. For X false and Y true, tail b#{elseif Y}c#{else}d gives c; with no elseif
            // left, the #{else} part or an empty string is returned.
            elseIfIdx = tail.IndexOf("#{elseif ");
            if (elseIfIdx >= 0)
            {
                int elseIfEnd = tail.IndexOf("}", elseIfIdx + 9);
                if (elseIfEnd < 0)
                    throw new ArgumentException("Incorrect #{elseif xxx}");
                expression = tail.Substring(elseIfIdx + 9, elseIfEnd - elseIfIdx - 9);
                tail = tail.Substring(elseIfEnd + 1);
                return GetOutput(expression, tail);
            }
            int elseIdx = tail.IndexOf("#{else}");
            return elseIdx < 0
                ? ""
                : tail.Substring(elseIdx + 7);
        }

        private bool EvaluateCondition(string expression)
        {
            // | is tested before &, so & binds tighter: a & b | c splits into a & b and c, and
            // there is no grouping by parentheses.
            if (expression.Contains("|")) { return EvaluateOrConditions(expression); }
            if (expression.Contains("&")) { return EvaluateAndConditions(expression); }

            // Without an operator the expression is a bare name, which may be negated with !.
            string opr = GetOperator(expression);
            string varname;
            string constValue = "";
            if (opr == "")
            {
                varname = expression.Trim();
                if (varname.StartsWith("!"))
                {
                    opr = "!";
                    varname = varname.Substring(1).Trim();
                }
            }
            else
            {
                var idx = expression.IndexOf(opr);
                varname = expression.Substring(0, idx).Trim();
                constValue = expression.Substring(idx + opr.Length).Trim().Replace("\"", "");
            }
            var propValue = GetPropValue(varname);
            // For a bare name only a bool value counts; any other value, including the string
            // value of a build variable, gives false even when negated.
            if (opr == "" || opr == "!")
            {
                return propValue is bool ? opr == "!"
                    ? !(bool)propValue
                    : (bool)propValue
                    : false;
            }
            if (opr == "==")
            {
                // Equality compares string forms: null becomes "" and the constant loses its
                // quotes, so Name == "abc" matches the value abc.
                return (propValue + "" ?? "") == constValue;
            }
            if (opr == "!=")
            {
                return (propValue + "" ?? "") != constValue;
            }
            // Ordering operators need an int, long, float, double or decimal value and a constant
            // that parses as decimal; otherwise they give false, so they never hold for string
            // build variables.
            if (!IsNumber(propValue)) { return false; }
            decimal compValue;
            if (!decimal.TryParse(constValue, out compValue)) { return false; }
            decimal propValueDecimal;
            if (!decimal.TryParse(propValue + "" ?? "", out propValueDecimal)) { return false; }
            if (opr == ">=")
            {
                return propValueDecimal >= compValue;
            }
            if (opr == ">")
            {
                return propValueDecimal > compValue;
            }
            if (opr == "<=")
            {
                return propValueDecimal <= compValue;
            }
            if (opr == "<")
            {
                return propValueDecimal < compValue;
            }
            return false;
        }

        private static bool IsNumber(object propValue)
        {
            return propValue is int || propValue is long || propValue is float || propValue is double || propValue is decimal;
        }

        private object GetPropValue(string varname)
        {
            PropertyInfo propInfo = null;
            object obj = null;

            // Lookup order: first a build variable of that name. Next, a param object named by the
            // part before the first dot, with the rest as property path. Then a param object with
            // the whole name, then a property of the object registered under an empty name.
            // Anything else throws.
            if (_vars.ContainsKey(varname))
            {
                return _vars[varname];
            }

            int dotIdx = varname.IndexOf(".");
            if (dotIdx > 0 && _paramObjects.ContainsKey(varname.Substring(0, dotIdx)))
            {
                obj = _paramObjects[varname.Substring(0, dotIdx)];
                return GetPropertyValue(varname.Substring(dotIdx + 1), obj);
            }
            if (dotIdx < 0 && _paramObjects.ContainsKey(varname))
            {
                return _paramObjects[varname];
            }
            if (_paramObjects.ContainsKey(""))
            {
                obj = _paramObjects[""];
                propInfo = obj.GetType().GetProperty(varname);
            }
            if (propInfo != null)
            {
                return propInfo.GetValue(obj, null);
            }
            throw new ArgumentException("Unkown variable " + varname + " in condition");
        }

        private static object GetPropertyValue(string varname, object obj)
        {
            object val = null;
            int dotIdx = varname.IndexOf(".");
            if (dotIdx < 0)
            {
                // GetPropValue("Order.Customer.Name") finds param object Order, and the recursion
                // here resolves Customer and then Name, one segment per call.
                return obj.GetType().GetProperty(varname).GetValue(obj, null);
            }
            string first = varname.Substring(0, dotIdx);
            string rest = varname.Substring(dotIdx + 1);
            val = obj.GetType().GetProperty(first).GetValue(obj, null);
            return GetPropertyValue(rest, val);
        }

        private bool EvaluateOrConditions(string expression)
        {
            var result = false;
            // Evaluation stops at the first true part; an empty part, as in a || b, throws.
            foreach (var exp in expression.Split(new[] { "|" }, StringSplitOptions.None))
            {
                if (exp.Trim() == "")
                    throw new ArgumentException("Expression not valid: " + expression);
                result = EvaluateCondition(exp);
                if (result)
                    break;
            }
            return result;
        }

        private bool EvaluateAndConditions(string expression)
        {
            var result = true;
            // Evaluation stops at the first false part; an empty part throws.
            foreach (var exp in expression.Split(new[] { "&" }, StringSplitOptions.None))
            {
                if (exp.Trim() == "")
                    throw new ArgumentException("Expression not valid: " + expression);
                result = EvaluateCondition(exp);
                if (!result)
                    break;
            }
            return result;
        }

        private static string GetOperator(string expression)
        {
            // Two-character operators are tested before their one-character prefixes, so x <= 5 is
            // read as <= and not as <.
            if (expression.Contains("==")) { return "=="; }
            if (expression.Contains("!=")) { return "!="; }
            if (expression.Contains("<=")) { return "<="; }
            if (expression.Contains("<")) { return "<"; }
            if (expression.Contains(">=")) { return ">="; }
            if (expression.Contains(">")) { return ">"; }
            return "";
        }

        public ISet<string> TableInfo()
        {
            ISet<string> tableNames = new SortedSet<string>();
            foreach (string statement in _statements.Values)
            {
                AddTables(tableNames, statement);
            }
            return tableNames;
        }

        public bool HasConditions
        {
            get { return _conditions.Count > 0; }
        }

        private void AddTables(ISet<string> tableNames, string statement)
        {
            // Lowercasing, flattening line breaks and adding a leading space let from, join and
            // merge match as whole words even at the very start. Each part after the first begins
            // with a table reference, so select a from Orders o join Items i yields orders and
            // items.
            string[] parts = (" " + statement.Replace("\r", " ").Replace("\n", " ").ToLower()).Split(new string[] { " from ", " join ", " merge " },
                                                                                                      StringSplitOptions.None);
            if (parts.Length < 2) { return; }
            for (int i = 1; i < parts.Length; i++)
            {
                // The first token is the name; the literal token #<paramliste.dbprefix># is also
                // split out, so a name written right after it stands alone.
                string[] tblParts = parts[i].Split(new string[] { " ", ",", "\t", ";", ")", "#<paramliste.dbprefix>#" }, StringSplitOptions.RemoveEmptyEntries);
                if (!tblParts[0].StartsWith("("))
                {
                    if (tblParts[0] != "tempdb.dbo.sysobjects" && !tblParts[0].StartsWith("#"))
                    { tableNames.Add(tblParts[0]); }
                }
                else
                {
                    // A leading ( marks a nested source: "( x" and "(x" both give x. Names equal
                    // to select, names starting with # or {, and tempdb.dbo.sysobjects are
                    // skipped.
                    string tbl = tblParts[0] == "(" ? tblParts[1] : tblParts[0].Substring(1);
                    if (tbl != "select" && !tbl.StartsWith("#") && !tbl.StartsWith("{") && tbl != "tempdb.dbo.sysobjects")
                    {
                        tableNames.Add(tbl);
                    }
                }
            }
        }

        public string GetCondition(string fieldName)
        {
            if (_conditions.ContainsKey(fieldName))
            {
                // Unknown names yield an empty string. A condition holding #{...} or #<...>#
                // markers is expanded through BuildIntern, which also resets the build variables.
                string result = _conditions[fieldName];
                if (result.Contains("#{") && result.Contains("}") ||
                    result.Contains("#<") && result.Contains(">#"))
                {
                    return BuildIntern(result);
                }
                return result;
            }
            return "";
        }
        #endregion Methods

    }
}

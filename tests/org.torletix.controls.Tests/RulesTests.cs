/*
 * Exercises the query builder, the filter matcher, the static helpers and several small utility
 * types by feeding them fixed inputs and asserting the exact strings, booleans and numbers they
 * return. The query-builder tests share one XML definition and register parameter objects by name.
 * Each later build in a test sees whatever was registered or removed before it. The matcher tests
 * switch the thread culture to German so that dates and decimals parse day-first and with a comma,
 * then restore it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using org.torletix.controls.helper;
using org.torletix.controls.sql;
using org.torletix.controls.structures;
using Xunit;

namespace org.torletix.controls.Tests
{
    public class QueryBuilderTests
    {
        /// <summary>
        /// Parameter object whose properties the templates read by name: Kind, Active and Year at
        /// the top level, and Inner.Year through the nested reference in the props statement.
        /// </summary>
        public class Filter
        {
            public string Kind { get; set; }
            public bool Active { get; set; }
            public int Year { get; set; }
            public Filter Inner { get; set; }
        }

        /// <summary>
        /// Writes the definition to a fresh temporary file on each call, so every test gets its own
        /// builder and its own registered parameters.
        /// </summary>
        private static QueryBuilder Builder()
        {
            var file = Path.GetTempFileName();
            // #&lt;name&gt;# is the XML-escaped form of #<name>#, a placeholder; part puts
            // argument1 in the FROM clause and argument2 in the select list.
            File.WriteAllText(file, @"<sqldefinition>
  <statements>
    <statement name=""kind"">SELECT * FROM fruit WHERE #{if Kind == ""A""}a = 1#{elseif Kind == ""B""}b = 1#{else}c = 1#{endif}</statement>
    <statement name=""cond"">SELECT #{cond Active ? ""x"" : ""y""}, #{cond Year > 2000 ? z}, #{cond !Active ? n}</statement>
    <statement name=""part"">SELECT #&lt;argument2&gt;# FROM #&lt;argument1&gt;# t</statement>
    <statement name=""include"">#{include part : fruit : name} UNION #{include part : tree}</statement>
    <statement name=""included"">#{include part : fruit : name}</statement>
    <statement name=""vars"">#{setvar t = ""dbo.fruit""}#{setvar t = ""dbo.fruit""}SELECT * FROM #{getvar t} JOIN stock s ON s.id = t.id</statement>
    <statement name=""conflict"">#{setvar t = ""a""}#{setvar t = ""b""}SELECT 1</statement>
    <statement name=""prefixed"">SELECT * FROM #&lt;ParamListe.DbPrefix&gt;#sales.orders</statement>
    <statement name=""merge"">MERGE stock.levels AS t USING fruit f ON t.id = f.id WHEN MATCHED THEN DELETE;</statement>
    <statement name=""props"">SELECT * FROM x WHERE year = #&lt;F.Inner.Year&gt;# AND kind = '#&lt;Kind&gt;#'</statement>
  </statements>
  <conditions>
    <condition name=""plain"">year &gt; 2000</condition>
    <condition name=""built"">kind = '#&lt;Kind&gt;#'</condition>
  </conditions>
</sqldefinition>");
            return new QueryBuilder(file);
        }

        [Fact]
        public void BuildsStatementsFromTheirDefinitions()
        {
            var builder = Builder();
            // Registering under the empty name makes the object's properties usable unqualified,
            // as Kind, Active and Year in the templates.
            builder.PutParamObject("", new Filter { Kind = "B", Active = false, Year = 2020 });
            Assert.Equal("SELECT * FROM fruit WHERE b = 1", builder.Build("kind").Trim());
            // With Active false and Year 2020, Active ? "x" : "y" gives y, Year > 2000 ? z gives z
            // and !Active ? n gives n.
            Assert.Equal("SELECT y, z, n", builder.Build("cond").Trim());
            // The object registered as F is read through F.Inner.Year, while the unqualified Kind
            // still comes from the empty-named object, so both registrations coexist.
            builder.PutParamObject("F", new Filter { Inner = new Filter { Year = 1999 } });
            Assert.Equal("SELECT * FROM x WHERE year = 1999 AND kind = 'B'", builder.Build("props").Trim());
            // Setting t twice to the same value is accepted; the conflict statement below shows
            // that a different value is not.
            Assert.Equal("SELECT * FROM dbo.fruit JOIN stock s ON s.id = t.id", builder.Build("vars").Trim());
        }

        [Fact]
        public void IfBranchesAndConditionsFollowTheParameters()
        {
            var builder = Builder();
            builder.PutParamObject("", new Filter { Kind = "A", Active = true, Year = 1990 });
            Assert.Equal("SELECT * FROM fruit WHERE a = 1", builder.Build("kind").Trim());
            // With Active true and Year 1990 the two one-sided cond tags produce nothing, leaving
            // empty items between the commas.
            Assert.Equal("SELECT x, ,", builder.Build("cond").Trim());
            // Registering again under the empty name replaces the object; Kind Z matches neither
            // branch, so the else text c = 1 is used.
            builder.PutParamObject("", new Filter { Kind = "Z" });
            Assert.Equal("SELECT * FROM fruit WHERE c = 1", builder.Build("kind").Trim());
            builder.RemoveParamObject("");
            // With no object registered, evaluating Kind throws ArgumentException instead of
            // treating the property as empty.
            Assert.Throws<ArgumentException>(() => builder.Build("kind"));
        }

        [Fact]
        public void IncludesNeedTheirArgumentsAndVariablesMayNotChange()
        {
            var builder = Builder();
            // included passes fruit as argument1 and name as argument2 and needs no parameter
            // object.
            Assert.Equal("SELECT name FROM fruit t", builder.Build("included").Trim());
            // The second include in this statement passes only tree, so argument2 stays unfilled
            // and the build fails.
            var ex = Assert.Throws<ArgumentException>(() => builder.Build("include"));
            Assert.Contains("missing argument", ex.Message);
            Assert.Throws<ArgumentException>(() => builder.Build("conflict"));
        }

        [Fact]
        public void TableInfoAndConditions()
        {
            var builder = Builder();
            // Table names come from every statement, once each and in this order: sales.orders
            // loses its DbPrefix placeholder, stock.levels comes from the MERGE target. The
            // variable value dbo.fruit and the include argument tree are not listed.
            Assert.Equal(new[] { "fruit", "sales.orders", "stock", "stock.levels", "x" }, builder.TableInfo());
            Assert.True(builder.HasConditions);
            // A plain string works as a parameter too; under the name Kind it fills the
            // placeholder of the built condition.
            builder.PutParamObject("Kind", "A");
            Assert.Equal("year > 2000", builder.GetCondition("plain"));
            Assert.Equal("kind = 'A'", builder.GetCondition("built").Trim());
            // An unknown condition name yields an empty string rather than an exception.
            Assert.Equal("", builder.GetCondition("none"));
        }
    }

    public class MatcherTests
    {
        /// <summary>
        /// Rows show that a plain filter matches as a prefix, and $ anchors the end. ? and + act as
        /// wildcards, but A%fel does not match Afel. A filter does not match inside the value, and
        /// brackets and spaces count literally.
        /// </summary>
        [Theory]
        [InlineData("Ap", "Apfel", true)]
        [InlineData("A?fel$", "Apfel", true)]
        [InlineData("Apfel$", "Apfelsine", false)]
        [InlineData("A%fel", "Afel", false)]
        [InlineData("A+l", "Apfel", true)]
        [InlineData("pfel", "Apfel", false)]
        [InlineData("(0711) 12", "(0711) 1234", true)]
        [InlineData("@^a.*L$", "Apfel", true)]
        [InlineData("5 - 10", 7, true)]
        [InlineData("5 - 10", 10.5, false)]
        [InlineData(">=5", 5, true)]
        [InlineData("<>5", 5L, false)]
        [InlineData(">M", "Zitrone", true)]
        [InlineData("<M", "Zitrone", false)]
        [InlineData("!Ap", "Apfel", false)]
        [InlineData("!>5", 3, true)]
        [InlineData("@[", "", true)]
        [InlineData("@[", "x", false)]
        public void EachKindOfFilter(string filter, object value, bool expected)
        {
            // More rows: a leading @ makes a regular expression that ignores case, and @[ accepts
            // only the empty value. a - b is an inclusive range, comparison operators work on
            // numbers and on strings, and a leading ! negates.
            Assert.Equal(expected, new Matcher(filter).IsFullMatch(value));
        }

        [Fact]
        public void DatesRangesOperatorsSubstringsAndTheIgnoreList()
        {
            // Saved so the finally block can restore it even when an assertion fails.
            var previous = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var range = new Matcher("1.1.2020 - 31.1.2020");
                // 31 January at 18:00 is still inside a range ending 31.1.2020, while 1 February
                // is not.
                Assert.True(range.IsFullMatch(new DateTime(2020, 1, 31, 18, 0, 0)));
                Assert.False(range.IsFullMatch(new DateTime(2020, 2, 1)));
                Assert.True(new Matcher(">1.1.2020").IsFullMatch(new DateTime(2020, 1, 2)));
                // 2,5 is the upper bound itself, and the range includes it.
                Assert.True(new Matcher("1,5 - 2,5").IsFullMatch(2.5));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
            // IsMatch finds the filter inside the value, where IsFullMatch with pfel does not;
            // negation still applies.
            Assert.True(new Matcher("pfel").IsMatch("Apfel"));
            Assert.False(new Matcher("!pfel").IsMatch("Apfel"));
            Assert.False(new Matcher("ab").IsFullMatch("a-b"));
            // Without an ignore list the hyphen in a-b blocks the match; listing "-" lets ab
            // match, and IsMatch finds it after the leading x.
            Assert.True(new Matcher("ab", new List<string> { "-" }).IsFullMatch("a-b"));
            Assert.True(new Matcher("ab", new List<string> { "-" }).IsMatch("x a-b"));
            // A null value fails a comparison filter rather than throwing.
            Assert.False(new Matcher(">5").IsFullMatch(null));
        }
    }

    public class HelperTests
    {
        public class Item
        {
            public string Code { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Depends on the host: the role check uses the group from AccessControlTests.UnixGroup,
        /// and a Unix path comes back unchanged from DetermineUncPath.
        /// </summary>
        [Fact]
        public void AccountRolesAndMachineFacts()
        {
            Assert.Equal(Environment.UserName, Helper.Instance.ShortLoginName);
            Assert.True(Helper.IsInRole(AccessControlTests.UnixGroup()));
            Assert.False(Helper.IsDesigntime);
            Assert.Equal("I", Helper.NetDomainId());
            Assert.False(Helper.IsDrgDomain());
            Assert.True(Helper.DetermineFreeMemory() > 0);
            Assert.Equal("/tmp/datei.txt", Helper.DetermineUncPath("/tmp/datei.txt"));
        }

        [Fact]
        public void ListsBecomeTablesAndCodingTwiceRestoresTheText()
        {
            // Strings become one column named like the table, with one row per string.
            var strings = Helper.ConvertToDataTable(new[] { "a", "b" }, "Codes");
            Assert.Equal("Codes", strings.Columns.Cast<System.Data.DataColumn>().Single().ColumnName);
            Assert.Equal("Codes", strings.TableName);
            Assert.Equal(2, strings.Rows.Count);

            // Objects become one column per public property, typed like the property (Count is
            // int), and one row per object.
            var items = Helper.ConvertToDataTable(new[] { new Item { Code = "x", Count = 2 } });
            Assert.Equal(new[] { "Code", "Count" }, items.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(typeof(int), items.Columns["Count"].DataType);
            Assert.Equal(new object[] { "x", 2 }, items.Rows[0].ItemArray);

            // Coding twice with the same key restores the text, so one call both encodes and
            // decodes.
            var coded = Helper.CodeString("geheimes Wort", "key");
            Assert.NotEqual("geheimes Wort", coded);
            Assert.Equal("geheimes Wort", Helper.CodeString(coded, "key"));
        }
    }

    public class SmallHelpersTests
    {
        [Fact]
        public void FileLoggerWritesDailyFilesWithOptionalStack()
        {
            // A fresh folder per run keeps lines of earlier runs out of the file, which the
            // index-based checks below rely on.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // {Date} becomes the current date as yyyyMMdd, giving one file per day.
            var logger = FileLogger.CreateNew(Path.Combine(folder, "log{Date}.txt"));
            var hour = DateTime.Now.ToString("HH");
            logger.Log("erste Zeile");
            // With LogStack on, the entry is followed by call-stack lines, the first naming this
            // test method after four spaces.
            logger.LogStack = true;
            logger.Log("zweite Zeile");
            var lines = File.ReadAllLines(Path.Combine(folder, "log" + DateTime.Now.ToString("yyyyMMdd") + ".txt"));
            Assert.Matches(@"^\[" + hour + @":\d\d:\d\d\.\d{3}\] erste Zeile$", lines[0]);
            Assert.EndsWith("] zweite Zeile", lines[1]);
            Assert.Equal("    FileLoggerWritesDailyFilesWithOptionalStack ()", lines[2]);
            // The shared Instance has no file set up here, and logging through it must not throw.
            FileLogger.Instance.Log("ohne Datei");
        }

        [Fact]
        public void SemaphorNestsAndClampsAtZero()
        {
            // Set and Reset return the new nesting count: 2 after two Sets, 1 and 0 after Resets,
            // and a further Reset stays at 0; IsSet is true while the count is above zero.
            var semaphor = new Semaphor();
            semaphor.Set();
            semaphor.Set();
            Assert.Equal(1, semaphor.Reset());
            Assert.True(semaphor.IsSet());
            semaphor.Reset();
            Assert.Equal(0, semaphor.Reset());
            Assert.False(semaphor.IsSet());
            Assert.Equal(1, semaphor.Set());
        }

        [Fact]
        public void IntegerRangeGrowsWithItsValues()
        {
            // An empty range includes nothing, not even 0; after adding 5 and -2, 0 between them
            // is inside and 6 is outside.
            var range = new IntegerRange();
            Assert.False(range.RangeIncludes(0));
            range.AddValue(5);
            range.AddValue(-2);
            Assert.True(range.RangeIncludes(0));
            Assert.False(range.RangeIncludes(6));
        }

        [Fact]
        public void ListItemsShowTheirDescriptionAndSortByKey()
        {
            var items = new List<ListItem> { new ListItem("b", "Birne"), new ListItem("a"), new ListItem("B", "groß") };
            // Sorting is by key with uppercase first, giving B, a, b; ToString shows the
            // description, or the key when there is none.
            items.Sort();
            Assert.Equal("B,a,b", string.Join(",", items.Select(i => i.Key)));
            Assert.Equal("groß,a,Birne", string.Join(",", items));
            Assert.Equal("7", new ListItem<int>(7).ToString());
            Assert.Equal("sieben", new ListItem<int>(7, "sieben").ToString());
        }
    }
}

/*
 * Tests DBUtil against the SQL Server behind the StandIn fixture. The first test creates its own
 * tables and goes through insert, parameterised command, query, padded empty result, data set,
 * exclusive command and array storage. The second test registers a named connection with a coded
 * password. It checks that failing queries come back as InvalidOperationException wrapping the
 * SqlException, and that a failure returns its connection to the pool.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using org.torletix.controls.helper;
using org.torletix.controls.sql;
using Xunit;

namespace org.torletix.controls.Tests
{
    [Collection("StandIn")]
    public class DBUtilTests
    {
        private readonly StandInFixture _fixture;

        public DBUtilTests(StandInFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void QueriesCommandsAndStoredArraysReachTheDatabase()
        {
            var db = _fixture.Db;
            db.ExecuteNonQuery("CREATE TABLE dbo.article (arId int IDENTITY(1,1) NOT NULL PRIMARY KEY, arName nvarchar(100) NOT NULL, arPrice decimal(18,2) NULL)");
            // ExecuteSql returns the new identity, so the next insert through a command is
            // expected to get id + 1.
            var id = db.ExecuteSql("INSERT INTO dbo.article (arName, arPrice) VALUES (N'Apfel', 1.25)");
            var command = db.Command("INSERT INTO dbo.article (arName, arPrice) VALUES (@name, @price)");
            command.Parameters.AddWithValue("@name", "Birne");
            command.Parameters.AddWithValue("@price", 2.5m);
            Assert.Equal(id + 1, db.ExecuteSql(command));

            var table = db.Data("SELECT arId, arName, arPrice FROM dbo.article ORDER BY arId");
            Assert.Equal(new object[] { id, "Apfel", 1.25m }, table.Rows[0].ItemArray);
            Assert.Equal("Birne", table.Rows[1]["arName"]);

            // With true, an empty result still yields one row of defaults: "" for strings, 0 for
            // decimals, and default(DateTime) for dates.
            var empty = db.Data("SELECT arName, arPrice FROM dbo.article WHERE arId < 0", true);
            Assert.Equal(new object[] { "", 0m }, empty.Rows[0].ItemArray);
            var noHistory = db.Data("SELECT akhDate, akhUser FROM ico.accessKeyHistory WHERE akhId < 0", true);
            Assert.Equal(new object[] { default(DateTime), "" }, noHistory.Rows[0].ItemArray);

            // Passing a table name returns a DataSet whose table carries that name, and
            // AddTableData adds a second named table to it.
            var ds = db.Data("SELECT arName FROM dbo.article", "Names");
            db.AddTableData(ds, "SELECT COUNT(*) AS n FROM dbo.article", "Count");
            Assert.Equal(2, ds.Tables["Count"].Rows[0]["n"]);
            var exclusive = db.ExclusiveCommand("SELECT arName FROM dbo.article WHERE arPrice > @min");
            exclusive.Parameters.AddWithValue("@min", 2);
            Assert.Equal("Birne", db.Data(exclusive).Rows[0][0]);

            db.ExecuteNonQuery("CREATE TABLE dbo.import (imCode nvarchar(max) NULL, imText nvarchar(max) NULL)");
            // Each inner array becomes one row of the table that the select names, filled column
            // by column.
            db.StoreArrayData("select * from dbo.import", new[] { new[] { "A", "eins" }, new[] { "B", "zwei" } });
            Assert.Equal(new[] { "A|eins", "B|zwei" },
                db.Data("SELECT imCode, imText FROM dbo.import ORDER BY imCode").Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1]));
            // arName is NOT NULL: the database refuses the row, and the caller is told.
            Assert.Throws<InvalidOperationException>(() => db.StoreArrayData("select * from dbo.article", new[] { new[] { null, null, "3" } }));
        }

        [Fact]
        public void NamedConnectionsWithPasswordAndFailingQueries()
        {
            // The password is passed coded by Helper.CodeString, together with the same key it was
            // coded with.
            DBUtil.AddConnctionInfo("coded", "127.0.0.1," + _fixture.Port, "AccessManagerDB", "app",
                Helper.CodeString("pw", "key"), "key");
            var db = DBUtil.Instance("coded");
            Assert.Equal(1, db.Data("SELECT 1 AS one").Rows[0][0]);
            Assert.Equal("AccessManagerDB", db.GetConnection().Database);

            // Data(command) wraps the SqlException in an InvalidOperationException whose message
            // names the missing table.
            var ex = Assert.Throws<InvalidOperationException>(() => db.Data(db.Command("SELECT * FROM dbo.missing")));
            Assert.Contains("dbo.missing", ex.Message);
            Assert.IsType<SqlException>(ex.InnerException);
            Assert.Throws<InvalidOperationException>(() => db.ExecuteSql("INSERT INTO dbo.missing VALUES (1)"));

            // A failing query gives its own connection back: with a pool of one, the next query still gets one.
            var single = DBUtil.Instance("single", _fixture.ConnectionString.Replace("Connect Timeout=10", "Connect Timeout=3;Max Pool Size=1"));
            // Unlike the command overload above, this overload lets the SqlException through
            // unwrapped.
            Assert.Throws<SqlException>(() => single.Data("SELECT * FROM dbo.missing", "Table"));
            Assert.Equal(1, single.Data("SELECT 1 AS one").Rows[0][0]);
        }
    }
}

/*
 * Keeps one shared DBUtil per registered connection name and runs SQL Server queries and commands
 * through it. Connection strings are registered by name with AddConnctionInfo first; Instance then
 * creates and caches the object for that name. Both are kept in static sorted lists that are not
 * locked. Most query and command methods wrap their work in OpenConnectionIfClosed and
 * CloseConnectionIfUnused on the shared connection, with the close in a finally block, while
 * Data(string, string) and ExclusiveCommand each use a fresh connection of their own. Several
 * methods rethrow errors as InvalidOperationException carrying the full inner message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using org.torletix.controls.helper;

namespace org.torletix.controls.sql
{
    public class DBUtil
    {
        #region Fields

        /// <summary>
        /// Cached instances keyed by connection name, created lazily by Instance.
        /// </summary>
        private static SortedList<string, DBUtil> _DBs;
        /// <summary>
        /// Registered connection strings by name; the first string registered for a name is the one
        /// kept.
        /// </summary>
        private static SortedList<string, string> _connectionInfo;
        /// <summary>
        /// The one connection shared by every call on this instance that does not build its own
        /// connection.
        /// </summary>
        private readonly SqlConnection _connection;
        private readonly string _connectionString;
        /// <summary>
        /// Tracks users of _connection: OpenConnectionIfClosed calls Set, and
        /// CloseConnectionIfUnused calls Reset and closes only when IsSet then reports false.
        /// </summary>
        private readonly Semaphor _dbOpen = new Semaphor();
        /// <summary>
        /// Guards the state check together with the Open or Close call on _connection.
        /// </summary>
        private readonly object _lockThis = new object();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The SortedList indexer throws KeyNotFoundException when nothing was registered under
        /// name, so AddConnctionInfo must run before the first Instance call for that name.
        /// </summary>
        private DBUtil(string name)
        {
            _connectionString = _connectionInfo[name];
            _connection = new SqlConnection(_connectionString);
        }

        #endregion Constructors

        #region Methods

        public static void AddConnctionInfo(string name, string server, string dbName)
        {
            // Windows authentication; the application name sent to the server joins the current
            // window user and the product name.
            var connectionString = string.Format("Data Source={0};Initial Catalog={1};Integrated Security=True;" +
                "Connect Timeout=1800;MultipleActiveResultSets=True;Application Name=" +
                Helper.Instance.WindowUser + "@" + Application.ProductName + ";", server, dbName);
            AddConnctionInfo(name, connectionString);
        }

        public static void AddConnctionInfo(string name, string server, string dbName, string user, string part1, string part2)
        {
            // SQL login variant; the password is the result of Helper.CodeString on part1 and
            // part2, not a value passed in directly.
            var connectionString = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2}; " +
                "Password={3};Connect Timeout=18000;MultipleActiveResultSets=True;Application Name=" +
                Helper.Instance.WindowUser + "@" + Application.ProductName + ";", server, dbName, user, Helper.CodeString(part1, part2));
            AddConnctionInfo(name, connectionString);
        }

        public static void AddConnctionInfo(string name, string connectionString)
        {
            if (_connectionInfo == null)
            {
                _connectionInfo = new SortedList<string, string>();
            }
            // A later registration under an existing name is ignored without error, so the earlier
            // string stays in force.
            if (!_connectionInfo.ContainsKey(name))
            {
                _connectionInfo.Add(name, connectionString);
            }
        }

        public static DBUtil Instance(string name)
        {
            if (_DBs == null) { _DBs = new SortedList<string, DBUtil>(); }
            // Only the first call for a name builds the object; later calls return the same cached
            // instance.
            if (!_DBs.ContainsKey(name))
            {
                _DBs.Add(name, new DBUtil(name));
            }

            return _DBs[name];
        }

        public static DBUtil Instance(string name, string connectionString)
        {
            // If name is already registered, this connectionString is ignored and the earlier one
            // is used.
            AddConnctionInfo(name, connectionString);
            return Instance(name);
        }

        public bool OpenConnectionIfClosed()
        {
            // Set comes before the lock, so a concurrent CloseConnectionIfUnused already sees this
            // use when it tests IsSet.
            _dbOpen.Set();
            // Under the lock of CloseConnectionIfUnused, so a close can't run between the check
            // and the open.
            lock (_lockThis)
            {
                if (_connection.State != ConnectionState.Open)
                {
                    // A failed Open is swallowed; callers learn of it only from the returned state
                    // or from the command that fails next.
                    try { _connection.Open(); }
                    catch { }
                }
            }
            return _connection.State == ConnectionState.Open;
        }

        public bool CloseConnectionIfUnused()
        {
            // Pairs with the Set in OpenConnectionIfClosed. IsSet is tested again under the lock
            // because another caller may call Set between the first test and the lock.
            _dbOpen.Reset();
            if (!_dbOpen.IsSet())
            {
                lock (_lockThis)
                {
                    if (!_dbOpen.IsSet() && _connection.State != ConnectionState.Closed)
                    {
                        try { _connection.Close(); }
                        catch { }
                    }
                }
            }
            return _connection.State == ConnectionState.Closed;
        }

        public SqlConnection GetConnection()
        {
            // The caller receives the shared connection already opened; it is not closed here.
            OpenConnectionIfClosed();
            return _connection;
        }

        [STAThread]
        public DataTable Data(string query, bool withDefault = false)
        {
            DataTable tbl = Data(query, "Table").Tables["Table"];
            // The non-short-circuit | still gives this result: with rows, or with withDefault
            // false, the table comes back as read. Only an empty result with withDefault true gets
            // a placeholder row, e.g. a (string Name, int Count) table becomes one row of "" and
            // 0.
            return tbl.Rows.Count > 0 | !withDefault
                ? tbl
                : FillTableWithEmptyData(tbl);
        }

        /// <summary>
        /// Adds exactly one row of neutral values and returns the same table instance it was given.
        /// </summary>
        private DataTable FillTableWithEmptyData(DataTable fillTable)
        {
            var newRow = fillTable.NewRow();
            for (int i = 0; i < fillTable.Columns.Count; i++)
            {
                if (fillTable.Columns[i].DataType == typeof(string))
                {
                    newRow[i] = "";
                }
                else if (fillTable.Columns[i].DataType.IsValueType)
                {
                    // 0 for numbers, false, DateTime.MinValue or Guid.Empty
                    newRow[i] = Activator.CreateInstance(fillTable.Columns[i].DataType);
                }
                else
                {
                    newRow[i] = 0;
                }
            }
            fillTable.Rows.Add(newRow);
            return fillTable;
        }

        public DataTable Data(SqlCommand cmd)
        {
            return Data(cmd, "Table").Tables["Table"];
        }

        public DataSet Data(System.Text.StringBuilder query, string table)
        {
            return Data(query.ToString(), table);
        }

        public DataSet Data(string query, string table)
        {
            // Uses a new private connection instead of _connection, so neither the shared
            // connection nor its Set/Reset tracking is touched; finally closes it even when Fill
            // throws.
            SqlCommand cmd = new SqlCommand(query, new SqlConnection(_connectionString)) { CommandTimeout = 1800 };
            var ds = new DataSet();
            var adapter = new SqlDataAdapter(cmd);
            cmd.Connection.Open();
            try
            {
                // The filled table takes the name passed in; Data(string, bool) reads it back
                // under the name "Table".
                adapter.Fill(ds, table);
            }
            finally
            {
                cmd.Connection.Close();
            }
            return ds;
        }

        /// <summary>
        /// The command keeps the connection it was built with; only the shared connection is opened
        /// around Fill and released again in finally, whether Fill succeeds or not.
        /// </summary>
        public DataSet Data(SqlCommand cmd, string table)
        {
            try
            {
                // Overrides any timeout the caller set on cmd.
                cmd.CommandTimeout = 1800;
                var ds = new DataSet();
                var adapter = new SqlDataAdapter(cmd);
                OpenConnectionIfClosed();
                adapter.Fill(ds, table);
                return ds;
            }
            catch (Exception ex)
            {
                // The message names the database and server of the shared connection, even when
                // cmd was bound to another connection.
                throw new InvalidOperationException("Problem mit dem Zugriff auf " + _connection.Database + 
                    " auf dem Server " + _connection.DataSource + ":" +
                    ex.FullMessage(), ex); 
            }
            finally
            {
                CloseConnectionIfUnused();
            }
        }

        public void AddTableData(DataSet ds, string query, string table)
        {
            // The command is bound to the shared connection, so the open and close around Fill
            // cover it.
            AddTableData(ds, new SqlCommand(query, _connection), table);
        }

        /// <summary>
        /// Adds one more named table to an existing DataSet; errors propagate unwrapped after the
        /// close step has run.
        /// </summary>
        public void AddTableData(DataSet ds, SqlCommand cmd, string table)
        {
            cmd.CommandTimeout = 1800;
            var adapter = new SqlDataAdapter(cmd);
            OpenConnectionIfClosed();
            try
            {
                adapter.Fill(ds, table);
            }
            finally
            {
                CloseConnectionIfUnused();
            }
        }

        public SqlCommand Command(string query)
        {
            // Bound to the shared connection but not opened; the caller must open it, for example
            // with OpenConnectionIfClosed, before executing.
            return new SqlCommand(query, _connection) { CommandTimeout = 1800 };
        }

        public SqlCommand ExclusiveCommand(string query)
        {
            // Each call creates a new private connection that the caller opens, closes and
            // disposes.
            return new SqlCommand(query, new SqlConnection(_connectionString)) { CommandTimeout = 1800 };
        }

        public int ExecuteSql(string sqlString)
        {
            return ExecuteSql(new SqlCommand(sqlString, _connection));
        }

        public int ExecuteSql1(string query)
        {
            SqlCommand cmd = new SqlCommand(query, _connection);
            OpenConnectionIfClosed();
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                CloseConnectionIfUnused();
            }
            // Always returns -1; the affected row count from ExecuteNonQuery is discarded.
            return -1; 
        }

        public int ExecuteSql(SqlCommand command)
        {
            int id = -1;
            try
            {
                // Changes the caller's command in place: its text gains the SCOPE_IDENTITY
                // assignment and its parameters gain @id.
                command.CommandText += "; set @id = SCOPE_IDENTITY()";
                command.Parameters.Add("@id", SqlDbType.Int);
                command.Parameters["@id"].Direction = ParameterDirection.Output;
                OpenConnectionIfClosed();
                command.ExecuteNonQuery();
                object o = command.Parameters["@id"].Value;
                // @id is declared Int, so after an insert it holds the new identity; when no
                // identity was generated it holds DBNull, the test fails and -1 is returned.
                if (o != null && o is int)
                {
                    id = (int)o;
                }
            }
            catch (InvalidCastException) { }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Problems with Database " + ex.FullMessage(), ex);
            }
            finally
            {
                CloseConnectionIfUnused();
            }
            return id;
        }

        public void ExecuteNonQuery(string sqlString)
        {
            ExecuteNonQuery(new SqlCommand(sqlString, _connection));
        }

        public void ExecuteNonQuery(SqlCommand command)
        {
            OpenConnectionIfClosed();
            try
            {
                command.CommandTimeout = 1800;
                command.ExecuteNonQuery();
            }
            finally
            {
                CloseConnectionIfUnused();
            }
        }

        /// <summary>
        /// Put an array of string arrays into a database table.
        /// It is recommended to set all length of all fields in the receiving table to max
        /// and to set the default value of all textfields to "".
        /// </summary>
        /// <param name="select">Use select * from ... to be able to update the table.</param>
        /// <param name="data">The data to be saved.</param>
        public void StoreArrayData(string select, string[][] data)
        {
            DataSet ds = new DataSet();
            try
            {
                // The select defines the columns that are filled. Through SqlCommandBuilder, it
                // also defines the INSERT that Update runs. The builder attaches itself to the
                // adapter, so the object need not be kept.
                SqlDataAdapter adapter = new SqlDataAdapter(select, _connection);
                new SqlCommandBuilder(adapter);
                OpenConnectionIfClosed();
                // Existing rows are loaded as well but stay unchanged, so Update sends only the
                // rows added below.
                adapter.Fill(ds);
                for (int i = 0; i < data.Length; i++)
                {
                    DataRow row = ds.Tables[0].NewRow();
                    // Values go into the columns in select order; an inner array longer than the
                    // column count makes ItemArray throw.
                    row.ItemArray = data[i];
                    ds.Tables[0].Rows.Add(row);
                }
                // All inserts are sent here; an empty data array sends nothing.
                adapter.Update(ds.Tables[0]);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Problems with Database " + ex.FullMessage(), ex);
            }
            finally
            {
                CloseConnectionIfUnused();
            }
        }

        #endregion Methods
    }

}

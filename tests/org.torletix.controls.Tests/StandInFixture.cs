/*
 * Starts a python3 script on a free loopback port and connects to it with a SQL Server connection
 * string. It creates the access tables through DBUtil and hands the connection string to
 * CommonData, so every test in the StandIn collection shares one database process. The process is
 * killed if setup fails and again when the fixture is disposed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using org.torletix.controls.Data;
using org.torletix.controls.sql;
using Xunit;

// The windows of all tests belong to one thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace org.torletix.controls.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/sqlserver) on a free port, creates the access tables
    /// through DBUtil and points CommonData at it.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        private readonly Process _process;

        public StandInFixture()
        {
            // Port 0 lets the OS pick a free port, which is read and released so the script can
            // bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var folder = Path.GetDirectoryName(typeof(StandInFixture).Assembly.Location);
            _process = Process.Start(new ProcessStartInfo("python3", "stubs/tds_standin.py " + Port + " standin.log")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    WorkingDirectory = folder
                });
            try
            {
                // The first output line is awaited before connecting.
                _process.StandardOutput.ReadLine();
                ConnectionString = "Data Source=127.0.0.1," + Port + ";Initial Catalog=AccessManagerDB;User ID=app;Password=pw;Connect Timeout=10";
                Db = DBUtil.Instance("standin", ConnectionString);
                var script = File.ReadAllText(Path.Combine(folder, "Data", "AccessTables.sql"));
                // The script is split at lines holding only GO, and empty pieces are skipped.
                foreach (var batch in Regex.Split(script, @"^GO\s*$", RegexOptions.Multiline))
                {
                    if (batch.Trim() != "")
                    {
                        Db.ExecuteNonQuery(batch);
                    }
                }
            }
            catch
            {
                // Setup failure kills the process so it does not outlive the fixture, then
                // rethrows.
                _process.Kill();
                throw;
            }
            CommonData.ConnectionString = ConnectionString;
        }

        public int Port { get; }

        public string ConnectionString { get; }

        public DBUtil Db { get; }

        public void Dispose()
        {
            _process.Kill();
        }
    }

    /// <summary>
    /// Classes marked [Collection("StandIn")] share one fixture instance.
    /// </summary>
    [CollectionDefinition("StandIn")]
    public class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }
}

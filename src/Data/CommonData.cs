/*
 * Entity Framework context over the access tables. It offers one shared instance, created lazily,
 * or a fresh instance on each call. Both use a connection string that is either set from outside
 * or built from a fixed template.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using org.torletix.controls.helper;

namespace org.torletix.controls.Data
{
    [Serializable]
    public class CommonData : DbContext
    {
        private static CommonData _sharedContext;
        private static string _connectionString;

        /// <summary>
        /// CommandTimeout counts seconds, so 1800 lets each command run for up to 30 minutes.
        /// </summary>
        public CommonData()
            : base(ConnectionString)
        {
            ((IObjectContextAdapter)this).ObjectContext.CommandTimeout = 1800;
        }

        public static CommonData Context()
        {
            // Created on the first call and returned on every later call, so it keeps the
            // connection string in force at that moment. A later change of ConnectionString
            // reaches only contexts created afterwards.
            return _sharedContext ?? (_sharedContext = new CommonData());
        }

        public static CommonData LocalContext()
        {
            return new CommonData();
        }

        public static string ConnectionString
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_connectionString))
                {
                    return _connectionString;
                }
                // Nothing is cached here: without a set value, the string is built again on each
                // read.
                return determineConnectionString();
            }
            set { _connectionString = value; }
        }

        private static string determineConnectionString()
        {
            // The {1} placeholder receives whatever Helper.CodeString returns for its two constant
            // arguments.
            return "Data Source=dbserver.example;Initial Catalog=AccessManagerDB;Persist Security Info=True;User ID=appuser;Password={1};Asynchronous Processing=True;MultipleActiveResultSets=True;Connect Timeout=60"
                .Replace("{1}", Helper.CodeString("<ENCODED_PASSWORD>", "<CODE_KEY>"));
        }

        public DbSet<SpecialAnalysis> SpecialAnalyses { get; set; }

        public DbSet<MapAccessRole> MapAccessRoles { get; set; }

        public DbSet<TorletixApplication> TorletixApplications { get; set; }

        public DbSet<AccessKey> AccessKeys { get; set; }

        public DbSet<UserRole> UserRoles { get; set; }

        public DbSet<Agent> Agents { get; set; }

        public DbSet<SpecialAnalysisHistory> AccessKeyHistories { get; set; }

        public DbSet<TorleTixDatabase> Databases { get; set; }

        public DbSet<MapDatabasesSpecialanalysis> MapDatabasesSpecialanalysises { get; set; }
    }
}

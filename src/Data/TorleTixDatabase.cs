/*
 * Maps ico.listDatabases. Each row holds an application id, two connection strings, property and
 * script text, and an active flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace org.torletix.controls.Data
{
    [Serializable]
    [Table("listDatabases", Schema = "ico")]
    public class TorleTixDatabase
    {
        [Key]
        [Column("dbId")]
        public int Id { get; set; }

        /// <summary>
        /// Plain int column with no navigation or foreign key attribute, so no application entity
        /// is loaded through it.
        /// </summary>
        [Column("dbAppId")]
        public int Applikation { get; set; }

        [Column("dbName")]
        public string Name { get; set; }

        [Column("dbDescription")]
        public string Description { get; set; }

        [Column("dbConnectionStringDRG")]
        public string ConnectionStringDRG { get; set; }

        [Column("dbConnectionStringTorleTix")]
        public string ConnectionStringTorleTix { get; set; }

        [Column("dbProperties")]
        public string Properties { get; set; }

        [Column("dbScripts")]
        public string Scripts { get; set; }

        [Column("dbActive")]
        public bool Active { get; set; }
    }
}

/*
 * Maps the ico.listAccessKey table with Entity Framework attributes. Each access key belongs to
 * one application and can have an optional special analysis, role mappings, history entries and
 * database mappings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace org.torletix.controls.Data
{
    [Serializable]
    [Table("listAccessKey", Schema = "ico")]
    public class AccessKey
    {
        /// <summary>
        /// Starting the three collections as empty lists lets a new key take children through Add
        /// before anything has been loaded.
        /// </summary>
        public AccessKey()
        {
            UserRoleIds = new List<MapAccessRole>();
            AccessKeyHistories = new List<SpecialAnalysisHistory>();
            MapDatabasesSpecialanalysises = new List<MapDatabasesSpecialanalysis>();
        }

        [Key]
        [Column("akId")]
        public int Id { get; set; }

        /// <summary>
        /// Foreign key to listApplication, exposed through the TorletixApplication navigation.
        /// </summary>
        [ForeignKey("TorletixApplication")]
        [Column("akApplicationId")]
        public int TorletixApplicationId { get; set; }

        [Column("akName")]
        public string Name { get; set; }

        [Column("akDescription")]
        public string Description { get; set; }

        /// <summary>
        /// Entity Framework proxies can load virtual navigation properties lazily when lazy loading
        /// is on.
        /// </summary>
        public virtual TorletixApplication TorletixApplication { get; set; }

        public virtual SpecialAnalysis SpecialAnalysis { get; set; }

        public virtual ICollection<MapAccessRole> UserRoleIds { get; set; }

        public virtual ICollection<SpecialAnalysisHistory> AccessKeyHistories { get; set; }

        public virtual ICollection<MapDatabasesSpecialanalysis> MapDatabasesSpecialanalysises { get; set; }
    }
}

/*
 * Maps ico.accessKeyHistory: dated comments with a user, each recorded against one access key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace org.torletix.controls.Data
{
    [Serializable]
    [Table("accessKeyHistory", Schema = "ico")]
    public class SpecialAnalysisHistory
    {
        [Key]
        [Column("akhId")]
        public int Id { get; set; }

        [ForeignKey("AccessKey")]
        [Column("akhAccessKeyId")]
        public int AccessKeyId { get; set; }

        [Column("akhDate")]
        public DateTime Datum { get; set; }

        [Column("akhUser")]
        public string User { get; set; }

        [Column("akhComment")]
        public string Comment { get; set; }

        /// <summary>
        /// Not virtual, so Entity Framework will not lazy-load it; Include or explicit loading is
        /// needed to fill it.
        /// </summary>
        public AccessKey AccessKey { get; set; }
    }
}

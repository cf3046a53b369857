/*
 * Maps ico.SpecialAnalysis: the script and settings attached to an access key, plus the agent
 * assigned to it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace org.torletix.controls.Data
{
    [Serializable]
    [Table("SpecialAnalysis", Schema = "ico")]
    public class SpecialAnalysis
    {
        /// <summary>
        /// The key doubles as the foreign key to AccessKey, so an access key has at most one
        /// special analysis, stored under the key's own id.
        /// </summary>
        [Key]
        [ForeignKey("AccessKey")]
        [Column("saAccessKeyId")]
        public int Id { get; set; }

        [Column("saSequence")]
        public int Sequence { get; set; }

        [Column("saDomain")]
        public string Domain { get; set; }

        [Column("saDatabases")]
        public string Databases { get; set; }

        [Column("saRemunerationDomain")]
        public string RemunerationDomain { get; set; }

        [Column("saScript")]
        public string Script { get; set; }

        [Column("saIsExportable")]
        public bool IsExportable { get; set; }

        [Column("saIsActive")]
        public bool IsActive { get; set; }

        /// <summary>
        /// A non-nullable int, so every row needs an agent.
        /// </summary>
        [ForeignKey("Agent")]
        [Column("saAgentId")]
        public int AgentId { get; set; }

        public virtual AccessKey AccessKey { get; set; }

        public virtual Agent Agent { get; set; }
    }
}

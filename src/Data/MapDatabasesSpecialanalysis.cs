/*
 * Join table linking databases to access keys. DatabaseId and then AccesskeyId form the composite
 * key, so each pairing appears only once.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace org.torletix.controls.Data
{
    [Serializable]
    [Table("mapDatabasesSpecialanalysis", Schema = "ico")]
    public class MapDatabasesSpecialanalysis
    {
        [Key]
        [Column("dsDbid", Order = 0)]
        public int DatabaseId { get; set; }

        [Key]
        [Column("dsAccessKeyId", Order = 1)]
        public int AccesskeyId { get; set; }
    }
}

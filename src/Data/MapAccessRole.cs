/*
 * Join table ico.mapAccessRole that gives a user role a right on an access key. Both ids together
 * form the composite key, in the given Order.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace org.torletix.controls.Data
{
    [Serializable]
    [Table("mapAccessRole", Schema = "ico")]
    public class MapAccessRole
    {
        [Key]
        [Column("arAccessKeyId", Order = 0)]
        public int AccessKeyId { get; set; }

        [Key]
        [Column("arUserRoleId", Order = 1)]
        public int UserRoleId { get; set; }

        [Column("arRight")]
        public string Right { get; set; }
    }
}

/*
 * Maps roles from ico.listUserRole, each tied by foreign key to its application and flagged by
 * IsUser.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace org.torletix.controls.Data
{
    /// <summary>
    /// Role within one application, which TorletixApplicationId links to listApplication.
    /// </summary>
    [Serializable]
    [Table("listUserRole", Schema = "ico")]
    public class UserRole
    {
        [Key]
        [Column("urId")]
        public int Id { get; set; }

        [Column("urName")]
        public string Name { get; set; }

        [Column("urIsUser")]
        public bool IsUser { get; set; }

        /// <summary>
        /// The attribute names the navigation property below, which Entity Framework fills from
        /// this id.
        /// </summary>
        [ForeignKey("TorletixApplication")]
        [Column("urApplicationId")]
        public int TorletixApplicationId { get; set; }

        public virtual TorletixApplication TorletixApplication { get; set; }
    }
}

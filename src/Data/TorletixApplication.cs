/*
 * Maps ico.listApplication: the id and name that access keys and user roles point to by foreign
 * key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace org.torletix.controls.Data
{
    [Serializable]
    [Table("listApplication", Schema = "ico")]
    public class TorletixApplication
    {
        [Key]
        [Column("appId")]
        public int Id { get; set; }

        [Column("appName")]
        public string Name { get; set; }
    }
}

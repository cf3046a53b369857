/*
 * Maps agent rows of listAgent, which has no schema set here, unlike the ico tables. It also
 * builds a display name from the stored name parts.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace org.torletix.controls.Data
{
    [Serializable]
    [Table("listAgent")]
    public class Agent
    {
        [Key]
        [Column("agId")]
        public int Id { get; set; }

        [Column("agLoginName")]
        public string LoginName { get; set; }

        [Column("agFirstName")]
        public string FirstName { get; set; }

        [Column("agLastName")]
        public string LastName { get; set; }

        [Column("agInitials")]
        public string Initials { get; set; }

        [Column("agEMail")]
        public string EMail { get; set; }

        /// <summary>
        /// The column is a short, so only values from -32768 to 32767 fit.
        /// </summary>
        [Column("agPhone")]
        public short Phone { get; set; }

        [Column("agActive")]
        public bool Active { get; set; }

        [Column("agDomainId")]
        public string DomainId { get; set; }

        [NotMapped]
        public string DisplayName
        {
            // Gives "Last, First". With a null or empty last name, the comma is dropped and only
            // FirstName remains.
            get { return LastName + (string.IsNullOrEmpty(LastName) ? "" : ", ") + FirstName; }
        }
    }
}

/*
 * Carries one DateTime that validation limits to the inclusive bounds given in its Range
 * attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;


namespace Scalable.Dtos
{
    [DataContract]
    public class ClockDto
    {
        [DataMember]
        [Required]
        [Range(typeof(DateTime), "1/1/2000", "12/31/2037")]
        public DateTime Now { get; set; }
    }
}

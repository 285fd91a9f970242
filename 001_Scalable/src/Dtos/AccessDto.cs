/*
 * Data contract pairing an access entry's integer Id with its Allow flag.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;


namespace Scalable.Dtos
{
    [DataContract]
    public class AccessDto
    {
        public AccessDto() { }

        /// <summary>
        /// Copies Id and Allow from a UserAccess. The parameterless constructor instead leaves Id
        /// at 0 and Allow false.
        /// </summary>
        public AccessDto(UserAccess access) 
        { 
            Id = access.Id;
            Allow = access.Allow;
        }

        [DataMember]
        [Required]
        public int Id { get; set; }

        [DataMember]
        public bool Allow { get; set; }
    }
}

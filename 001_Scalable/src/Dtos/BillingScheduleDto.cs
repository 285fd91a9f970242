/*
 * Data contract for a named billing schedule holding weekly and monthly schedule lists.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    [DataContract]
    public class BillingScheduleDto
    {
        /// <summary>
        /// Gives both lists empty sequences, so a freshly constructed instance enumerates to
        /// nothing rather than null. DataContractSerializer does not run constructors when it
        /// reads, so deserialized instances can still hold null here.
        /// </summary>
        public BillingScheduleDto()
        {
           Weeklies = Enumerable.Empty<WeeklyBillingScheduleDto>();
           Monthlies = Enumerable.Empty<MonthlyScheduleDto>();
        }

        /// <summary>
        /// With IsRequired = true, reading fails if the Id element is missing.
        /// </summary>
        [DataMember(IsRequired = true)]
        [Required]
        public int Id { get; set; }

        [DataMember]
        [Required(AllowEmptyStrings = false)]
        public string Name { get; set; }

        [DataMember]
        public string Explanation { get; set; }

        [DataMember]
        public IEnumerable<WeeklyBillingScheduleDto> Weeklies { get; set; }

        [DataMember]
        public IEnumerable<MonthlyScheduleDto> Monthlies { get; set; }
    }
}

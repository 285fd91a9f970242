/*
 * Login data: a version string and an AccessLevel that stays null when not sent.
 */
using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    [DataContract]
    public class LoginDto
    {
        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public AccessLevel? Level { get; set; }
    }
}

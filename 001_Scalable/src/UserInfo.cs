/*
 * Represents an editable user record that raises change notifications for its main fields,
 * converts to and from UserDto, and checks usernames and passwords. The length limits are not
 * stored here: they are read by reflection from the StringLength attribute on UserDto's Username
 * and Password properties, so changing those attributes changes the validation. Both checks also
 * require at least one digit and one ASCII letter, and allow only printable ASCII characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Scalable.Dtos;

namespace Scalable
{
    public class UserInfo : NotificationObject, IUserInfo
    {
        private string username = string.Empty;
        private string password = string.Empty;
        /// <summary>
        /// A new record starts as Users, with empty strings and an empty access list instead of
        /// nulls.
        /// </summary>
        private AccessLevel level = AccessLevel.Users;
        private IEnumerable<UserAccess> accesses = Enumerable.Empty<UserAccess>();

        public UserInfo()
        { }

        public UserInfo(UserDto dto)
        {
            Id = dto.Id;
            Username = dto.Username;
            Password = dto.Password;
            Level = dto.Level;
            // Each AccessDto is wrapped and the result is copied into an array, so later changes
            // to the DTO's collection do not reach this record; a null Accesses makes Select
            // throw.
            Accesses = dto.Accesses.Select((a) => new UserAccess(a)).ToArray();
        }

        public Guid Id { get; set; }

        public string Username
        {
            get => username;
            set
            {
                // Setters raise PropertyChanged only when the value actually differs, and strings
                // are compared by content.
                if (username != value)
                {
                    username = value;
                    RaisePropertyChanged(nameof(Username));
                }
            }
        }

        public string Password
        {
            get => password;
            set
            {
                if (password != value)
                {
                    password = value;
                    RaisePropertyChanged(nameof(Password));
                }
            }
        }

        public AccessLevel Level
        {
            get => level;
            set
            {
                if (level != value)
                {
                    level = value;
                    RaisePropertyChanged(nameof(Level));
                }
            }
        }

        public IEnumerable<UserAccess> Accesses
        {
            get => accesses;
            set
            {
                // Compares references, so assigning a new sequence with the same contents still
                // raises a notification.
                if (accesses != value)
                {
                    accesses = value;
                    RaisePropertyChanged(nameof(Accesses));
                }
            }
        }

        /// <summary>
        /// Neither IsLogined nor Id raises a change notification.
        /// </summary>
        public bool IsLogined { get; set; }

        public UserDto AsSendDto(string machineId = null)
        {
            var dto = new UserDto
            {
                Id = Id,
                Username = Username,
                Password = Password,
                Level = Level,
                Accesses = Accesses.Select(x => new AccessDto(x)).ToArray(),
                OwnDevices = !string.IsNullOrEmpty(machineId)
                            ? new[] { new OwnDeviceDto
                            {
                                    // A null or empty machineId yields an empty device list;
                                    // otherwise it must be a GUID string, or new Guid throws.
                                    MachineId = new Guid(machineId)
                            } }
                            : Enumerable.Empty<OwnDeviceDto>()
            };
            return dto;
        }

        public static bool CheckValidUsername(string name)
        {
            // Length is checked first, so a name that is too short never reaches the regex; a null
            // name throws on Length. Only the minimum length is enforced here, not the maximum.
            return name.Length >= MinimumUsername() && new Regex(RegexPattern).IsMatch(name);
        }

        public static bool CheckValidPassword(string password)
        {
            return password.Length >= MinimumPassword() && new Regex(RegexPattern).IsMatch(password);
        }

        public static int MaximumUsername()
        {
            return GetStringLengthAttribute(nameof(Username)).MaximumLength;
        }

        public static int MinimumUsername()
        {
            return GetStringLengthAttribute(nameof(Username)).MinimumLength;
        }

        public static int MaximumPassword()
        {
            return GetStringLengthAttribute(nameof(Password)).MaximumLength;
        }

        public static int MinimumPassword()
        {
            return GetStringLengthAttribute(nameof(Password)).MinimumLength;
        }

        private static System.ComponentModel.DataAnnotations.StringLengthAttribute GetStringLengthAttribute(string propertyName)
        {
            // GetCustomAttribute returns null when the property lacks the attribute, and the
            // Maximum and Minimum methods would then throw NullReferenceException;
            // GetDeclaredProperty looks only at properties declared on UserDto itself.
            return typeof(UserDto).GetTypeInfo().GetDeclaredProperty(propertyName).GetCustomAttribute(typeof(System.ComponentModel.DataAnnotations.StringLengthAttribute)) as System.ComponentModel.DataAnnotations.StringLengthAttribute;
        }

        /// <summary>
        /// Two lookaheads require at least one digit and one ASCII letter, and [!-~]* then allows
        /// only printable ASCII from '!' to '~', so spaces and non-ASCII characters fail; e.g.
        /// "abc123" matches and "abcdef" does not.
        /// </summary>
        private static readonly string RegexPattern = "^(?=.*[0-9])(?=.*[a-zA-Z])[!-~]*$";
    }
}

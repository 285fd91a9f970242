/*
 * Immutable token holding a key, scheme, user id, AccessLevel roles, version, building and machine
 * id, all fixed by the constructor. It compares by value, so two tokens built from the same seven
 * values are equal and hash alike.
 */
using System;

namespace Scalable.Drivers
{
    /// <summary>アクセストークン</summary>
    public class AccessToken : IEquatable<AccessToken>
    {
        /// <summary>コントラクタ</summary>
        public AccessToken(
            string key,
            string scheme,
            string userId,
            AccessLevel roles,
            string version,
            string building,
            string machineId)
        {
            // Values are stored as given; null strings are allowed, and a null field matches only
            // another null in Equals.
            Key = key;
            Scheme = scheme;
            UserId = userId;
            Roles = roles;
            Version = version;
            Building = building;
            MachineId = machineId;
        }

        /// <summary>キー取得</summary>
        public string Key { get; }

        /// <summary>スキーム取得</summary>
        public string Scheme { get; }

        /// <summary>ユーザー名</summary>
        public string UserId { get; }

        /// <summary>Roles取得</summary>
        public AccessLevel Roles { get; }

        /// <summary>バージョン取得</summary>
        public string Version { get; }

        /// <summary>ビル取得</summary>
        public string Building { get; }

        /// <summary>機器ID取得</summary>
        public string MachineId { get; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Exact type check: an instance of a derived type never equals an AccessToken here,
            // even with identical values.
            if (obj.GetType() != typeof(AccessToken))
            {
                return false;
            }
            return Equals(obj as AccessToken);
        }

        public bool Equals(AccessToken other)
        {
            if (other == null)
            {
                return false;
            }

            // Strings compare with ==, which is ordinal and case-sensitive, so keys "abc" and
            // "ABC" are not equal.
            return
                Key == other.Key &&
                Scheme == other.Scheme &&
                UserId == other.UserId &&
                Roles == other.Roles &&
                Version == other.Version &&
                Building == other.Building &&
                MachineId == other.MachineId;
        }

        public override int GetHashCode()
        {
            // XOR of 31 with each field's hash, where a null field adds 0. XOR ignores order, so
            // swapping the Key and Scheme values gives the same hash while Equals returns false,
            // which a hash code is allowed to do.
            return
                31 ^
                (Key == null ? 0 : Key.GetHashCode()) ^
                (Scheme == null ? 0 : Scheme.GetHashCode()) ^
                (UserId == null ? 0 : UserId.GetHashCode()) ^
                Roles.GetHashCode() ^
                (Version == null ? 0 : Version.GetHashCode()) ^
                (Building == null ? 0 : Building.GetHashCode()) ^
                (MachineId == null ? 0 : MachineId.GetHashCode());
        }
    }
}

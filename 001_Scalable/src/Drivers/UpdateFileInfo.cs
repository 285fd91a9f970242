/*
 * Describes an update file by type, name and version, compares by value, and tells whether its
 * version is newer than a given one.
 */
using System;

namespace Scalable.Drivers
{
    /// <summary>ファイルアップデート用の情報</summary>
    public class UpdateFileInfo : IEquatable<UpdateFileInfo>
    {
        /// <summary>コンストラクタ</summary>
        public UpdateFileInfo() {}

        /// <summary>コンストラクタ</summary>
        public UpdateFileInfo(string type, string name, string version)
        {
            Type = type;
            Name = name;
            Version = version;
        }

        /// <summary>ファイルタイプ</summary>
        public string Type { get; }

        /// <summary>ファイルの名称</summary>
        public string Name { get; }

        /// <summary>ファイルのバージョン</summary>
        public string Version { get; }

        /// <summary>バージョンを比較する。</summary>
        public bool CompareVersion(string currentVersion)
        {
            // A file with no version, as from the parameterless constructor, is never reported as
            // newer.
            if (Version == null) return false;
            // System.Version compares part by part as numbers: "1.2.10" against "1.2.9" gives 1
            // and returns true, where a string comparison would rank it lower. A null or
            // unparsable string throws.
            var v = new Version(Version);
            var c = new Version(currentVersion);
            return v.CompareTo(c) == 1;
        }

        public bool Equals(UpdateFileInfo other)
        {
            if (other == null)
            {
                return false;
            }

            return
                Type == other.Type &&
                Name == other.Name &&
                Version == other.Version;
        }

        /// <summary>
        /// Same XOR scheme as AccessToken: each null part contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            return
                31 ^
                (Type == null ? 0 : Type.GetHashCode()) ^
                (Name == null ? 0 : Name.GetHashCode()) ^
                (Version == null ? 0 : Version.GetHashCode());
        }
    }
}

// Stand-in for Realm's RealmConfiguration: names the file the store is written to. The folder is
// settable so that a host or a test can point the store at a folder of its own.
using System;
using System.IO;

namespace Realms
{
    public class RealmConfiguration
    {
        public static string DefaultFolder { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Scalable");

        public static RealmConfiguration DefaultConfiguration { get; } = new RealmConfiguration();

        public ulong SchemaVersion { get; set; }

        public string DatabasePath => Path.Combine(DefaultFolder, "default.realm");
    }
}

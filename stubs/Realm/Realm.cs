// Stand-in for Realm's Realm: a small store of RealmObjects kept in memory, one per file, and
// written whole as JSON (Newtonsoft.Json) to that file after each Write, so that a later start
// reads back what an earlier one saved. Objects handed out by All<T>() are the live instances that
// a later Write changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Realms
{
    public sealed class Realm
    {
        private static readonly Dictionary<string, Realm> Opened = new Dictionary<string, Realm>();

        private readonly string path;
        private readonly JObject stored;
        private readonly Dictionary<string, IList> objects = new Dictionary<string, IList>();

        private Realm(string path)
        {
            this.path = path;
            this.stored = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        public static Realm GetInstance() => GetInstance(RealmConfiguration.DefaultConfiguration);

        public static Realm GetInstance(RealmConfiguration configuration)
        {
            var path = Path.GetFullPath(configuration.DatabasePath);
            lock (Opened)
            {
                if (!Opened.TryGetValue(path, out var realm))
                {
                    realm = new Realm(path);
                    Opened.Add(path, realm);
                }
                return realm;
            }
        }

        public IQueryable<T> All<T>() where T : RealmObject => this.Objects<T>().AsQueryable();

        public T Add<T>(T obj) where T : RealmObject
        {
            this.Objects<T>().Add(obj);
            return obj;
        }

        public void Write(Action action)
        {
            lock (this.objects)
            {
                action();
                foreach (var pair in this.objects)
                {
                    this.stored[pair.Key] = JArray.FromObject(pair.Value);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(this.path));
                File.WriteAllText(this.path, this.stored.ToString());
            }
        }

        private List<T> Objects<T>() where T : RealmObject
        {
            var key = typeof(T).FullName;
            lock (this.objects)
            {
                if (!this.objects.TryGetValue(key, out var list))
                {
                    list = this.stored[key]?.ToObject<List<T>>() ?? new List<T>();
                    this.objects.Add(key, list);
                }
                return (List<T>)list;
            }
        }
    }
}

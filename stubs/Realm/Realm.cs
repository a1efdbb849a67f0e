// Stands in for Realm's Realm class (Realm .NET): the objects of one configuration, kept in memory
// and written to the configuration's file on each commit, so that they survive a restart.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Realms.Schema;

namespace Realms
{
    public class Realm : IDisposable
    {
        private static readonly Dictionary<string, Realm> OpenRealms = new Dictionary<string, Realm>();

        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new StoredPropertiesResolver() });

        private readonly Dictionary<Type, IList> _objects = new Dictionary<Type, IList>();

        private readonly RealmConfiguration _config;

        private Realm(RealmConfiguration config)
        {
            _config = config;
            var stored = Read();
            if (stored != null && stored.SchemaVersion != config.SchemaVersion)
            {
                if (config.ShouldDeleteIfMigrationNeeded)
                    stored = null;
                else
                    config.MigrationCallback?.Invoke(new Migration(), stored.SchemaVersion);
            }
            Fill(stored);
            if (stored?.SchemaVersion != config.SchemaVersion)
                Write();
        }

        /// <summary>
        /// The open realm of this configuration; the first call after Dispose reads it from its file.
        /// </summary>
        public static Realm GetInstance(RealmConfiguration config)
        {
            lock (OpenRealms)
            {
                if (!OpenRealms.TryGetValue(config.DatabasePath, out var realm))
                    OpenRealms[config.DatabasePath] = realm = new Realm(config);
                return realm;
            }
        }

        public Transaction BeginWrite() => new Transaction(this);

        public IQueryable<T> All<T>() where T : RealmObject => ((List<T>)ObjectsOf(typeof(T))).AsQueryable();

        public T Find<T>(string primaryKey) where T : RealmObject => (T)Find(typeof(T), primaryKey);

        public T Find<T>(long? primaryKey) where T : RealmObject => (T)Find(typeof(T), primaryKey);

        /// <summary>
        /// With update, an object of the same primary key is replaced; without, it is an error.
        /// </summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            var objects = ObjectsOf(obj.GetType());
            if (objects.Contains(obj))
                return obj;
            var key = PrimaryKey(obj.GetType());
            var existing = key == null ? null : Find(obj.GetType(), key.GetValue(obj));
            if (existing != null && !update)
                throw new InvalidOperationException($"An object of type {obj.GetType().Name} with primary key {key.GetValue(obj)} already exists.");
            if (existing != null)
                Remove((RealmObject)existing);
            objects.Add(obj);
            obj.IsValid = true;
            return obj;
        }

        public void Remove(RealmObject obj)
        {
            ObjectsOf(obj.GetType()).Remove(obj);
            obj.IsValid = false;
        }

        public void RemoveAll<T>() where T : RealmObject
        {
            foreach (var obj in All<T>().ToList())
                Remove(obj);
        }

        /// <summary>
        /// Closes the realm; its objects stay as last committed in its file.
        /// </summary>
        public void Dispose()
        {
            lock (OpenRealms)
            {
                OpenRealms.Remove(_config.DatabasePath);
            }
        }

        internal void Write()
        {
            lock (_objects)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_config.DatabasePath));
                File.WriteAllText(_config.DatabasePath, Serialized());
            }
        }

        private string Serialized()
        {
            var stored = new StoredRealm { SchemaVersion = _config.SchemaVersion };
            foreach (var objects in _objects)
                stored.Objects[objects.Key.FullName] = JArray.FromObject(objects.Value, Serializer);
            return JsonConvert.SerializeObject(stored);
        }

        /// <summary>
        /// Drops what changed since the last commit by reading the file again; when nothing changed, the objects stay.
        /// </summary>
        internal void Rollback()
        {
            lock (_objects)
                if (!File.Exists(_config.DatabasePath) || File.ReadAllText(_config.DatabasePath) != Serialized())
                    Fill(Read());
        }

        private StoredRealm Read() => File.Exists(_config.DatabasePath)
            ? JsonConvert.DeserializeObject<StoredRealm>(File.ReadAllText(_config.DatabasePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
            : null;

        private void Fill(StoredRealm stored)
        {
            lock (RealmSchema.DefaultTypes)
            {
                // Each table is replaced whole, so that a reader meanwhile finds the old objects or the new, never none.
                foreach (var type in RealmSchema.DefaultTypes)
                {
                    var objects = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
                    if (stored != null && stored.Objects.TryGetValue(type.FullName, out var items))
                        foreach (var item in items)
                            objects.Add(item.ToObject(type, Serializer));
                    lock (_objects)
                        _objects[type] = objects;
                }
            }
        }

        private IList ObjectsOf(Type type)
        {
            lock (_objects)
            {
                if (!_objects.TryGetValue(type, out var objects))
                    _objects[type] = objects = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
                return objects;
            }
        }

        private object Find(Type type, object primaryKey)
        {
            var key = PrimaryKey(type);
            return ObjectsOf(type).Cast<object>().FirstOrDefault(obj => Equals(key.GetValue(obj), primaryKey));
        }

        private static PropertyInfo PrimaryKey(Type type) => type.GetProperties().FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute)));

        private class StoredRealm
        {
            public ulong SchemaVersion { get; set; }

            public Dictionary<string, JArray> Objects { get; set; } = new Dictionary<string, JArray>();
        }

        /// <summary>
        /// Stores the settable properties of a model that are not marked Ignored.
        /// </summary>
        private class StoredPropertiesResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
                => base.CreateProperties(type, memberSerialization).Where(p => p.Writable && !p.AttributeProvider.GetAttributes(typeof(IgnoredAttribute), true).Any()).ToList();
        }
    }
}

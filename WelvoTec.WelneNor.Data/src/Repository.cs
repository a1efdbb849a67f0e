using System.Linq;
using Realms;

namespace WelvoTec.WelneNor.Data
{
    /// <summary>
    /// Reads and writes the stored models in the realm of DbConfiguration. Writes go inside
    /// Transaction() and are kept by its Commit.
    /// </summary>
    public class Repository
    {
        private static Realm Db => Realm.GetInstance(DbConfiguration.Instance);

        public Transaction Transaction() => Db.BeginWrite();

        public IQueryable<T> Query<T>() where T : RealmObject => Db.All<T>();

        public IRealmCollection<T> All<T>() where T : RealmObject => Db.All<T>().AsRealmCollection();

        public T Find<T>(string primaryKey) where T : RealmObject => Db.Find<T>(primaryKey);

        public T Find<T>(long primaryKey) where T : RealmObject => Db.Find<T>(primaryKey);

        public void Insert<T>(T item) where T : RealmObject => Db.Add(item);

        public void Update<T>(T item) where T : RealmObject => Db.Add(item, update: true);

        /// <summary>
        /// A key that is not stored is ignored.
        /// </summary>
        public void Delete<T>(string primaryKey) where T : RealmObject
        {
            var item = Find<T>(primaryKey);
            if (item != null)
                Db.Remove(item);
        }

        public void Delete<T>(T item) where T : RealmObject => Db.Remove(item);

        public void DeleteAll<T>() where T : RealmObject => Db.RemoveAll<T>();
    }
}

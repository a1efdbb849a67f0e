// Stands in for Realm's RealmObject and the model attributes (Realm .NET).
using System;

namespace Realms
{
    public class RealmObject
    {
        /// <summary>
        /// False once the object has been removed from its realm.
        /// </summary>
        public bool IsValid { get; internal set; } = true;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    /// <summary>
    /// A property the realm does not store.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoredAttribute : Attribute
    {
    }
}

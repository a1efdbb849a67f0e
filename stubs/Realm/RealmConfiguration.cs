// Stands in for Realm's RealmConfiguration (Realm .NET): where a realm is kept and its schema version.
using System;
using System.IO;

namespace Realms
{
    public class RealmConfiguration
    {
        public delegate void MigrationCallbackDelegate(Migration migration, ulong oldSchemaVersion);

        /// <summary>
        /// The realm's file: default.realm in the app's data folder.
        /// </summary>
        internal string DatabasePath { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "default.realm");

        public ulong SchemaVersion { get; set; }

        /// <summary>
        /// Runs when the realm is opened with a file of another schema version.
        /// </summary>
        public MigrationCallbackDelegate MigrationCallback { get; set; }

        /// <summary>
        /// With true, a file of another schema version is discarded instead of migrated.
        /// </summary>
        public bool ShouldDeleteIfMigrationNeeded { get; set; }
    }

    // Stands in for Realm's Migration, handed to the migration callback.
    public class Migration
    {
    }
}

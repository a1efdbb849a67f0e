/*
 * Supplies one shared Realm configuration at schema version 15 whose migration callback leaves
 * data unchanged.
 */
using Realms;

namespace WelvoTec.WelneNor.Data
{
    public class DbConfiguration : RealmConfiguration
    {
        private static DbConfiguration _instance;

        private DbConfiguration()
        {
            MigrationCallback = HandleMigration;
            SchemaVersion = 15;
            // With this false, an older database file is migrated through HandleMigration instead
            // of being deleted.
            ShouldDeleteIfMigrationNeeded = false;
        }

        /// <summary>
        /// Created on first access, then reused.
        /// </summary>
        public static DbConfiguration Instance => _instance ?? (_instance = new DbConfiguration());

        private void HandleMigration(Migration migration, ulong oldSchemaVersion)
        {
        }
    }
}

/*
 * Registers the data model classes as Realm default schema types when the assembly's module loads.
 */
using System;

internal class RealmModuleInitializer
{
    /// <summary>
    /// As a module initializer, Initialize runs before other code in the assembly, so these types
    /// are registered before any Realm with the default schema is opened.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    public static void Initialize()
    {
        // The default schema holds these eleven classes; a model class left out of this list is
        // not part of that default set.
        Realms.Schema.RealmSchema.AddDefaultTypes(
            new Type[]
            {
                typeof(WelvoTec.WelneNor.Data.Models.ActiveAnnouncer),
                typeof(WelvoTec.WelneNor.Data.Models.ActiveAlert),
                typeof(WelvoTec.WelneNor.Data.Models.Configuration),
                typeof(WelvoTec.WelneNor.Data.Models.Endpoint),
                typeof(WelvoTec.WelneNor.Data.Models.Favourite),
                typeof(WelvoTec.WelneNor.Data.Models.FavouritePlaceholder),
                typeof(WelvoTec.WelneNor.Data.Models.FeatureUsed),
                typeof(WelvoTec.WelneNor.Data.Models.RecentSearch),
                typeof(WelvoTec.WelneNor.Data.Models.RecentStopFilter),
                typeof(WelvoTec.WelneNor.Data.Models.RecentViewed),
                typeof(WelvoTec.WelneNor.Data.Models.UserProfile)
            });
    }
}

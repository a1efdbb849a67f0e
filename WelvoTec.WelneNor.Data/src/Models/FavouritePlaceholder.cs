using Realms;

namespace WelvoTec.WelneNor.Data.Models
{
    /// <summary>
    /// Whether the placeholder of a favourite type is shown; one per type, keyed by its value.
    /// </summary>
    public class FavouritePlaceholder : RealmObject
    {
        public FavouritePlaceholder()
        {
        }

        public FavouritePlaceholder(FavouriteType type)
        {
            Id = (long)type;
        }

        [PrimaryKey]
        public long Id { get; set; }

        public bool Include { get; set; } = true;
    }
}

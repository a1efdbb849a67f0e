using Realms;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.Data.Models
{
    /// <summary>
    /// A search result the user chose, kept to offer it again.
    /// </summary>
    public class RecentSearch : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }

        public SearchResultType Type { get; set; }

        public VehicleType? VehicleType { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }
    }
}

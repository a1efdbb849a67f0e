using Realms;

namespace WelvoTec.WelneNor.Data.Models
{
    /// <summary>
    /// Present once a feature has been used, keyed by the feature's value.
    /// </summary>
    public class FeatureUsed : RealmObject
    {
        public FeatureUsed()
        {
        }

        public FeatureUsed(Feature feature)
        {
            Id = (long)feature;
        }

        [PrimaryKey]
        public long Id { get; set; }
    }
}

/*
 * Records, once per feature, that the feature has been used, as a row keyed by the feature's
 * numeric value in the local store. HasBeenUsed reports whether that row exists.
 */
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class FeatureUsedService : IFeatureUsedService
    {
        readonly Repository _repository;

        public FeatureUsedService(Repository repository)
        {
            _repository = repository;
        }

        public void MarkAsUsed(Feature feature)
        {
            using (var transaction = _repository.Transaction())
            {
                var result = _repository.Find<FeatureUsed>((long) feature);
                // A commit happens only when a row is inserted. Repeated calls find the row and
                // write nothing.
                if (result == null)
                {
                    _repository.Insert(new FeatureUsed(feature));
                    transaction.Commit();
                }
            }
        }

        public bool HasBeenUsed(Feature feature)
        {
            return _repository.Find<FeatureUsed>((long) feature) != null;
        }
    }
}

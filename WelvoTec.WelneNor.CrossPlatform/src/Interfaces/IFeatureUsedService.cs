/*
 * Records which features have been used and answers whether a given one has.
 */
using WelvoTec.WelneNor.Data.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IFeatureUsedService
    {
        void MarkAsUsed(Feature feature);

        bool HasBeenUsed(Feature feature);
    }
}

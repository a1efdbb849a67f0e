/*
 * Realm record type with no properties of its own.
 */
using Realms;

namespace WelvoTec.WelneNor.Data.Models
{
    public class RecentStopFilter : RealmObject
    {
    }
}

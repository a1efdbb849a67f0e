/*
 * Stored in the realm: one URL string, CaldarelUrl, with no key.
 */
using Realms;

namespace WelvoTec.WelneNor.Data.Models
{
    public class Endpoint : RealmObject
    {
        public string CaldarelUrl { get; set; }
    }
}

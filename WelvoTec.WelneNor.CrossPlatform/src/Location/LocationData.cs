/*
 * Holds two static lookup tables keyed by strings of six digits. Grouping by blank lines is only
 * visual; all entries share a single dictionary.
 */
using System.Collections.Generic;

namespace WelvoTec.WelneNor.CrossPlatform.Location
{
    public static class LocationData
    {
        /// <summary>
        /// Maps a key to an integer value. Keys are compared as exact strings, so leading zeros
        /// matter: "10790" would not match "010790", and a missing key makes the indexer throw,
        /// while TryGetValue does not.
        /// </summary>
        public static readonly Dictionary<string, int> CustomStopRadiuses = new Dictionary<string, int>
        {
            { "010790", 300 },
            { "010788", 325 },
            { "010786", 350 },
            { "010784", 375 },
            { "010782", 400 },
            { "010780", 425 },
            { "010791", 390 },
            { "010789", 406 },
            { "010787", 422 },
            { "010785", 438 },
            { "010783", 454 },
            { "010781", 470 },

            { "000996", 600 },
            { "000997", 597 },
            { "000998", 594 },
            { "000999", 591 },
            { "001001", 608 },
            { "001002", 628 },
            { "001003", 640 },
            { "001004", 642 },
            { "001006", 644 },
            { "001010", 582 },
            { "001011", 584 },
            { "001013", 586 },
            { "001015", 588 },
            { "001009", 608 },
            { "001008", 624 },

            { "000919", 250 },
            { "000929", 550 },

            { "019051", 400 },
        };

        /// <summary>
        /// Maps a key to a string of entries joined by semicolons, each made of colon-separated
        /// parts. A key can carry one entry or several.
        /// </summary>
        public static readonly Dictionary<string, string> SalientStops = new Dictionary<string, string>
        {
            {"010797", "T:Bus:29"},
            {"010798", "T:Bus:29;T:Bus:66"},
            {"001882", "T:Bus:29"},
            {"000168", "T:Bus:40"},
            {"010970", "T:Bus:100"},
            {"005453", "T:Bus:100"},
            {"013081", "T:Bus:161"},
            {"000205", "T:Bus:196"},
            {"004998", "T:Bus:196"},
            {"004999", "T:Bus:196"},
            {"004215", "T:Bus:354"},
            {"010167", "T:Bus:357"},
            {"012045", "T:Bus:367"},
            {"012034", "T:Bus:367"},
            {"001797", "T:Bus:412"},
            {"001802", "T:Bus:412"},
            {"013049", "T:Bus:444"},
            {"311359", "T:Bus:514"},
            {"313468", "T:Bus:514"},
            {"312802", "T:Bus:514"},
            {"319305", "T:Bus:526"},
            {"000082", ""},
            {"312027", "T:Bus:570;T:Bus:571"},
            {"310102", "T:Bus:571"},
            {"301491", "T:Bus:603"},
            {"319514", "T:Bus:603"},
            {"319118", "T:Bus:612"},
            {"302121", "T:Bus:628"},
            {"301499", "T:Bus:628"},
            {"302213", "T:Bus:628"},
            {"301495", "T:Bus:638"},
            {"319943", "T:Bus:638"},
            {"300031", "T:Bus:758"},
            {"300998", "T:Bus:758"},
        };
    }
}

/*
 * Converts SearchResultRelationType values to their serialized strings and back, each name mapping
 * to identical text; any value or string without a case yields null instead of throwing.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    internal static class SearchResultRelationTypeEnumExtension
    {
        
        /// <summary>
        /// Accepts the nullable form, as held by SearchResultRelation.RelationType: null stays
        /// null, otherwise the value is unwrapped and passed to the non-nullable overload.
        /// </summary>
        internal static string ToSerializedValue(this SearchResultRelationType? value)
        {
            if (value == null)
            {
                return null;
            }
            return ((SearchResultRelationType)value).ToSerializedValue();
        }
        
        internal static string ToSerializedValue(this SearchResultRelationType value)
        {
            switch( value )
            {
                case SearchResultRelationType.Self:
                    return "Self";
                case SearchResultRelationType.Parent:
                    return "Parent";
                case SearchResultRelationType.Sibling:
                    return "Sibling";
                case SearchResultRelationType.Child:
                    return "Child";
                case SearchResultRelationType.Stop:
                    return "Stop";
            }
            // Reached only by a numeric value outside the five named members, such as a cast
            // integer.
            return null;
        }
        
        internal static SearchResultRelationType? ParseSearchResultRelationType(this string value)
        {
            switch( value )
            {
                case "Self":
                    return SearchResultRelationType.Self;
                case "Parent":
                    return SearchResultRelationType.Parent;
                case "Sibling":
                    return SearchResultRelationType.Sibling;
                case "Child":
                    return SearchResultRelationType.Child;
                case "Stop":
                    return SearchResultRelationType.Stop;
            }
            // Matching is exact and case-sensitive, so "self" or a null string ends here.
            return null;
        }
    }
}

/*
 * Contract that turns a full-text string into an array of string items.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Imports.HighlightMarker
{
    public interface IHighlightProcessor
    {
        string[] GetFulltextItems(string fulltext);
    }
}

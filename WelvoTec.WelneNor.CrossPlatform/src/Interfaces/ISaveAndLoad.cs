/*
 * Saves and loads text by file name.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface ISaveAndLoad
    {
        void SaveText(string filename, string text);

        string LoadText(string filename);
    }
}

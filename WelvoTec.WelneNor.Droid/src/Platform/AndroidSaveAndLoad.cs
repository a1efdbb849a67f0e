/*
 * Saves and loads whole text files by name in the app's personal folder
 * (Environment.SpecialFolder.Personal). The class is registered with the Xamarin.Forms
 * DependencyService through the assembly attribute. Saving replaces an existing file of that name,
 * and loading a file that does not exist throws from File.ReadAllText.
 */
using System.IO;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Environment = System.Environment;

[assembly: Xamarin.Forms.Dependency(typeof(WelvoTec.WelneNor.Droid.Platform.AndroidSaveAndLoad))]

namespace WelvoTec.WelneNor.Droid.Platform
{
    public class AndroidSaveAndLoad : ISaveAndLoad
    {
        public void SaveText(string filename, string text)
        {
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string filePath = Path.Combine(documentsPath, filename);
            File.WriteAllText(filePath, text);
        }

        public string LoadText(string filename)
        {
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string filePath = Path.Combine(documentsPath, filename);
            return File.ReadAllText(filePath);
        }
    }
}

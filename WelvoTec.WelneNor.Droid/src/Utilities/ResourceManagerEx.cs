using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace WelvoTec.WelneNor.Droid.Utilities
{
    static class ResourceManagerEx
    {
        /// <summary>
        /// Get the id of the specified drawable or other resources (string, image etc.) via its file name.
        /// <Since> The extension of the filename can be skipped.
        /// This function is useful when you need to get the image dynamically according to the string name or variable exists in other libraries.
        /// </summary>
        /// <param name="title">The title of the drawable or other resource, such as the file name of the image resource "demo.png"</param>
        /// <param name="type">The drawble resource type in your application, such as the Resource.Drawable</param>
        internal static int IdFromTitle(string title, System.Type type)
        {
            // Only the extension is stripped, so "demo.png" and "demo" both look up a field named
            // demo.
            string propertyName = Path.GetFileNameWithoutExtension(title);
            return GetId(type, propertyName);
        }

        private static int GetId(System.Type type, string propertyName)
        {
            // Returns 0 when no public field has that name, so callers must treat 0 as not found.
            FieldInfo drawableField = type.GetFields().Select(p => p).Where(p => p.Name == propertyName).FirstOrDefault();
            if (drawableField != null)
                return (int)drawableField.GetValue(type);
            else
                return 0;
        }
    }
}

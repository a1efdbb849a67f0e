using System;

namespace WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView.Searching
{
    /// <summary>
    /// Marks a property that the search text is matched against when no search specification has
    /// been added.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SearchableAttribute : Attribute
    {
    }
}

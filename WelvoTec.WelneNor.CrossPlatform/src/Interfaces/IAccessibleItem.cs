namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    /// <summary>
    /// Read-only here: the implementer supplies the text, and callers cannot set it.
    /// </summary>
    public interface IAccessibleItem
    {
        /// <summary>The accessible description.</summary>
        /// <value>The accessible description.</value>
        string AccessibleDescription { get; }
    }
}

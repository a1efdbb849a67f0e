namespace WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView.Sorting
{
    /// <summary>
    /// Ascending is the zero value, so the enum's default is Ascending.
    /// </summary>
    public enum OrderDirection
    {
        /// <summary>
        /// Ascending order.
        /// </summary>
        Ascending,

        /// <summary>
        /// Descending order.
        /// </summary>
        Descending
    }
}

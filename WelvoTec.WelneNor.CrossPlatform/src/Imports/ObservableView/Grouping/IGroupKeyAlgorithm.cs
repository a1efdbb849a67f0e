namespace WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView.Grouping
{
    /// <summary>Group key algorithm.</summary>
    public interface IGroupKeyAlgorithm
    {
        /// <summary>Gets the group key.</summary>
        /// <param name="inputString">The input string.</param>
        /// <returns></returns>
        string GetGroupKey(string inputString);
    }
}

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    using global::Xamarin.Forms;

    /// <summary>
    /// Custom table view control
    /// </summary>
    public class ExtendedTableView : TableView
    {
    }
}

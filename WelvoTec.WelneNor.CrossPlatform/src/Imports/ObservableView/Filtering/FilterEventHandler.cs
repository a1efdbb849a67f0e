/*
 * Generic event delegate whose arguments are typed to the filtered item type.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView.Filtering
{
    public delegate void FilterEventHandler<T>(object sender, FilterEventArgs<T> e);
}

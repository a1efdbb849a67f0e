/*
 * Gives ExtendedViewCell rows a custom selected background on Android and restores the row's
 * original background when selection ends.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using System.ComponentModel;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

[assembly: ExportCell(typeof(ExtendedViewCell), typeof(WelvoTec.WelneNor.Droid.Renderers.ExtendedViewCellRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers;

public class ExtendedViewCellRenderer : ViewCellRenderer
{
    /// <summary>
    /// These fields hold the row last built by GetCellCore, and selection changes are applied to
    /// that row.
    /// </summary>
    private View cellCore;
    private Drawable unselectedBackground;
    private bool selected;

    public ExtendedViewCellRenderer()
    {
    }

    public ExtendedViewCellRenderer(nint javaReference, JniHandleOwnership transfer) : this()
    {
    }

    protected override View GetCellCore(Cell item, View convertView, ViewGroup parent, Context context)
    {
        cellCore = base.GetCellCore(item, convertView, parent, context);
        selected = false;
        unselectedBackground = cellCore.Background;

        return cellCore;
    }

    protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        base.OnCellPropertyChanged(sender, args);

        if (args.PropertyName == "IsSelected")
        {
            // The flag flips on each IsSelected notification rather than reading the cell's value.
            // It starts from false after GetCellCore, so it tracks selection only while
            // notifications alternate.
            selected = !selected;

            if (selected)
            {
                var e = sender as ExtendedViewCell;
                cellCore.SetBackgroundColor(e.SelectedBackgroundColor.ToAndroid());
                return;
            }

            // Deselection puts back the background captured when the row was built.
            cellCore.SetBackground(unselectedBackground);
        }
    }
}

/*
 * Styles every Xamarin.Forms TableView on Android. The list divider gets a fixed light color, and
 * a nested model renderer restyles the rows that carry section titles. GetModelRenderer hands the
 * table's list view and element to that model renderer. Its GetView then post-processes each row
 * the base produces, walking the native view tree by child index.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Widget;
using WelvoTec.WelneNor.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;
using ListView = Android.Widget.ListView;

[assembly: ExportRenderer(typeof(TableView), typeof(CustomTableViewRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers;

public class CustomTableViewRenderer : TableViewRenderer
{
    public CustomTableViewRenderer(Context context) : base(context)
    {
    }

    public CustomTableViewRenderer(nint javaReference, JniHandleOwnership transfer)
    {
    }

    public CustomTableViewRenderer(nint javaReference, JniHandleOwnership transfer, Context context) : base(context)
    {
    }

    protected override void OnDetachedFromWindow()
    {
        if (Element == null) return;

        base.OnDetachedFromWindow();
    }

    protected override TableViewModelRenderer GetModelRenderer(ListView listView, TableView view)
    {
        // Each table gets its own header-styling model renderer in place of the default one.
        return new CustomHeaderTableViewModelRenderer(Context, listView, view);
    }

    protected override void OnElementChanged(ElementChangedEventArgs<TableView> e)
    {
        base.OnElementChanged(e);
        if (e.NewElement != null)
        {
            Control.Divider = new ColorDrawable(Color.FromHex("#ececec").ToAndroid());
        }
    }

    private class CustomHeaderTableViewModelRenderer : TableViewModelRenderer
    {
        /// <summary>
        /// Kept so GetView can scan the table's sections to tell header rows from ordinary rows.
        /// </summary>
        private readonly TableView _coloredTableView;

        public CustomHeaderTableViewModelRenderer(Context context, ListView listView, TableView view) : base(context, listView, view)
        {
            _coloredTableView = view;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = base.GetView(position, convertView, parent);

            // Only section header cells, which are of exactly TextCell type and stand in no section, are restyled.
            Cell cell = GetCellForPosition(position);
            if (cell.GetType() == typeof(TextCell) && !_coloredTableView.Root.Any(section => section.Contains(cell)))
            {
                try
                {
                    // Bit of a hack but need to do it as these are android view groups.                    
                    TextView textView = ((((view as LinearLayout).GetChildAt(0) as LinearLayout).GetChildAt(1) as LinearLayout).GetChildAt(0) as TextView);
                    // The text view is child 0 of child 1 of child 0 of the row's root layout, and
                    // child 1 of the root is taken as the separator. A row shaped differently
                    // makes a cast yield null, and the null dereference lands in the catch below.
                    View separator = (view as LinearLayout).GetChildAt(1);

                    textView.SetTextColor(Color.FromHex("#868686").ToAndroid());
                    textView.Gravity = Android.Views.GravityFlags.Bottom;
                    textView.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                    textView.SetIncludeFontPadding(false);
                    // The height is in pixels, not density-independent units, so it looks smaller
                    // on denser screens.
                    textView.SetHeight(80);
                    view.SetBackgroundColor(Color.FromHex("#f7f7f7").ToAndroid());
                    separator.SetBackgroundColor(Color.Transparent.ToAndroid());
                }
                catch (Exception)
                {
                    // Do nothing                    
                }
            }
            // Any failure in the styling block is swallowed. The row keeps whatever styling was
            // applied before the failing step and is otherwise returned as the base built it.
            return view;
        }
    }
}

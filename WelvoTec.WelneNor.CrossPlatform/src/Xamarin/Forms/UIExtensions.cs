/*
 * Layout helpers for Xamarin.Forms elements: the measured sizes of grid rows and columns, an
 * element's position summed up its parent chain, and a colour's hex code.
 */
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Xamarin.Forms
{
    public static class UIExtensions
    {
        /// <summary>
        /// Absolute sizes come straight from the definition; otherwise the runtime property named
        /// ActualHeight is read by reflection, and First throws if no such property is found.
        /// </summary>
        public static double GetActualHeight(this RowDefinition row) => row.Height.IsAbsolute ? row.Height.Value : (double) row.GetType().GetRuntimeProperties().First(p => p.Name == "ActualHeight").GetValue(row);

        public static double GetActualWidth(this ColumnDefinition column) => column.Width.IsAbsolute ? column.Width.Value : (double) column.GetType().GetRuntimeProperties().First(p => p.Name == "ActualWidth").GetValue(column);

        /// <summary>
        /// Adds each ancestor's X and Y until the parent is the Application or is not a
        /// VisualElement: a view at (10,5) in a layout at (20,30) on a page at (0,0) gives (30,35).
        /// </summary>
        public static System.Tuple<double,double> GetUIPosition(this VisualElement view)
        {
            var x = view.X;
            var y = view.Y;
            var parent = view.Parent;

            if (parent.GetType() != typeof(Xamarin.Forms.Application))
            {
                var parentView = parent as VisualElement;
                while (parentView != null)
                {
                    x += parentView.X;
                    y += parentView.Y;
                    var immediateParent = parentView.Parent;
                    parentView = immediateParent.GetType() == typeof(Xamarin.Forms.Application) ? null : immediateParent as VisualElement;
                }
            }
            return new System.Tuple<double, double>(x, y);
        }

        /// <summary>
        /// Multiplies each 0–1 channel by 255, truncates the result and drops alpha: R 1, G 0.5, B
        /// 0 gives "#FF7F00".
        /// </summary>
        public static string ToHexCode(this Color color)
        {
            var redInt = (int)(color.R * 255);
            var greenInt = (int)(color.G * 255);
            var blueInt = (int)(color.B * 255);

            return $"#{redInt:X2}{greenInt:X2}{blueInt:X2}";
        }
    }
}

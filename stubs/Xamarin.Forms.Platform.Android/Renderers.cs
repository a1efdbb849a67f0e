// Stand-in for Xamarin.Forms.Platform.Android's renderers, without a screen: a renderer takes its element
// (SetElement raises OnElementChanged and passes on property changes) and holds the native view standing
// for it; cells give their native views. Nothing is measured, laid out or drawn.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AListView = Android.Widget.ListView;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement)
        {
        }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);
    }

    public class FormsViewGroup : ViewGroup
    {
        public FormsViewGroup(Context context) : base(context)
        {
        }

        protected FormsViewGroup()
        {
        }
    }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        protected VisualElementRenderer()
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            if (Element != null)
            {
                Element.PropertyChanged += OnElementPropertyChanged;
                Platform.SetRenderer(Element, this);
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
            if (Element != null)
                Forms.SendViewInitialized(Element, this);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public void UpdateLayout()
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        protected ViewRenderer()
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            AddView(control);
        }

        /// <summary>
        /// The native control a renderer makes for its element; null for renderers that make their own.
        /// </summary>
        protected virtual TNativeView CreateNativeControl() => null;

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.NewElement != null && Control == null && CreateNativeControl() is TNativeView control)
                SetNativeControl(control);
        }
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context)
        {
        }

        public LabelRenderer()
        {
        }

        protected override TextView CreateNativeControl() => new TextView(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.Text = e.NewElement.Text;
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, AListView>
    {
        public ListViewRenderer(Context context) : base(context)
        {
        }

        public ListViewRenderer()
        {
        }

        protected override AListView CreateNativeControl() => new AListView(Context);
    }

    public class TableViewRenderer : ViewRenderer<TableView, AListView>
    {
        public TableViewRenderer(Context context) : base(context)
        {
        }

        public TableViewRenderer()
        {
        }

        public TableViewModelRenderer Adapter { get; private set; }

        protected override AListView CreateNativeControl() => new AListView(Context);

        protected virtual TableViewModelRenderer GetModelRenderer(AListView listView, TableView view) => new TableViewModelRenderer(Context, listView, view);

        protected override void OnElementChanged(ElementChangedEventArgs<TableView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Adapter = GetModelRenderer(Control, e.NewElement);
        }
    }

    public abstract class CellAdapter : BaseAdapter<object>
    {
        protected CellAdapter(Context context) => Context = context;

        protected Context Context { get; }

        protected abstract Cell GetCellForPosition(int position);

        public override object this[int position] => GetCellForPosition(position);

        public override AView GetView(int position, AView convertView, ViewGroup parent)
        {
            var cell = GetCellForPosition(position);
            return CellFactory.GetCell(cell, convertView, parent, Context);
        }
    }

    /// <summary>
    /// The table's sections, each as its title cell followed by its cells.
    /// </summary>
    public class TableViewModelRenderer : CellAdapter
    {
        readonly TableView _view;

        public TableViewModelRenderer(Context context, AListView listView, TableView view) : base(context) => _view = view;

        public override int Count
        {
            get
            {
                var count = 0;
                foreach (var section in _view.Root)
                    count += section.Count + 1;
                return count;
            }
        }

        protected override Cell GetCellForPosition(int position)
        {
            foreach (var section in _view.Root)
            {
                if (position == 0)
                    return new TextCell { Text = section.Title };
                if (position <= section.Count)
                    return section[position - 1];
                position -= section.Count + 1;
            }
            return null;
        }
    }

    static class CellFactory
    {
        public static AView GetCell(Cell cell, AView convertView, ViewGroup parent, Context context)
        {
            CellRenderer renderer = cell is ImageCell ? new ImageCellRenderer() : cell is TextCell ? new TextCellRenderer() : new ViewCellRenderer();
            return renderer.GetCell(cell, convertView, parent, context);
        }
    }

    public class CellRenderer
    {
        public AView GetCell(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            var view = GetCellCore(item, convertView, parent, context);
            item.PropertyChanged += OnCellPropertyChanged;
            return view;
        }

        protected virtual AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context) => new LinearLayout(context);

        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public class TextCellRenderer : CellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            var layout = new LinearLayout(context);
            var text = new LinearLayout(context);
            text.AddView(new TextView(context) { Text = (item as TextCell)?.Text });
            text.AddView(new TextView(context) { Text = (item as TextCell)?.Detail });
            layout.AddView(text);
            return layout;
        }
    }

    public class ImageCellRenderer : TextCellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            var layout = new LinearLayout(context);
            layout.AddView(new ImageView(context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) });
            layout.AddView(base.GetCellCore(item, convertView, parent, context));
            return layout;
        }
    }

    public class ViewCellRenderer : CellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context) => new FrameLayout(context);
    }

    public class ScrollViewRenderer : AndroidX.Core.Widget.NestedScrollView, IVisualElementRenderer
    {
        public ScrollViewRenderer(Context context) : base(context)
        {
        }

        public ScrollViewRenderer()
        {
        }

        public VisualElement Element { get; private set; }

        AView IVisualElementRenderer.View => this;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = element;
            if (element != null)
                Platform.SetRenderer(element, this);
            OnElementChanged(new VisualElementChangedEventArgs(oldElement, element));
        }

        protected virtual void OnElementChanged(VisualElementChangedEventArgs e)
        {
        }
    }

    public abstract class TimePickerRendererBase<TControl> : ViewRenderer<TimePicker, TControl> where TControl : AView
    {
        protected TimePickerRendererBase(Context context) : base(context)
        {
        }

        protected TimePickerRendererBase()
        {
        }
    }

    public class TimePickerRenderer : TimePickerRendererBase<EditText>
    {
        public TimePickerRenderer(Context context) : base(context)
        {
        }

        public TimePickerRenderer()
        {
        }

        protected override EditText CreateNativeControl() => new EditText(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.Text = DateTime.Today.Add(e.NewElement.Time).ToString(e.NewElement.Format);
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public abstract class PickerRendererBase<TControl> : ViewRenderer<Picker, TControl> where TControl : AView
    {
        protected PickerRendererBase(Context context) : base(context)
        {
        }

        protected PickerRendererBase()
        {
        }
    }

    public class PickerRenderer : PickerRendererBase<EditText>
    {
        public PickerRenderer(Context context) : base(context)
        {
        }

        public PickerRenderer()
        {
        }

        protected override EditText CreateNativeControl() => new EditText(Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
    }

    public class ButtonRenderer : ViewRenderer<Button, AndroidX.AppCompat.Widget.AppCompatButton>
    {
        public ButtonRenderer(Context context) : base(context)
        {
        }

        public ButtonRenderer()
        {
        }

        protected override AndroidX.AppCompat.Widget.AppCompatButton CreateNativeControl() => new AndroidX.AppCompat.Widget.AppCompatButton(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.Text = e.NewElement.Text;
        }
    }

    public class TabbedPageRenderer : VisualElementRenderer<TabbedPage>
    {
        public TabbedPageRenderer(Context context) : base(context)
        {
        }

        public TabbedPageRenderer()
        {
        }

        /// <summary>
        /// The tab of the menu item's id becomes the current page.
        /// </summary>
        protected virtual bool OnNavigationItemSelected(IMenuItem item)
        {
            if (item.ItemId < 0 || item.ItemId >= Element.Children.Count)
                return false;
            Element.CurrentPage = Element.Children[item.ItemId];
            return true;
        }
    }
}

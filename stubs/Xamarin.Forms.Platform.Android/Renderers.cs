// Stand-in for Xamarin.Forms.Platform.Android's renderers, without a screen: the platform gives each element
// the renderer registered for its type; a renderer takes its element (SetElement raises OnElementChanged and
// passes on property changes) and holds the native view standing for it; a list's or table's rows are the views
// of their cells' registered cell renderers. Nothing is measured, laid out or drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using AListView = Android.Widget.ListView;
using AView = Android.Views.View;

// The platform's own renderers, for the elements that no renderer of the app's serves.
[assembly: ExportRenderer(typeof(Label), typeof(LabelRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.Button), typeof(ButtonRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.ListView), typeof(ListViewRenderer))]
[assembly: ExportRenderer(typeof(TableView), typeof(TableViewRenderer))]
[assembly: ExportRenderer(typeof(ScrollView), typeof(ScrollViewRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.TimePicker), typeof(TimePickerRenderer))]
[assembly: ExportRenderer(typeof(Picker), typeof(PickerRenderer))]
[assembly: ExportRenderer(typeof(TabbedPage), typeof(TabbedPageRenderer))]
[assembly: ExportCell(typeof(Cell), typeof(CellRenderer))]
[assembly: ExportCell(typeof(TextCell), typeof(TextCellRenderer))]
[assembly: ExportCell(typeof(ImageCell), typeof(ImageCellRenderer))]
[assembly: ExportCell(typeof(ViewCell), typeof(ViewCellRenderer))]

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

    public interface IVisualElementRenderer : IRegisterable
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

        /// <summary>
        /// The element and each element below it that has no renderer yet get the one registered for their type, made
        /// with the context; one with none registered (a layout, an image) has none.
        /// </summary>
        internal static void CreateRenderers(Element element, Context context)
        {
            if (element is VisualElement visual && GetRenderer(visual) == null)
                Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(visual, context)?.SetElement(visual);
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                CreateRenderers(child, context);
        }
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
                Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
            if (Element != null)
            {
                Platform.SetRenderer(Element, this);
                Forms.SendViewInitialized(Element, this);
            }
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Empty in this stub, so nothing is laid out; Xamarin.Forms' renderer lays out its native
        /// view here.
        /// </summary>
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
            // The stub creates and sets the native control itself once an element arrives, whereas
            // in Xamarin.Forms the base leaves this to each renderer, which calls
            // CreateNativeControl and SetNativeControl in its own OnElementChanged.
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

        /// <summary>
        /// The text is copied only once; with no OnElementPropertyChanged override, later changes
        /// to Text are not shown, unlike Xamarin.Forms, which updates the TextView.
        /// </summary>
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

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.Adapter = new ListViewAdapter(Context, e.NewElement);
        }
    }

    /// <summary>
    /// The list's rows: each group's header cell, then its cells (without grouping, the cells). A change of the items
    /// makes the rows anew in the next layout pass on the main thread, as Android lays out, while the list is on a page
    /// of the app in front (one left or of an earlier app is in no window); a change of the selection tells the cells
    /// it leaves and reaches ("IsSelected").
    /// </summary>
    class ListViewAdapter : CellAdapter
    {
        static readonly MethodInfo OnPropertyChanged = typeof(BindableObject).GetMethod("OnPropertyChanged", BindingFlags.NonPublic | BindingFlags.Instance);

        readonly ListView _listView;
        List<Cell> _rows;
        Cell _selected;

        public ListViewAdapter(Context context, ListView listView) : base(context)
        {
            _listView = listView;
            var items = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            items.CollectionChanged += (sender, e) => OnItemsChanged();
            items.GroupedCollectionChanged += (sender, e) => OnItemsChanged();
            listView.ItemSelected += OnItemSelected;
            TakeRows();
        }

        public override int Count => _rows.Count;

        void TakeRows()
        {
            var items = ((ITemplatedItemsView<Cell>)_listView).TemplatedItems;
            _rows = !_listView.IsGroupingEnabled ? items.ToList()
                : Enumerable.Range(0, items.Count).Select(items.GetGroup).SelectMany(group => new[] { group.HeaderContent }.Concat(group)).ToList();
        }

        void OnItemsChanged() => Device.BeginInvokeOnMainThread(() =>
        {
            Element root = _listView;
            while (root.Parent != null)
                root = root.Parent;
            if (root != Application.Current)
                return;
            TakeRows();
            NotifyDataSetChanged();
        });

        protected override Cell GetCellForPosition(int position) => _rows[position];

        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var selected = _rows.FirstOrDefault(cell => e.SelectedItem != null && cell.BindingContext == e.SelectedItem);
            foreach (var cell in new[] { _selected, selected }.Where(cell => cell != null).Distinct())
                OnPropertyChanged.Invoke(cell, new object[] { "IsSelected" });
            _selected = selected;
        }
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
                Control.Adapter = Adapter = GetModelRenderer(Control, e.NewElement);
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
    /// The table's sections, each as its title cell followed by its cells; a row holds its cell's view and a divider.
    /// </summary>
    public class TableViewModelRenderer : CellAdapter
    {
        readonly TableView _view;

        public TableViewModelRenderer(Context context, AListView listView, TableView view) : base(context) => _view = view;

        public override AView GetView(int position, AView convertView, ViewGroup parent)
        {
            var row = new LinearLayout(Context);
            row.AddView(base.GetView(position, convertView, parent));
            row.AddView(new AView(Context));
            return row;
        }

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
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(CellRenderer), typeof(CellFactory), null);

        /// <summary>
        /// The cell's view, from the cell renderer registered for its type; a cell keeps its renderer.
        /// </summary>
        public static AView GetCell(Cell cell, AView convertView, ViewGroup parent, Context context)
        {
            var renderer = (CellRenderer)cell.GetValue(RendererProperty);
            if (renderer == null)
                cell.SetValue(RendererProperty, renderer = Registrar.Registered.GetHandlerForObject<CellRenderer>(cell));
            return renderer.GetCell(cell, convertView, parent, context);
        }
    }

    public class CellRenderer : IRegisterable
    {
        public AView GetCell(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            var view = GetCellCore(item, convertView, parent, context);
            item.PropertyChanged -= OnCellPropertyChanged;
            item.PropertyChanged += OnCellPropertyChanged;
            return view;
        }

        protected virtual AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context) => new LinearLayout(context);

        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    /// <summary>
    /// As Android's cell view: the image (an image cell's), then the text and the detail.
    /// </summary>
    public class TextCellRenderer : CellRenderer
    {
        /// <summary>
        /// This ignores convertView and builds a new layout on every call, whereas Xamarin.Forms
        /// reuses a matching convertView; text and detail are read once and not updated, and the
        /// ImageView stays empty, so an ImageCell's image never loads.
        /// </summary>
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            var layout = new LinearLayout(context);
            layout.AddView(new ImageView(context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) });
            var text = new LinearLayout(context);
            text.AddView(new TextView(context) { Text = (item as TextCell)?.Text });
            text.AddView(new TextView(context) { Text = (item as TextCell)?.Detail });
            layout.AddView(text);
            return layout;
        }
    }

    public class ImageCellRenderer : TextCellRenderer
    {
    }

    /// <summary>
    /// The cell's view and the views below it get their renderers.
    /// </summary>
    public class ViewCellRenderer : CellRenderer
    {
        /// <summary>
        /// The FrameLayout returned stays empty, because the renderers made for the cell's view are
        /// never added to it; Xamarin.Forms puts the view's native view in the row.
        /// </summary>
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            if (((ViewCell)item).View is View view)
                Platform.CreateRenderers(view, context);
            return new FrameLayout(context);
        }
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

        /// <summary>
        /// The content gets no renderer and no place inside the scroll view, unlike Xamarin.Forms,
        /// which loads the ScrollView's content here.
        /// </summary>
        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = element;
            OnElementChanged(new VisualElementChangedEventArgs(oldElement, element));
            if (element != null)
                Platform.SetRenderer(element, this);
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

        /// <summary>
        /// The time text is set once, so changes to Time or Format are not shown, and a tap opens
        /// no time dialog, unlike Xamarin.Forms.
        /// </summary>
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

        /// <summary>
        /// This is only an empty EditText, so the items and the selection are never shown and a tap
        /// opens no dialog, unlike Xamarin.Forms' picker.
        /// </summary>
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

        /// <summary>
        /// The text is set once and never updated, and no click listener is attached, so a tap
        /// raises no Clicked and runs no Command as it does in Xamarin.Forms.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.Text = e.NewElement.Text;
        }
    }

    /// <summary>
    /// With the tabs at the bottom, as the app places them: a layout of the pages' frame and the bottom bar, an item
    /// a page; a tap on an item shows its page, and the page shown is the bar's selected item.
    /// </summary>
    public class TabbedPageRenderer : VisualElementRenderer<TabbedPage>
    {
        BottomNavigationView _bottomNavigationView;

        public TabbedPageRenderer(Context context) : base(context)
        {
        }

        public TabbedPageRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            // No page's view is ever put into this frame, so picking a tab only changes
            // CurrentPage, whereas Xamarin.Forms shows the selected page here.
            var layout = new global::Android.Widget.RelativeLayout(Context);
            layout.AddView(new FrameLayout(Context));
            layout.AddView(_bottomNavigationView = new BottomNavigationView(Context));
            AddView(layout);
            for (var i = 0; i < Element.Children.Count; i++)
                _bottomNavigationView.Menu.Add(0, i, 0, Element.Children[i].Title);
            _bottomNavigationView.ItemSelected += (sender, args) => OnNavigationItemSelected(args.Item);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TabbedPage.CurrentPage))
                _bottomNavigationView.SelectedItemId = Element.Children.IndexOf(Element.CurrentPage);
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

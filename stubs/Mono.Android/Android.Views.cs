// Stand-in for Mono.Android's Android.Views, Android.Widget and Android.Graphics: views that keep what is
// set on them, with no screen to draw on (the renderers build on them; nothing here lays out or draws).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum TextAlignment
    {
        Inherit,
        Gravity,
        TextStart,
        TextEnd,
        Center
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
        Top = 48,
        Bottom = 80
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 0x40000000,
        AtMost = int.MinValue
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions ActionMasked { get; set; }
        public float RawX { get; set; }
        public float RawY { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float GetX() => X;
        public float GetY() => Y;
    }

    public interface IMenuItem : Runtime.IJavaObject
    {
        int ItemId { get; }
    }

    public interface IMenu : Runtime.IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(Util.DisplayMetrics outMetrics)
        {
            var metrics = Content.Res.Resources.System.DisplayMetrics;
            outMetrics.WidthPixels = metrics.WidthPixels;
            outMetrics.HeightPixels = metrics.HeightPixels;
            // ScaledDensity is left as it was in outMetrics, unlike a device, which fills it too.
            outMetrics.Density = metrics.Density;
        }
    }

    public interface IWindowManager : Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    public class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) => Context = context;

        protected View()
        {
        }

        public Context Context { get; }
        public Content.Res.Resources Resources => Context?.Resources ?? Content.Res.Resources.System;
        public string ContentDescription { get; set; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public ViewStates Visibility { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public bool Pressed { get; set; }
        public int ScrollY { get; set; }
        public int PaddingTop { get; private set; }
        public int PaddingBottom { get; private set; }
        public OS.IBinder WindowToken => null;
        public ViewGroup Parent { get; internal set; }

        /// <summary>
        /// Nothing here raises Click; a device raises it when the view is tapped.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// What was announced for accessibility from this view, in order.
        /// </summary>
        public List<string> Announcements { get; } = new List<string>();

        public void AnnounceForAccessibility(string text) => Announcements.Add(text);
        public bool RequestFocus() => true;
        public bool RequestFocusFromTouch() => true;
        public void SendAccessibilityEvent(Accessibility.EventTypes eventType)
        {
        }

        public void SetBackground(Drawable background) => Background = background;
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        /// <summary>
        /// Left and right padding are dropped; Android keeps all four values.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingTop = top;
            PaddingBottom = bottom;
        }

        public void Invalidate()
        {
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;
        /// <summary>
        /// This only calls OnTouchEvent: no touch listener runs, and ViewGroup neither routes the
        /// event to its children nor asks OnInterceptTouchEvent, as Android does.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e) => OnTouchEvent(e);
        public virtual void Draw(Canvas canvas)
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup()
        {
        }

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public void AddView(View child)
        {
            // There is no check for a child that already has a parent, so the child stays in its
            // old group's list; Android throws IllegalStateException in that case.
            _children.Add(child);
            child.Parent = this;
        }

        public void RemoveView(View child)
        {
            _children.Remove(child);
            child.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in _children.ToArray())
                RemoveView(child);
        }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source) : this(source?.Width ?? WrapContent, source?.Height ?? WrapContent)
            {
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(LayoutParams source) : base(source)
            {
            }

            /// <summary>
            /// The margins are discarded, where Android stores them on the params.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom)
            {
            }
        }
    }
}

namespace Android.Views.Accessibility
{
    public enum EventTypes
    {
        ViewFocused = 8
    }

    public class AccessibilityManager : Java.Lang.Object
    {
        public bool IsEnabled { get; set; }
        public bool IsTouchExplorationEnabled { get; set; }
        public List<AccessibilityServices.AccessibilityServiceInfo> EnabledServices { get; } = new List<AccessibilityServices.AccessibilityServiceInfo>();

        /// <summary>
        /// The feedback flags are ignored and every enabled service is listed, where Android
        /// filters the list by feedback type.
        /// </summary>
        public IList<AccessibilityServices.AccessibilityServiceInfo> GetEnabledAccessibilityServiceList(AccessibilityServices.FeedbackFlags feedbackTypeFlags) => EnabledServices;
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(OS.IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    public enum ScrollState
    {
        Idle,
        TouchScroll,
        Fling
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        protected TextView()
        {
        }

        public string Text { get; set; }
        public float TextSize { get; set; }
        public GravityFlags Gravity { get; set; }
        public Typeface Typeface { get; set; }
        public Text.TextUtils.TruncateAt Ellipsize { get; set; }
        public int CompoundDrawablePadding { get; set; }
        public Text.Layout Layout { get; set; }
        public int MaxLines { get; private set; }
        public Color CurrentTextColor { get; private set; }
        public Drawable[] CompoundDrawables { get; private set; } = new Drawable[4];

        public void SetTextColor(Color color) => CurrentTextColor = color;
        /// <summary>
        /// The style is lost, because Typeface.Create here keeps only the family name; a real
        /// Typeface carries its style, such as bold.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);
        public void SetIncludeFontPadding(bool includepad)
        {
        }

        /// <summary>
        /// This replaces LayoutParameters with a plain LayoutParams, losing any subclass and its
        /// margins, whereas Android's setHeight sets the view's minimum and maximum height and
        /// leaves the layout params alone.
        /// </summary>
        public void SetHeight(int pixels) => LayoutParameters = new ViewGroup.LayoutParams(LayoutParameters?.Width ?? ViewGroup.LayoutParams.WrapContent, pixels);
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => CompoundDrawables = new[] { left, top, right, bottom };
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        protected Button()
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public enum ScaleType
        {
            Center,
            FitCenter,
            FitXy
        }

        public ScaleType CurrentScaleType { get; private set; }
        public Color ColorFilter { get; private set; }

        public void SetScaleType(ScaleType scaleType) => CurrentScaleType = scaleType;
        public void SetColorFilter(Color color) => ColorFilter = color;
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        protected FrameLayout()
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public GravityFlags Gravity { get; set; }
            public float Weight { get; set; }
        }
    }

    public class AbsListView : ViewGroup
    {
        public AbsListView(Context context) : base(context)
        {
        }

        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollState ScrollState { get; }
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }

        BaseAdapter _adapter;

        public Drawable Divider { get; set; }

        /// <summary>
        /// Its rows are the adapter's views, made anew when the adapter tells of a change (with no screen, every row is shown).
        /// </summary>
        public BaseAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                    _adapter.Changed -= ShowRows;
                _adapter = value;
                if (_adapter != null)
                    _adapter.Changed += ShowRows;
                // Every row is built at once, and GetView always gets a null convertView, where
                // Android builds only visible rows and hands back old rows for reuse.
                ShowRows();
            }
        }

        void ShowRows()
        {
            RemoveAllViews();
            for (int position = 0, count = _adapter?.Count ?? 0; position < count; position++)
                AddView(_adapter.GetView(position, null, this));
        }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        internal event Action Changed;

        public abstract int Count { get; }

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class TimePicker : FrameLayout
    {
        int _hour;
        int _minute;

        public TimePicker(Context context) : base(context)
        {
        }

        public TimePicker(Context context, Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context)
        {
        }

        public event EventHandler<TimeChangedEventArgs> TimeChanged;

        public int Hour
        {
            get => _hour;
            set => SetTime(value, _minute);
        }

        public int Minute
        {
            get => _minute;
            set => SetTime(_hour, value);
        }

        public Java.Lang.Integer CurrentHour
        {
            get => (Java.Lang.Integer)_hour;
            set => Hour = value.IntValue();
        }

        public Java.Lang.Integer CurrentMinute
        {
            get => (Java.Lang.Integer)_minute;
            set => Minute = value.IntValue();
        }

        void SetTime(int hour, int minute)
        {
            _hour = hour;
            _minute = minute;
            TimeChanged?.Invoke(this, new TimeChangedEventArgs(hour, minute));
        }

        public class TimeChangedEventArgs : EventArgs
        {
            public TimeChangedEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
        }

        public long MinDate { get; set; }
        public long MaxDate { get; set; }
        public int Year { get; private set; }
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }

        /// <summary>
        /// The date is not clamped to MinDate and MaxDate, as Android clamps it.
        /// </summary>
        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Red => new Color(255, 0, 0);
        public static Color Transparent => new Color(0, 0, 0, 0);

        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;

        public static implicit operator int(Color color) => color.ToArgb();
    }

    public enum TypefaceStyle
    {
        Normal,
        Bold,
        Italic,
        BoldItalic
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface(null);

        Typeface(string familyName) => FamilyName = familyName;

        public string FamilyName { get; }

        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName);

        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.FamilyName);
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            SrcIn = 5
        }
    }

    public class Paint : Java.Lang.Object
    {
        public enum Style
        {
            Fill,
            Stroke
        }

        public int Alpha { get; set; } = 255;
        public Style CurrentStyle { get; private set; }

        public void SetStyle(Style style) => CurrentStyle = style;
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
        }
    }

    public class Path : Java.Lang.Object
    {
        public enum Direction
        {
            Cw,
            Ccw
        }

        public void Reset()
        {
        }

        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir)
        {
        }

        public void Close()
        {
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// Save always returns 1, ClipPath always returns true, and Restore undoes nothing, where
        /// Android counts saves and restores the saved clip and matrix.
        /// </summary>
        public int Save() => 1;
        public bool ClipPath(Path path) => true;
        public void Restore()
        {
        }
    }
}

namespace Android.Graphics.Drawables
{
    public enum ShapeType
    {
        Rectangle,
        Oval
    }

    public class Drawable : Java.Lang.Object
    {
        public int IntrinsicHeight { get; set; } = -1;
        public int? Tint { get; private set; }

        public void SetTint(int tintColor) => Tint = tintColor;

        public void SetTintMode(PorterDuff.Mode tintMode)
        {
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) => Color = color;

        public Color Color { get; }
    }

    public class GradientDrawable : Drawable
    {
        public ShapeType Shape { get; private set; }
        public int Color { get; private set; }
        public int StrokeWidth { get; private set; }
        public int StrokeColor { get; private set; }
        public float CornerRadius { get; private set; }

        public void SetShape(ShapeType shape) => Shape = shape;
        public void SetColor(int argb) => Color = argb;

        public void SetStroke(int width, int color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public void SetCornerRadius(float radius) => CornerRadius = radius;
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shapes.Shape s)
        {
        }

        public Paint Paint { get; } = new Paint();
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public class Shape : Java.Lang.Object
    {
    }

    public class RectShape : Shape
    {
    }
}

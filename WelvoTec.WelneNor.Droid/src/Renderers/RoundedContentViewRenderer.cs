/*
 * Clips RoundedContentView content to a rounded rectangle. The corner radius is converted from dp
 * to pixels when the element first attaches or its CornerRadius changes. OnSizeChanged builds a
 * rounded clip path from that radius and the view bounds, and Draw clips the canvas to the path
 * before the base drawing.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(RoundedContentView), typeof(WelvoTec.WelneNor.Droid.Renderers.RoundedContentViewRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers;

public class RoundedContentViewRenderer : VisualElementRenderer<ContentView>
{
    private float _cornerRadius;
    private RectF _bounds;
    private Path _path;

    private RoundedContentView FormsElement => Element as RoundedContentView;

    public RoundedContentViewRenderer(Context context) : base(context)
    {
    }

    public RoundedContentViewRenderer(nint javaReference, JniHandleOwnership transfer)
    {
    }

    public RoundedContentViewRenderer(nint javaReference, JniHandleOwnership transfer, Context context) : base(context)
    {
    }

    protected override void OnDetachedFromWindow()
    {
        if (Element == null) return;

        base.OnDetachedFromWindow();
    }

    protected override void OnElementChanged(ElementChangedEventArgs<ContentView> e)
    {
        base.OnElementChanged(e);

        // A renderer handed a new element after an old one returns here. The radius is therefore
        // read only on first attach or by the property handler.
        if (e.OldElement != null) return;

        if (e.NewElement != null && FormsElement != null)
            _cornerRadius = GetCornerRadius();
    }

    protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.OnElementPropertyChanged(sender, e);

        // A radius change updates the stored value, but the clip path uses it only at the next
        // OnSizeChanged.
        if (e.PropertyName == RoundedContentView.CornerRadiusProperty.PropertyName && FormsElement != null)
            _cornerRadius = GetCornerRadius();
    }

    protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
    {
        base.OnSizeChanged(w, h, oldw, oldh);

        // The bounds are rebuilt on first layout or when either width or height changes.
        if (_bounds == null || w != oldw || h != oldh)
            _bounds = new RectF(0, 0, w, h);

        // The path is rebuilt on every size callback, even when the bounds are kept.
        _path = new Path();
        _path.Reset();

        _path.AddRoundRect(_bounds, _cornerRadius, _cornerRadius, Path.Direction.Cw);
        _path.Close();
    }

    public override void Draw(Canvas canvas)
    {
        try
        {
            // Saving and restoring around the clip limits it to this view's drawing. A null or
            // empty canvas draws unclipped, and any drawing exception is swallowed.
            if (canvas != null && canvas.Width > 0 && canvas.Height > 0)
            {
                canvas.Save();
                canvas.ClipPath(_path);
                base.Draw(canvas);
                canvas.Restore();
            }
            else
            {
                base.Draw(canvas);
            }
        }
        catch
        {
        }
    }

    private float GetCornerRadius()
    {
        return TypedValue.ApplyDimension(ComplexUnitType.Dip, (float)FormsElement.CornerRadius, Context.Resources.DisplayMetrics);
    }
}

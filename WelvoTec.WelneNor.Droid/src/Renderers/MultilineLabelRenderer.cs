/*
 * Renders MultilineLabel with an optional multi-line limit and a rounded, filled background.
 * Attaching an element and changes to Lines reapply the line limit. Every property change rebuilds
 * the background drawable from the current background color and radius.
 */
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MultilineLabel), typeof(WelvoTec.WelneNor.Droid.Renderers.MultilineLabelRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers;

public class MultilineLabelRenderer : CustomLabelRenderer
{
  private Android.Graphics.Drawables.GradientDrawable _gradientBackground;

  public MultilineLabelRenderer(Context context) : base(context)
  {
  }

  public MultilineLabelRenderer(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
  {
  }

  public MultilineLabelRenderer(nint javaReference, JniHandleOwnership transfer, Context context) : this(context)
  {
  }

  protected override void OnDetachedFromWindow()
  {
    if (Element == null) return;

    base.OnDetachedFromWindow();
  }

  protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
  {
    base.OnElementChanged(e);

    if (e.NewElement is MultilineLabel label)
    {
      UpdateUI(label);
    }
  }

  protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
  {
    base.OnElementPropertyChanged(sender, e);

    if (Element is MultilineLabel myLabel)
    {
      //Set the label background and corner radius for multilines
      SetBackgroundAndRadius(myLabel);

      if (e.PropertyName == MultilineLabel.LinesProperty.PropertyName)
      {
        UpdateUI(myLabel);
      }
    }
  }

  private void UpdateUI(MultilineLabel label)
  {
    // Lines of 1 or less leave the native control's line settings untouched.
    if (label.Lines > 1)
    {
      Control.SetSingleLine(false);
      Control.SetMaxLines(label.Lines);
      UpdateLayout();
    }
  }

  private void SetBackgroundAndRadius(MultilineLabel label)
  {
    // A fresh drawable is built on each call. An ObjectDisposedException from a released control
    // is swallowed, and the previous background stays.
    try
    {
      //Android Graphics
      _gradientBackground = new Android.Graphics.Drawables.GradientDrawable();
      _gradientBackground.SetShape(Android.Graphics.Drawables.ShapeType.Rectangle);
      _gradientBackground.SetColor((int)label.BackgroundColor.ToAndroid());
      // The stroke is 4 pixels wide in the fill color, so the border blends into the background.
      _gradientBackground.SetStroke(4, label.BackgroundColor.ToAndroid());

      // Radius is in dp and converted here; at density 2, a radius of 8 becomes 16 pixels.
      _gradientBackground.SetCornerRadius(DpToPixels(Context, System.Convert.ToSingle(label.Radius)));

      //Assign BackgroundColor
      Control.SetBackground(_gradientBackground);
    }
    catch (System.ObjectDisposedException)
    {
    }
  }

  public static float DpToPixels(Android.Content.Context context, float valueInDp)
  {
    Android.Util.DisplayMetrics metrics = context.Resources.DisplayMetrics;
    // ApplyDimension with Dip multiplies by the display density, so 10 dp at density 3 gives 30
    // pixels.
    return Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, valueInDp, metrics);
  }
}

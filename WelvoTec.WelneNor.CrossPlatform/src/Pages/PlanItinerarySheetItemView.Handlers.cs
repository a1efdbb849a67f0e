/*
 * Event handlers for an itinerary sheet item view: they track the main container's resizing,
 * forward taps to the view model, align the stop-list dots with the route line, and paint that
 * line on a SkiaSharp canvas. The size handler shares _originalContainerHeight and toBeRemoved
 * across calls and detaches itself after a shrink followed by a growth. The stop tap does its dot
 * alignment only on the first expansion, guarded by _isStopListInit. The paint handler lays out a
 * column of points and draws either separate dots or one solid line, depending on vehicle type and
 * destination.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamvvm;
using WelvoTec.WelneNor.Common.Extensions;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public partial class PlanItinerarySheetItemView : BaseRxContentView<PlanItinerarySheetItemViewModel>
    {
        /// <summary>
        /// Only acts while the stop list is visible and laid out; otherwise the recorded height
        /// stays unchanged.
        /// </summary>
        void OnMainContainerSizeChanged(object sender, EventArgs e)
        {
            VisualElement container = sender as VisualElement;

            // Frequent transit unsubscribes at once, yet the rest of this call still runs.
            if(ViewModel.VehicleType == CALDAREL.API.Client.Models.VehicleType.FREQUENT_TRANSIT_NETWORK)
            {
                container.SizeChanged -= OnMainContainerSizeChanged;
            }

            if(stopList.Height > 0 && stopList.IsVisible)
            {
                //Shrink
                if(container.Height < _originalContainerHeight)
                {
                    // A height below the recorded one marks a shrink; the next growth then
                    // detaches the handler instead of recording a new height.
                    toBeRemoved = true;
                    return;
                }
                //Expand
                if(toBeRemoved)
		        {
			        container.SizeChanged -= OnMainContainerSizeChanged;
                    return;
		        }
                _originalContainerHeight = container.Height;
            }
        }

        void OnDisruptionInformationTapped(object sender, EventArgs e)
        {
            ViewModel?.SeverityAlertCommand.Execute(null);
        }

        void OnStopContainerTapped(object sender, EventArgs e)
        {
            // The list stays hidden while it toggles and its dot margins change, and is shown
            // again at the end.
            stopList.Opacity = 0;
            ViewModel?.ToggleStopList();
            // Margins are computed only on the first expansion, since later expansions reuse the
            // same images.
            if(ViewModel.IsStopListExpanded && !_isStopListInit)
            {
                _isStopListInit = true;
                var dotPosition = this.dotCanvas.GetUIPosition();
                double width = dotCanvas.Width;
                //For every stop in the list
                foreach (var grid in stopList.Children.OfType<Grid>().Select(x=>x.Children.OfType<Image>()))
                {
                    //move every dot to be on the center
                    foreach (var image in grid)
                    {
                        var imagePosition = image.GetUIPosition();
                        double imageWidth = image.Width;
                        // Example: dot canvas at x=100 and width 10, image at x=90: 90 - 105 + 20
                        // = 5, so the left margin becomes -5.
                        double differenceFromCenter = imagePosition.Item1 - (dotPosition.Item1 + width / 2) + 20;
                        image.Margin = new Thickness(-differenceFromCenter, 0, 0, 0);
                    }
                }
            }
            stopList.Opacity = 1;
        }

        void OnPaintingVehicleLine(object sender, SKPaintSurfaceEventArgs e)
        {
            try
            {
                var info = e.Info;
                var canvas = e.Surface.Canvas;

                var paint = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    Color = Color.FromHex(ViewModel.RouteColor).ToSKColor(),
                    IsAntialias = true,
                    StrokeCap = SKStrokeCap.Round       //For circular shape
                };

                canvas.Clear();
                var canvasView = sender as SKCanvasView;
                var isFrequentTransit = ViewModel.VehicleType == VehicleType.FREQUENT_TRANSIT_NETWORK;
                var isTrailingNoVehicleLine = ViewModel.VehicleType == VehicleType.AUTOMATIC || ViewModel.IsDestination;

                //When converted to SkiaSharp
                int padding = 16;  //36px / 2.25
                // Example: info.Width 40 gives startSize 20 and segmentSize 10, in canvas pixels.
                int startSize = info.Width / 2;
                int segmentSize = info.Width / 4;

                List<SKPoint> segmentsToDraw = new List<SKPoint>();
                // Ratio of pixels to view units, used to turn the overflowing pixel height back
                // into view units.
                double scale = info.Width / canvasView.Width;
                int index = 0;
                int y = 0;
                // With Height 100 and padding 16, centers fall at 10, 41, 67 and 93, and y ends at
                // 114, past the height.
                while (y < info.Height)
                {
                    var size = index == 0 ? startSize : segmentSize;

                    int centerPos = y + size / 2;
                    segmentsToDraw.Add(new SKPoint(x: (float)(info.Width / 2), y: (float)centerPos));

                    y = centerPos + size / 2 + padding;
                    index += 1;
                }

                if (isFrequentTransit || isTrailingNoVehicleLine)
                {
                    var themePrefix = ViewModel.IsDarkMode ? "dark" : "light";
                    paint.Color = ((Color)Colors.Instance[$"transport-mode-walk-{themePrefix}"]).ToSKColor();        //All post-transit segements are wallking, so just take the wallking color
                    // When the last point overflows the canvas, the view is re-laid out with the
                    // taller height so it fits; trailing lines skip this.
                    if (y > info.Height && !isTrailingNoVehicleLine)
                    {
                        this.OnSizeAllocated(Width, y / scale);
                    }

                    paint.StrokeWidth = startSize;
                    // With a round cap, a point drawn at startSize appears as a circle, the large
                    // leading dot.
                    canvas.DrawPoint(segmentsToDraw.First().X, segmentsToDraw.First().Y, paint);

                    // Trailing lines show only the leading dot; the others add smaller walking
                    // dots.
                    if (!isTrailingNoVehicleLine)
                    {
                        paint.StrokeWidth = segmentSize;
                        canvas.DrawPoints(SKPointMode.Points, segmentsToDraw.Skip(1).ToArray(), paint);
                    }
                }
                else
                {
                    if (segmentsToDraw.Count > 1)
                    {
                        paint.StrokeWidth = startSize;
                        canvas.DrawPoint(segmentsToDraw.First().X, segmentsToDraw.First().Y, paint);

                        paint.StrokeWidth = segmentSize;
                        // The solid line runs from the second center down to half a segment above
                        // the bottom, so its round cap stays inside the canvas.
                        canvas.DrawLine(segmentsToDraw[1].X, segmentsToDraw[1].Y, segmentsToDraw[1].X, info.Height - segmentSize / 2, paint);
                    }
                }

                canvas.Flush();
                paint.Dispose();
                canvas.Dispose();
            }
            catch (Exception ex)
            {
                // Drawing failures are logged and not rethrown, so a bad colour value leaves the
                // canvas blank instead of crashing.
                this.LogError(ex, ex.Message);
            }
        }
    }
}

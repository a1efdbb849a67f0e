/*
 * A map control that only holds state; drawing is left to a platform renderer. Pins, overlays,
 * visible region, selection and dark mode are bindable properties, and selection is two-way by
 * default, so a selection set on the control flows back to a bound view model. Each selection
 * change raises SelectionChanged. MoveToRegion sets VisibleRegion and works out a region from the
 * pins when it is given none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps
{
    /// <summary>
    /// Map view that holds its pins, overlays, selection and visible region; a platform renderer
    /// draws it from these.
    /// </summary>
    public class UnifiedMap : View
    {
        public static readonly BindableProperty VisibleRegionProperty =
            BindableProperty.Create(nameof(VisibleRegion), typeof(MapRegion), typeof(UnifiedMap));

        /// <summary>
        /// Every change of the selected pin raises SelectionChanged with the new selection.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(IMapAnnotation), typeof(UnifiedMap), defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: (b, o, n) => ((UnifiedMap)b).SelectionChanged?.Invoke(b, new MapEventArgs<IMapAnnotation>((IMapAnnotation)n)));

        /// <summary>
        /// Assigning a new collection notifies bindings, but this class does not watch changes made
        /// inside the collection.
        /// </summary>
        public static readonly BindableProperty PinsProperty =
            BindableProperty.Create(nameof(Pins), typeof(IEnumerable<IMapPin>), typeof(UnifiedMap));

        public static readonly BindableProperty OverlaysProperty =
            BindableProperty.Create(nameof(Overlays), typeof(IEnumerable<IMapOverlay>), typeof(UnifiedMap));

        /// <summary>
        /// False by default, which means the light styling.
        /// </summary>
        public static readonly BindableProperty IsDarkModeProperty =
            BindableProperty.Create(nameof(IsDarkMode), typeof(bool), typeof(UnifiedMap), false);

        public event EventHandler<MapEventArgs<IMapAnnotation>> SelectionChanged;

        public IEnumerable<IMapPin> Pins
        {
            get => (IEnumerable<IMapPin>)GetValue(PinsProperty);
            set => SetValue(PinsProperty, value);
        }

        public IEnumerable<IMapOverlay> Overlays
        {
            get => (IEnumerable<IMapOverlay>)GetValue(OverlaysProperty);
            set => SetValue(OverlaysProperty, value);
        }

        public MapRegion VisibleRegion
        {
            get => (MapRegion)GetValue(VisibleRegionProperty);
            set => SetValue(VisibleRegionProperty, value);
        }

        public IMapAnnotation SelectedItem
        {
            get => (IMapAnnotation)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public bool IsDarkMode
        {
            get => (bool)GetValue(IsDarkModeProperty);
            set => SetValue(IsDarkModeProperty, value);
        }

        /// <summary>
        /// These settings are plain properties with no change notification, so XAML can set them
        /// but cannot bind them.
        /// </summary>
        public MapType MapType { get; set; }

        public bool HasScrollEnabled { get; set; }

        public bool HasZoomEnabled { get; set; }

        public bool IsShowingUser { get; set; }

        public bool AutoFitAllAnnotations { get; set; }

        public bool ShouldDisplayNativeControls { get; set; }

        public bool ShouldDeselectOnMapTouch { get; set; }

        public bool CanShowCalloutOnTap { get; set; }

        /// <summary>
        /// A null region fits all pins; with no pins either, the visible region stays as it is.
        /// </summary>
        public void MoveToRegion(MapRegion region, bool animated)
        {
            // Pins are enumerated twice here; pins at (59.9, 10.7) and (60.4, 5.3) give TopLeft
            // (60.4, 5.3) and BottomRight (59.9, 10.7).
            if (region == null && Pins?.Any() == true)
            {
                region = MapRegion.FromPositions(Pins.Select(x => x.Location));
            }

            // A null region with null or empty Pins leaves VisibleRegion unchanged.
            if (region != null)
            {
                // Setting the bindable property passes the new region to any binding on
                // VisibleRegion.
                VisibleRegion = region;
            }
        }
    }
}

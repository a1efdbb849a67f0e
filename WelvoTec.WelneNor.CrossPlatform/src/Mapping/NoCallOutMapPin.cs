/*
 * A map pin for a transit stop or location that shows no callout. It can be built from a Stop,
 * Location or StopNearby model, each through a private constructor that fills the identity,
 * position and text fields. Each model constructor then sets the stop or vehicle type, picks a pin
 * image from those types and the selected, favourite and dark-mode flags, and builds an accessible
 * Title. SetPinSelected swaps the image on selection, and IsSelected and IsFavourite raise
 * PropertyChanged only when their value changes.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Mapping
{
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using WelvoTec.WelneNor.CrossPlatform.Converters;
    using WelvoTec.WelneNor.CrossPlatform.Extensions;
    using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
    using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
    using WelvoTec.WelneNor.Common.Annotations;
    using WelvoTec.CALDAREL.API.Client.Models;
    using Xamarin.Forms;

    public class NoCallOutMapPin : MapPin, INotifyPropertyChanged
    {
        private bool _isSelected;
        private bool _isFavourite;

        public static Point DefaultAnchor = new Point(0.5, 1);
        public static Point NoOffsetAnchor = new Point(0.5, 0.5);

        public string StopId { get; set; }

        public double DistanceM { get; set; }

        public VehicleType? VehicleType { get; set; }

        public StopType? StopType { get; set; }

        public string StopName { get; set; }

        public string Description { get; set; }

        public double Lat => Location.Latitude;

        public double Lng => Location.Longitude;

        public string LocationId => Id;

        public double TimeToDestination => 10;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The equality check suppresses redundant notifications, for example
                // SetPinSelected(true) on a pin that is already selected.
                if (_isSelected != value)
                {
                    _isSelected = value;

                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        public bool IsFavourite
        {
            get { return _isFavourite; }
            set
            {
                if (_isFavourite != value)
                {
                    _isFavourite = value;

                    OnPropertyChanged(nameof(IsFavourite));
                }
            }
        }

        public bool IsSelectable { get; set; } = true;

        /// <summary>
        /// Every other constructor chains here, so each pin starts with ZIndex 3 and DefaultAnchor
        /// before any model data is applied.
        /// </summary>
        public NoCallOutMapPin(bool isDarkMode)
            : base(isDarkMode)
        {
            ZIndex = 3;
            Anchor = DefaultAnchor;
        }

        private NoCallOutMapPin(string id, string stopId, Position location, string stopName, string description, bool isFavourite, bool isDarkMode)
            : this(isDarkMode)
        {
            Id = id;
            StopId = stopId;
            Location = location;
            StopName = stopName;
            Description = description;
            // Assigns the field rather than the property, so construction raises no
            // PropertyChanged.
            _isFavourite = isFavourite;
        }

        /// <summary>
        /// Position.Lat and Position.Lng must have values, or .Value throws. StopName and
        /// Description both come from stop.Description. VehicleType stays null, so the Title has no
        /// vehicle label.
        /// </summary>
        public NoCallOutMapPin(Stop stop, bool isFavourite, bool isDarkMode, bool isSelected = false)
            : this(stop.Id, stop.StopId, new Position(stop.Position.Lat.Value, stop.Position.Lng.Value), stop.Description, stop.Description, isFavourite, isDarkMode)
        {
            StopType = stop.ServiceType;

            // IsSelectable is still its default true here, so this always applies isSelected and
            // chooses an image when ServiceType is set.
            SetPinSelected(isSelected);

            Title = GetAccessibleDescription(isFavourite, VehicleType, StopName);
        }

        public NoCallOutMapPin(Location location, VehicleType vehicleType, bool isFavourite, bool isDarkMode, bool isSelected)
            : this(location.Id, location.Id, location.Position.ToPosition(), location.Description, location.Description, isFavourite, isDarkMode)
        {
            VehicleType = vehicleType;
            StopType = vehicleType.ToStopType();

            SetPinSelected(isSelected);

            Title = GetAccessibleDescription(isFavourite, VehicleType, StopName);
        }

        /// <summary>
        /// Sets Image directly from the arguments instead of calling SetPinSelected, so IsSelected
        /// keeps its default false whatever isSelected is.
        /// </summary>
        public NoCallOutMapPin(StopNearby stop, bool isFavourite, bool isDarkMode, bool isSelected = false)
            : this(stop.Id, stop.StopId, new Position(stop.Position.Lat.Value, stop.Position.Lng.Value), stop.Description, stop.Description, isFavourite, isDarkMode)
        {
            DistanceM = stop.Distance.DistanceM;
            VehicleType = stop.StopType.ToVehicleType();
            StopType = stop.StopType;
            Image = StopTypeMapPinImageConverter.Convert(stop.StopType, isSelected, isFavourite, isDarkMode);

            Title = GetAccessibleDescription(isFavourite, VehicleType, StopName);
        }

        public void SetPinSelected(bool isSelected)
        {
            // When IsSelectable is false, both the flag and the image stay as they are.
            if (!IsSelectable)
            {
                return;
            }

            IsSelected = isSelected;

            // StopType takes precedence over VehicleType. The Location constructor sets both, so
            // its pins get their image from the stop-type converter.
            if (StopType.HasValue)
            {
                Image = StopTypeMapPinImageConverter.Convert(StopType, IsSelected, IsFavourite, IsDarkMode);
            }
            else if (VehicleType.HasValue)
            {
                // Passes false rather than IsSelected, so the vehicle-type image does not change
                // with selection.
                Image = VehicleTypeImageConverter.Convert(VehicleType, false, VehicleTypeImageCategory.Pin);
            }
        }

        /// <summary>
        /// A favourite stop with a vehicle type yields "&lt;favourite text&gt;, &lt;vehicle
        /// label&gt;, Name.", while a non-favourite stop without a vehicle type yields just
        /// "Name.".
        /// </summary>
        private string GetAccessibleDescription(bool isFavourite, VehicleType? vehicleType, string stopName)
        {
            return (isFavourite
                    ? $"{Strings.Accessibility_FavouriteStop_Description}, "
                    : string.Empty) + (!vehicleType.IsNullOrEmpty()
                    ? $"{vehicleType.Value.ToLabel()}, "
                    : string.Empty)
                    + $"{stopName}.";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers the null-conditional makes this a no-op.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

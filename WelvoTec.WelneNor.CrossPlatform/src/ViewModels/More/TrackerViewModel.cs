/*
 * Records device positions for a tracking session and exports them. The constructor subscribes to
 * the background location listener: each fix is appended to Positions and paired with a map pin
 * whose colour, chosen through FrequencyUtils, rates the gap since the previous fix. The start and
 * stop commands reset state and drive the listener, and the export command writes the collected
 * fixes as CSV through a platform save service.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive;
using Plugin.Geolocator.Abstractions;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Common.Interfaces;
using Xamarin.Forms;
using Xamvvm;
using Position = Plugin.Geolocator.Abstractions.Position;
using MapPosition = WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps.Position;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    public class TrackerViewModel : BaseRxViewModel
    {
        readonly IBackgroundLocationListener _backgroundLocationListener;
        readonly IUserDialogService _userDialogService;
        readonly IPlatformInformation _platformInformation;

        [Reactive]
        public bool IsTracking { get; set; }
        [Reactive]
        public ObservableCollection<Position> Positions { get; set; }
        [Reactive]
        public ObservableCollection<IMapPin> PositionPins { get; set; }

        /// <summary>
        /// Timestamp of the previous fix. It starts at the default value and is not reset when
        /// tracking restarts.
        /// </summary>
        DateTimeOffset _lastPositionChanged;

        public ReactiveCommand<Unit,Unit> StartTrackingCommand {get;private set;}
        public ReactiveCommand<Unit,Unit> StopTrackingCommand {get;private set;}
        public ReactiveCommand<Unit,Unit> GenerateFileCommand {get;private set;}

        public TrackerViewModel(IBackgroundLocationListener backgroundLocationListener,IUserDialogService userDialogService,IPlatformInformation platformInformation)
        {
            Positions = new ObservableCollection<Position>();
            PositionPins = new ObservableCollection<IMapPin>();

            _backgroundLocationListener = backgroundLocationListener;
            _userDialogService = userDialogService;
            _platformInformation = platformInformation;

            _backgroundLocationListener.PositionChanged += (sender, e) =>
            {
                // Posted to the main thread because both collections feed the UI.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The gap is measured before _lastPositionChanged is updated below. On the
                    // first fix the field still holds its default, so the gap is huge and rates
                    // Unusable.
                    var frequencyType = (e.Position.Timestamp - _lastPositionChanged).TotalSeconds.DurationToFrequencyType();
                    this.LogDebug($"Position updated {e.Position.Latitude}, {e.Position.Longitude}");
                    var position = e.Position;
                    Positions.Add(position);
                    PositionPins.Add(new MapPin(IsDarkMode)
                        {
                            Color = frequencyType.FrequencyTypeToColourConverter(),
                            Location = new MapPosition(position.Latitude, position.Longitude),
                            Snippet = $"{frequencyType} accuracy: {string.Format("{0:0.00}",position.Accuracy)}"
                        });

                    _lastPositionChanged = e.Position.Timestamp;
                });
            };
            _backgroundLocationListener.PositionError += (sender, e) =>
            {
               
                _userDialogService.ShowAlert("Something went wrong with location", e.Error.ToString());
              
            };
            StartTrackingCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // Fresh collections are assigned to the reactive properties, so bound views switch
                // to empty lists.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Positions.Clear();
                    Positions = new ObservableCollection<Position>();
                    PositionPins = new ObservableCollection<IMapPin>(); 
                    IsTracking = true;
                });

                await _backgroundLocationListener.Start();
            });
            StopTrackingCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                await _backgroundLocationListener.Stop();
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsTracking = false;
                });
            });
            GenerateFileCommand = ReactiveCommand.Create(() =>
            {
                // The name is the platform prefix plus local time to the minute, so two exports
                // within the same minute get the same name.
                var filename = $"{(Device.RuntimePlatform == "iOS" ? "iPhone" : "android")}_{DateTime.Now.ToString("yyyyMMdd_HHmm")}.csv";
                
                // Rows follow this header: Course comes from Heading and HorizontalAccuracy from
                // Accuracy, Lifespan and Type are fixed at 50 and 1, and each row ends with a
                // trailing comma.
                var text = "Altitude, Latitude, Longitude, Course, HorizontalAccuracy, Lifespan, Speed, Timestamp, Type, VerticalAccuracy";
        
                foreach (var position in Positions)
                {
                    // Converts the fix's timestamp to UTC first, as ToUnixTime subtracts the epoch
                    // without checking the kind.
                    var unixTime = position.Timestamp.UtcDateTime.ToUnixTime();

                    text += $"\n{position.Altitude},{position.Latitude},{position.Longitude},{position.Heading},{position.Accuracy},50,{position.Speed},{unixTime},1,{position.AltitudeAccuracy},";
                    }
                // Saves the text, then loads the same file, both through the platform ISaveAndLoad
                // service.
                DependencyService.Get<ISaveAndLoad>().SaveText(filename, text);
                DependencyService.Get<ISaveAndLoad>().LoadText(filename);
              
             
            }); 

        }

        public override string AnalyticsTitle => string.Empty;
       
    }
    public static class FrequencyUtils
    {
        /// <summary>
        /// Rates a gap in seconds: below 10 is Quick, below 30 Reasonable, below 60 Slow, otherwise
        /// Unusable. For example, 25 s gives Reasonable and 60 s gives Unusable.
        /// </summary>
        public static FrequencyType DurationToFrequencyType(this double duration)
        {
                 
                 if (duration < 10)
                  return FrequencyType.Quick;
            
                else if (duration < 30)
                  return FrequencyType.Reasonable;
             
                 else if (duration < 60)
                  return FrequencyType.Slow;
               else
                   return FrequencyType.Unusable;

      }
      public static Color FrequencyTypeToColourConverter(this FrequencyType frequencyType)
      {
          // Maps to green, green-yellow and yellow, with orange for Unusable and any undefined
          // value.
          switch(frequencyType)
          {
            case FrequencyType.Quick:
                return Color.Green;
            case FrequencyType.Reasonable:
                return Color.GreenYellow;
            case FrequencyType.Slow:
                return Color.Yellow;
            case FrequencyType.Unusable:
            default:
                return Color.Orange;
          }
      }
      public static double ToUnixTime(this System.DateTime dateUtc)
      {
         // Returns seconds since the Unix epoch as a double, keeping fractions; for example,
         // 00:01:30 on the epoch day gives 90.
         return (dateUtc - new System.DateTime(1970, 1, 1)).TotalSeconds;
      }
    }
    
}

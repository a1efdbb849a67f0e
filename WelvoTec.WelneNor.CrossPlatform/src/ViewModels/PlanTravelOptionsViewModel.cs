/*
 * Builds the journey-planner option list and reads the user's choices back out of it. Vehicle
 * types are toggled directly on top-level items. Walk speed and walking distance are single-choice
 * submenus, and bus service and fare types are multi-choice submenus. InitialiseDefault creates
 * every item with its default selection and a light or dark icon name. The constructor wraps the
 * items in a view grouped by SortKey, and a theme-change message rebuilds that view. The public
 * getters query SourceCollection for the current selections, and ToString gathers them into one
 * dictionary serialized as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;
using WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView;
using System.Collections.ObjectModel;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    public class PlanTravelOptionsViewModel : BaseRxViewModel
    {
        /// <summary>
        /// Walking-distance choices in metres. InitialiseDefault turns each one into a submenu
        /// entry, and 4000 is both the entry selected by default and the fallback in
        /// GetSelectedWalkingDistance.
        /// </summary>
        private static int[] _WalkDistanceOptions = { 100, 250, 500, 1000, 1500, 2000, 4000 };

        /// <summary>
        /// Item whose submenu Refresh acts on. When it is null, Refresh does nothing.
        /// </summary>
        [Reactive] public PlanTravelOptionItemViewModel SelectedItem { get; set; }
        [Reactive] public ObservableView<PlanTravelOptionItemViewModel> SourceCollection { get; set; }
        public Command RefreshCommand { get; private set; }

        public override string AnalyticsTitle => "Plan Options";

        public PlanTravelOptionsViewModel()
        {
            Title = Strings.PageTitle_JP_Options;

            // Refresh command
            RefreshCommand = new Command(Refresh);

            var options = InitialiseDefault();
            SourceCollection = new ObservableView<PlanTravelOptionItemViewModel>(options);
            // The grouping must be set again whenever SourceCollection is replaced, as the theme
            // handler below does.
            SourceCollection.GroupKey = new Func<PlanTravelOptionItemViewModel, string>(x => x.SortKey);

            //If theme is changed to Dark or Light, icons in TravelOptions must be updated
            MessagingCenter.Subscribe<ThemeChangedMessage>(this, "ThemeChangedMessage", result =>
            {
                // A fresh list is needed because each icon name has the theme suffix built in when
                // the item is created. Replacing SourceCollection also discards the current
                // selections, so every choice reverts to its InitialiseDefault value.
                var themedOptions = InitialiseDefault();
                SourceCollection = new ObservableView<PlanTravelOptionItemViewModel>(themedOptions);
                SourceCollection.GroupKey = new Func<PlanTravelOptionItemViewModel, string>(x => x.SortKey);
            });
        }

        void Refresh()
        {
            // Both null checks matter: vehicle-type items have no submenu, and no item may be
            // selected yet.
            SelectedItem?.Submenu?.Refresh();
        }

        public bool HasOtherSelection(PlanTravelOptionItemViewModel item)
        {
            // True when some item other than the given one, of the same option type, is also
            // selected. For example, with Bus and Train both on, asking about Bus gives true; with
            // only Bus on, it gives false.
            return SourceCollection.Source.Any(x => x != item && x.TravelOptionType == item.TravelOptionType && x.IsSelected);
        }

        private Dictionary<TravelOptionType, object> GetAllOptions()
        {
            // Values mix types: sequences for vehicle, service and fare types, a WalkSpeed, and an
            // int in metres. The sequences are lazy queries, so they reflect the selections at the
            // moment they are enumerated, such as during serialization.
            var allOptions = new Dictionary<TravelOptionType, object>
            {
                { TravelOptionType.VehicleTypes, GetSelectedVehicleTypes() },
                { TravelOptionType.WalkSpeed, GetSelectedWalkSpeed() },
                { TravelOptionType.WalkingDistance, GetSelectedWalkingDistance() },
                { TravelOptionType.ServiceTypes, GetSelectedServiceTypes() },
                { TravelOptionType.FareTypes, GetSelectedFareTypes() }
            };

            return allOptions;
        }

        public override string ToString()
        {
            // Serializes the current selections. A submenu type missing from the list appears as a
            // null entry, because its getter returns null.
            return JsonConvert.SerializeObject(GetAllOptions());
        }

        public IEnumerable<VehicleType> GetSelectedVehicleTypes()
        {
            // Vehicle types are selected on the top-level items themselves, not through a submenu.
            return GetSelections<VehicleType>(TravelOptionType.VehicleTypes);
        }

        public WalkSpeed GetSelectedWalkSpeed()
        {
            // Falls back to Normal only when no WalkSpeed item exists. If the item exists but has
            // no selected entry, GetSubmenuSelection throws instead.
            return GetSubmenuSelection(TravelOptionType.WalkSpeed, WalkSpeed.Normal);
        }

        public int GetSelectedWalkingDistance()
        {
            // 4000 m is returned only when the list has no walking-distance item.
            return GetSubmenuSelection(TravelOptionType.WalkingDistance, 4000);
        }

        public IEnumerable<ServiceType> GetSelectedServiceTypes()
        {
            // Null when the list has no ServiceTypes item. Otherwise the result can be empty if
            // every entry is unticked.
            return GetSubmenuSelections<ServiceType>(TravelOptionType.ServiceTypes);
        }

        public IEnumerable<FareType> GetSelectedFareTypes()
        {
            return GetSubmenuSelections<FareType>(TravelOptionType.FareTypes);
        }

        private List<PlanTravelOptionItemViewModel> InitialiseDefault()
        {
            var optionsList = new List<PlanTravelOptionItemViewModel>();

            // Suffix added to every icon name to pick the theme's image; dark mode turns the bus
            // icon into mode_bus_dark.
            var lightOrDark = IsDarkMode ? "dark" : "light";

            #region Vehicle Type
            // Each vehicle type keeps its value on the top-level item, starts selected and has no
            // submenu.
            optionsList.Add(new PlanTravelOptionItemViewModel
            {
                TravelOptionType = TravelOptionType.VehicleTypes,
                Title = Strings.TravelOption_TransportMode_Bus,
                Value = VehicleType.StandardBus,
                LeftIconSource = $"mode_bus_{lightOrDark}",
                IsSelected = true
            });

            optionsList.Add(new PlanTravelOptionItemViewModel
            {
                TravelOptionType = TravelOptionType.VehicleTypes,
                Title = Strings.TravelOption_TransportMode_Train,
                Value = VehicleType.SkyTrain,
                LeftIconSource = $"mode_train_default_{lightOrDark}",
                IsSelected = true
            });

            optionsList.Add(new PlanTravelOptionItemViewModel
            {
                TravelOptionType = TravelOptionType.VehicleTypes,
                Title = Strings.TravelOption_TransportMode_Ferry,
                Value = VehicleType.SeaBus,
                LeftIconSource = $"mode_ferry_{lightOrDark}",
                IsSelected = true
            });

            optionsList.Add(new PlanTravelOptionItemViewModel
            {
                TravelOptionType = TravelOptionType.VehicleTypes,
                Title = Strings.TravelOption_TransportMode_Tram,
                Value = VehicleType.Tram,
                LeftIconSource = $"mode_tram_{lightOrDark}",
                IsSelected = true
            });
            #endregion

            #region Walk Options
            // Single-choice submenu with Normal preselected, so GetSubmenuSelection finds a
            // selected entry from the start.
            optionsList.Add(new PlanTravelOptionItemViewModel
            {
                TravelOptionType = TravelOptionType.WalkSpeed,
                Title = Strings.TravelOption_WalkOption_Speed,
                LeftIconSource = $"mode_walk_{lightOrDark}",
                Submenu = new ObservableView<PlanTravelOptionSubmenuViewModel>(new List<PlanTravelOptionSubmenuViewModel>
                {
                    new PlanTravelOptionSubmenuViewModel
                    {
                        Title = Strings.TravelOption_WalkOption_Speed_Slow,
                        Value = WalkSpeed.Slow
                    },
                    new PlanTravelOptionSubmenuViewModel
                    {
                        Title = Strings.TravelOption_WalkOption_Speed_Normal,
                        Value = WalkSpeed.Normal,
                        IsSelected = true
                    },
                    new PlanTravelOptionSubmenuViewModel
                    {
                        Title = Strings.TravelOption_WalkOption_Speed_Fast,
                        Value = WalkSpeed.Fast
                    }
                })
            });
            
            var walkingDistanceOptions = new ObservableCollection<PlanTravelOptionSubmenuViewModel>();
            
            foreach (var distance in _WalkDistanceOptions)
            {
                // Distances under 1000 are labelled in metres: 500 becomes the
                // TravelOption_WalkOption_Distance_Upto string followed by 500m. None of these is
                // preselected.
                if (distance < 1000)
                {
                    walkingDistanceOptions.Add(new PlanTravelOptionSubmenuViewModel
                    {
                        Title = $"{Strings.TravelOption_WalkOption_Distance_Upto} {distance}m",
                        Value = distance
                    });

                    continue;
                }

                // From 1000 upward the label is in kilometres with at most two decimals, so 1500
                // shows 1.5km and 2000 shows 2km. Value stays an int in metres, which
                // GetSubmenuSelection unboxes as int.
                walkingDistanceOptions.Add(new PlanTravelOptionSubmenuViewModel
                {
                    Title = Strings.TravelOption_WalkOption_Distance_Upto + " " + ((double)distance / 1000).ToString("0.##") + "km",
                    IsSelected = distance == 4000,
                    Value = distance
                });
            }

            var walkDistance = new ObservableView<PlanTravelOptionSubmenuViewModel>(walkingDistanceOptions);

            // IsSubmenuMultiSelectable is not set here, so this submenu is single-choice like walk
            // speed.
            optionsList.Add(new PlanTravelOptionItemViewModel
            {
                TravelOptionType = TravelOptionType.WalkingDistance,
                Title = Strings.TravelOption_WalkOption_Distance,
                LeftIconSource = $"mode_walk_{lightOrDark}",
                Submenu = walkDistance
            });
            #endregion

            #region Service Types
            // Multi-choice submenu with all four entries ticked, so GetSelectedServiceTypes
            // initially returns all of them.
            optionsList.Add(new PlanTravelOptionItemViewModel
            {
                TravelOptionType = TravelOptionType.ServiceTypes,
                Title = Strings.TravelOption_OtherOption_BusServiceTypes,
                LeftIconSource = $"mode_bus_{lightOrDark}",
                IsSubmenuMultiSelectable = true,
                Submenu = new ObservableView<PlanTravelOptionSubmenuViewModel>(new List<PlanTravelOptionSubmenuViewModel>
                {
                    new PlanTravelOptionSubmenuViewModel
                    {
                        Title = Strings.TravelOption_OtherOption_BusServiceTypes_Regular,
                        Value = ServiceType.Regular,
                        IsSelected = true
                    },
                    new PlanTravelOptionSubmenuViewModel
                    {
                        Title = Strings.TravelOption_OtherOption_BusServiceTypes_Express,
                        Value = ServiceType.RapidBus,
                        IsSelected = true
                    },
                    new PlanTravelOptionSubmenuViewModel
                    {
                        Title = Strings.TravelOption_OtherOption_BusServiceTypes_Nightlink,
                        Value = ServiceType.NightBus,
                        IsSelected = true
                    },
                    new PlanTravelOptionSubmenuViewModel
                    {
                        Title = Strings.TravelOption_OtherOption_BusServiceTypes_School,
                        Value = ServiceType.SchoolBus,
                        IsSelected = true
                    }
                })
            });
            #endregion

            #region Fare Types
            // Multi-choice submenu with all three fare types ticked from the start.
            optionsList.Add(new PlanTravelOptionItemViewModel
            {
                TravelOptionType = TravelOptionType.FareTypes,
                Title = Strings.TravelOption_OtherOption_FareTypes,
                LeftIconSource = $"ico_fare_{lightOrDark}",
                IsSubmenuMultiSelectable = true,
                Submenu = new ObservableView<PlanTravelOptionSubmenuViewModel>(new List<PlanTravelOptionSubmenuViewModel>
                {
                    new PlanTravelOptionSubmenuViewModel
                    {
                        Title = Strings.TravelOption_OtherOption_FareTypes_Standard,
                        Value = FareType.Standard,
                        IsSelected = true
                    },
                    new PlanTravelOptionSubmenuViewModel
                    {
                        Title = Strings.TravelOption_OtherOption_FareTypes_Prepaid,
                        Value = FareType.Prepaid,
                        IsSelected = true
                    },
                    new PlanTravelOptionSubmenuViewModel
                    {
                        Title = Strings.TravelOption_OtherOption_FareTypes_Free,
                        Value = FareType.NoCharge,
                        IsSelected = true
                    }
                })
            });
            #endregion

            return optionsList;
        }

        /// <summary>
        /// Gets selected options toggled under a certain type. This doesn't include submenu selections.
        /// </summary>
        private IEnumerable<T> GetSelections<T>(TravelOptionType type)
        {
            // A null Source gives an empty list, whereas the submenu getters return null when
            // their item is missing.
            if (SourceCollection.Source != null)
            {
                var list = SourceCollection.Source.Where(x => x.TravelOptionType == type && x.IsSelected);

                if (list is null)
                {
                    return null;
                }
                // Lazy: each Value is cast to T only when the result is enumerated, so a Value
                // that is not a T throws InvalidCastException at that point.
                return list.Select(x => x.Value).Cast<T>();
            }
            else return new List<T>();
        }

        /// <summary>
        /// Gets selected submenu items toggled under a certain type.
        /// </summary>
        private IEnumerable<T> GetSubmenuSelections<T>(TravelOptionType type)
        {
            // Only the first item of the type is used. Its Submenu must be non-null, or the access
            // below throws.
            var query = SourceCollection.Source.FirstOrDefault(x => x.TravelOptionType == type);

            if (query is null)
            {
                return null;
            }

            var list = query.Submenu.Source.Where(x => x.IsSelected);

            if (list is null)
            {
                return null;
            }
            return list.Select(x => x.Value).Cast<T>();
        }

        /// <summary>
        /// Gets the selected submenu item of a singular selection
        /// </summary>
        private T GetSubmenuSelection<T>(TravelOptionType type, T defaultValue = default)
        {
            var query = SourceCollection.Source.FirstOrDefault(x => x.TravelOptionType == type);

            if (query != null)
            {
                // Needs at least one selected entry, because FirstOrDefault returns null and
                // .Value would then throw. The cast unboxes, so Value must hold exactly a T; for
                // walking distance that is an int, matching the 4000 default that fixes T as int.
                return (T)query.Submenu.Source.FirstOrDefault(x => x.IsSelected).Value;
            }


            return defaultValue;
        }
    }
}

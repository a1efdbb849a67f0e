/*
 * Backs one row of the travel-options list. Settable inputs feed reactive pipelines: option type,
 * selection, submenu, and the inherited IsDarkMode. These pipelines derive the sort key, action
 * title, description, right icon and accessibility texts on the main thread. The accessible
 * description reads ActionTitle and Description, so it recomputes after those derived values
 * change. Submenu items broadcast a message when their selection changes, and that message bumps
 * SubmenuChangeIndex so the title and description are rebuilt even though the submenu view itself
 * is unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
	public class PlanTravelOptionItemViewModel : BaseRxViewModel, IAccessibleItem
	{
		#region Override Properties
		public override string AnalyticsTitle => string.Empty;
		#endregion

		#region Public Properties

		[Reactive]
		public TravelOptionType TravelOptionType
		{
			get; set;
		}
		[Reactive]
		public ImageSource LeftIconSource
		{
			get;
			set;
		}

		[Reactive] public override string Title { get; set; }

		[Reactive]
		public object Value
		{
			get; set;
		}

		[Reactive]
		public bool IsSelected
		{
			get; set;
		}

		[Reactive]
		public bool IsSubmenuMultiSelectable
		{
			get; set;
		}

		[Reactive]
		public ObservableView<PlanTravelOptionSubmenuViewModel> Submenu
		{
			get; set;
		}

		/// <summary>
		/// Counter whose only role is to change. Each increment re-runs the ActionTitle and
		/// Description pipelines, because selection changes inside submenu items don't change
		/// Submenu.View.
		/// </summary>
		[Reactive]
		public int SubmenuChangeIndex
		{
			get; set;
		}

		[ObservableAsProperty]
		public string SortKey { get; }

		[ObservableAsProperty]
		public string Description { get; }

		[ObservableAsProperty]
		public string ActionTitle { get; }

		[ObservableAsProperty]
		public ImageSource RightIconSource { get; }

		[ObservableAsProperty]
		public string AccessibleDescription { get; }
		[ObservableAsProperty]
		public string AccessibleHelpText { get; }

		#endregion

		#region Constructor

		public PlanTravelOptionItemViewModel()
		{
			// Until TravelOptionType first emits, SortKey reads "z".
			this.WhenAnyValue(x => x.TravelOptionType)
				.Select(x => x.ToSortKey())
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.ToPropertyEx(this, x => x.SortKey, "z")
				.DisposeWith(EventSubscriptions);

			// For Toggle and Single rows with nothing selected this publishes null, which replaces
			// the empty-string initial value.
			this.WhenAnyValue(x => x.TravelOptionType, x => x.Submenu.View, x => x.SubmenuChangeIndex)
				.Select(x => GetActionTitle(x.Item1, x.Item2))
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.ToPropertyEx(this, vm => vm.ActionTitle, string.Empty)
				.DisposeWith(EventSubscriptions);

			this.WhenAnyValue(x => x.TravelOptionType, x => x.IsSelected, x => x.IsDarkMode)
				.Select(x => GetRightIconSource(x.Item1, x.Item2, x.Item3))
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.ToPropertyEx(this, vm => vm.RightIconSource)
				.DisposeWith(EventSubscriptions);

			this.WhenAnyValue(x => x.TravelOptionType, x => x.Submenu.View, x => x.SubmenuChangeIndex)
				.Select(x => GetDescription(x.Item1, x.Item2))
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.ToPropertyEx(this, vm => vm.Description, string.Empty)
				.DisposeWith(EventSubscriptions);

			// Two of its inputs, ActionTitle and Description, are derived properties, so this
			// fires again whenever either of those pipelines publishes a new value.
			this.WhenAnyValue(x => x.TravelOptionType, x => x.IsSelected, x => x.Title, x => x.ActionTitle, x => x.Description)
				.Select(x => GetAccessibleDescription(x.Item1, x.Item2, x.Item3, x.Item4, x.Item5))
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.ToPropertyEx(this, vm => vm.AccessibleDescription, string.Empty)
				.DisposeWith(EventSubscriptions);

			this.WhenAnyValue(x => x.TravelOptionType, x => x.Title)
				.Select(x => GetAccessibleHelpText(x.Item1, x.Item2))
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.ToPropertyEx(this, vm => vm.AccessibleHelpText, string.Empty)
				.DisposeWith(EventSubscriptions);

			// Swaps the left icon between its light and dark variants. The string form loses six
			// leading characters and its suffix (five for "light", four for "dark"), and then the
			// other suffix is appended. For example, a 20-character string ending in "light" keeps
			// characters 6 to 14 and gains "dark". Icons with neither suffix are left unchanged.
			this.
				WhenAnyValue(x => x.IsDarkMode)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				   {
					   if (LeftIconSource is { })
					   {
						   var source = LeftIconSource.ToString();
						   if (!string.IsNullOrEmpty(source))
						   {
							   if (x && source.EndsWith("light"))
							   {
								   LeftIconSource = source.Substring(6, source.Length - 11) + "dark";
							   }
							   else if (!x && source.EndsWith("dark"))
							   {
								   LeftIconSource = source.Substring(6, source.Length - 10) + "light";
							   }
						   }
					   }
				   })
				.DisposeWith(EventSubscriptions);

			// Any submenu item sends this message, and the subscription has no sender filter, so
			// every live row increments its counter on every submenu selection change.
			MessagingCenter.Subscribe(this, "PlanJourneySubmenuChangedMessage", (PlanJourneySubmenuChangedMessage result) =>
			{
				SubmenuChangeIndex++;
			});
		}

		#endregion

		/// <summary>
		/// True when at least one submenu item other than the given one is selected; items are
		/// compared by reference.
		/// </summary>
		public bool HasOtherSelection(PlanTravelOptionSubmenuViewModel item) => Submenu.Source.Any(x => x != item && x.IsSelected);

		#region Private Methods

		/// <summary>
		/// Toggle and Single rows show the first selected submenu title, or null when none is
		/// selected or the collection is null. Multi and Group rows show the edit label, and other
		/// types show nothing.
		/// </summary>
		private string GetActionTitle(TravelOptionType type, IEnumerable<PlanTravelOptionSubmenuViewModel> collection)
		{
			switch (type)
			{
				case TravelOptionType.Toggle:
				case TravelOptionType.Single:
					return collection?.FirstOrDefault(x => x.IsSelected)?.Title;

				case TravelOptionType.Multi:
				case TravelOptionType.Group:
					return Strings.MenuItem_Edit;

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Checkbox rows show a tick only when selected and an empty source otherwise; every other
		/// type shows a caret. For example, a selected Checkbox in dark mode gives "ico_tick_dark".
		/// </summary>
		private ImageSource GetRightIconSource(TravelOptionType type, bool isSelected, bool isDarkMode)
		{
			var style = isDarkMode ? "dark" : "light";
			return type == TravelOptionType.Checkbox ? isSelected ? $"ico_tick_{style}" : string.Empty : $"btn_caret_{style}";
		}

		/// <summary>
		/// For Multi and Group rows, a fully selected collection yields the "all" text. This
		/// includes an empty collection, where 0 equals 0. Otherwise the selected titles are joined
		/// with ", ".
		/// </summary>
		private string GetDescription(TravelOptionType type, IEnumerable<PlanTravelOptionSubmenuViewModel> collection)
		{
			if (collection is { } && (type == TravelOptionType.Multi || type == TravelOptionType.Group))
			{
				if (collection.Count(x => x.IsSelected) == collection.Count())
				{
					return Strings.TravelOption_All;
				}
				else
				{
					return collection.Where(x => x.IsSelected)?.Select(x => x.Title).Combine(", ");
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Checkbox rows describe their on or off state, Toggle and Single rows use the action
		/// title, and all other types use the description.
		/// </summary>
		private string GetAccessibleDescription(TravelOptionType type, bool isSelected, string title, string actionTitle, string description)
		{
			switch (type)
			{
				case TravelOptionType.Checkbox:
					return isSelected
						? $"{title}. Switch button, on. Tap to hide {title} services from journey plans."
						: $"{title}. Switch button, off. Tap to show {title} services on journey plans.";

				case TravelOptionType.Toggle:
				case TravelOptionType.Single:
					return $"{title}, {actionTitle}. Button. Tap to adjust {title} on journey plans.";

				default:
					return $"{title}, {description}. Button. Tap to adjust {title} shown on journey plans.";
			}
		}

		/// <summary>
		/// Checkbox rows use a fixed help text; every other type inserts the title into the
		/// tap-to-edit format.
		/// </summary>
		private string GetAccessibleHelpText(TravelOptionType type, string title)
		{
			if (type == TravelOptionType.Checkbox)
			{
				return Strings.Accessibility_TravelOption_Checkbox_Description;
			}

			return string.Format(Strings.Accessibility_TravelOption_TapToEdit_Description, title);
		}

		#endregion
	}
}

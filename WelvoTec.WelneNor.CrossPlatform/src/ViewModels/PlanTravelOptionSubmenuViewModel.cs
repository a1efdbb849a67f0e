/*
 * Models one selectable entry in a travel option's submenu and derives an accessibility label from
 * its title and selection state. Each change of IsSelected broadcasts
 * PlanJourneySubmenuChangedMessage, which parent rows count to recompute their summaries.
 */
using System;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Xamarin.Forms;
using System.Reactive.Linq;
using WelvoTec.WelneNor.CrossPlatform.Messages;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
	public class PlanTravelOptionSubmenuViewModel : BaseRxViewModel, IAccessibleItem
	{
		#region Override Properties
		public override string AnalyticsTitle => string.Empty;
		#endregion

		#region Constructor
		public PlanTravelOptionSubmenuViewModel()
		{
			this.WhenAnyValue(x => x.Title, x => x.IsSelected)
				.Select(x => GetAccessibleLabel(x.Item1, x.Item2))
				.ObserveOn(RxApp.MainThreadScheduler)
				.ToPropertyEx(this, v => v.AccessibleDescription, string.Empty)
				.DisposeWith(EventSubscriptions);

			// WhenAnyValue emits the current value on subscription, so a message is also sent once
			// when the item is constructed, not only on later toggles.
			this.WhenAnyValue(x => x.IsSelected)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(isSelected =>
				{
					MessagingCenter.Send(new PlanJourneySubmenuChangedMessage(), "PlanJourneySubmenuChangedMessage");
				})
				.DisposeWith(EventSubscriptions);
		}
		#endregion

		[Reactive]
		public bool IsSelected
		{
			get;
			set;
		}

		[Reactive]
		public override string Title
		{
			get;
			set;
		}

		[Reactive]
		public object Value
		{
			get;
			set;
		}

		[ObservableAsProperty]
		public string AccessibleDescription { get; }

		#region Private Methods
		/// <summary>
		/// A selected item titled "Bus" gives "Bus, " followed by the selected text.
		/// </summary>
		private string GetAccessibleLabel(string title, bool isSelected)
		{
			var selectedStr = isSelected ? Strings.TravelOption_Selected : Strings.TravelOption_Unselected;
			return $"{title}, {selectedStr}";
		}
		#endregion
	}
}

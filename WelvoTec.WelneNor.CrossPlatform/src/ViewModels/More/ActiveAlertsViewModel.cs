/*
 * Lists the running stop alarms and trip announcers taken from the alert service, each kind under
 * its own localized heading, and lets a tapped row confirm and cancel it. The list is rebuilt in
 * the constructor, whenever the page becomes visible again and after each confirmed cancellation,
 * so it follows changes made elsewhere. Both commands are disposed with the page's event
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Data.Models;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    /// <summary>
    /// The running stop alarms and trip announcer, one group each; a tapped row offers to turn it
    /// off.
    /// </summary>
    public class ActiveAlertsViewModel : BaseRxViewModel
    {
        private readonly IAlertService _alertService;
        private readonly IUserDialogService _userDialogService;
        /// <summary>
        /// Lazy, so the stop alarm and trip announcer are resolved only inside the confirm
        /// callbacks, when a cancellation is accepted.
        /// </summary>
        private readonly Lazy<IStopAlarm> _stopAlarm;
        private readonly Lazy<ITripAnnouncer> _tripAnnouncer;

        public override string AnalyticsTitle => "Active Alerts";

        [Reactive] public ObservableCollection<ActiveAlertGroup> ActiveAlertItems { get; set; }

        [Reactive] public bool IsMenuEnabled { get; set; }

        public ReactiveCommand<Unit, Unit> CloseCommand { get; private set; }
        public ReactiveCommand<ActiveAlertItem, Unit> OpenAnnouncerDialogCommand { get; private set; }

        public ActiveAlertsViewModel(IAlertService alertService, IUserDialogService userDialogService, Lazy<IStopAlarm> stopAlarm, Lazy<ITripAnnouncer> tripAnnouncer)
        {
            _alertService = alertService;
            _userDialogService = userDialogService;
            _stopAlarm = stopAlarm;
            _tripAnnouncer = tripAnnouncer;

            Title = Strings.PageTitle_ActiveAlerts;
            CloseCommand = ReactiveCommand.Create(() => { this.PopModalPageAsync(true); });
            // The command wraps a synchronous call and returns a completed task, so it finishes as
            // soon as the dialog is shown and does not wait for the user's answer.
            OpenAnnouncerDialogCommand = ReactiveCommand.CreateFromTask<ActiveAlertItem>(x => { OpenAnnouncerDialog(x); return Task.CompletedTask; });
            CloseCommand.DisposeWith(EventSubscriptions);
            OpenAnnouncerDialogCommand.DisposeWith(EventSubscriptions);
            RefreshItems();
        }

        public override void VisibilityChanged(bool isVisible)
        {
            base.VisibilityChanged(isVisible);
            if (isVisible)
                RefreshItems();
        }

        /// <summary>
        /// Replaces the whole collection instead of editing it, so setting the Reactive property
        /// raises one change and the list rebinds.
        /// </summary>
        void RefreshItems()
        {
            var groups = new List<ActiveAlertGroup>
            {
                new ActiveAlertGroup(Strings.StopAlarm_Title, _alertService.GetActiveAlerts().Select(x => new ActiveAlertItem(x))),
                new ActiveAlertGroup(Strings.TripAnnouncer_Title, _alertService.GetActiveAnnouncers().Select(x => new ActiveAlertItem(x))),
            };
            // Empty groups are left out, so Count is 0 exactly when nothing is running.
            ActiveAlertItems = new ObservableCollection<ActiveAlertGroup>(groups.Where(x => x.Any()));
        }

        void OpenAnnouncerDialog(ActiveAlertItem item)
        {
            // Any row that is not a stop alert is treated as the trip announcer, whose
            // confirmation stops the announcer as a whole; a stop alert cancels only the alarm
            // with that row's id.
            if (item.AlertType == AlertType.StopAlert)
            {
                _userDialogService.Confirm(Strings.StopAlarm_Title, item.Name, Strings.Prompt_Cancel_Title, null, Strings.PushAlerts_CancelAlert, () =>
                {
                    _stopAlarm.Value.Cancel(((ActiveAlert)item.Alert).Id);
                    // Refreshing after the cancel removes the row, and its group once the group is
                    // empty.
                    RefreshItems();
                });
            }
            else
            {
                _userDialogService.Confirm(Strings.TripAnnouncer_Title, item.Name, Strings.Prompt_Cancel_Title, null, Strings.PushAlerts_DisableAnnouncer, () =>
                {
                    _tripAnnouncer.Value.Stop();
                    RefreshItems();
                });
            }
        }
    }

    /// <summary>
    /// A group of the list, headed by GroupName.
    /// </summary>
    public class ActiveAlertGroup : Grouping<string, ActiveAlertItem>
    {
        /// <summary>
        /// Exposes the grouping key under a bindable name for the group header.
        /// </summary>
        public string GroupName => Key;

        public ActiveAlertGroup(string groupName, IEnumerable<ActiveAlertItem> items) : base(groupName, items)
        {
        }
    }
}

/*
 * Builds a row model for one service notice: Init copies a ServiceNotice and its route line into
 * reactive properties, converts the UTC start into local time and composes a date description, and
 * AccessibleDescription combines severity, title and description into a screen-reader sentence.
 * DisruptionParameter and DisruptionContainer are plain carriers; the container groups row models
 * under a route code.
 */
using System;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Common
{
    public class DisruptionListItemViewModel : BaseRxViewModel, IAccessibleItem
    {
        public override string AnalyticsTitle => string.Empty;

        [Reactive]
        public int NoticeId { get; set; }

        [Reactive]
        public string Name { get; set; }

        [Reactive]
        public override string Title { get; set; }

        [Reactive]
        public string Description { get; set; }

        [Reactive]
        public string Url { get; set; }

        [Reactive]
        public DateTime StartDateTime { get; set; }

        [Reactive]
        public ServiceNoticeSeverity NoticeSeverity { get; set; }

        [Reactive]
        public string RouteLineId { get; set; }

        /// <summary>
        /// Recomputed on every read from the current severity, title and description; it carries no
        /// reactive attribute, so changing those properties raises no change notice for this one.
        /// </summary>
        public string AccessibleDescription => GetAccessibleDescription(NoticeSeverity, Title, Description);

        public void Init(ServiceNotice notice, string routeLineId)
        {
            NoticeId = notice.Id;
            Name = notice.Id.ToString();
            RouteLineId = routeLineId;
            Title = notice.Title;
            // Adds the device's current UTC offset in hours to the UTC start; with an offset of +1
            // h, a start of 08:00 UTC becomes 09:00.
            StartDateTime = notice.StartsUtc.AddHours(DateTimeOffset.Now.Offset.TotalHours);
            NoticeSeverity = notice.OverallSeverity;
            Url = notice.Url;
            // Must follow the StartDateTime assignment, because it formats the already converted
            // local date after the localised prefix.
            Description = $"{Strings.DisruptionPage_ItemDescription_Prefix } {StartDateTime.ToLongDateString()}";
        }

        private string GetAccessibleDescription(ServiceNoticeSeverity severity, string title, string description)
        {
            // Reads as the severity's enum name, the localised service update title, then the
            // title and description, ending with the button hint.
            return $"{severity.ToString()} {Strings.ServiceNoticeSeverity_ServiceUpdate_Title}. {title}. {description}. Button. Tap for more details.";
        }
    }

    public class DisruptionParameter
    {
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> Routes { get; set; }
        public DateTime StartDateTime { get; set; }
    }

    public class DisruptionContainer
    {
        public string RouteCode { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<DisruptionListItemViewModel> RoutesWithServiceNotices { get; set; }
    }
}

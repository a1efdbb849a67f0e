/*
 * View model for one service notice page. Init records an analytics event, keeps the id and
 * whether the page was opened modally, and starts LoadNoticeAsync without awaiting it.
 * LoadNoticeAsync asks the messaging service for the notice, then sets Title and Url from it. It
 * shows an alert when the notice has ended or when the load throws. CloseModalCommand pops the
 * modal page.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.PushedContent
{
    /// <summary>
    /// One service notice, loaded by its id and shown from its web address.
    /// </summary>
    public class NoticeViewModel : BaseRxViewModel
    {
        private readonly IMessagingService _messagingService;
        private readonly IUserDialogService _userDialogService;

        public override string AnalyticsTitle => "Service Notice";

        [Reactive] public int NoticeId { get; set; }

        [Reactive] public string Url { get; set; }

        [Reactive] public bool FromModal { get; set; }

        public ReactiveCommand<Unit, Unit> CloseModalCommand { get; private set; }

        public NoticeViewModel(IMessagingService messagingService, IUserDialogService userDialogService)
        {
            _messagingService = messagingService;
            _userDialogService = userDialogService;

            Title = Strings.PageTitle_Notice;
            // The command awaits the modal pop, so it stays busy until the page has gone.
            CloseModalCommand = ReactiveCommand.CreateFromTask(async () => { await this.PopModalPageAsync(true); });
            // Tied to EventSubscriptions so the command is disposed along with the view model's
            // other subscriptions.
            CloseModalCommand.DisposeWith(EventSubscriptions);
        }

        /// <summary>
        /// The notice loads in the background; Url is set once it has arrived.
        /// </summary>
        public void Init(int noticeId, bool fromModal, bool fromPush = false)
        {
            NoticeId = noticeId;
            FromModal = fromModal;
            // Opens from a push and opens in the app are recorded as different actions, each
            // labelled with the notice id.
            Analytics.RecordEvent(AnalyticsResources.ServiceNoticesCategory, fromPush ? ServiceNoticesAnalyticsCategory.Action_OpenedFromPush : ServiceNoticesAnalyticsCategory.Action_Opened, noticeId.ToString());
            // Discarding the task lets Init return at once. LoadNoticeAsync catches the exceptions
            // of its own steps, so a failed load surfaces as an alert rather than an unobserved
            // task.
            _ = LoadNoticeAsync(noticeId);
        }

        private async Task LoadNoticeAsync(int noticeId)
        {
            try
            {
                var notice = await _messagingService.GetServiceNoticeAsync(noticeId);
                // This replaces the generic page title set in the constructor.
                Title = notice.Title;
                Url = notice.Url;
                // A notice that has already ended is still shown, after telling the user so.
                if (notice.EndsUtc < DateTime.UtcNow)
                    _userDialogService.ShowAlert(Strings.Notice_AlreadyResolved_Alert_Title, Strings.Notice_AlreadyResolved_Alert_Body);
            }
            catch (Exception ex)
            {
                // A failed fetch leaves Title and Url unchanged, so the page keeps its generic
                // title and has no address.
                this.LogError(ex, $"NoticeViewModel.LoadNoticeAsync({noticeId}): {ex.Message}");
                _userDialogService.ShowAlert(Strings.Notice_CouldntLoad_Alert_Title, Strings.Notice_CouldntLoad_Alert_Body);
            }
        }
    }
}

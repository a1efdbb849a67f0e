using System;
using System.Threading;
using System.Threading.Tasks;

namespace WelvoTec.WelneNor.Common.Interfaces
{
    /// <summary>
    /// User dialog service blocks the UI thread, displaying a number of user interaction methods.
    /// When being called, the method will block so is fine to use for if statements requiring simple Yes/No user interaction or
    /// where diplaying a menu and needing to respond to the user selection.
    /// </summary>
    public interface IUserDialogService
    {
        /// <summary>Uses Microsoft App Center to record crashes.</summary>
        /// <param name="error">The error.</param>
        /// <param name="continueWith">Optional: method to call when user acknowleges the error.</param>
        void ReportError(string error, Action continueWith = null);

        /// <summary>
        /// Show a toast message to the user informing them of action taken or information.
        /// </summary>
        /// <param name="message">The text to show on the toast.</param>
        void ShowToast(string message);

        /// <summary>
        /// The alert dialog has a title and a message.
        /// </summary>
        /// <param name="title">Required, the title of the dialog box.</param>
        /// <param name="message">Required, a message for the user.</param>
        /// <param name="continueWith">Optional, method to call when the user has pressed the ok button.</param>
        /// <param name="okText">Optional, the title of the OK button.</param>
        void ShowAlert(string title, string message, Action continueWith = null, string okText = null);

        /// <summary>
        /// Shows the alert dialog asynchronously.
        /// </summary>
        /// <param name="title">Required, the title of the dialog box.</param>
        /// <param name="message">Required, a message for the user.</param>
        /// <param name="continueWith">Optional, method to call when the user has pressed the ok button.</param>
        /// <param name="okText">Optional, the title of the OK button.</param>
        Task ShowAlertAsync(string title, string message, Action continueWith = null, string okText = null);

        /// <summary>
        /// The ActionSheet (or Dialog) gives the user a number of options to select from.
        /// There is only one mandatory button text and action.
        /// </summary>
        /// <remarks> The Cancel button must be added to the buttonTextList and buttonActionList to have
        /// the correct action triggered as some platforms will put the cancel button in a list while other
        /// platforms will show the cancel button seperate from the list of buttons.</remarks>
        /// <param name="title">the title of the dialog.</param>
        /// <param name="message">a message for the user to respond to.</param>
        /// <param name="cancelTitle">the title of the cancel button - this is mandatory.</param>
        /// <param name="cancelAction">the action to run if the cancel button is pressed.</param>
        /// <param name="otherButtonTitles">the other button titles - this is optional.</param>
        /// <param name="otherButtonActions">the other button actions - this is optional but will error if it does not match the number of titles.</param>
        void ActionSheet(string title, string message, string cancelTitle, Action cancelAction, string[] otherButtonTitles, Action[] otherButtonActions);

        /// <summary>See: ActionSheet with a destructive destructive title and action</summary>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="cancelTitle">The cancel title.</param>
        /// <param name="cancelAction">The cancel action.</param>
        /// <param name="otherButtonTitles">The other button titles.</param>
        /// <param name="otherButtonActions">The other button actions.</param>
        /// <param name="destructiveTitle">The destructive title.</param>
        /// <param name="destructiveAction">The destructive action.</param>
        void ActionSheet(string title, string message, string cancelTitle, Action cancelAction, string[] otherButtonTitles, Action[] otherButtonActions, string destructiveTitle, Action destructiveAction);

        /// <summary>Displays an Action Sheet asynchronously.</summary>
        /// <param name="title"></param>
        /// <param name="cancelTitle"></param>
        /// <param name="destructiveTitle"></param>
        /// <param name="cancelToken"></param>
        /// <param name="buttons"></param>
        /// <returns></returns>
        Task<string> ActionSheetAsync(string title, string cancelTitle, string destructiveTitle, CancellationToken? cancelToken = null, params string[] buttons);

        /// <summary>The confirm dialog belongs to the category known as an 'Alert' or 'Dialog'.
        /// It is a user experience dialog that gets the attention of the user and requests their
        /// response. The UI of this type of dialog consists of a title, a message, a cancel
        /// button to cancel the conversational dialog and then an Action button.</summary>
        /// <remarks>All three texts and actions are mandatory.</remarks>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="cancelTitle"></param>
        /// <param name="cancelAction"></param>
        /// <param name="okTitle"></param>
        /// <param name="okAction"></param>
        void Confirm(string title, string message, string cancelTitle, Action cancelAction, string okTitle, Action okAction);

        /// <summary>See: Confirm; the cancel button only closes the dialog.</summary>
        void Confirm(string title, string message, string cancelText, string acceptText = null, Action action = null);

        /// <summary>
        /// The confirm dialog has a title and message for the user, who responds with either Yes or No.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="cancelTitle"></param>
        /// <param name="okTitle"></param>
        /// <returns></returns>
        Task<bool> ConfirmAsync(string title, string message, string cancelTitle, string okTitle);

        /// <summary>
        /// Show a modal overlay page that locks the user into the application until a number of cases have been met.
        /// </summary>
        /// <param name="message">Overlay page message details.</param>
        /// <param name="cancelCallback">Optional callback function to call if the overlay page has a cancel button</param>
        void ShowModalOverlay(string message, Action cancelCallback = null);

        /// <summary>
        /// Closes the overlay opened by ShowModalOverlay. It takes no callback; any cancel callback
        /// is given when the overlay is shown.
        /// </summary>
        void DismissModalOverlay();

        /// <summary>
        /// Shows a popup dialog instructing the user how to turn on location services.
        /// </summary>
        /// <param name="platformInformation"></param>
        /// <param name="title"></param>
        /// <param name="message"></param>
        void ShowLocationSettings(IPlatformInformation platformInformation, string title, string message);

        /// <summary>
        /// Takes no arguments, so any dialog it shows must already have been stored by the
        /// implementation.
        /// </summary>
        void ShowDeferredUserDialogOnResume();
    }
}

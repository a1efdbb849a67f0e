/*
 * Shows alerts, confirmations, action sheets, progress overlays and toasts through
 * Acr.UserDialogs. It first checks whether a dialog can be shown: on iOS always, elsewhere only
 * while the app is in the foreground. When it cannot, the synchronous paths and ShowAlertAsync
 * store the dialog kind and its config in Application.Current.Properties under two fixed keys, so
 * only the most recent deferred dialog is kept. ShowDeferredUserDialogOnResume later replays that
 * stored dialog on Android and clears both keys. A progress dialog that is actually shown is kept
 * so DismissModalOverlay can hide it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class UserDialogService : IUserDialogService
    {
        /// <summary>
        /// Keys into Application.Current.Properties. The first holds the deferred dialog's kind,
        /// and the second holds its config object or, for toasts, the message string.
        /// </summary>
        const string UserDialogType = "UserDialogType";
        const string UserDialogConfig = "UserDialogConfig";

        readonly IPlatformInformation _platformInformation;
        /// <summary>
        /// Set only when a progress dialog is actually shown, including one replayed on resume, and
        /// cleared by DismissModalOverlay.
        /// </summary>
        IProgressDialog _currentDialog;
        
        public UserDialogService(IPlatformInformation platformInformation)
        {
            _platformInformation = platformInformation;
        }

        /// <summary>
        /// Titles and actions are paired by index, with the loop running over the titles. The
        /// destructive button is added only when both its title and its action are non-null, and a
        /// null cancel title falls back to the library's default cancel text.
        /// </summary>
        public void ActionSheet(string title, string message, string cancelTitle, Action cancelAction, string[] otherButtonTitles, 
            Action[] otherButtonActions, string destructiveTitle, Action destructiveAction)
        {
            var otherButtons = new List<ActionSheetOption>();
            if (otherButtonTitles != null && otherButtonActions != null)
            {
                for (var i = 0; i < otherButtonTitles.Count(); i++)
                {
                    otherButtons.Add(new ActionSheetOption(otherButtonTitles[i], otherButtonActions[i]));
                }
            }

            var config = new ActionSheetConfig
            {
                Title = title,
                Message = message,
                Cancel = new ActionSheetOption(cancelTitle ?? ActionSheetConfig.DefaultCancelText, cancelAction),
                Options = otherButtons
            };

            if (destructiveTitle != null && destructiveAction != null)
            {
                config.SetDestructive(destructiveTitle, destructiveAction);
            }

            ShowActionSheet(config);
        }

        public void ActionSheet(string title, string message, string cancelTitle, Action cancelAction, 
            string[] otherButtonTitles, Action[] otherButtonActions)
        {
            var otherButtons = new List<ActionSheetOption>();
            // Options are added only when both arrays exist and have the same length; for example,
            // three titles with two actions give a sheet with just the cancel button.
            if (otherButtonTitles != null && otherButtonActions != null && otherButtonTitles.Length == otherButtonActions.Length)
            {
                for (var i = 0; i < otherButtonTitles.Count(); i++)
                {
                    otherButtons.Add(new ActionSheetOption(otherButtonTitles[i], otherButtonActions[i]));
                }
            }

            var config = new ActionSheetConfig
            {
                Title = title,
                Message = message,
                Cancel = new ActionSheetOption(cancelTitle ?? ActionSheetConfig.DefaultCancelText, cancelAction),
                Options = otherButtons
            };
            ShowActionSheet(config);
        }

        public async Task<string> ActionSheetAsync(string title, string cancelTitle, string destructiveTitle, 
            CancellationToken? cancelToken = null, params string[] buttons)
        {
            // When a dialog cannot be shown yet, it waits half a second once and then shows the
            // sheet anyway without checking again, so nothing is deferred on this path.
            if (!CanShowUserDialogs())
            {
                await Task.Delay(500);
            }

            // Returns the text of the button the user picked.
            return await UserDialogs.Instance.ActionSheetAsync(title, 
                cancelTitle ?? ActionSheetConfig.DefaultCancelText, 
                destructiveTitle, cancelToken, buttons);
        }

        public void Confirm(string title, string message, string cancelTitle, Action cancelAction, 
            string okTitle, Action okAction)
        {
            // A null title or a null cancel title is replaced by the service-notice strings from
            // the resource file.
            var config = new ConfirmConfig
            {
                Title = title ?? Strings.PushAlert_ServiceNotice_AlertTitle,
                OnAction = (result) =>
                {
                    // The library reports true for the OK button and false for cancel. Either
                    // action may be null, and it is then skipped.
                    if (result)
                    {
                        okAction?.Invoke();
                    }
                    else
                    {
                        cancelAction?.Invoke();
                    }
                },
                Message = message,
                OkText = okTitle,
                CancelText = cancelTitle ?? Strings.PushAlert_ServiceNotice_CloseButton
            };
            ShowConfirm(config);
        }

        public void Confirm(string title, string message, string cancelText, string acceptText = null, Action action = null)
        {
            // Forwards with no cancel action, so cancelling just closes the dialog, and the accept
            // action runs on OK.
            Confirm(title, message, cancelText, null, acceptText, action);
        }

        public async Task<bool> ConfirmAsync(string title, string message, string cancelTitle, string okTitle)
        {
            // Unlike Confirm, this returns false at once, without showing or deferring anything,
            // when the app cannot show dialogs.
            return await ShowConfirmAsync(title, message, cancelTitle, okTitle);
        }

        public void ReportError(string error, Action continueWith = null)
        {
            // Uses the fixed literal title "Error" rather than a resource string.
            ShowAlert("Error", error, continueWith);
        }

        public void ShowAlert(string title, string message, Action continueWith = null, string okText = null)
        {
            var config = new AlertConfig
            {
                Title = title,
                OnAction = continueWith,
                Message = message,
                OkText = okText ?? AlertConfig.DefaultOkText
            };
            ShowAlert(config);
		}

        public async Task ShowAlertAsync(string title, string message, Action continueWith = null, string okText = null)
        {
            var config = new AlertConfig
            {
                Title = title,
                OnAction = continueWith,
                Message = message,
                OkText = okText ?? AlertConfig.DefaultOkText
            };
            // When the alert is deferred, this completes at once, before the user has seen
            // anything. continueWith stays in the stored config for the replay.
            await ShowAlertAsync(config);
        }

        public void ShowModalOverlay(string message, Action cancelCallback = null)
        {
            // The message becomes the progress dialog's title, and the cancel callback, when
            // given, is attached to it.
            var config = new ProgressDialogConfig
            {
                Title = message,
                OnCancel = cancelCallback
            };
            ShowProgressDialog(config);
        }

        public void DismissModalOverlay()
        {
            // Hides the dialog only if it is still showing and forgets it either way, so a second
            // call does nothing.
            if (_currentDialog is { IsShowing: true })
            {
                _currentDialog.Hide();
            }
            _currentDialog = null;
        }

        public void ShowToast(string message)
        {
            ShowToastMessage(message);
        }

        public void ShowLocationSettings(IPlatformInformation platformInformation, string title, string message)
        {
            // Runs on the main thread. The platformInformation passed in, not the injected field,
            // supplies the OS version and opens the settings.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Only show the settings prompt in iOS 10 and higher, otherwise just show the message
                if (Device.RuntimePlatform == Device.iOS && platformInformation.OsVersionBase < 10)
                {
                    ShowAlert(title, message);
                    return;
                }

                Confirm(title, message, Strings.Prompt_Cancel_Title, null, "Go to settings",
                    platformInformation.OpenLocationSettings);
            });
        }

        bool CanShowUserDialogs()
        {
            if (Device.RuntimePlatform == Device.iOS)
                return true;

            return _platformInformation.IsInForeground();
        }

        void ShowActionSheet(ActionSheetConfig config)
        {
            if (CanShowUserDialogs())
            {
                UserDialogs.Instance.ActionSheet(config);
            }
            else
            {
                Application.Current.Properties[UserDialogType] = "ActionSheet";
                Application.Current.Properties[UserDialogConfig] = config;
            }
        }

        void ShowAlert(AlertConfig config)
        {
            if (CanShowUserDialogs())
            {
                UserDialogs.Instance.Alert(config);
            }
            else
            {
                Application.Current.Properties[UserDialogType] = "Alert";
                Application.Current.Properties[UserDialogConfig] = config;
            }
        }

        async Task ShowAlertAsync(AlertConfig config)
        {
            if (CanShowUserDialogs())
            {
                await UserDialogs.Instance.AlertAsync(config);
            }
            else
            {
                Application.Current.Properties[UserDialogType] = "Alert";
                Application.Current.Properties[UserDialogConfig] = config;
            }
        }

        void ShowConfirm(ConfirmConfig config)
        {
            if (CanShowUserDialogs())
            {
                UserDialogs.Instance.Confirm(config);
            }
            else
            {
                Application.Current.Properties[UserDialogType] = "Confirm";
                Application.Current.Properties[UserDialogConfig] = config;
            }
        }

        async Task<bool> ShowConfirmAsync(string title, string message, string cancelTitle, string okTitle, CancellationToken cancellationToken = new CancellationToken())
        {
            // Short-circuits: when dialogs cannot be shown, the library call never runs. The
            // library takes the message before the title, hence the order of the arguments.
            return CanShowUserDialogs() &&
                   await UserDialogs.Instance.ConfirmAsync(message, title, okTitle, cancelTitle, cancellationToken);
        }
        
        void ShowProgressDialog(ProgressDialogConfig config)
        {
            if (CanShowUserDialogs())
            {
                // Keeping the returned handle is what lets DismissModalOverlay hide this dialog
                // later.
                _currentDialog = UserDialogs.Instance.Progress(config);
            }
            else
            {
                Application.Current.Properties[UserDialogType] = "ProgressDialog";
                Application.Current.Properties[UserDialogConfig] = config;
            }
        }

        void ShowToastMessage(string toastMessage)
        {
            if (CanShowUserDialogs())
            {
                UserDialogs.Instance.Toast(toastMessage);
            } 
            else 
            {
                Application.Current.Properties[UserDialogType] = "ToastMessage";
                // Toasts store the raw message string instead of a config object, which the replay
                // reads back through ToString.
                Application.Current.Properties[UserDialogConfig] = toastMessage;
            }
        }

        /// <summary>
        /// Used to handle scenario in Android, when exiting the app from a DONT_KEEP_ACTIVITIES context,
        /// e.g. closing app during the log in process.
        /// This shows any user dialogs that attempted without a valid context, deferring to other parts of the app to call this method on resume.
        /// </summary>
        public void ShowDeferredUserDialogOnResume()
        {
            // Replay runs only on Android; on other platforms the stored keys are left in place.
            if (Device.RuntimePlatform != Device.Android)
                return;

            if (Application.Current.Properties.ContainsKey(UserDialogType))
            {
                // The stored config is cast back according to the kind, so the kind and the config
                // must have been written together. An unknown kind matches no case and is simply
                // cleared.
                var userDialogType = Application.Current.Properties[UserDialogType]?.ToString();
                switch (userDialogType)
                {
                    case "ActionSheet":
                        var actionSheetConfig = (ActionSheetConfig)Application.Current.Properties[UserDialogConfig];
                        // Replays through the same show helpers, which check the foreground state
                        // again before presenting.
                        ShowActionSheet(actionSheetConfig);
                        break;
                    case "Alert":
                        var alertConfig = (AlertConfig)Application.Current.Properties[UserDialogConfig];
                        ShowAlert(alertConfig);
                        break;
                    case "Confirm":
                        var confirmConfig = (ConfirmConfig)Application.Current.Properties[UserDialogConfig];
                        ShowConfirm(confirmConfig);
                        break;
                    case "ProgressDialog":
                        var progressConfig = (ProgressDialogConfig)Application.Current.Properties[UserDialogConfig];
                        ShowProgressDialog(progressConfig);
                        break;
                    case "ToastMessage":
                        var toastMessage = Application.Current.Properties[UserDialogConfig].ToString();
                        ShowToastMessage(toastMessage);
                        break;
                }

                // Both keys are removed after the replay attempt, whichever case ran.
                Application.Current.Properties.Remove(UserDialogType);
                Application.Current.Properties.Remove(UserDialogConfig);
            }
        }
    }
}

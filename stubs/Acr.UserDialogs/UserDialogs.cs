// Stand-in for Acr.UserDialogs, the device's dialogs: each dialog is written to the log and answered with the
// next answer the host or a test has queued (the text of the button to press); with none queued it is dismissed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Serilog;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        /// <summary>
        /// Answers for the coming dialogs, in order.
        /// </summary>
        public static ConcurrentQueue<string> Answers { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Ignores the top-activity provider and does nothing, unlike the library, whose Android
        /// Init keeps that provider to find the activity its dialogs appear over.
        /// </summary>
        public static void Init(Func<object> topActivity)
        {
        }

        static string Show(string kind, string title, string message, params string[] buttons)
        {
            var answer = Answers.TryDequeue(out var queued) ? queued : null;
            Log.Information("{Kind} \"{Title}\": {Message} [{Buttons}] -> {Answer}", kind, title, message,
                string.Join(" | ", buttons.Where(b => b != null)), answer ?? "(dismissed)");
            return answer;
        }

        public void ActionSheet(ActionSheetConfig config)
        {
            var options = config.Options.Append(config.Destructive).Append(config.Cancel).Where(o => o != null).ToList();
            var answer = Show("ActionSheet", config.Title, config.Message, options.Select(o => o.Text).ToArray());
            (options.FirstOrDefault(o => o.Text == answer) ?? config.Cancel)?.Action?.Invoke();
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var answer = Show("ActionSheet", title, null, buttons.Append(destructive).Append(cancel).ToArray());
            return Task.FromResult(answer != null && buttons.Append(destructive).Contains(answer) ? answer : cancel);
        }

        public void Alert(AlertConfig config)
        {
            if (Show("Alert", config.Title, config.Message, config.OkText) != null)
            {
                config.OnAction?.Invoke();
            }
        }

        public Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null)
        {
            Alert(config);
            return Task.CompletedTask;
        }

        public void Confirm(ConfirmConfig config)
        {
            config.OnAction?.Invoke(Show("Confirm", config.Title, config.Message, config.OkText, config.CancelText) == config.OkText);
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = "Ok", string cancelText = "Cancel", CancellationToken? cancelToken = null)
        {
            return Task.FromResult(Show("Confirm", title, message, okText, cancelText) == (okText ?? "Ok"));
        }

        /// <summary>
        /// Only logs and returns a dialog marked as showing; unlike the library, nothing appears on
        /// screen and the config's OnCancel is never called.
        /// </summary>
        public IProgressDialog Progress(ProgressDialogConfig config)
        {
            Log.Information("Progress \"{Title}\" shown", config.Title);
            return new ProgressDialog { IsShowing = true };
        }

        /// <summary>
        /// Writes the text to the log, where the library would show a toast on screen.
        /// </summary>
        public void Toast(string title)
        {
            Log.Information("Toast: {Title}", title);
        }

        class ProgressDialog : IProgressDialog
        {
            public bool IsShowing { get; set; }

            public void Hide()
            {
                IsShowing = false;
                Log.Information("Progress hidden");
            }
        }
    }

    public interface IProgressDialog
    {
        bool IsShowing { get; }
        void Hide();
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null)
        {
            Text = text;
            Action = action;
        }

        public string Text { get; set; }
        public Action Action { get; set; }
    }

    public class ActionSheetConfig
    {
        public static string DefaultCancelText { get; set; } = "Cancel";
        public string Title { get; set; }
        public string Message { get; set; }
        public ActionSheetOption Cancel { get; set; }
        public ActionSheetOption Destructive { get; set; }
        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();

        public ActionSheetConfig SetDestructive(string text, Action action = null)
        {
            Destructive = new ActionSheetOption(text, action);
            return this;
        }
    }

    public class AlertConfig
    {
        public static string DefaultOkText { get; set; } = "Ok";
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = DefaultOkText;
        public Action OnAction { get; set; }
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public Action<bool> OnAction { get; set; }
    }

    public class ProgressDialogConfig
    {
        public string Title { get; set; }
        public Action OnCancel { get; set; }
    }

    public static class ToastConfig
    {
        public static System.Drawing.Color DefaultBackgroundColor { get; set; }
        public static System.Drawing.Color DefaultActionTextColor { get; set; }
        public static System.Drawing.Color DefaultMessageTextColor { get; set; }
    }
}

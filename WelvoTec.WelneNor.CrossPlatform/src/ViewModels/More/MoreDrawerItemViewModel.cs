/*
 * Describes one entry in the More drawer: its icon, title, accessibility text and the command run
 * when it is chosen, all set once by the constructor.
 */
using System.Reactive;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    public class MoreDrawerItemViewModel : BaseRxViewModel, IMoreDrawerItemViewModel
    {
        [Reactive] public string Icon { get; set; }
        [Reactive] public string AccessibilityLabel { get; set; }
        [Reactive] public string AccessibilityHelptext { get; set; }
        public ReactiveCommand<IMoreDrawerItemViewModel, Unit> NavigationCommand { get; private set; }

        public MoreDrawerItemViewModel(string icon, string title, ReactiveCommand<IMoreDrawerItemViewModel, Unit> action, string accessibilityLabel = null, string accessibilityHelptext = null)
        {
            Icon = icon;
            Title = title;
            NavigationCommand = action;
            // With no label passed, the visible title is reused, so screen readers still get text.
            // The help text is left null instead.
            AccessibilityLabel = accessibilityLabel ?? title;
            AccessibilityHelptext = accessibilityHelptext;
        }

        public override string AnalyticsTitle => string.Empty;
    }
}

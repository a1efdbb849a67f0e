/*
 * Makes a Label act as a link by forwarding its own Command and CommandParameter to a tap
 * recognizer through bindings.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>
    /// Label styled as a link; its platform renderer keeps its text selectable. A tap runs Command
    /// when it can execute.
    /// </summary>
    public class HyperlinkLabel : Label
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(HyperlinkLabel));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(HyperlinkLabel));

        public HyperlinkLabel()
        {
            var tap = new TapGestureRecognizer();
            // Binding to this label, rather than copying the values once, keeps the recognizer in
            // step when Command or CommandParameter is changed or rebound after construction.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(nameof(CommandParameter), source: this));
            GestureRecognizers.Add(tap);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
    }
}

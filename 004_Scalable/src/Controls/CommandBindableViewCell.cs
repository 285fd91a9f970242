/*
 * Exposes Command and CommandParameter as bindable properties so markup can bind them, and acts on
 * them in OnTapped once the base cell has handled the tap.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Scalable.Controls
{
    /// <summary>
    /// A cell that runs Command with CommandParameter when tapped.
    /// </summary>
    public class CommandBindableViewCell : BaseViewCell
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CommandBindableViewCell));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(CommandBindableViewCell));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        protected override void OnTapped()
        {
            base.OnTapped();

            // With no Command, or when CanExecute refuses this parameter, the tap ends after the
            // base handling and nothing is reported.
            if (Command != null && Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);
        }
    }
}

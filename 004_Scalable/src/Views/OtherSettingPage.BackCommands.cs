/*
 * Registers two bindable ICommand properties on this partial page, so XAML bindings or setters can
 * supply its back commands.
 */
using System.Windows.Input;
using Scalable.Controls;
using Xamarin.Forms;

namespace Scalable.Views
{
    public partial class OtherSettingPage : IGoBack
    {
        /// <summary>
        /// No default is given, so the value stays null until a binding or setter supplies a
        /// command.
        /// </summary>
        public static readonly BindableProperty BackCommandProperty =
            BindableProperty.Create(nameof(BackCommand), typeof(ICommand), typeof(OtherSettingPage));

        public static readonly BindableProperty AfterBackCommandProperty =
            BindableProperty.Create(nameof(AfterBackCommand), typeof(ICommand), typeof(OtherSettingPage));
    }
}

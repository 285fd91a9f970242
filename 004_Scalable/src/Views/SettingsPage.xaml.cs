/*
 * Gives the settings page its bindable back-navigation commands for the IGoBack interface. The
 * constructor builds the visual tree, which also binds BackCommand to the view model's
 * PerformBack.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Scalable.Controls;
using Scalable.ViewModels;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage, IGoBack
    {
        public ICommand BackCommand
        {
            get { return (ICommand)GetValue(BackCommandProperty); }
            set { SetValue(BackCommandProperty, value); }
        }
        /// <summary>
        /// Stores the command that back navigation runs. The layout code binds it rather than
        /// setting it directly.
        /// </summary>
        public static readonly BindableProperty BackCommandProperty =
                BindableProperty.Create(nameof(BackCommand), typeof(ICommand), typeof(SettingsPage));

        public ICommand AfterBackCommand
        {
            get { return (ICommand)GetValue(AfterBackCommandProperty); }
            set { SetValue(AfterBackCommandProperty, value); }
        }

        /// <summary>
        /// Nothing on this page binds or sets AfterBackCommand, so it stays null unless set from
        /// elsewhere.
        /// </summary>
        public static readonly BindableProperty AfterBackCommandProperty =
                BindableProperty.Create(nameof(AfterBackCommand), typeof(ICommand), typeof(SettingsPage));

        public SettingsPage()
        {
            InitializeComponent();
        }
    }
}

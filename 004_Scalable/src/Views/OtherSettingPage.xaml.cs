using Reactive.Bindings;
using Scalable.Controls;
using Scalable.Resx;
using System.Reactive.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Scalable.Views
{
    public partial class OtherSettingPage : ContentPage, IGoBack
    {
        /// <summary>
        /// Kept in BackCommandProperty, so XAML bindings and this setter write the same stored
        /// value.
        /// </summary>
        public ICommand BackCommand
        {
            get { return (ICommand)GetValue(BackCommandProperty); }
            set { SetValue(BackCommandProperty, value); }
        }

        /// <summary>
        /// Same pattern as BackCommand, stored in AfterBackCommandProperty.
        /// </summary>
        public ICommand AfterBackCommand
        {
            get { return (ICommand)GetValue(AfterBackCommandProperty); }
            set { SetValue(AfterBackCommandProperty, value); }
        }

        public OtherSettingPage()
        {
            InitializeComponent();


        }

        /// <summary>
        /// The back button leaves the page without Done: the edits are dropped through
        /// AfterBackCommand, then the page is popped as usual.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (AfterBackCommand?.CanExecute(null) == true)
                AfterBackCommand.Execute(null);
            return base.OnBackButtonPressed();
        }
    }
}

/*
 * Holds the back command for the pattern master screen; it calls GoBackAsync with null parameters
 * and the flags true and false.
 */
using System;
using Scalable.Models;
using Prism.Navigation;
using Reactive.Bindings;

namespace Scalable.ViewModels
{
    public class PatternMasterViewModel : ViewModelBase
    {
        INavigationService navigationService;
        UserTouch touch;

        public PatternMasterViewModel(INavigationService navigationService, UserTouch touch)
        {
            this.navigationService = navigationService;
            this.touch = touch;

            this.PerformBack = new AsyncReactiveCommand();
            this.PerformBack.Subscribe(async () => await navigationService.GoBackAsync(null, true, false));

        }

        public AsyncReactiveCommand PerformOperationMode { get; }
        public AsyncReactiveCommand PerformBack { get; }
    }
}

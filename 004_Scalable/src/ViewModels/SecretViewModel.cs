/*
 * Lets the user view and edit a stored internet address. Address starts from the setting's current
 * value. The default command overwrites it with a fixed address, and the save command writes it
 * back through the setting. Back only navigates, so unsaved edits are not written.
 */
using Prism.Mvvm;
using Prism.Navigation;
using Reactive.Bindings;
using Scalable.Models;
using System;
using System.Reactive.Linq;
using static Scalable.Resx.AppResources;

namespace Scalable.ViewModels
{
    public class SecretViewModel : ViewModelBase
    {
        /// <summary>
        /// Value that PerformDefault places into Address; it is not saved until PerformSave runs.
        /// </summary>
        readonly string DefaultAddress = "control-interface.example";

        INavigationService navigationService;
        UserSetting setting;

        public SecretViewModel(INavigationService navigationService, UserSetting setting)
        {
            this.navigationService = navigationService;
            this.setting = setting;

            // Property initializers run before the constructor body, so Address already exists
            // here and holds the loaded setting before canSave is built.
            Address.Value = setting.InternetAddress;

            PerformBack = new AsyncReactiveCommand();
            PerformBack.Subscribe(async _ =>
            {
                await this.navigationService.GoBackAsync();
            });

            PerformDefault = new ReactiveCommand();
            PerformDefault.Subscribe(() =>
            {
                Address.Value = DefaultAddress;
            });

            // ReactiveProperty passes its current value to new subscribers, so the save command
            // starts enabled or disabled from the loaded address; empty, null or whitespace-only
            // text disables saving.
            var canSave = Address.Select(n => !string.IsNullOrWhiteSpace(n));
            PerformSave = new ReactiveCommand(canSave);
            PerformSave.Subscribe(() =>
            {
                setting.SaveInternetAddress(Address.Value);
            });
        }

        /// <summary>
        /// Starts as an empty string so the initial value is never null before the constructor
        /// assigns the setting.
        /// </summary>
        public ReactiveProperty<string> Address { get; } = new ReactiveProperty<string>(string.Empty);

        public AsyncReactiveCommand PerformBack { get; private set; }

        public ReactiveCommand PerformSave { get; private set; }

        public ReactiveCommand PerformDefault { get; private set; }
    }
}

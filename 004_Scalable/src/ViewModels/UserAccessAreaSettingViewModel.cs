/*
 * Edits which indoor units the selected user may access, shown as indoor view models grouped by
 * area. Current permissions come from the selected user info's Accesses and are applied when the
 * groups are built from the Bms model's indoor list. Tapping an item toggles it, and saving is
 * possible only while at least one item is selected. Saving writes an access entry for every
 * listed indoor back to the selected info and returns to the previous page.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Linq;

using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

using Scalable.Extensions;
using Scalable.Models;
using Scalable.Services;
using Scalable.Resx;

namespace Scalable.ViewModels
{
    public class UserAccessAreaSettingViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;
        private readonly UserTouch touch;
        private readonly Bms bms;

        public ReactiveProperty<IEnumerable<Area>> Items { get; private set; }

        public ReactiveProperty<IEnumerable<UserAccess>> Accesses { get; }

        public ReactiveCommand PerformSelect { get; set; }

        public AsyncReactiveCommand PerformBack { get; private set; }

        public AsyncReactiveCommand PerformSave { get; private set; }

        public UserAccessAreaSettingViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, UserTouch touch, UserSetting userSetting, Bms bms)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.touch = touch;
            this.bms = bms;

            // Must be created before Items, because each Area reads Accesses.Value at the moment
            // it is built.
            this.Accesses = touch.ObserveProperty(x => x.SelectedUserInfo).Choose(s => s)
                                        .Select(s => s.Accesses).ToReactiveProperty().AddTo(CompositeDisposable);

            // Each emission of the indoor list wraps every indoor in a new AccessAreaViewModel,
            // groups them by Area and builds one Area per group. A change in Indoors therefore
            // rebuilds all items and discards selections toggled so far. A null Accesses is
            // treated as an empty list.
            this.Items = bms.ObserveProperty(x => x.Indoors)
                            .Select(xs => xs.Select(x => new AccessAreaViewModel(x)))
                            .Select(xs => xs.GroupBy(x => x.Area))
                            .Select(xs => xs.Select(x => new Area(x.Key, x, Accesses.Value ?? Enumerable.Empty<UserAccess>())).ToArray().AsEnumerable())
                            .ToReactiveProperty().AddTo(CompositeDisposable);

            var canSave = new ReactiveProperty<bool>(false);
            // Seeds the save state from the permissions applied at build time; for example, one
            // indoor already allowed enables saving immediately.
            canSave.Value = Items.Value.Any(x => x.Any(indoor => indoor.IsSelected));

            this.PerformSelect = new ReactiveCommand();
            this.PerformSelect.Subscribe(x =>
            {
                // The command parameter must be an AccessAreaViewModel, and the cast throws for
                // anything else.
                var vm = (AccessAreaViewModel)x;

                vm.IsSelected = !vm.IsSelected;

                // Recomputed across all areas after every toggle, so deselecting the last selected
                // indoor disables saving.
                canSave.Value = this.Items.Value.Any(area => area.Any(indoor => indoor.IsSelected));
            });

            this.PerformBack = new AsyncReactiveCommand();
            this.PerformBack.Subscribe(async _ =>
            {
                await navigationService.GoBackAsync();
            });

            this.PerformSave = canSave.ToAsyncReactiveCommand();
            this.PerformSave.Subscribe(async _ =>
            {
                // When no user info is selected, the empty branch runs and nothing is written, but
                // the page still navigates back.
                touch.SelectedUserInfo.Match(info =>
                {
                    var accesses = new List<UserAccess>();

                    foreach (var x in this.Items.Value)
                    {
                        foreach (var indoor in x)
                        {
                            // Unselected indoors are written too, with Allow false, so the new
                            // array replaces the previous Accesses rather than merging with it.
                            accesses.Add(new UserAccess()
                            {
                                Id = indoor.Id,
                                Allow = indoor.IsSelected,
                            });
                        }
                    }

                    info.Accesses = accesses.ToArray();
                }, () => { });

                await navigationService.GoBackAsync();
            });
        }

        /// <summary>
        /// Grouping node for the list: an observable collection of the area's indoor view models,
        /// plus the area name taken from the group key.
        /// </summary>
        public class Area : ObservableCollection<AccessAreaViewModel>
        {
            public string Name { get; private set; }

            public Area(string name, IEnumerable<AccessAreaViewModel> indoors, IEnumerable<UserAccess> accesses)
            {
                this.Name = name;

                foreach (var indoor in indoors)
                {
                    // Uses the first access with a matching Id and falls back to false. For
                    // example, with accesses {Id 3, Allow true}, indoor 3 is selected and indoor
                    // 4, which has no entry, is not.
                    indoor.IsSelected = accesses.Where(x => x.Id == indoor.Id).FirstOrDefault()?.Allow ?? false;

                    this.Items.Add(indoor);
                }
            }
        }
    }
}

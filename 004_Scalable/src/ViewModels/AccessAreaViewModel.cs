/*
 * Selectable list item for an indoor unit; the Id, Area and Name properties read through to the
 * wrapped unit on every access.
 */
using Reactive.Bindings;

namespace Scalable.ViewModels
{
    public class AccessAreaViewModel : ViewModelBase
    {
        readonly Models.IIndoorUnit baseData;
        bool isSelected;
        public AccessAreaViewModel(Models.IIndoorUnit indoor)
        {
            this.baseData = indoor;
        }

        public int Id => baseData.Id;
        public string Area => baseData.Area;
        public string Name => baseData.Name;
        /// <summary>
        /// Joins area and name with a colon, so area "1F" and name "Room" give "1F:Room".
        /// </summary>
        public string FullName => this.Area + ":" + this.Name;

        public bool IsSelected
        {
            set
            {
                // Change notification fires only when the value actually changes, so setting the
                // same value again raises nothing.
                if (isSelected != value)
                {
                    isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
            get => isSelected;
        }

        /// <summary>
        /// Left unset here; whoever builds the item supplies the command.
        /// </summary>
        public ReactiveCommand<AccessAreaViewModel> PerformSelect { get; set; }
    }
}

/*
 * Pairs a value with a label and an editable flag for a checkable list item. Only IsChecked can
 * change after construction, and it raises PropertyChanged only when the new value differs.
 */
namespace Scalable.ViewModels
{
    using Prism.Services;
    public class CheckItemViewModel<T> : ViewModelBase
    {
        private bool isChecked;
        public CheckItemViewModel(T value, string text = "", bool isEditable = false)
        {
            Value = value;
            Text = text;
            IsEditable = isEditable;
        }
        public bool IsChecked
        {
            get { return isChecked; }
            set { if(isChecked != value)
                { isChecked = value; RaisePropertyChanged(); } }
        }
        public T Value { get; }
        public string Text { get; }
        public bool IsEditable { get; }
    }
}

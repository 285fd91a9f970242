/*
 * Holds a picker item: a value and its display text, both fixed at construction.
 */
namespace Scalable.ViewModels
{
    public class PickerItemViewModel<T> : ViewModelBase
    {
        public PickerItemViewModel(T value, string text)
        {
            Value = value;
            Text = text;
        }

        public T Value { get; }
        public string Text { get; }
    }
}

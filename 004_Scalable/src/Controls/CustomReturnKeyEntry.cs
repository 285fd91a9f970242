using Xamarin.Forms;

namespace Scalable.Controls
{
    /// <summary>
    /// An Entry whose return key kind is chosen by ReturnKeyType.
    /// </summary>
    public class CustomReturnKeyEntry : Entry
    {
        public static readonly BindableProperty ReturnKeyTypeProperty =
            BindableProperty.Create(nameof(ReturnKeyType), typeof(ReturnKeyTypes), typeof(CustomReturnKeyEntry), ReturnKeyTypes.None);

        public ReturnKeyTypes ReturnKeyType
        {
            get { return (ReturnKeyTypes)GetValue(ReturnKeyTypeProperty); }
            set { SetValue(ReturnKeyTypeProperty, value); }
        }
    }
}

// Stand-in for Prism's page dialog service: alerts and action sheets go through the displayed
// page's DisplayAlert and DisplayActionSheet, where the platform answers them.
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);

        Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons);
    }

    /// <summary>
    /// One button of an action sheet; the button chosen is pressed.
    /// </summary>
    public interface IActionSheetButton
    {
        string Text { get; }

        bool IsCancel { get; }

        bool IsDestroy { get; }

        void PressButton();
    }

    public class PageDialogService : IPageDialogService
    {
        private static Page DisplayedPage => PageUtilities.GetDisplayedPage(Application.Current);

        public Task DisplayAlertAsync(string title, string message, string cancelButton)
            => DisplayedPage.DisplayAlert(title, message, cancelButton);

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
            => DisplayedPage.DisplayAlert(title, message, acceptButton, cancelButton);

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
            => DisplayedPage.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);

        public async Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons)
        {
            // A null entry in buttons throws a NullReferenceException here, and a null or empty
            // array is not rejected, unlike Prism, which skips null buttons and throws
            // ArgumentException when none are given.
            var cancel = buttons.FirstOrDefault(button => button.IsCancel);
            var destroy = buttons.FirstOrDefault(button => button.IsDestroy);
            var others = buttons.Where(button => !button.IsCancel && !button.IsDestroy).Select(button => button.Text).ToArray();
            var pressed = await DisplayActionSheetAsync(title, cancel?.Text, destroy?.Text, others);
            buttons.FirstOrDefault(button => button.Text == pressed)?.PressButton();
        }
    }
}

/*
 * List item for a mail address, showing a delete button only to accounts with permission to delete
 * addresses.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace Scalable.ViewModels
{
    public class MailAddressViewModel : ViewModelBase
    {
        Models.MailList mailList;
        UserAccount account;
        public MailAddressViewModel(Models.MailList mailList, UserAccount account)
        {
            this.mailList = mailList;
            this.account = account;

            // The property follows later changes to the model's Address, and its subscription is
            // disposed along with the view model.
            Address = mailList.ObserveProperty(x => x.Address).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
        }

        public int Id => mailList.Id;

        public ReadOnlyReactiveProperty<string> Address { get; }

        /// <summary>
        /// This is computed on every read and raises no change notification.
        /// </summary>
        public bool ShowDeleteButton => account.AllowDeleteAddress();
    }
}

/*
 * Bindable mail address entry with an Id; each setter raises a change only when the value actually
 * differs. It can be built empty or from a DTO, and it converts back to a DTO for sending.
 */
using Scalable.Dtos;

namespace Scalable.Models
{
    public class MailList : NotificationObject
    {
        public MailList()
        {
        }

        public MailList(MailListDto dto)
        {
            Id = dto.Id;
            Address = dto.Address;
        }

        private int id;
        public int Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    RaisePropertyChanged(nameof(Id));
                }
            }
        }

        private string address = string.Empty;
        public string Address
        {
            get { return address; }
            set
            {
                if (address != value)
                {
                    address = value;
                    RaisePropertyChanged(nameof(Address));
                }
            }
        }

        public MailListDto AsSendDto()
        {
            return new MailListDto()
            {
                Id = Id,
                Address = string.IsNullOrEmpty(Address) ? null : Address
            };
        }
    }
}

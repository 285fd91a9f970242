/*
 * Holds one access entry, an Id with an Allow flag, copied from an AccessDto; its properties raise
 * no change notifications.
 */
using Scalable.Dtos;

namespace Scalable
{
    public class UserAccess : NotificationObject
    {
        public UserAccess()
        {
        }

        public UserAccess(AccessDto dto)
        {
            Id = dto.Id;
            Allow = dto.Allow;
        }

        public int Id { get; set; }

        public bool Allow { get; set; }
    }
}

/*
 * Declares alarm history and mail address operations: loading and fetching histories, resetting
 * history, and adding, creating, updating and deleting addresses, with cache clearing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Scalable.Models;

namespace Scalable.Services
{
    public interface IAlarmService
    {
        Task<IEnumerable<History>> LoadHistories();
        Task<Option<History>> GetHistory(int no);

        Task<IEnumerable<MailList>> LoadAddresses();
        Task<Option<Unit>> PutMailLists(MailList mailList);

        void ClearCache();

        Task ResetHistory();

        Task<Option<MailList>> AddAddress();
        Task<Option<MailList>> GetAddress(int addressId);
        Task<Option<MailList>> CreateAddress(MailList mail);
        Task<MailList> UpdateAddress(MailList mail);
        Task DeleteAddress(int id);
        /// <summary>
        /// Checks whether an address may be saved; excludeId, which defaults to 0, names an entry
        /// to leave out of the check.
        /// </summary>
        bool CanSaveName(string address, int excludeId = 0);
        void ClearAddressCache();
    }
}

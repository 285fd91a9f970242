/*
 * Declares user account operations keyed by Guid: loading, fetching, adding, creating with an
 * optional machine id, updating and deleting users, plus a name check and cache clearing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Scalable.Models;

namespace Scalable.Services
{
    public interface IUserService
    {
        Task<IEnumerable<IUserInfo>> LoadUsers();

        Task<Option<IUserInfo>> GetUserInfo(Guid userId);

        Task<Option<IUserInfo>> AddUserInfo();

        bool CanSaveName(string name, Guid excludeId = new Guid());

        Task<Option<IUserInfo>> CreateUser(UserInfo info, string machineId = null);
        Task<IUserInfo> UpdateUser(UserInfo info);
        Task DeleteUserInfo(Guid id);

        void ClearUserCache();
    }
}

/*
 * Manages user accounts through a REST client, with a Guid-keyed cache of UserInfo. The cache is
 * refilled on load, read by lookups and name checks, and kept current by create, update and
 * delete. AddUserInfo only builds an unsaved local user, and CreateUser sends it and caches the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Scalable.Drivers;
using Scalable.Dtos;
using Scalable.Extensions;
using Scalable.Models;

namespace Scalable.Services
{
	public class UserService : IUserService
	{
		IRestClient client;
		readonly ConcurrentDictionary<Guid, UserInfo> userInfoCache;

		public UserService(IRestClient client)
		{
			this.client = client;
			userInfoCache = new ConcurrentDictionary<Guid, UserInfo>();
		}

		public async Task<IEnumerable<IUserInfo>> LoadUsers()
		{
			// ToArray forces the lazy Select in GetUsers, which is what fills the cache.
			var users = (await GetUsers().ConfigureAwait(false)).ToArray();
			return users;
		}

		/// <summary>
		/// Reads only the cache, so it returns None until LoadUsers has run.
		/// </summary>
		public Task<Option<IUserInfo>> GetUserInfo(Guid userId)
		{
			UserInfo userInfo = null;
			if (!userInfoCache.TryGetValue(userId, out userInfo))
				return Task.FromResult(Option<IUserInfo>.None);
			return Task.FromResult(Option.Some<IUserInfo>(userInfo));
		}

		/// <summary>
		/// The new user gets a fresh Guid and Users access. It is not cached until CreateUser
		/// succeeds.
		/// </summary>
		public Task<Option<IUserInfo>> AddUserInfo()
		{
			var userInfo = new UserInfo();
			userInfo.Id = Guid.NewGuid();
			userInfo.Level = AccessLevel.Users;
			return Task.FromResult(Option.Some<IUserInfo>(userInfo));
		}

		public async Task DeleteUserInfo(Guid id)
		{
			// The cache entry goes before the DELETE is sent, so it stays removed if the request
			// throws.
			userInfoCache.TryRemove(id, out _);	
			await Task.FromResult(0);
			await client.DeleteAsync($"Users/{id}");
		}

		public bool CanSaveName(string name, Guid excludeId)
		{
			// Case-sensitive match over cached users. Pass the user's own id so a rename can keep
			// its name.
			return !userInfoCache.Values.Where(s => s.Id != excludeId).Any(x => x.Username == name);
		}

		public async Task<Option<IUserInfo>> CreateUser(UserInfo info, string machineId = null)
		{
			var dto = info.AsSendDto(machineId);

			var userInfo = await client.PostAsync<UserDto, UserDto>("Users", dto);

			// On success, the server's copy is cached, but an entry already under that id is kept
			// and returned. A failed POST yields None.
			return userInfo.Bind<IUserInfo>(r=>
			{
				var created = new UserInfo(r);
				return Option.Some<IUserInfo>(userInfoCache.AddOrUpdate(created.Id, created, (key, a) => a));
			});
		}

		public async Task<IUserInfo> UpdateUser(UserInfo info)
		{
			var dto = info.AsSendDto();
			await client.PutAsync($"Users/{info.Id}", dto);
			// Overwrites the cache with the given info after the PUT, whatever the response.
			return userInfoCache.AddOrUpdate(info.Id, info, (key, a) => info);			
		}

		public void ClearUserCache()
        {
			userInfoCache.Clear();
		}

		async Task<IEnumerable<IUserInfo>> GetUsers()
        {
			// Clearing first means a failed fetch leaves the cache empty.
			userInfoCache.Clear();
			var users = await client.GetAsync<IEnumerable<UserDto>>("Users");
            return users.Match(u=>
				u.Select(s=> userInfoCache.GetOrAdd(s.Id, new UserInfo(s))),
				()=>Enumerable.Empty<IUserInfo>());
        }
	}
}

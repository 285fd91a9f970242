/*
 * Holds two client-side services. RijndaelService encrypts and decrypts strings with AES under a
 * key derived from a password and a fixed salt. ScheduleService reads master schedules and a
 * unit's assignment from a REST client. It keeps two caches keyed by schedule id, one of
 * MasterSchedule models and one of ScheduleAssignable wrappers, which are filled on load and then
 * edited locally before each write is sent. Lookups, name checks and assignment changes act only
 * on these caches, so a load must come first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CommonServiceLocator;
using Prism.Services;
using Realms;
using Scalable.Drivers;
using Scalable.Dtos;
using Scalable.Extensions;
using Scalable.Models;
using Sockets.Plugin;
using Sockets.Plugin.Abstractions;
using PCLCrypto;
using static PCLCrypto.WinRTCrypto;

namespace Scalable.Services
{
	public class RijndaelService
	{
		/// <summary>
		/// Both constructors end in the string overload, so salt always holds the UTF-8 bytes of a
		/// key.
		/// </summary>
		public RijndaelService() : this("salt Key Scalable") { }

		readonly byte[] salt = new byte[] { };

		public RijndaelService(string saltKey)
        {
			salt = UTF8Encoding.UTF8.GetBytes(saltKey);
        }

		/// <summary>
		/// Reverses Encrypt: Base64 text is decrypted with a key derived from the same password and
		/// salt, then read as UTF-8.
		/// </summary>
		public string Decrypt(string cipherText, string password)
		{
			var key = CreateSymmetricKey(password);
			byte[] cipherData = Convert.FromBase64String(cipherText);
			byte[] plainText = CryptographicEngine.Decrypt(key, cipherData);
			return UTF8Encoding.UTF8.GetString(plainText, 0, plainText.Length);
		}

		public string Encrypt(string clearText, string password)
		{
			var key = CreateSymmetricKey(password);
			byte[] clearData = UTF8Encoding.UTF8.GetBytes(clearText);
			byte[] cipherData = CryptographicEngine.Encrypt(key, clearData);//nullible IV
			return Convert.ToBase64String(cipherData);
		}

		/// <summary>
		/// Derives 16 bytes from the password and salt over 5000 iterations, and uses them as an
		/// AES-CBC key with PKCS7 padding. The same password and salt always give the same key.
		/// </summary>
		ICryptographicKey CreateSymmetricKey(string password)
		{
			var PasswordIterations = 5000;
			var KeyBitSize = 16;

			var saltKey = PCLCrypto.NetFxCrypto.DeriveBytes.GetBytes(password, salt, PasswordIterations, KeyBitSize);
			var aes = SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithm.AesCbcPkcs7);
			var key = aes.CreateSymmetricKey(saltKey);
			return key;
		}
	}

	public class ScheduleService : IScheduleService
	{
		readonly IRestClient client;
		readonly ConcurrentDictionary<int, ScheduleAssignable> assignableCache;
		readonly ConcurrentDictionary<int, MasterSchedule> scheduleCache;

		public ScheduleService(IRestClient client)
        {
			this.client = client;
			this.assignableCache = new ConcurrentDictionary<int, ScheduleAssignable>();
			this.scheduleCache = new ConcurrentDictionary<int, MasterSchedule>();
        }

		public async Task<IEnumerable<IScheduleAssignable>> LoadScheduleAssgins(int unitId, string noneName)
		{
			var assigns = (await GetScheduleAssgins(unitId).ConfigureAwait(false)).ToArray();
			// The "none" entry counts as assigned only when no fetched entry is assigned. It is
			// not stored in either cache.
			var none = new ScheduleAssignable(unitId, assigns.All(s=> !s.IsAssigned), CreateNoneSchedule(noneName), this);
			return none.Cons<IScheduleAssignable>(assigns);
		}

		/// <summary>
		/// Reads only the cache, so it returns None until a load has added this schedule id.
		/// </summary>
		public Task<Option<IScheduleAssignable>> GetScheduleAssignable(int scheduleId)
		{
			ScheduleAssignable assignable = null;
			if (!assignableCache.TryGetValue(scheduleId, out assignable))
            {
				return Task.FromResult(Option<IScheduleAssignable>.None);
			}

			return Task.FromResult(Option.Some<IScheduleAssignable>(assignable));
		}

		public async Task DeleteSchedule(int id)
        {
			// The cache entries are removed before the DELETE, so they stay removed even if the
			// request throws.
			scheduleCache.TryRemove(id, out _);
			assignableCache.TryRemove(id, out _);

			await client.DeleteAsync($"MasterSchedules/{id}");
        }

		/// <summary>
		/// Compares exact, case-sensitive names against cached schedules only. Pass the schedule's
		/// own id to let a rename keep its current name.
		/// </summary>
		public bool CanSaveName(string name, int excludeId = 0)
        {
			foreach(var master in scheduleCache.Values.Where(s=> s.Id != excludeId))
            {
				if(master.Name == name)
                {
					return false;
                }
            } 
			return true;
        }

		public async Task<IScheduleAssignable> CreateSchedule(string name, int unitId)
        {
			var dto = new MasterScheduleDto { Name = name };
			var scheduleDto = await client.PostAsync<MasterScheduleDto, MasterScheduleDto>($"MasterSchedules", dto);

			// If the POST gives no result, the model is built from the local dto, which carries
			// only the name.
			var schedule = CreateMasterModel(scheduleDto.GetOr(dto));
			scheduleCache.AddOrUpdate(schedule.Id, schedule, (key, m) => m);

			var assignable = new ScheduleAssignable(unitId, false, schedule, this);
			// If the id is already cached, the older wrapper stays in the cache, but the new one
			// is still returned.
			assignableCache.AddOrUpdate(assignable.ScheduleId, assignable, (key, a) => a);

			return assignable;
		}

		private async Task<IEnumerable<IScheduleAssignable>> GetScheduleAssgins(int unitId)
        {
			// Disposes and clears the current entries first, so a failed fetch leaves both caches
			// empty.
			ClearScheduleCache();
			var masters = await client.GetAsync<IEnumerable<MasterScheduleDto>>("MasterSchedules");
			var assign = await client.GetAsync<ScheduleAssignDto>($"ScheduleAssigns/{unitId}");
			
			// Returns empty unless both requests succeed. The Select is lazy, so the caches fill
			// only when the result is enumerated, as ToArray does in LoadScheduleAssgins.
			return assign.Match(a => masters.Match(ms =>
				ms
				.Select(s => scheduleCache.GetOrAdd(s.Id, CreateMasterModel(s)))
				.Select(m => assignableCache.GetOrAdd(m.Id, new ScheduleAssignable(a, m, this))),
				()=> Enumerable.Empty<ScheduleAssignable>()),
				() => Enumerable.Empty<ScheduleAssignable>());
		}

		/// <summary>
		/// A scheduleId of 0 means none and sends a null id and flag. The id-0 entry is never
		/// cached, so in that case every cached entry takes the else branch.
		/// </summary>
		public async Task AssignSchedule(int unitId, int scheduleId)
        {
			var assign = new ScheduleAssignDto
			{
				Id = unitId,
				MasterScheduleId = scheduleId == 0 ? null : (int?)scheduleId,
				MasterScheduleEnable = scheduleId == 0 ? (bool?)null : true
			};
			
			foreach(var assignable in assignableCache.Values)
            {
				if(assignable.UnitId == unitId && assignable.ScheduleId == scheduleId)
                {
					assignable.IsEnabled = true;
					assignable.IsSent = true;
				}
				else
                {
					assignable.IsAssigned = false;
					// IsSent records whether this entry was enabled just before being switched
					// off.
					assignable.IsSent = assignable.IsEnabled;
					assignable.IsEnabled = false;
				}
            }

			await client.PutAsync($"ScheduleAssigns/{unitId}", assign);
		}

		public async Task UpdateAssignEnabled(int unitId, int scheduleId, bool enabled)
        {
			var assign = new ScheduleAssignDto
			{
				Id = unitId,
				MasterScheduleId = scheduleId == 0 ? null : (int?)scheduleId,
				MasterScheduleEnable = enabled
			};

			// Reads as (enabled and target not assigned) or nothing assigned. When enabled is
			// true, First needs a cached entry with scheduleId. Disabling leaves the target itself
			// unchanged.
			if (enabled && !assignableCache.Values.First(x=> x.ScheduleId == scheduleId).IsAssigned || !assignableCache.Values.Any(x=> x.IsAssigned))
            {
				foreach (var assignable in assignableCache.Values)
				{
					if (assignable.UnitId == unitId && assignable.ScheduleId == scheduleId)
					{
						if(enabled)
						{
							assignable.IsAssigned = true;
							assignable.IsSent = true;
						}
					}
					else
					{
						assignable.IsSent = assignable.IsEnabled;
						assignable.IsEnabled = false;
					}
				}
			}
			
			await client.PutAsync($"ScheduleAssigns/{unitId}", assign);
		}

		public async Task UpdateMasterSchedule(IMasterSchedule masterSchedule)
        {
			var dto = masterSchedule.AsSendDto();
			await client.PutAsync($"MasterSchedules/{masterSchedule.Id}", dto);
		}

		/// <summary>
		/// Disposes each wrapper before dropping it. It is also run at the start of every reload.
		/// </summary>
		public void ClearScheduleCache()
        {
			scheduleCache.Clear();
			foreach (var assignable in assignableCache.Values)
				assignable.Dispose();
			assignableCache.Clear();
		}

		MasterSchedule CreateMasterModel(MasterScheduleDto dto)
        {
			return new MasterSchedule(dto);
        }

		MasterSchedule CreateNoneSchedule(string noneName)
        {
			// Id 0 matches the scheduleId 0 that AssignSchedule treats as no schedule.
			return new MasterSchedule(0, noneName);
        }
	}
}

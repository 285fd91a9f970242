/*
 * Keeps two caches filled from the REST API: alarm history records joined with their unit maps,
 * and mail address lists keyed by id. LoadHistories and LoadAddresses refill the caches, and
 * GetHistory, GetAddress and CanSaveName read only what those loads left there. The address
 * methods that write to the server also update or remove the cached entry. The clear methods only
 * empty local state and never call the server.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Scalable.Dtos;
using Scalable.Drivers;
using Scalable.Models;
using Scalable.Services;

namespace Scalable.Services
{
    public class AlarmService : IAlarmService
    {
        private readonly IRestClient rest;
        /// <summary>
        /// Holds the sequence built by the last LoadHistories, or an empty one after construction
        /// or ClearCache.
        /// </summary>
        private IEnumerable<History> cache;
        /// <summary>
        /// Keyed by MailList.Id; filled only while the sequence from LoadAddresses is enumerated,
        /// and by CreateAddress and UpdateAddress.
        /// </summary>
        private readonly ConcurrentDictionary<int, MailList> addressCache;

        /// <summary>
        /// アラーム サービス 生成子
        /// </summary>
        /// <param name="rest">API クライアント</param>
        public AlarmService(IRestClient rest)
        {
            this.rest = rest;
            this.cache = Enumerable.Empty<History>();
            this.addressCache = new ConcurrentDictionary<int, MailList>();
        }

        /// <summary>
        /// アラーム一覧を取得する。
        /// </summary>
        /// <returns>アラーム一覧を含むタスク</returns>
        public async Task<IEnumerable<History>> LoadHistories()
        {
            var histories = await this.rest.GetAsync<IEnumerable<HistoryDto>>("Histories").ConfigureAwait(false);
            var acMaps = await this.rest.GetAsync<IEnumerable<AcMapDto>>("AcMaps").ConfigureAwait(false);
            // Combines both responses into one value, so the join below runs only when both calls
            // returned data; otherwise the cache becomes empty.
            var pairs = histories.SelectMany(hs => acMaps, (hs, ms) => new { hs, ms });
            // Each history is paired with every map of the same Id. A history with no matching map
            // is dropped, and one matching two maps appears twice. The result is sorted newest
            // Date first.
            this.cache = pairs.Match(
                res => res.hs
                    .SelectMany(
                        // A record of id -1 belongs to no unit: it is shown once, with a map of no zones.
                        h => h.Id == -1 ? new[] { new AcMapDto { Id = -1, Zone = new Zone[0] } } : res.ms.Where(m => m.Id == h.Id),
                        (h, m) => new History(h, m)
                    )
                    .OrderByDescending(history => history.Date),
                () => Enumerable.Empty<History>());
            return this.cache;
        }
        /// <summary>
        /// アラーム詳細を取得する。
        /// </summary>
        /// <param name="no">アラーム番号</param>
        /// <returns>アラーム詳細を含むタスク</returns>
        public async Task<Option<History>> GetHistory(int no)
        {
            // Searches only the cached sequence, so nothing is found before LoadHistories or after
            // ClearCache.
            return await Task.FromResult(
                Option.Create(this.cache.FirstOrDefault(h => h.No == no))
            );
        }
        /// <summary>
        /// ローカルのキャッシュを削除する。
        /// </summary>
        public void ClearCache()
        {
            this.cache = Enumerable.Empty<History>();
        }
        /// <summary>
        /// アラーム履歴をリセットする。
        /// </summary>
        public async Task ResetHistory()
        {
            // The local cache is left as it is, so old entries remain visible until LoadHistories
            // or ClearCache runs.
            await this.rest.DeleteAsync("Histories/-1");
        }

        /// <summary>
        /// 空のアドレスを作成する。
        /// </summary>
        public Task<Option<MailList>> AddAddress()
        {
            // Id 0 marks an entry not yet on the server; it is neither sent nor cached here.
            var address = new MailList
            {
                Id = 0,
            };
            return Task.FromResult(address.Some());
        }


        /// <summary>
        /// アドレスリストを取得する。
        /// </summary>
        public async Task<IEnumerable<MailList>> LoadAddresses()
        {
            // Cleared first, so ids that the server no longer returns drop out of the cache.
            this.addressCache.Clear();
            var mls = await this.rest.GetAsync<IEnumerable<MailListDto>>("MailLists");

            return mls.Match(
                a => a.Select(s => this.addressCache.GetOrAdd(s.Id, new MailList(s))),
                () => Enumerable.Empty<MailList>()
            );
        }
        /// <summary>
        /// アドレス詳細を取得する。
        /// </summary>
        public Task<Option<MailList>> GetAddress(int addressId)
        {
            // Reads the cache only; an id not yet loaded gives None without asking the server.
            if (!addressCache.TryGetValue(addressId, out var result)) {
                return Task.FromResult(Option<MailList>.None);
            }
            return Task.FromResult(result.Some<MailList>());

        }
        public async Task<Option<MailList>> CreateAddress(MailList mail)
        {
            var send = mail.AsSendDto();
            var res = await this.rest.PostAsync<MailListDto, MailListDto>("MailLists", send);

            return res.Bind(r => {
                // Built from the server's reply, so the Id is the one the server assigned.
                var created = new MailList(r);
                // If that Id is already cached, the existing entry is kept and returned instead of
                // the new one.
                return this.addressCache.AddOrUpdate(created.Id, created, (key, a) => a).Some();
            });
        }
        /// <summary>
        /// アドレスを編集する。
        /// </summary>
        public async Task<MailList> UpdateAddress(MailList mail)
        {
            MailListDto send = mail.AsSendDto();
            // The PUT result is discarded; the cache below is updated whatever it returns.
            await this.rest.PutAsync($"MailLists/{mail.Id}", send);
            // The edited entry replaces any cached one with the same id.
            return this.addressCache.AddOrUpdate(mail.Id, mail, (key, a) => mail);
        }
        /// <summary>
        /// メール送信リストを更新する
        /// </summary>
        /// <returns>メール送信リストを含むタスク</returns>
        public async Task<Option<Unit>> PutMailLists(MailList mailList)
        {
            MailListDto send = mailList.AsSendDto();
            // Sent to the collection path with no id, and the address cache is not touched.
            var res = await this.rest.PutAsync("MailLists", send);
            return res;
        }
        /// <summary>
        /// アドレスを削除する。
        /// </summary>
        public async Task DeleteAddress(int id)
        {
            // Removed locally before the request, so the entry is gone from the cache even if the
            // delete call fails.
            this.addressCache.TryRemove(id, out var _);
            await Task.FromResult(0);
            await this.rest.DeleteAsync($"MailLists/{id}");
        }
        /// <summary>
        /// アドレスの保存可能かどうか
        /// </summary>
        public bool CanSaveName(string address, int excludeId)
        {
            // Exact string match against every cached entry except excludeId. With cache {1:"a@x",
            // 2:"b@x"}, ("a@x", 1) gives true and ("a@x", 2) gives false.
            return !this.addressCache.Values.Where(s => s.Id != excludeId).Any(x => x.Address == address);
        }
        /// <summary>
        /// ローカルのアドレスキャッシュを削除する。
        /// </summary>
        public void ClearAddressCache()
        {
            this.addressCache.Clear();
        }
    }
}

/*
 * Keeps a cache of indoor air-conditioner units, keyed by id, in step with the gateway.
 * LoadIndoors fills the cache from the REST "AcMaps" and "AcUnits" resources when it is empty.
 * Start subscribes to hub "onUpdate" pushes that update cached units, and Refresh and
 * SendOperation read or write one unit over REST. Stop disconnects both clients and empties the
 * cache, so the next LoadIndoors downloads again.
 */
namespace Scalable.Services
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Scalable;
    using Scalable.Dtos;
    using Scalable.Drivers;
    using Scalable.Logs;
    using Scalable.Models;

    public class OperationService : IOperationService
    {
        private readonly IRestClient rest;
        private readonly IHubClient hub;
        /// <summary>
        /// Keyed by unit id. TryAdd keeps the first unit when an id repeats.
        /// </summary>
        private readonly ConcurrentDictionary<int, IndoorUnit> indoors;

        public OperationService( IRestClient rest, IHubClient hub)
        {
            this.rest = rest;
            this.hub = hub;
            this.indoors = new ConcurrentDictionary<int, IndoorUnit>();
        }

        public async Task Start()
        {
            // The handler is registered before Connect, and pushes only update units already
            // cached. A push that arrives before LoadIndoors has filled the cache finds no unit
            // and is dropped.
            this.hub.Subscribe<AcUnitDto>("AcUnits", "onUpdate", async dto =>
            {
                Log.Trace($"onUpdate: {dto.Id}");
                var indoor = await this.GetIndoor(dto.Id);
                indoor.Match(
                    _    => _.Update(dto, force: false), 
                    ()   => { });
            });

            await this.hub.Connect().ConfigureAwait(false);
        }

        public async Task Stop()
        {
            await this.rest.Disconnect().ConfigureAwait(false);
            await this.hub.Disconnect().ConfigureAwait(false);

            // An empty cache makes DownloadIndoors fetch both resources again on the next
            // LoadIndoors call.
            this.indoors.Clear();
        }

        public Task<Option<IIndoorUnit>> GetIndoor(int id)
        {
            this.indoors.TryGetValue(id, out var indoor);
            return Task.FromResult(Option.Create<IIndoorUnit>(indoor));
        }

        public async Task<IEnumerable<IIndoorUnit>> LoadIndoors()
        {
            return await this.DownloadIndoors().ConfigureAwait(false);
        }

        public async Task Refresh(IIndoorUnit indoor)
        {
            var response = await this.rest.GetAsync<AcUnitDto>($"AcUnits/{indoor.Id}").ConfigureAwait(false);
            response.Match(
                status => indoor.Update(status, force: true),
                ()     => { });
        }

        private async Task<IEnumerable<IIndoorUnit>> DownloadIndoors()
        {
            // Once the cache is filled, no request is made here. Only hub pushes and Refresh
            // change the units after that.
            if (this.indoors.IsEmpty)
            {
                //  建立AC對應關係-[IndoorUnit, AcUnit]
                var acMaps  = await this.rest.GetAsync<IEnumerable<AcMapDto>>("AcMaps").ConfigureAwait(false);
                var acUnits = await this.rest.GetAsync<IEnumerable<AcUnitDto>>("AcUnits").ConfigureAwait(false);

                // The two from clauses combine both responses, so Match receives a value only when
                // both requests produced one. If either failed, the cache stays empty and an empty
                // collection is returned.
                var maps_units = from maps in acMaps
                                 from units in acUnits
                                 select new { Maps = maps, Units = units };
                maps_units.Match(
                    r =>
                    {
                        this.indoors.Clear();

                        // Maps and unit statuses are joined on Id, and a map with no matching
                        // status gets no IndoorUnit. For example, maps 1, 2 and 3 with statuses 1
                        // and 3 give indoors 1 and 3.
                        var news = from map in r.Maps
                                   from unit in r.Units
                                   where map.Id == unit.Id
                                   select new
                                   {
                                       Indoor = new IndoorUnit(map, this),
                                       Status = unit
                                   };

                        foreach (var ac in news)
                        {
                            // The first update is forced, unlike hub pushes, so each new unit
                            // starts from the downloaded status.
                            ac.Indoor.Update(ac.Status, true);

                            this.indoors.TryAdd(ac.Indoor.Id, ac.Indoor);
                        }
                    },
                    () => { });
            }

            return this.indoors.Values;
        }

        private IndoorUnit CreateIndoor(AcMapDto source)
        {
            return new IndoorUnit(source, this);
        }

        private async Task UpdateUnitStatus()
        {
            var response = await this.rest.GetAsync<IEnumerable<AcUnitDto>>("AcUnits").ConfigureAwait(false);
            response.Match(
                source =>
                {
                    foreach (var each in source)
                    {
                        // Statuses for ids not in the cache are skipped rather than added.
                        if (this.indoors.TryGetValue(each.Id, out var indoor))
                        {
                            indoor.Update(each, force: false);
                        }
                    }
                },
                () => { });
        }

        public async Task SendOperation(AcUnitDto dto)
        {
            await this.rest.PutAsync($"AcUnits/{dto.Id}", dto);
        }
    }
}

/*
 * Reads and writes the device clock through the REST client's "Clocks" resource.
 */
using System;
using System.Threading.Tasks;
using Scalable.Dtos;
using Scalable.Drivers;
using Scalable.Services;

namespace Scalable.Services
{
    public class ClockService : IClockService
    {
        private readonly IRestClient client;

        public ClockService(IRestClient client)
        {
            this.client = client;
        }

        public async Task<DateTime> LoadCurrentDateTime()
        {
            var dto = await this.client.GetAsync<ClockDto>("Clocks");
            // A missing response gives DateTime.MinValue instead of throwing.
            return dto.Map(c => c.Now).GetOr(DateTime.MinValue);
        }

        public async Task SaveCurrentDateTime(DateTime current)
        {
            var now = new ClockDto { Now = current };
            await this.client.PutAsync("Clocks", now);
        }
    }
}

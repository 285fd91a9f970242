namespace Scalable.Services
{
    using System.Threading.Tasks;
    using Scalable;
    using Scalable.Dtos;
    using Scalable.Drivers;

    public class OutdoorOptionService : IOutdoorOptionService
    {
        private readonly IRestClient client;

        public OutdoorOptionService(IRestClient client)
        {
            this.client = client;
        }

        public async Task<ModeSetting> LoadModeSetting()
        {
            var option = await this.client.GetAsync<OutOptionDto>("OutOptions");
            // A failed request falls back to Normal; a missing ModeSetting in a successful reply
            // gives the enum's default value instead.
            return option.Map(_ => _.ModeSetting.GetValueOrDefault()).GetOr(ModeSetting.Normal);
        }

        public async Task SaveModeSetting(ModeSetting modeSetting)
        {
            var option = new OutOptionDto { ModeSetting = modeSetting };
            await this.client.PutAsync("OutOptions", option);
        }
    }
}

/*
 * Holds the outdoor mode setting as a bindable property that is filled from the outdoor option
 * service by Load and written back by Save.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Scalable.Dtos;
using Scalable.Models;
using Scalable.Services;

namespace Scalable.Models
{
    public class OutdoorOption : NotificationObject
    {
        private readonly IOutdoorOptionService outdoorOptionService;

        public OutdoorOption(IOutdoorOptionService outdoorOptionService)
        {
            this.outdoorOptionService = outdoorOptionService;
        }

        private ModeSetting modeSetting;
        public ModeSetting ModeSetting
        {
            get { return modeSetting; }
            private set
            {
                if (modeSetting != value)
                {
                    modeSetting = value;
                    RaisePropertyChanged(nameof(ModeSetting));
                }
            }
        }

        public async Task Load()
        {
            ModeSetting = await outdoorOptionService.LoadModeSetting();
        }

        public async Task Save(ModeSetting modeSetting)
        {
            // The local value changes only after the service save completes; if the save throws,
            // ModeSetting keeps its previous value.
            await outdoorOptionService.SaveModeSetting(modeSetting);
            ModeSetting = modeSetting;
        }
    }
}

/*
 * Read-only display wrapper over a History record. Name exposes the record's Unit, Date is
 * converted to local time, and FullName and Description each join two fields with a colon; e.g.
 * Area A and Unit 3 give A:3.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Scalable.Models;
using Scalable.Services;
using System;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class HistoryItemViewModel : ViewModelBase
    {
        private readonly History baseData;

        public HistoryItemViewModel(History baseData)
        {
            this.baseData = baseData;
        }

        public int No => baseData.No;
        public string Area => baseData.Area;
        public string Name => baseData.Unit;
        public string FullName => $"{baseData.Area}:{baseData.Unit}";
        public DateTime Date => baseData.Date.ToLocalTime();
        public string Code => baseData.Code;
        public string Description => $"{baseData.Code}:{baseData.Detail}";
    }
}

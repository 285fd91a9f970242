/*
 * Holds a day-of-week label with high and low values for one view item.
 */
using Reactive.Bindings;
using System;

namespace Scalable.ViewModels
{
    public class PatternViewItemViewModel : ViewModelBase
    {
        public String DayOfWeek { get; set; }
        public Double High { get; set; }
        public Double Low { get; set; }

    }
}

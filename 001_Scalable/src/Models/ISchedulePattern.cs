/*
 * Declares one schedule entry: its numbers, day, time, run/stop, mode, optional set temperature,
 * inhibit, return-back, save and ventilation settings, with change notification.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Scalable.Dtos;

namespace Scalable.Models
{
    public interface ISchedulePattern : INotifyPropertyChanged
    {
        int No { get; set; }
        int DisplayNo { get; set; }
        DayOfSchedule DayOfSchedule { get; set; }
        TimeSpan Time { get; set; }
        PatternRunStop OnOff { get; set; }
        PatternRunMode Mode { get; set; }
        Option<int> SetTemperature { get; set; }

        /// <summary>
        /// Inhibit and ReturnBack are read-only, while their Option-typed values beside them can be
        /// set.
        /// </summary>
        PatternInhibit Inhibit { get; }
        Option<Scalable.Inhibit> InhibitValue { get; set; }

        PatternReturnBack ReturnBack { get; }
        Option<ReturnBackSetting> ReturnBackSetting { get; set; }
        PatternSave Save { get; set; }

        PatternVentilationMode VentilationMode { get; set; }
        PatternVentilationRunStop VentilationOnOff { get; set; }

        /// <summary>
        /// IsRegistered can be set, but IsChanged can only be read.
        /// </summary>
        bool IsRegistered { get; set; }
        bool IsChanged { get; }

        void Determine();
        void Discard();
        /// <summary>
        /// Converts the pattern into a weekly master schedule DTO.
        /// </summary>
        WeeklyMasterScheduleDto AsSendDto();
    }
}

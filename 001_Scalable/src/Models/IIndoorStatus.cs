/*
 * Declares the live operating state of an indoor unit as change-notifying properties: power, run
 * mode, set temperatures including separate auto cool and heat points, fan speed, louver, limits,
 * inhibits, schedule id, filter sign, alarm code and locking, plus an event for operation changes.
 */
using System;
using System.ComponentModel;
using Scalable.Dtos;

namespace Scalable.Models
{
    public interface IIndoorStatus : INotifyPropertyChanged
    {
        bool IsDrive { get; set; }

        RunMode Mode { get; set; }
        RunModeProprieties ModePropriety { get; }

        int? SetTemperature { get; set; }
        int? AutoCoolSetTemperature { get; set; }
        int? AutoHeatSetTemperature { get; set; }
        int AirTemperature { get; }

        FanSpeed Speed { get; set; }
        bool FanShift { get; }

        Louver Louver { get; set; }

        int? MinTemperature { get; }
        int? MaxTemperature { get; }

        Inhibit? Inhibit { get; }
        bool InhibitOnOff { get; set; }
        bool InhibitMode { get; set; }
        bool InhibitTemperature { get; set; }

        int? MasterScheduleId { get; set; }

        bool FilterSign { get; set; }

        string AlarmCode { get; set; }
        bool IsLocking { get; set; }

        bool IsAutoCool { get; set; }

        bool IsAccepting { get; }

        event EventHandler OperationChanged;

        /// <summary>
        /// These take no arguments, so each flips between two states held on this status: auto or
        /// fixed fan speed, and louver swing.
        /// </summary>
        void ToggleAutoOrFixedFanSpeed();
        void ToggleLouverSwing();
    }
}

/*
 * Declares the settable options of an indoor unit: eco shift, save, ventilation, soft cool and a
 * minimum and maximum temperature per run mode, with property-change notification; Update applies
 * a unit DTO, with a force flag.
 */
using System.ComponentModel;
using Scalable.Dtos;

namespace Scalable.Models
{
    public interface IIndoorConfig : INotifyPropertyChanged
    {
        bool EcoTemperatureShift { get; set; }
        Save Save { get; set; }
        /// <summary>
        /// Both are nullable, so a unit may carry no ventilation mode or ventilation state.
        /// </summary>
        VentilationMode? VentilationMode { get; set; }
        bool? Ventilation { get; set; }

        bool SoftCool { get; set; }

        int CoolMinTemperature { get; set; }
        int CoolMaxTemperature { get; set; }

        int HeatMinTemperature { get; set; }
        int HeatMaxTemperature { get; set; }

        int DryMinTemperature { get; set; }
        int DryMaxTemperature { get; set; }

        int AutoMinTemperature { get; set; }
        int AutoMaxTemperature { get; set; }

        AddFunc AddFunc { get; }
        bool MultiTenant { get; set; }
        bool DualSetPoint { get; }

        void Update(AcUnitDto status, bool force);
    }
}

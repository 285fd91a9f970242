/*
 * Newtonsoft.Json model of one piece of equipment: each JsonProperty maps a wire key to a
 * property. Most controllable values come with _writable and _readable flags and, for choice
 * values, an _options list. Nullable types let a key missing from the JSON stay null rather than
 * become false or 0, so callers can tell an absent value from off or zero.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Scalable.Dtos
{
    /// <summary>
    /// エクイップメントデータクラス
    /// </summary>
    public class EquipmentDto
    {
        /// <summary>
        /// Not nullable: a missing id deserializes as 0.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("roomType")]
        public string RoomType { get; set; }

        [JsonProperty("floor")]
        public string Floor { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The wire key is all lower case, unlike the camelCase keys around it.
        /// </summary>
        [JsonProperty("modelname")]
        public string ModelName { get; set; }

        [JsonProperty("capacity")]
        public string Capacity { get; set; }

        [JsonProperty("oneKeyTarget")]
        public bool? OneKeyTarget { get; set; }

        [JsonProperty("alert")]
        public bool? Alert { get; set; }

        [JsonProperty("alert_writable")]
        public bool? AlertWritable { get; set; }

        [JsonProperty("alert_readable")]
        public bool? AlertReadable { get; set; }

        /// <summary>
        /// A list of codes rather than a single value; null when the key is absent.
        /// </summary>
        [JsonProperty("alertCode")]
        public IEnumerable<string> AlertCode { get; set; }

        [JsonProperty("alertCode_writable")]
        public bool? AlertCodeWritable { get; set; }

        [JsonProperty("alertCode_readable")]
        public bool? AlertCodeReadable { get; set; }

        /// <summary>
        /// decimal keeps a fractional reading such as 25.5 exact.
        /// </summary>
        [JsonProperty("roomTemperature")]
        public decimal? RoomTemperature { get; set; }

        [JsonProperty("roomTemperature_writable")]
        public bool? RoomTemperatureWritable { get; set; }

        [JsonProperty("roomTemperature_readable")]
        public bool? RoomTemperatureReadable { get; set; }

        /// <summary>
        /// Sent as text; the allowed values arrive in FanSpeedOptions rather than as an enum.
        /// </summary>
        [JsonProperty("fanSpeed")]
        public string FanSpeed { get; set; }

        [JsonProperty("fanSpeed_writable")]
        public bool? FanSpeedWritable { get; set; }

        [JsonProperty("fanSpeed_readable")]
        public bool? FanSpeedReadable { get; set; }

        [JsonProperty("fanSpeed_options")]
        public IEnumerable<string> FanSpeedOptions { get; set; }

        [JsonProperty("flapAngle")]
        public string FlapAngle { get; set; }

        [JsonProperty("flapAngle_writable")]
        public bool? FlapAngleWritable { get; set; }

        [JsonProperty("flapAngle_readable")]
        public bool? FlapAngleReadable { get; set; }

        [JsonProperty("flapAngle_options")]
        public IEnumerable<string> FlapAngleOptions { get; set; }

        [JsonProperty("controlCapability")]
        public string ControlCapability { get; set; }

        [JsonProperty("controlCapability_writable")]
        public bool? ControlCapabilityWritable { get; set; }

        [JsonProperty("controlCapability_readable")]
        public bool? ControlCapabilityReadable { get; set; }

        /// <summary>
        /// Also text, with its allowed values listed in ModeOptions.
        /// </summary>
        [JsonProperty("mode")]
        public string Mode { get; set; }

        [JsonProperty("mode_writable")]
        public bool? ModeWritable { get; set; }

        [JsonProperty("mode_readable")]
        public bool? ModeReadable { get; set; }

        [JsonProperty("mode_options")]
        public IEnumerable<string> ModeOptions { get; set; }

        /// <summary>
        /// Only flags and no _options list here; null means the key was not sent.
        /// </summary>
        [JsonProperty("operation")]
        public bool? Operation { get; set; }

        [JsonProperty("operation_writable")]
        public bool? OperationWritable { get; set; }

        [JsonProperty("operation_readable")]
        public bool? OperationReadable { get; set; }

        /// <summary>
        /// The set point is a decimal, while its per-mode limits below are strings.
        /// </summary>
        [JsonProperty("presetTemperature")]
        public decimal? PresetTemperature { get; set; }

        [JsonProperty("presetTemperature_writable")]
        public bool? PresetTemperatureWritable { get; set; }

        [JsonProperty("presetTemperature_readable")]
        public bool? PresetTemperatureReadable { get; set; }

        /// <summary>
        /// Limits arrive as strings, one max and min pair each for heat, cool, dry and auto, and
        /// need parsing before they can be compared with PresetTemperature.
        /// </summary>
        [JsonProperty("presetTemperature_heat_max")]
        public string PresetTemperatureHeatMax { get; set; }

        [JsonProperty("presetTemperature_heat_min")]
        public string PresetTemperatureHeatMin { get; set; }

        [JsonProperty("presetTemperature_cool_max")]
        public string PresetTemperatureCoolMax { get; set; }

        [JsonProperty("presetTemperature_cool_min")]
        public string PresetTemperatureCoolMin { get; set; }

        [JsonProperty("presetTemperature_dry_max")]
        public string PresetTemperatureDryMax { get; set; }

        [JsonProperty("presetTemperature_dry_min")]
        public string PresetTemperatureDryMin { get; set; }

        [JsonProperty("presetTemperature_auto_max")]
        public string PresetTemperatureAutoMax { get; set; }

        [JsonProperty("presetTemperature_auto_min")]
        public string PresetTemperatureAutoMin { get; set; }

        [JsonProperty("filterSign")]
        public bool? FilterSign { get; set; }

        [JsonProperty("filterSign_writable")]
        public bool? FilterSignWritable { get; set; }

        [JsonProperty("filterSign_readable")]
        public bool? FilterSignReadable { get; set; }

        [JsonProperty("filterSignReset")]
        public bool? FilterSignReset { get; set; }

        [JsonProperty("filterSignReset_writable")]
        public bool? FilterSignResetWritable { get; set; }

        [JsonProperty("filterSignReset_readable")]
        public bool? FilterSignResetReadable { get; set; }

        /// <summary>
        /// Timer values are text; each has an ...Effective flag instead of a _writable and
        /// _readable pair.
        /// </summary>
        [JsonProperty("onTimer")]
        public string OnTimer { get; set; }

        [JsonProperty("onTimerEffective")]
        public bool? OnTimerEffective { get; set; }

        [JsonProperty("offTimer")]
        public string OffTimer { get; set; }

        [JsonProperty("offTimerEffective")]
        public bool? OffTimerEffective { get; set; }
    }
}

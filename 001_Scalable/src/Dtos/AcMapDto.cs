/*
 * Describes a map record for JSON. The JsonProperty attributes fix the camelCase keys, so the C#
 * property names can change without changing the JSON format. Each map carries its zones and a
 * unit type.
 */
using Newtonsoft.Json;


namespace Scalable.Dtos
{
    public class AcMapDto
    {
        /// <summary>MapID</summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>Map名称</summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>ゾーン</summary>
        [JsonProperty("zone")]
        public Zone[] Zone { get; set; }

        /// <summary>ユニットタイプ</summary>
        [JsonProperty("unitType")]
        public UnitType UnitType { get; set; }
    }

    /// <summary>
    /// One zone within a map. Level, No and Name are stored as given, with no range or uniqueness
    /// check here.
    /// </summary>
    public class Zone
    {
        /// <summary>階数</summary>
        [JsonProperty("level")]
        public int Level { get; set; }
        
        /// <summary>ゾーン番号</summary>
        [JsonProperty("no")]
        public int No { get; set; }

        /// <summary>ゾーン名称</summary>
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}

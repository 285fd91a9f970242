/*
 * Newtonsoft.Json model of a room: id, type, name and floor, plus four lists of integer ids.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Scalable.Dtos
{
    /// <summary>
    /// ルームデータクラス
    /// </summary>
    public class RoomDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("floor")]
        public string Floor { get; set; }

        /// <summary>
        /// Each id list maps its own key (iuId, lightId, euId, otherId); a missing key leaves the
        /// list null, not empty.
        /// </summary>
        [JsonProperty("iuId")]
        public IEnumerable<int> IuId { get; set; }

        [JsonProperty("lightId")]
        public IEnumerable<int> LightId { get; set; }

        [JsonProperty("euId")]
        public IEnumerable<int> EuId { get; set; }

        [JsonProperty("otherId")]
        public IEnumerable<int> OtherId { get; set; }
    }
}

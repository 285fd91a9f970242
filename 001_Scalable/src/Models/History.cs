using Scalable.Dtos;
using System.Linq;

namespace Scalable.Models
{
    /// <summary>
    /// アラーム履歴
    /// </summary>
    public class History
    {
        /// <summary>
        /// アラーム履歴
        /// </summary>
        private readonly HistoryDto history;

        /// <summary>
        /// フロア地図
        /// </summary>
        private readonly AcMapDto acMap;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="history">アラーム履歴</param>
        /// <param name="acMap">フロア地図</param>
        public History(HistoryDto history, AcMapDto acMap)
        {
            // Both DTOs are held by reference and read on every property access, so later changes
            // to them show up here.
            this.history = history;
            this.acMap = acMap;
        }

        /// <summary>
        /// No. を取得します。
        /// </summary>
        public int No => history.No;

        /// <summary>
        /// エリア名を取得します。
        /// </summary>
        public string Area
        {
            // Returns "-" when Id is -1 or no zone has Level 3; otherwise the first Level 3 zone,
            // whatever the record.
            get
            {
                // The condition on Id does not depend on z, so Id -1 makes every zone fail the
                // match.
                var zone = acMap.Zone.FirstOrDefault(
                    z => history.Id != -1 && z.Level == 3);

                if (zone == null) return "-";
                return zone.Name;
            }
        }

        /// <summary>
        /// ユニット名を取得します。
        /// </summary>
        public string Unit => 
            (history.Id == -1)
                ? "-"
                : acMap.Name;

        /// <summary>
        /// 日付を取得します。
        /// </summary>
        public System.DateTime Date => 
            history.Date.GetValueOrDefault(System.DateTime.MinValue);

        /// <summary>
        /// コードを取得します。
        /// </summary>
        public string Code => history.DisplayCode;

        /// <summary>
        /// 詳細を取得します。
        /// </summary>
        public string Detail => history.Detail;
    }
}

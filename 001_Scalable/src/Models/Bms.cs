/*
 * Holds the indoor units loaded through IOperationService and raises change notification when that
 * sequence is replaced. Indoors is replaced only as a whole, by Load or ClearIndoor, and
 * RequireLoading reports whether it is empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Scalable.Services;

namespace Scalable.Models
{
    /// <summary>
    /// BMS担当モデル
    /// </summary>
    public class Bms : NotificationObject
    {
        /// <summary>
        /// 操作サービス
        /// </summary>
        IOperationService operationService;

        /// <summary>
        /// 室内機
        /// </summary>
        IEnumerable<IIndoorUnit> indoors;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="operationService">BMS操作サービス</param>
        public Bms(IOperationService operationService)
        {
            this.operationService = operationService;
            // Assigned through the property so the sequence starts empty, not null. RequireLoading
            // stays true until Load returns at least one unit.
            Indoors = Enumerable.Empty<IIndoorUnit>();
        }

        /// <summary>
        /// 室内機
        /// </summary>
        public IEnumerable<IIndoorUnit> Indoors
        {
            get { return indoors; }
            private set 
            {
                // Only a different sequence instance raises notification.
                if (indoors != value)
                {
                    indoors = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// データの読み直しが必要かどうか
        /// </summary>
        public bool RequireLoading => !indoors.Any();

        /// <summary>
        /// データ読み込み
        /// </summary>
        /// <returns>非同期処理</returns>
        public async Task Load() => Indoors = await operationService.LoadIndoors();

        /// <summary>
        /// 室内機保持情報の消去
        /// </summary>
        public void ClearIndoor() => Indoors = Enumerable.Empty<IIndoorUnit>();
    }
}

/*
 * Holds the clock value for display. It converts to UTC before saving and to local time after
 * loading. Current changes only through Load and Save. MinimumDate and MaximumDate are read by
 * reflection on each access from the RangeAttribute on ClockDto's Now property and parsed with the
 * invariant culture.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using Scalable.Dtos;
using Scalable.Services;

namespace Scalable.Models
{
    /// <summary>
    /// 表示を担当するクロックモデル
    /// </summary>
    public class Clock : NotificationObject
    {
        /// <summary>
        /// クロックサービス
        /// </summary>
        private readonly IClockService clockService;

        /// <summary>
        /// 現在時刻
        /// </summary>
        DateTime current;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="clockService">クロックサービス</param>
        public Clock(IClockService clockService) => this.clockService = clockService;

        /// <summary>
        /// 現在時刻の取得
        /// </summary>
        public DateTime Current
        {
            get { return current; }
            private set 
            {
                if (current != value)
                {
                    current = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 入力可能な最小の日付と時刻を取得します。
        /// </summary>
        public DateTime MinimumDate =>
            DateTime.Parse(
                ((RangeAttribute)typeof(ClockDto)
                    .GetTypeInfo().GetDeclaredProperty("Now")
                    .GetCustomAttribute(typeof(RangeAttribute))).Minimum.ToString(),
                CultureInfo.InvariantCulture);

        /// <summary>
        /// 入力可能な最大の日付と時刻を取得します。
        /// </summary>
        public DateTime MaximumDate =>
            DateTime.Parse(
                ((RangeAttribute)typeof(ClockDto)
                    .GetTypeInfo().GetDeclaredProperty("Now")
                    .GetCustomAttribute(typeof(RangeAttribute))).Maximum.ToString(),
                CultureInfo.InvariantCulture);

        /// <summary>
        /// 現在時刻の取得
        /// </summary>
        /// <returns>非同期処理</returns>
        public async Task Load()
        {
            // ToLocalTime treats a value of kind Utc or Unspecified as UTC; a value already of
            // kind Local is returned unchanged.
            var current = await clockService.LoadCurrentDateTime();
            Current = current.ToLocalTime();
        }

        /// <summary>
        /// 現在時刻を保存
        /// </summary>
        /// <param name="now">現在時刻</param>
        /// <returns>非同期処理</returns>
        public async Task Save(DateTime now) 
        {
            // ToUniversalTime treats a value of kind Unspecified as local time, so such a value is
            // converted from the machine's time zone.
            var utc = now.ToUniversalTime();
            await clockService.SaveCurrentDateTime(utc);
            // Current takes the caller's local value only after the save completes. If
            // SaveCurrentDateTime throws, Current keeps its previous value.
            Current = now;
        }
    }
}

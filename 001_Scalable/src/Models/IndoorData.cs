/*
 * Base for indoor-unit models that keep each setting in a StatusValue and re-raise its change
 * notifications as their own.
 */
using System.ComponentModel;

namespace Scalable.Models
{
    public abstract class IndoorData : NotificationObject
    {
        /// <summary>
        /// <see cref="StatusValue{T}"/>を生成する。
        /// <see cref="StatusValue{T}.Value"/>プロパティが更新されると、
        /// この<see cref="NotificationObject"/>の<see cref="INotifyPropertyChanged.PropertyChanged"/>も発火する。
        /// </summary>
        /// <typeparam name="T"><see cref="StatusValue{T}.Value"/>の型</typeparam>
        /// <param name="name"><see cref="PropertyChangedEventArgs.PropertyName"/>の値</param>
        /// <param name="initialValue"><see cref="StatusValue{T}.Value"/>の初期値</param>
        protected StatusValue<T> CreateStatusValue<T>(string name, T initialValue = default(T))
        {
            var statusValue = new StatusValue<T>(name, initialValue);
            // The event is re-raised with the PropertyName from the StatusValue's event arguments,
            // not with name, so subscribers here see whatever name StatusValue reports.
            statusValue.PropertyChanged += (s, e) => this.RaisePropertyChanged(e.PropertyName);
            return statusValue;
        }

        protected IndoorData()
        {

        }
    }
}

/*
 * A base class for objects that announce property changes. Subclasses call RaisePropertyChanged
 * from a setter, and when no name is passed the caller's member name fills it in.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Scalable
{
    /// <summary>
    /// 変更通知プロパティ実装用オブジェクト
    /// </summary>
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName]string propertyName = "")
        {
            // Reads the delegate once, atomically, so a handler removed on another thread between
            // the null check and the call cannot lead to a null invocation.
            var eventHandler = Interlocked.CompareExchange(ref PropertyChanged, null, null);
            if (eventHandler != null)
            {
                var eventArgs = EventArgsFactory.GetPropertyChangedEventArgs(propertyName);
                eventHandler(this, eventArgs);
            }
        }
    }
}

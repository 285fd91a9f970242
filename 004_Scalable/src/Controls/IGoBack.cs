/*
 * Exposes two commands: one to go back and one for after it.
 */
using System.Windows.Input;

namespace Scalable.Controls
{
    public interface IGoBack
    {
        ICommand BackCommand { get; }
        ICommand AfterBackCommand { get; }
    }
}

/*
 * Contract that pairs a Tapped event with an OnViewTapped handler method.
 */
using System;

namespace Scalable.Controls
{
    public interface ITapGesture
    {
        event EventHandler<EventArgs> Tapped;
        void OnViewTapped(object sender, EventArgs e);
    }
}

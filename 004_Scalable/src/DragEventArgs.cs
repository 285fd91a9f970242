/*
 * Event arguments carrying horizontal and vertical drag distances, fixed when the object is
 * constructed.
 */
using System;

namespace Scalable
{
    public class DragEventArgs : EventArgs
    {
        public DragEventArgs(double distanceX, double distanceY)
        {
            DistanceX = distanceX;
            DistanceY = distanceY;
        }

        public double DistanceX { get; private set; }
        public double DistanceY { get; private set; }
    }
}

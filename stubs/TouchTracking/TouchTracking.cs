// Stand-in for the TouchTracking package (not served here): the touch types that TouchEffect and
// MainViewModel use, and that the Android TouchEffect creates.
using System;

namespace TouchTracking
{
    public enum TouchActionType { Pressed, Moved, Released, Cancelled }

    public struct TouchTrackingPoint
    {
        public TouchTrackingPoint(float x, float y) { X = x; Y = y; }
        public float X { get; }
        public float Y { get; }
    }

    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(TouchActionType type, TouchTrackingPoint location) { Type = type; Location = location; }
        public TouchActionType Type { get; }
        public TouchTrackingPoint Location { get; }
    }

    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);
}

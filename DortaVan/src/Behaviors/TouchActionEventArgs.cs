/*
 * Describes one touch event: an identifier for the touch, the kind of action, its position, and
 * whether contact is still made. Every value is fixed at construction because the setters are
 * private.
 */
using System;
using Xamarin.Forms;

namespace DortaVan.Behaviors
{
    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact)
        {
            Id = id;
            Type = type;
            Location = location;
            IsInContact = isInContact;
        }

        public long Id { private set; get; }

        public TouchActionType Type { private set; get; }

        public Point Location { private set; get; }

        public bool IsInContact { private set; get; }
    }

    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled
    }
}

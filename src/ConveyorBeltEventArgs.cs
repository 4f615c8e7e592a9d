/*
 * Event data carrying the belt item an event refers to.
 */
using System;

public class ConveyorBeltEventArgs : EventArgs
{
    public ConveyorBeltEventArgs(ConveyorBeltItem item)
    {
        this.CurrentItem = item;
    }

    public ConveyorBeltItem CurrentItem { get; private set; }
}

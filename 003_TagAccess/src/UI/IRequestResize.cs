/*
 * Contract for a type that raises ResizeRequested carrying ResizeRequestedEventArgs.
 */
using System;

namespace TagAccess.UI
{
    public interface IRequestResize
    {
        event EventHandler<ResizeRequestedEventArgs> ResizeRequested;
    }
}

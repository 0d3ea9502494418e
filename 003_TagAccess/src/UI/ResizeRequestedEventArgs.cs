using System;

namespace TagAccess.UI
{
    /// <summary>
    /// Carries the size a view model asks its window to take.
    /// </summary>
    public class ResizeRequestedEventArgs : EventArgs
    {
        public double Width { get; }
        public double Height { get; }

        public ResizeRequestedEventArgs(double width, double height)
        {
            Width = width;
            Height = height;
        }
    }
}

/*
 * Contract exposing a settable close action taking a bool and a CanClose check.
 */
using System;

namespace TagAccess.UI
{
    public interface ICloseWindows
    {
        Action<bool> Close { get; set; }

        bool CanClose();
    }
}

/*
 * Key modifier bit flags; each member has its own bit, so members combine with bitwise OR.
 */
using System;

namespace CylaRio.GUI
{
    [Flags]
    public enum KeyModifiers : int
    {
        Alt = 0x1,
        Control = 0x2,
        Shift = 0x4,
        Windows = 0x8,
        NoRepeat = 0x4000
    }
}

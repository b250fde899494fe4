/*
 * Modifier bit flags, each a distinct bit so they combine; for example Shift|Command is 0x120000.
 */
using System;

namespace Mac.Common.User.Shortcuts
{
    [Flags]
    public enum ModifierFlags
    {
        None = 0x00,
        Shift = 0x20000,
        Control = 0x40000,
        Alt = 0x80000,
        Command = 0x100000,
        Function = 0x800000
    }
}

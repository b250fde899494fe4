/*
 * Enumerates UI appearance choices, with their values fixed explicitly at zero, one and two.
 */
using Mac.Common.Windows;
using AppKit;

namespace Mac.Common.Application
{
    public enum UILookEnum
    {
        Dark = 0,
        Light = 1,
        Classic = 2
    }
}

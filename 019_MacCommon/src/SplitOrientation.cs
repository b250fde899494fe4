/*
 * Split modes: two orientations plus Single, numbered zero to two by default.
 */
using System;

namespace Mac.Common
{
    public enum SplitOrientation
    {
        Horizontal,
        Vertical,
        Single
    }
}

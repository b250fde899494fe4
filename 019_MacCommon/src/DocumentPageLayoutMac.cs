/*
 * Page layout modes, where Description attributes give display text to two of the three values.
 */
using System;
using System.ComponentModel;

namespace Mac.Common
{
    public enum DocumentPageLayoutMac
    {
        [Description("Single Page")]
        SinglePage,
        Continuous,
        [Description("Auto Detect by page size")]
        AutoDetectByPageSize
    }
}

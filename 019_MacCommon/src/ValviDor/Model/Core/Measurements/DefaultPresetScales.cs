using System.Collections.Generic;
using PlatformCommon.Input.Measurement;

namespace ValviDor.Model.Core.Measurements
{
    /// <summary>
    /// The preset scales a scale picker offers, in its drop-down order. The program ships no list
    /// of presets, so there are none: the picker then offers the scale it was given, and Custom.
    /// </summary>
    public class DefaultPresetScales : List<Scale>
    {
    }
}

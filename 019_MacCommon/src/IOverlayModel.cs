/*
 * The layer list can be replaced, and processing reports float progress through one callback and
 * completion through another.
 */
using System;
using System.Collections.Generic;

namespace Mac.Common
{
    public interface IOverlayModel
    {
        List<PlatformCommon.DocumentLayerItem> Layers { get; set; }
        void ProcessOverlay(Action<float> pProgressCallback, Action pFinished);
    }
}

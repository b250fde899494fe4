/*
 * A CALayer that carries the document's screen offset, active page offset, scale, active page
 * index and starting frame, and copies them into the layer copies Core Animation makes.
 */
using System;
using CoreAnimation;
using Mirilix.Core.Graphics;

namespace Mac.Common
{
    public class DocumentLayer : CALayer
    {
        public BBPointF ScreenOffset { get; set; }
        public BBPointF ActivePageOffset { get; set; }
        public float Scale { get; set; }
        public int ActivePageIndex { get; set; }
        public CoreGraphics.CGRect InitialFrame { get; set; }

        public DocumentLayer() : base()
        {
        }

        public DocumentLayer(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Core Animation builds copies such as the presentation layer through this; without it
        /// they would lose these values.
        /// </summary>
        public override void Clone(CALayer other)
        {
            base.Clone(other);
            var layer = other as DocumentLayer;
            if (layer != null)
            {
                ScreenOffset = layer.ScreenOffset;
                ActivePageOffset = layer.ActivePageOffset;
                Scale = layer.Scale;
                ActivePageIndex = layer.ActivePageIndex;
                InitialFrame = layer.InitialFrame;
            }
        }
    }
}

/*
 * Builds a native menu item with empty title and key that shows only the given image and runs the
 * click handler.
 */
using System;
using CoreGraphics;
using Foundation;
using Mirilix.PDF.Dependencies;
using Mirilix.Core.Graphics.DrawingTools;
using Mirilix.Core.Graphics;
using CoreAnimation;
using AppKit;

namespace Mac.Common.Menu
{
	public class NativeImageMenuItem : NativeMenuItem
	{
        public NativeImageMenuItem(AppKit.NSImage pImage, EventHandler pClickAction) : base(string.Empty, string.Empty, null, pClickAction)
        {
			Item.Image = pImage;
        }
	}
}

/*
 * A row with a button and a label for picking a snapshot rectangle. The button only raises
 * OnGetRectangle. The owner does the picking and can store the result in Page and Rectangle, and
 * nothing here updates the label from them.
 */
using System;

using AppKit;
using Foundation;
using ObjCRuntime;

using Mirilix.Core.Graphics;
using Mirilix.PDF;
using MacUIControls;

using Mirilix.Apple.Resources;

namespace Mac.Common
{
	public class SnapShotRectangleControl : NSView
	{
		public event Handler OnGetRectangle;

		public NSButton GetRectButton { get; private set; }
		public BBLabel RectLabel { get; private set; }

		public Mirilix.PDF.Page Page { get; set; }
		public BBRectangleF Rectangle { get; set; }

		public SnapShotRectangleControl ()
		{
			this.SetupButton ();
			this.SetupLabel ();
			this.SetupConstraints ();
		}

		void SetupConstraints ()
		{
			var metrics = NSMutableDictionary.FromObjectsAndKeys (
				new NSObject[] { this.GetRectButton, this.RectLabel },
				new NSObject[] { new NSString ("Button"), new NSString ("Label") });

			// Pins the button to the left edge with the label after it, and leaves the right side
			// unconstrained.
			NSLayoutConstraint[] constraints = NSLayoutConstraint.FromVisualFormat (@"|[Button]-[Label]", 0, null, metrics);

			this.AddConstraints (constraints);
		}

		void SetupButton ()
		{
			this.GetRectButton = new NSButton ();
			this.GetRectButton.TranslatesAutoresizingMaskIntoConstraints = false;
			this.GetRectButton.BezelStyle = NSBezelStyle.Rounded;
			this.GetRectButton.Title = Resources.StrGetRectangle;
			this.GetRectButton.Activated += (object sender, EventArgs e) =>
			{
				// A click with no subscribers does nothing.
				if (this.OnGetRectangle != null) {
					this.OnGetRectangle();
				}
			};

			this.AddSubview (this.GetRectButton);
		}

		void SetupLabel ()
		{
			// The label starts with the not-set text and keeps it unless the owner changes
			// RectLabel.
			this.RectLabel = new BBLabel (Resources.StrNotSet);
			this.RectLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			this.AddSubview (this.RectLabel);
		}
	}
}

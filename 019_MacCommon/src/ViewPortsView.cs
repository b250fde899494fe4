/*
 * View holding one rounded "clear viewports" button that calls the presenter's ClearViewports when
 * clicked. The button starts disabled, and nothing in this class enables it again. Callers reach
 * it through ClearViewPortsButton.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MacUIControls;
using ObjCRuntime;
using PlatformCommon;
using Mirilix.Apple.Resources;
using System.Collections.Generic;

namespace Mac.Common
{
	public class ViewPortsView : NSView
	{
		public ViewPortsView(CGRect pFrame, MeasurementsPanelPresenter pPresenter, IControlFactory pControlFactory) : base(pFrame)
		{
			Presenter = pPresenter;
			TranslatesAutoresizingMaskIntoConstraints = false;
			ClearViewPortsButton = BuildClearViewportsButton(pControlFactory);
			ClearViewPortsButton.Enabled = false;
		}

		public MeasurementsPanelPresenter Presenter { get; private set; }
		public NSButton ClearViewPortsButton { get; private set;}

		NSButton BuildClearViewportsButton(IControlFactory pControlFactory)
		{
			NSButton oClearViewportsButton = pControlFactory.CreateButton();
			oClearViewportsButton.TranslatesAutoresizingMaskIntoConstraints = false;
			oClearViewportsButton.BezelStyle = NSBezelStyle.Rounded;
			oClearViewportsButton.Title = Resources.ClearViewportsButtonText;
			// The selector string must match the [Export("ClearViewports")] name below, or clicks
			// will not reach the method.
			oClearViewportsButton.Action = new Selector ("ClearViewports");
			oClearViewportsButton.Target = this;
			AddSubview(oClearViewportsButton);

			int iMax;
			List<string> oStringList = new List<string>();
			oStringList.Add(oClearViewportsButton.Title);
			// Minimum button width is the measured title width plus 20; a title measuring 80
			// points gives at least 100.
			iMax = TextRenderingUtilities.MeasureMaximumTextWidth(oStringList, false) + 20;

			var oArgs = NSMutableDictionary.FromObjectsAndKeys(
				new NSView[] { oClearViewportsButton },
				new NSString[] { new NSString("ViewPorts") }
			);

			// Pins the button 2 points below the top; no bottom constraint is set, so its height
			// is its own.
			var sString = "V:|-2-[ViewPorts]";
			var oConstraints = NSLayoutConstraint.FromVisualFormat(sString, 0, null, oArgs);
			AddConstraints(oConstraints);

			// Horizontally, the button starts after LABEL_WIDTH points, ends 4 points from the
			// right edge, and is never narrower than iMax.
			var oWidthConstraint = NSLayoutConstraint.FromVisualFormat(
				string.Format("H:|-{0}-[ViewPorts(>={1})]-{2}-|", MeasurementsTab.LABEL_WIDTH, iMax, 4),
				0, null, oArgs);
			AddConstraints(oWidthConstraint);

			return oClearViewportsButton;
		}

		[Export ("ClearViewports")]
		void ClearViewports()
		{
			Presenter.ClearViewports ();
		}
	}
}

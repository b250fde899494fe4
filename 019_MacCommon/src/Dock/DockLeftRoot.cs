/*
 * Sets up the dock on the left edge. The constructor marks the root, its slider's nubbie and the
 * slider as left-docked. Load runs its body once, guarded by Initialized. It lays out, from left
 * to right, the panel, a 1-point blue line, a 1-point black separator and a 4-point slider against
 * the right edge. The slider and the blue line are offset 27 points from the top of the root view.
 * The root view itself is cast to BBViewLayerBacked so that it can be given a muted black
 * background.
 */
using Mac.Common.Dock.Nubbie;
using Mac.Common.Dock.Slider;
using AppKit;
using Mirilix.Foundation.Core.DockTabs;
using MacUIControls;
using Foundation;

namespace Mac.Common.Dock
{
	public class DockLeftRoot : DockRoot
	{
		public DockLeftRoot(DockSlider pSlider) : base (pSlider)
		{
			Position = DockPanelContainer.DockPanelPositionType.Left;
			pSlider.Nubbie.Position = BBNubbie.NubbiePosition.Left;
			pSlider.Dock = DockTabStyle.Left;
			Dock = DockTabStyle.Left;
		}

		private void Slider_OnCollapse ()
		{
		}

		private void Slider_OnUncollapse ()
		{
		}
		public override void Load ()
		{
			base.Load ();

			if (!Initialized)
			{
				BBViewLayerBacked oLeftDockSeparator = new BBViewLayerBacked ();
				View.AddSubview (oLeftDockSeparator);
				oLeftDockSeparator.TranslatesAutoresizingMaskIntoConstraints = false;
				oLeftDockSeparator.BackgroundColor = NSColor.Black;
				View.ApplyEqualHeightConstraint(oLeftDockSeparator, View);


				(View as BBViewLayerBacked).BackgroundColor = Constants.MUTED_BLACK;

				BBViewLayerBacked oVerticalBlueLine = new BBViewLayerBacked ();
				View.AddSubview (oVerticalBlueLine);
				oVerticalBlueLine.TranslatesAutoresizingMaskIntoConstraints = false;
				oVerticalBlueLine.BackgroundColor = Constants.JUICY_BLUE;
				View.ApplyEqualHeightConstraint(oVerticalBlueLine, View);

				// Offsets the blue line's top edge by a constant of 27 from the root view's top
				// (multiplier 1).
				NSLayoutConstraint oVerticalBlueLineConstraint = NSLayoutConstraint.Create (oVerticalBlueLine, NSLayoutAttribute.Top, NSLayoutRelation.Equal,
				                                                      View, NSLayoutAttribute.Top, 1, 27);
				View.AddConstraint (oVerticalBlueLineConstraint);


				View.AddSubview (Slider);
				Slider.TranslatesAutoresizingMaskIntoConstraints = false;
				NSMutableDictionary oDictionaryViews = NSMutableDictionary.FromObjectAndKey(Slider, new NSString ("LeftSlider"));

				// "[LeftSlider(==4)]|" fixes the slider's width at 4 and pins its trailing edge to
				// the root view.
				NSLayoutConstraint[] horzSliderConstraints = 
					NSLayoutConstraint.FromVisualFormat ("[LeftSlider(==4)]|", NSLayoutFormatOptions.None, new NSDictionary (), oDictionaryViews);

				NSLayoutConstraint vertSliderConstraints = NSLayoutConstraint.Create (Slider, NSLayoutAttribute.Height, NSLayoutRelation.Equal,
				                                                                         View, NSLayoutAttribute.Height, 1, 0);
				View.AddConstraints (horzSliderConstraints);
				View.AddConstraint (vertSliderConstraints);

				// Offsets the slider's top by 27 as well, which keeps it level with the blue line.
				NSLayoutConstraint oVertSliderConstraint = NSLayoutConstraint.Create (Slider, NSLayoutAttribute.Top, NSLayoutRelation.Equal,
				                                                                      View, NSLayoutAttribute.Top, 1, 27);
				View.AddConstraint (oVertSliderConstraint);

				View.AddSubview (Panel.View);
				Panel.View.TranslatesAutoresizingMaskIntoConstraints = false;

				// These three names have to be in the dictionary before the horizontal format
				// string below refers to them.
				oDictionaryViews.Add (new NSString ("DockPanel"), Panel.View);
				oDictionaryViews.Add (new NSString ("BlueLine"),  oVerticalBlueLine);
				oDictionaryViews.Add (new NSString ("BlackLine"), oLeftDockSeparator);

				// The lines have a width of 1 at priority 999, one below required, so they give
				// way before a required constraint does. The panel takes the remaining width. A
				// root 200 points wide gives the panel 200 - 1 - 1 - 4 = 194.
				NSLayoutConstraint[] panelHorzConstraints = NSLayoutConstraint.FromVisualFormat ("|[DockPanel][BlueLine(1@999)][BlackLine(1@999)][LeftSlider]|", 
				                                                                                 NSLayoutFormatOptions.None, new NSDictionary (), oDictionaryViews);

				View.AddConstraints (panelHorzConstraints);

				View.ApplyEqualHeightConstraint(Panel.View, View);

				Initialized = true;
			}

		}
	}
}

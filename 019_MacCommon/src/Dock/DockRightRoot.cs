/*
 * Sets up the dock on the right edge. The constructor marks the root, its slider's nubbie and the
 * slider as right-docked. Load, guarded by Initialized, gives the root view a muted black
 * background. It then creates three 1-point strips: an outer black separator, a black line and a
 * blue line. From left to right it arranges a 4-point slider against the leading edge, the black
 * line, the blue line, the panel and the separator against the trailing edge. The slider and the
 * blue line are offset 27 points from the top, and the panel fills the full height.
 */
using Mac.Common.Dock.Nubbie;
using Mac.Common.Dock.Slider;
using AppKit;
using Mirilix.Foundation.Core.DockTabs;
using MacUIControls;
using Foundation;

namespace Mac.Common.Dock
{
	public class DockRightRoot : DockRoot
	{
		public DockRightRoot(DockSlider pSlider) : base (pSlider)
		{
			Position = DockPanelContainer.DockPanelPositionType.Right;
			pSlider.Nubbie.Position = BBNubbie.NubbiePosition.Right;
			pSlider.Dock = DockTabStyle.Right;
			Dock = DockTabStyle.Right;
		}

		public override void Load ()
		{
			base.Load ();

			if (!Initialized)
			{
				(View as BBViewLayerBacked).BackgroundColor = Constants.MUTED_BLACK;

				// This separator ends up at the far right, after the panel.
				BBViewLayerBacked oRightDockSeparator = new BBViewLayerBacked ();
				View.AddSubview (oRightDockSeparator);
				oRightDockSeparator.TranslatesAutoresizingMaskIntoConstraints = false;
				oRightDockSeparator.BackgroundColor = NSColor.Black;
				View.ApplyEqualHeightConstraint(oRightDockSeparator, View);

				BBViewLayerBacked oVerticalBlackLine = new BBViewLayerBacked ();
				View.AddSubview (oVerticalBlackLine);
				oVerticalBlackLine.TranslatesAutoresizingMaskIntoConstraints = false;
				oVerticalBlackLine.BackgroundColor = NSColor.Black;
				View.ApplyEqualHeightConstraint(oVerticalBlackLine, View);

				BBViewLayerBacked oVerticalBlueLine = new BBViewLayerBacked ();
				View.AddSubview (oVerticalBlueLine);
				oVerticalBlueLine.TranslatesAutoresizingMaskIntoConstraints = false;
				oVerticalBlueLine.BackgroundColor = Constants.JUICY_BLUE;
				View.ApplyEqualHeightConstraint(oVerticalBlueLine, View);

				// Offsets the blue line's top by 27 points, matching the slider offset further
				// down.
				NSLayoutConstraint oVerticalBlueLineConstraint = NSLayoutConstraint.Create (oVerticalBlueLine, NSLayoutAttribute.Top, NSLayoutRelation.Equal,
				                                                                          View, NSLayoutAttribute.Top, 1, 27);
				View.AddConstraint (oVerticalBlueLineConstraint);

				View.AddSubview (Slider);
				Slider.TranslatesAutoresizingMaskIntoConstraints = false;

				NSMutableDictionary oDictionaryViews = NSMutableDictionary.FromObjectAndKey(Slider, new NSString ("RightSlider"));

				// "|[RightSlider(==4)]" pins the slider to the leading edge with a width of 4.
				// This mirrors the left dock, where the slider sits on the trailing edge.
				NSLayoutConstraint[] horzSliderConstraints = NSLayoutConstraint.FromVisualFormat ("|[RightSlider(==4)]", NSLayoutFormatOptions.None, new NSDictionary (), oDictionaryViews);


				NSLayoutConstraint vertSliderConstraints = NSLayoutConstraint.Create (Slider, NSLayoutAttribute.Height, NSLayoutRelation.Equal,
				                                                                      View, NSLayoutAttribute.Height, 1, 0);
				View.AddConstraints (horzSliderConstraints);
				View.AddConstraint (vertSliderConstraints);

				// Gives the slider the same 27-point top offset as the blue line.
				NSLayoutConstraint oVertSliderConstraint = NSLayoutConstraint.Create (Slider, NSLayoutAttribute.Top, NSLayoutRelation.Equal,
				                                                              View, NSLayoutAttribute.Top, 1, 27);
				View.AddConstraint (oVertSliderConstraint);

				View.AddSubview (Panel.View);
				Panel.View.TranslatesAutoresizingMaskIntoConstraints = false;


				// Every name used in the horizontal format string below must be in the dictionary
				// before that string is parsed.
				oDictionaryViews.Add (new NSString ("DockPanel"), Panel.View);
				oDictionaryViews.Add (new NSString ("Separator"),  oRightDockSeparator);
				oDictionaryViews.Add (new NSString ("BlueLine"),  oVerticalBlueLine);
				oDictionaryViews.Add (new NSString ("BlackLine"), oVerticalBlackLine);

				// The 1-point strips have priority 999, and the panel absorbs the rest of the
				// width. A root 250 points wide gives the panel 250 - 4 - 1 - 1 - 1 = 243.
				NSLayoutConstraint[] panelHorz = NSLayoutConstraint.FromVisualFormat ("|[RightSlider][BlackLine(1@999)][BlueLine(1@999)][DockPanel][Separator(1@999)]|", 
				                                                                    NSLayoutFormatOptions.None, new NSDictionary (), oDictionaryViews);

				// Verrrrrrrry important, this will add horizontal constraints that uses our views
				// in the dictionary above.
				View.AddConstraints (panelHorz);

				// Pins the panel to the top and bottom edges, so it has no 27-point offset.
				NSLayoutConstraint[] panelVert = NSLayoutConstraint.FromVisualFormat ("V:|[DockPanel]|", NSLayoutFormatOptions.None, 
				                                                                    new NSDictionary (), oDictionaryViews);

				View.AddConstraints (panelVert);

				Initialized = true;
			}

		}
	}
}

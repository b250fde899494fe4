/*
 * Horizontal snap toolbar: a show/hide grid button, then labelled checkboxes for grid, content and
 * markup snapping, then reuse and sync toggles. Each checkbox is a BBCheckBoxFeature created from
 * a feature key. The button forwards clicks to the feature manager's Toggle.ShowGrid feature. The
 * constructor builds and constrains every subview, so all properties are set before Refresh can be
 * called. Refresh then aligns the button title and the checkboxes with the current state.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using System.Collections.Generic;
using MacUIControls;

namespace Mac.Common
{
    public class SnapToolbar : BBViewLayerBacked
    {
        public SnapToolbar(IControlFactory pControlFactory)
        {
            // With autoresizing translation off, the toolbar's own position and size must come
            // from constraints added by whoever hosts it.
            TranslatesAutoresizingMaskIntoConstraints = false;
            // The factory decides only how the show-grid button looks; the labels and checkboxes
            // are created directly.
            PopulateToolbar(pControlFactory);
        }

        public NSButton ShowGridButton
        {
            get;
            private set;
        }

        public BBCheckBoxFeature GridCheck
        {
            get;
            private set;
        }

        public BBCheckBoxFeature ContentCheck
        {
            get;
            private set;
        }

        public BBCheckBoxFeature MarkupCheck
        {
            get;
            private set;
        }

        public BBCheckBoxFeature ReuseCheck
        {
            get;
            private set;
        }

        public BBCheckBoxFeature SyncCheck
        {
            get;
            private set;
        }

        /*** Public ***/

        public void Refresh()
        {
            // The button shows the hide text while the ShowGrid preference is on and the show text
            // otherwise. Its fixed width, set in PopulateToolbar, fits both texts.
            ShowGridButton.Title = Mirilix.PDF.APreferences.Keg.ShowGrid ? Mirilix.Apple.Resources.Resources.StrHideGrid : Mirilix.Apple.Resources.Resources.StrShowGrid;

            // Each checkbox refreshes from its own feature. These properties are set by
            // PopulateToolbar, which the constructor always runs first.
            GridCheck.Refresh();
            ContentCheck.Refresh();
            MarkupCheck.Refresh();
            ReuseCheck.Refresh();
            SyncCheck.Refresh();
        }

        /*** Private ***/

        private void PopulateToolbar(IControlFactory pControlFactory)
        {
            //create the show grid button
            ShowGridButton = pControlFactory.CreateButton();
            ShowGridButton.TranslatesAutoresizingMaskIntoConstraints = false;
            // The title starts as the show text whatever the preference is, until Refresh is
            // called.
            ShowGridButton.Title = Mirilix.Apple.Resources.Resources.StrShowGrid;
            // Clicks go to ShowGrid, which delegates to the feature manager instead of toggling
            // anything here.
            ShowGridButton.Activated += ShowGrid;

            AddSubview(ShowGridButton);

            //create the label for the snap to checks
            BBLabel snapLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrSnapToColon);
            // Labels use white text on DARK_GREY to match the dark controls.
            snapLabel.TextColor = NSColor.White;
            snapLabel.BackgroundColor = Constants.DARK_GREY;
            snapLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            AddSubview(snapLabel);

            //create the grid check box feature
            GridCheck = new BBCheckBoxFeature("Toggle.GridSnap");
            // Every subview has autoresizing translation turned off, because each one is placed by
            // the constraints added at the end of this method.
            GridCheck.TranslatesAutoresizingMaskIntoConstraints = false;

            AddSubview(GridCheck);

            //create the label for the grid check
            BBLabel gridLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrGrid);
            gridLabel.TextColor = NSColor.White;
            gridLabel.BackgroundColor = Constants.DARK_GREY;
            gridLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            AddSubview(gridLabel);

            //create the content check box feature
            ContentCheck = new BBCheckBoxFeature("Toggle.ContentSnap");
            ContentCheck.TranslatesAutoresizingMaskIntoConstraints = false;

            AddSubview(ContentCheck);

            //create the label for the content check
            BBLabel contentLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrContent);
            contentLabel.TextColor = NSColor.White;
            contentLabel.BackgroundColor = Constants.DARK_GREY;
            contentLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            AddSubview(contentLabel);

            //create the markup check box feature
            MarkupCheck = new BBCheckBoxFeature("Toggle.MarkupSnap");
            MarkupCheck.TranslatesAutoresizingMaskIntoConstraints = false;

            AddSubview(MarkupCheck);

            //create the label for the markup check
            BBLabel markupLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrMarkup);
            markupLabel.TextColor = NSColor.White;
            markupLabel.BackgroundColor = Constants.DARK_GREY;
            markupLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            AddSubview(markupLabel);

            // The reuse and sync checkboxes follow the same checkbox-then-label pattern as the
            // snap ones. The layout below sets them apart with a 30-point gap.
            ReuseCheck = new BBCheckBoxFeature("Toggle.Reuse");
            ReuseCheck.TranslatesAutoresizingMaskIntoConstraints = false;

            AddSubview(ReuseCheck);

            BBLabel reuseLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrReuse);
            reuseLabel.TextColor = NSColor.White;
            reuseLabel.BackgroundColor = Constants.DARK_GREY;
            reuseLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            AddSubview(reuseLabel);

            SyncCheck = new BBCheckBoxFeature("Toggle.Sync");
            SyncCheck.TranslatesAutoresizingMaskIntoConstraints = false;

            AddSubview(SyncCheck);

            BBLabel syncLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrSync);
            syncLabel.TextColor = NSColor.White;
            syncLabel.BackgroundColor = Constants.DARK_GREY;
            syncLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            AddSubview(syncLabel);

            //setup the dictionary for the horizontal visual constraints between views
            NSMutableDictionary views = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { ShowGridButton, snapLabel, GridCheck, gridLabel, ContentCheck, contentLabel, MarkupCheck, markupLabel, ReuseCheck, reuseLabel, SyncCheck, syncLabel },
                                                                                new NSString[] { new NSString("ShowGrid"), new NSString("SnapTo"), new NSString("GridCheck"), new NSString("Grid"), new NSString("ContentCheck"), new NSString("Content"), new NSString("MarkupCheck"), new NSString("Markup"), new NSString ("ReuseCheck"), new NSString("Reuse"), new NSString("SyncCheck"), new NSString("Sync")});

            //measure max width for show\hide grid
            int iMaximumWidthForShowHideGrid;
            List<string> pStrings = new List<string>();
            pStrings.Add(Mirilix.Apple.Resources.Resources.StrShowGrid);
            pStrings.Add(Mirilix.Apple.Resources.Resources.StrHideGrid);
            // The width is the wider of the two titles plus 20 points, so the button keeps one
            // width when its title switches. For example, texts measuring 62 and 70 give 90.
            iMaximumWidthForShowHideGrid = TextRenderingUtilities.MeasureMaximumTextWidth(pStrings, true) + 20;

            // Names here must match the dictionary keys, and keys pair with views by position, so
            // a new control needs an entry in both arrays and here. Adjacent brackets put each
            // checkbox flush against its label, groups are 4 apart, reuse starts 30 after markup,
            // and only the trailing edge is pinned, 10 points in.
            NSLayoutConstraint[] hConstraints = NSLayoutConstraint.FromVisualFormat("[ShowGrid(=="+ iMaximumWidthForShowHideGrid +")]-4-[SnapTo]-4-[GridCheck][Grid]-4-[ContentCheck][Content]-4-[MarkupCheck][Markup]-30-[ReuseCheck][Reuse]-4-[SyncCheck][Sync]-10-|", 0, null, views);
            AddConstraints(hConstraints);

            //add vertical constraints between all the views and center the check boxes
            NSLayoutConstraint grid = NSLayoutConstraint.Create(GridCheck, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
            AddConstraint(grid);

            NSLayoutConstraint content = NSLayoutConstraint.Create(ContentCheck, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
            AddConstraint(content);

            NSLayoutConstraint markup = NSLayoutConstraint.Create(MarkupCheck, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
            AddConstraint(markup);

            NSLayoutConstraint reuse = NSLayoutConstraint.Create(ReuseCheck, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
            AddConstraint(reuse);

            NSLayoutConstraint sync = NSLayoutConstraint.Create(SyncCheck, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
            AddConstraint(sync);
            
            // Each call gets the toolbar as its first and last argument and either the button or
            // one label; none is made for the checkboxes.
            ConstraintUtilities.ApplyEqualHeightConstraint(this, ShowGridButton, this);
            ConstraintUtilities.ApplyEqualHeightConstraint(this, snapLabel, this);
            ConstraintUtilities.ApplyEqualHeightConstraint(this, gridLabel, this);
            ConstraintUtilities.ApplyEqualHeightConstraint(this, contentLabel, this);
            ConstraintUtilities.ApplyEqualHeightConstraint(this, markupLabel, this);
            ConstraintUtilities.ApplyEqualHeightConstraint(this, reuseLabel, this);
            ConstraintUtilities.ApplyEqualHeightConstraint(this, syncLabel, this);
        }

        /*** Events ***/

        void ShowGrid(object sender, EventArgs e)
        {
            // Looks the feature up by key on every click; the as cast expects the manager's entry
            // to be a User.Feature.
            User.Feature show = Application.AApplicationMac.Core.FeatureManager["Toggle.ShowGrid"] as User.Feature;

            // Passes the button's sender and event args straight through, so the feature handles
            // the grid toggle as if it were clicked directly.
            show.HandleClickEvent(sender, e);
        }
	}
}

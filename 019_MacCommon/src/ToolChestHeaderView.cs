/*
 * Builds the header row shown above each tool set in the tool chest: a white name label, a square
 * options button and a collapse arrow, laid out left to right. The options button rebuilds its
 * drop-down menu each time it opens, offering different items for the recents set than for
 * ordinary sets. Menu actions change preferences or call the application's tool chest directly. A
 * frame-change observer on the options button keeps its image frame the same size as the button.
 */
using AppKit;
using Foundation;
using MacUIControls;
using Mac.Common.Application;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mac.Common.ToolStrip;
using PlatformCommon.ToolChest;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;
using Mirilix.Framework.Menu;
using Mirilix.PDF;

namespace Mac.Common
{
    public class ToolChestHeaderView : NSView
    {
        private NSTextField m_oTextField;
        private ToolStripButtonDropDown m_oOptionsDropDown;
        /// <summary>
        /// The tool set this header controls; every menu action reads or changes it.
        /// </summary>
        private ToolSet m_oToolSet;
        private ArrowView m_oArrowView;

        public ToolChestHeaderView(ToolSetNSObject pToolset, bool pCollapsed)
        {
            m_oToolSet = pToolset.ToolSet;

            this.SetupTextField(pToolset);
            this.SetupOptionsButton();
            // Watches the options button's own frame, so FrameChanged runs whenever that button is
            // resized.
            NSNotificationCenter.DefaultCenter.AddObserver(FrameChangedNotification, FrameChanged, m_oOptionsDropDown);
            SetupArrowView(pToolset.ToolSet);

            // The keys must match the names used in the visual format string below, or the
            // constraints cannot be built.
            var oViewsDictionary = NSMutableDictionary.FromObjectsAndKeys(
                new NSView[] { m_oTextField, m_oOptionsDropDown, m_oArrowView },
                new NSString[] { new NSString("TextField"), new NSString("Options"), new NSString("Arrow") });

            // Leading gap between 0 and 10 points, then label, options button, and an arrow at
            // most 15 wide, flush with the trailing edge.
            var oConstraints = NSLayoutConstraint.FromVisualFormat("|-(<=10,>=0)-[TextField][Options][Arrow(<=15)]|",
                                                                    NSLayoutFormatOptions.None,
                                                                    null,
                                                                    oViewsDictionary);

            foreach (var oConstraint in oConstraints)
            {
                // Priority 900 sits below required (1000), so these constraints give way when they
                // conflict with a required one.
                oConstraint.Priority = 900;
            }

            AddConstraints(oConstraints);

            // Done last because SetCollapsed uses the arrow view that SetupArrowView created.
            SetCollapsed(pCollapsed);
        }

        public bool Collapsed
        {
            get; private set;
        }

        public NSTextField TextField
        {
            get { return m_oTextField; }
        }

        public ToolStripButtonDropDown OptionDropDownButton
        {
            get { return m_oOptionsDropDown; }
        }

        private void SetupOptionsButton()
        {
            var BBIImgSettings = ResourcesMac.PropertiesTab;
            var BBIImgSettingsTip = Resources.StrShowPropertiesFeature;
            m_oOptionsDropDown = new ToolStripButtonDropDown(BBIImgSettings, BBIImgSettingsTip, null, null, null);
            m_oOptionsDropDown.TranslatesAutoresizingMaskIntoConstraints = false;
            // Menu items are built on demand in HandleOnBeforeDropDown rather than here, so they
            // reflect the current preferences and mode.
            m_oOptionsDropDown.OnBeforeDropDown += HandleOnBeforeDropDown;
            m_oOptionsDropDown.DrawArrow = false;
            AddSubview(m_oOptionsDropDown);

            NSLayoutConstraint oLayoutConstraint;
            NSLayoutConstraint oLayoutConstraint2;

            // Both size constraints take the header's height, which makes the button square: a
            // 20-point header gives a 20×20 button.
            oLayoutConstraint = NSLayoutConstraint.Create(m_oOptionsDropDown, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0);
            oLayoutConstraint2 = NSLayoutConstraint.Create(m_oOptionsDropDown, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0);

            AddConstraints(new[] { oLayoutConstraint, oLayoutConstraint2 });
        }

        private void HandleOnBeforeDropDown(object sender, System.EventArgs e)
        {
            // Clearing first stops items from piling up, since this handler runs before every
            // drop-down.
            m_oOptionsDropDown.RemoveAllItems();

            var menuHide = Redline.Factory.GetMenuItem(Resources.StrHide, string.Empty, null, HideToolSet);

            // The recents set gets properties-mode, max-recents and clear items; any other set
            // gets symbol/detail mode and export.
            if (m_oToolSet is ToolSetRecents)
            {
                var menuTogglePropertiesMode = Redline.Factory.GetMenuItem(Resources.StrPropertiesMode, string.Empty, null,
                    (send, evt)=>
                    {
                        APreferences.Keg.ToolSetRecentsProperiesMode = !APreferences.Keg.ToolSetRecentsProperiesMode;
                    }
                );
                // Shown as checked when the preference is on; clicking the item flips the same
                // preference.
                menuTogglePropertiesMode.State = APreferences.Keg.ToolSetRecentsProperiesMode ? MenuItemStateEnu.Enabled : MenuItemStateEnu.Disabled;

                m_oOptionsDropDown.AddMenuItem(menuTogglePropertiesMode);
                m_oOptionsDropDown.AddMenuItem(CreateMaxRecentsItem());

                var menuClearRecents = Redline.Factory.GetMenuItem(Resources.StrToolChestClearRecents, ResourcesMac.MarkupListClearFilter, null,
                    (send, evt) =>
                    {
                        AApplicationMac.Core.ToolChest.ClearRecents();
                    }
                );

                m_oOptionsDropDown.AddMenuItem(menuClearRecents);

            }
            else
            {
                var menuSymbolMode = Redline.Factory.GetMenuItem(Resources.StrToolChestSymbol, ResourcesMac.ToolChestSymbolMode, null, SetSymbolMode);
                // Only the mode the set is not in is enabled: in details mode, Symbol is clickable
                // and Detail is greyed out.
                menuSymbolMode.Enabled = m_oToolSet.DetailsMode;

                var menuDetailsMode = Redline.Factory.GetMenuItem(Resources.StrToolChestDetail, ResourcesMac.ToolChestDetailsMode, null, SetDetailsMode);
                menuDetailsMode.Enabled = !m_oToolSet.DetailsMode;

                var menuExportToolSet = Redline.Factory.GetMenuItem(Resources.StrFeatureExport, ResourcesMac.MarkupListExport, null, ExportToolSet);

                m_oOptionsDropDown.AddMenuItem(menuSymbolMode);
                m_oOptionsDropDown.AddMenuItem(menuDetailsMode);
                m_oOptionsDropDown.AddMenuItem(menuExportToolSet);
            }

            // Hide is added in both branches and always comes last.
            m_oOptionsDropDown.AddMenuItem(menuHide);
        }

        private IMenuItem CreateMaxRecentsItem()
        {
            var menuMaxRecents = Redline.Factory.GetMenuItem(Resources.StrMaxRecents, string.Empty, null, null);

            // Offers the fixed limits 12, 18, 24 and 30 as a submenu.
            menuMaxRecents.AddSubItem(this.CreateMaxRecentSubItem(12));
            menuMaxRecents.AddSubItem(this.CreateMaxRecentSubItem(18));
            menuMaxRecents.AddSubItem(this.CreateMaxRecentSubItem(24));
            menuMaxRecents.AddSubItem(this.CreateMaxRecentSubItem(30));

            return menuMaxRecents;
        }

        private IMenuItem CreateMaxRecentSubItem(int pMaxRecent)
        {
            var menuMaxRecent = Redline.Factory.GetMenuItem(pMaxRecent.ToString(), string.Empty, null, 
                (sender, e) =>
                {
                    // Stores the new limit first, then calls RemoveExtraItems on the recents set
                    // so it can apply it.
                    APreferences.Keg.ToolSetRecentsMaxRecents = pMaxRecent;

                    AApplicationMac.Core.ToolChest.RecentsToolSet.RemoveExtraItems();
                }
            );

            // Marks only the submenu entry equal to the current preference; with the preference at
            // 18, only "18" is checked.
            menuMaxRecent.State = (APreferences.Keg.ToolSetRecentsMaxRecents == pMaxRecent) ? MenuItemStateEnu.Enabled : MenuItemStateEnu.Disabled;

            return menuMaxRecent;
        }

        private void ExportToolSet(object sender, System.EventArgs e)
        {
            IBBSavePanel pSavePanel = MacUIControls.BBSavePanel.SavePanel;
            // Restricts the save panel to the btx file type and proposes the tool set's title as
            // the file name.
            pSavePanel.AllowedFileTypes = new[] { "btx" };
            pSavePanel.NameFieldStringValue = m_oToolSet.Title;
            // Only the panel's OK (1) exports: a cancelled panel still has a Url.
            if (pSavePanel.RunModal() == 1)
            {
                m_oToolSet.Export(pSavePanel.Url.Path);
            }
        }

        private void HideToolSet(object sender, System.EventArgs e)
        {
            // After marking the set hidden, the tool chest is told visibility changed, and the
            // "Tool Chest" dock tab is reloaded so the set leaves the list.
            m_oToolSet.Hidden = true;
            AApplicationMac.Core.ToolChest.SetVisibleChanged();
            var pTab = Core.DockTabs["Tool Chest"] as ToolChestTab;
            pTab.Reload();
        }

        private void SetupTextField(ToolSetNSObject pToolset)
        {
            m_oTextField = new NSTextField();
            // ToolSetName is an NSString, and the explicit cast converts it to a .NET string.
            m_oTextField.StringValue = (string)pToolset.ToolSetName;
            m_oTextField.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oTextField.TextColor = NSColor.White;
            m_oTextField.Editable = false;
            m_oTextField.DrawsBackground = false;
            m_oTextField.Bezeled = false;
            m_oTextField.Selectable = false;
            // Long names are cut with an ellipsis at the end instead of wrapping, keeping the
            // label to the header's height.
            m_oTextField.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;

            AddSubview(m_oTextField);
            ConstraintUtilities.ApplyEqualHeightConstraint(this, m_oTextField, this);
        }

        private void SetupArrowView(ToolSet pToolSet)
        {
            m_oArrowView = new ArrowView(pToolSet);
            AddSubview(m_oArrowView);
            ConstraintUtilities.ApplyEqualHeightConstraint(this, m_oArrowView, this);
        }

        public void SetCollapsed(bool pCollapsed)
        {
            Collapsed = pCollapsed;
            // The arrow is visible only while the header is collapsed.
            m_oArrowView.Hidden = !pCollapsed;
        }

        private void SetSymbolMode(object sender, System.EventArgs e)
        {
            // The change goes through the tool chest rather than the tool set itself.
            AApplicationMac.Core.ToolChest.SetDetailsMode(m_oToolSet, false);
        }

        private void SetDetailsMode(object sender, System.EventArgs e)
        {
            AApplicationMac.Core.ToolChest.SetDetailsMode(m_oToolSet, true);
        }

        public void FrameChanged(NSNotification pNotification)
        {
            // Expects the notification's object to be an NSView, which holds for the observer
            // registered on the options button.
            var frame = (pNotification.Object as NSView).Frame;

            var nWidth = frame.Width;
            var nHeight = frame.Height;

            // Keeps the button's size but moves the origin to 0,0, because ImageFrame is in the
            // button's own coordinates.
            frame = new CoreGraphics.CGRect(0, 0, nWidth, nHeight);
            m_oOptionsDropDown.ImageFrame = frame;
        }
    }
}

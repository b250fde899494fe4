/*
 * Builds the dark navigation bar above a PDF view from three tool strips laid out with Auto
 * Layout. The left strip holds split and page-layout buttons, the middle strip holds selection,
 * pan and zoom, and the right strip holds page navigation, view history, dimmer, security and
 * blank-page insertion. Each button is bound to an application feature looked up by key. The bar
 * subscribes to document context updates, display refreshes, annotation state refreshes and
 * interaction mode switches, and answers each with a refresh that re-reads the active document
 * context on the main thread. The zoom combo box and the page field send SetZoom and GoToPage back
 * to this view, which parse the typed text and drive the active document context.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AppKit;
using Foundation;
using ObjCRuntime;
using Mac.Common.Application;
using Mac.Common.Menu;
using Mac.Common.ToolStrip;
using Mac.Common.User;
using Mac.Common.Windows.View;
using MacUIControls;
using CoreGraphics;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Util;
using Mirilix.Framework.Menu;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.Foundation.Core.Features;
using Mirilix.Apple.PDF;
using ValviDor.ViewModel.Core;
using System.Globalization;
using Mirilix.Apple.Resources;
using PlatformCommon;
using ValviDor.Model.Core;
using Mirilix.MacCommon.Properties;

namespace Mac.Common
{
	public class PDFNavBar : BBViewLayerBacked
	{
		public ToolStripButton DocSecurityButton { get { return _docSecurityButton; } }

        private ToolStripView m_oLeftToolStrip;
        private ToolStripView m_oMiddleToolStrip;
        private ToolStripView m_oRightToolStrip;
        private ToolStripTextField m_oPageIndexTextField;
        private ToolStripComboBox m_oZoomComboBox;

        private ToolStripButton m_oSinglePageButton;
        private ToolStripButton m_oContinuousPageButton;
        private ToolStripButton m_oPanButton;
        private ToolStripButton m_oZoomButton;
        private ToolStripButton m_oFirstPageButton;
        private ToolStripButton m_oPreviousPageButton;
        private ToolStripButton m_oNextPageButton;
        private ToolStripButton m_oLastPageButton;
        private ToolStripButton m_oPreviousViewButton;
        private ToolStripButton m_oNextViewButton;
        private ToolStripButton m_oSelectButton;
        /// <summary>
        /// Split button whose click runs Document.Security and whose dropdown holds Change
        /// Permissions plus any saved presets; its icon and tooltip follow the active document's
        /// security state.
        /// </summary>
        private ToolStripSplitButton _docSecurityButton;
        private ToolStripSplitButton _dimmerButton;

        private class ZoomComboBoxDelegate : NSTextFieldDelegate
		{   
		}
        
        /// <summary>
        /// Supplies the fixed zoom list to the combo box and, because it is also set as the box's
        /// delegate, handles picks made from that list.
        /// </summary>
        private class ZoomComboBoxDataSource : NSComboBoxDataSource
        {
            private string[] m_oItems;

			public ZoomComboBoxDataSource()
                : base()
            {
                // Numeric entries are percents, and the two fractional ones use the current
                // culture's decimal separator so that float.Parse below accepts them, e.g. "12,5%"
                // under a comma culture. The last three are localized fit modes, which
                // SelectionDidChange matches by their text.
                m_oItems = new string[] {
                    "6400%",
                    "3200%",
                    "1600%",
                    "800%",
                    "400%",
                    "200%",
                    "150%",
                    "125%",
                    "100%",
                    "75%",
                    "50%",
                    "25%",
                    string.Format("12{0}5%", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator),
                    string.Format("8{0}33%", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator),
                    Resources.StrFeatureActualSize,
                    Resources.StrFeatureFitPage,
                    Resources.StrFeatureFitWidth
                };
            }

			public override nint ItemCount(NSComboBox comboBox)
			{
				return m_oItems.Length;
			}

			public override Foundation.NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
			{
				return new NSString(m_oItems[(int)index]);
			}

			/// <summary>
			/// Runs for picks from the list; typed text goes to SetZoom through the combo box
			/// action instead.
			/// </summary>
			[Export("comboBoxSelectionDidChange:")]
			public void SelectionDidChange(Foundation.NSNotification pNotification)
            {   
                NSComboBox oComboBox = pNotification.Object as NSComboBox;
                // Removing '%' turns "150%" into "150"; the fit-mode names are then compared
                // against their resource strings as they stand.
                string sSelection = m_oItems[(int)oComboBox.SelectedIndex].Replace("%", string.Empty);
                IDocumentContext oCurrentContext = AApplicationMac.Core.ActiveDocumentContext;
                if (oCurrentContext == null)
                {
                    return;
                }

                var oDocCanvas = oCurrentContext.DocumentCanvas as IDocumentCanvas;

                // Each fit mode calls ZoomFit, and only the numeric branch refreshes the canvas
                // explicitly.
                if (sSelection == Resources.StrFeatureActualSize)
                {
                    oCurrentContext.ZoomFit(ZoomFitEnu.Actual);
                }
                else if (sSelection == Resources.StrFeatureFitPage)
                {
                    oCurrentContext.ZoomFit(ZoomFitEnu.Page);
                }
                else if (sSelection == Resources.StrFeatureFitWidth)
                {
                    oCurrentContext.ZoomFit(ZoomFitEnu.Width);
                }
                else
                {
                    // Parsed with the current culture, so "150" gives 1.5; text that fails to
                    // parse leaves the scale at 1.0, i.e. 100%.
                    float fScale = 1.0f;

                    try
                    {
                        fScale = float.Parse(sSelection) / 100.0f;
                    }
                    catch
                    {
                    }

                    oCurrentContext.ZoomToCenterScreen(fScale);
                    oDocCanvas.Refresh();
                }
            }
        }

        /// <summary>
        /// Builds the layout and every button first, then subscribes to the application events;
        /// each handler ends in a refresh of this bar.
        /// </summary>
        public PDFNavBar()
        {
            BackgroundColor = Constants.DARK_GREY;
            TranslatesAutoresizingMaskIntoConstraints = false;

            AddToolStrips();

            Mirilix.Core.Application.EventsCore.Dispatcher.OnDocumentContextUpdate += HandleOnDocumentContextUpdate;
            AApplicationMac.Core.InputManager.OnAfterInteractionModeSwitch += HandleOnAfterInteractionModeSwitch;
            AApplicationMac.Core.OnRefreshDisplay += HandleOnRefreshDisplay;
            AApplicationMac.Core.ActiveAnnotationsStateProvider.OnStateRefresh += HandleOnStateRefresh;
        }

        /// <summary>
        /// Posted to the main thread through MainThreadInvoker; Refresh then posts its own work to
        /// the main thread again.
        /// </summary>
        private void HandleOnRefreshDisplay()
        {
            MainThreadInvoker.ExecuteOnMainThread(() => { Refresh(); }, false);
        }

        private void HandleOnStateRefresh()
        {
            Refresh();
        }

        /// <summary>
        /// Only the pan, zoom and select buttons depend on the interaction mode, so a mode switch
        /// refreshes just those and ignores the mode string.
        /// </summary>
        private void HandleOnAfterInteractionModeSwitch(string pStr)
        {
            RefreshPanZoom();
        }

        private void HandleOnDocumentContextUpdate(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext, bool pActive)
        {
            MainThreadInvoker.ExecuteOnMainThread(() => { Refresh(); }, false);
        }

        /// <summary>
        /// Each key must resolve in FeatureManager, because Add casts the lookup to Feature and
        /// reads its image path. Buttons that the refresh methods toggle or enable are kept in
        /// fields; the others are only added.
        /// </summary>
        private void PopulateToolStrips()
        {
            Add("Unsplit", m_oLeftToolStrip);
            Add("View.Split", m_oLeftToolStrip);
            Add("View.SplitVertical", m_oLeftToolStrip);

            m_oSinglePageButton = Add("View.OneFullPage", m_oLeftToolStrip);
            m_oContinuousPageButton = Add("View.ScrollingPages", m_oLeftToolStrip);

            Add("Edit.SelectText", m_oMiddleToolStrip);
            m_oPanButton = Add("Pan", m_oMiddleToolStrip);
            m_oSelectButton = Add("Select", m_oMiddleToolStrip);
            Add("SelectLasso", m_oMiddleToolStrip);
            m_oZoomButton = Add("Zoom", m_oMiddleToolStrip);
            // The zoom combo box goes into the middle strip right after the Zoom button.
            AddZoomComboBox();

            m_oFirstPageButton = Add("View.PageFirst", m_oRightToolStrip);
            m_oPreviousPageButton = Add("View.PagePrevious", m_oRightToolStrip);
            // The page field sits in the right strip between Previous and Next.
            AddPageIndexField();

            m_oNextPageButton = Add("View.PageNext", m_oRightToolStrip);
            m_oLastPageButton = Add("View.PageLast", m_oRightToolStrip);
            m_oPreviousViewButton = Add("View.PreviousView", m_oRightToolStrip);
            m_oNextViewButton = Add("View.NextView", m_oRightToolStrip);
            AddDimmerButton();
            AddSecurityButton();
            Add("Document.InsertBlankPageNoDialog", m_oRightToolStrip);
        }

        private void AddZoomComboBox()
        {
            m_oZoomComboBox = new ToolStripComboBox(new DarkControlFactory());
            // Fixed width of 82 points for the zoom text.
            m_oZoomComboBox.Frame = new CGRect(0.0, 0.0, 82, 0.0);

            var oDataSource = new ZoomComboBoxDataSource();
            m_oZoomComboBox.DataSource = oDataSource;
            // The data source doubles as the delegate so its exported comboBoxSelectionDidChange:
            // handler receives list picks.
            m_oZoomComboBox.WeakDelegate = oDataSource;
            // With send-on-end-editing off, SetZoom fires when Enter is pressed rather than every
            // time focus leaves the box.
            m_oZoomComboBox.Cell.SetSendsActionOnEndEditing(false);
            m_oZoomComboBox.Action = new Selector("SetZoom");
            m_oZoomComboBox.Target = this;
            m_oMiddleToolStrip.Add(m_oZoomComboBox);
        }

        private void AddPageIndexField()
        {
            m_oPageIndexTextField = new ToolStripTextField(new DarkControlFactory());
            m_oPageIndexTextField.Frame = new CGRect(0.0, 0.0, 140, 20);
            m_oPageIndexTextField.Target = this;
            // As with the zoom box, GoToPage runs on Enter only; otherwise the field shows the
            // text written by RefreshPageIndex.
            m_oPageIndexTextField.Cell.SetSendsActionOnEndEditing(false);
            m_oPageIndexTextField.Action = new Selector("GoToPage");
            m_oRightToolStrip.Add(m_oPageIndexTextField);
        }

        private void AddSecurityButton()
        {
            var docSecurityFeature = AApplicationMac.Core.FeatureManager["Document.Security"] as Feature;
            var changePermissionsFeature = AApplicationMac.Core.FeatureManager["Document.ChangePermissions"] as Feature;
            var changePermissionsManager = AApplicationMac.Core.ChangePermissionsManager;
            var savedModels = AApplicationMac.Core.ChangePermissionsManager.SavedModels;

            // Starts with the red lock image; UpdateSecurityButton replaces it on each refresh
            // once a document is active.
            _docSecurityButton = new ToolStripSplitButton(ResourcesMac.LockRed, Resources.StrTop,
                (s, e) => docSecurityFeature.Execute(s, e),
                docSecurityFeature);
            PopulateDocumentSecurityDropdown(savedModels);

            m_oRightToolStrip.Add(_docSecurityButton);

            // Every update of the saved permission models rebuilds the dropdown; the handler reads
            // the new list from the event sender.
            changePermissionsManager.OnSavedModelsUpdated += (s, e) => UpdateChangePermissionsDropdown(s, e);
        }

        private void AddDimmerButton()
        {
            var dimmerFeature = AApplicationMac.Core.FeatureManager["Toggle.Dimmer"] as DimmerFeature;
            _dimmerButton = new ToolStripSplitButton(ResourcesMac.DimmerOff, Resources.StrFeatureDimmer,
                (s, e) => dimmerFeature.Execute(s, e),
                dimmerFeature);
            m_oRightToolStrip.Add(_dimmerButton);

            // One dropdown entry per dimmer menu text; all entries share dimmerItem_Click, which
            // tells them apart by title.
            foreach (var item in DimmerViewModel.MenuItemTexts)
            {
                var itemMenuItem = new TemporaryFeature(null, item, dimmerItem_Click, () => true).BuildMenuItem();
                _dimmerButton.AddMenuItem(itemMenuItem);
            }
        }

        private void dimmerItem_Click(object sender, EventArgs e)
        {
            var viewModel = AApplicationBase.Core.ActiveDocumentContext.DimmerViewModel;
            var menuItem = sender as NativeMenuItem;
            // The clicked item's title is the key the view model uses to pick the dimmer setting,
            // and the button is then updated so the chosen entry shows as ticked.
            viewModel.MenuItemPressedCommand.Execute(menuItem.Title);
            UpdateDimmerButton();
        }

        private void UpdateChangePermissionsDropdown(object sender, EventArgs e)
        {
            // The sender must be the saved-model list. Items are cleared first so that repeated
            // updates do not stack duplicate entries.
            var savedModels = sender as List<Mirilix.Core.Application.IChangePermissionsModel>;
            _docSecurityButton.RemoveAllItems();
            PopulateDocumentSecurityDropdown(savedModels);
        }

        private void PopulateDocumentSecurityDropdown(List<IChangePermissionsModel> pSavedModels)
        {
            var featureManager = AApplicationMac.Core.FeatureManager;
            // Change Permissions is always the first dropdown entry.
            _docSecurityButton.AddMenuItem(featureManager["Document.ChangePermissions"].BuildMenuItem());

            // The separator and the preset entries are added only when at least one saved model
            // exists.
            if (pSavedModels.Count > 0)
            {
                _docSecurityButton.AddMenuItem(Mirilix.Framework.Redline.Factory.GetMenuSeparator());
                var changePermissionsFeature = featureManager["Document.ChangePermissions"] as ChangePermissionsFeature;
                var items = changePermissionsFeature.BuildPresetsMenuItems();

                foreach (var item in items)
                {
                    _docSecurityButton.AddMenuItem(item);
                }
            }
        }

        /// <summary>
        /// Picks the lock state from the active document. A user password together with an owner
        /// password or a remote document gives Both; a user password alone gives Open. With no user
        /// password, a document that forbids modification, has an owner password or is remote gives
        /// Owner; otherwise it gives Unlock. With no active document the button keeps its current
        /// icon.
        /// </summary>
        private void UpdateSecurityButton()
        {
            Document oDoc = AApplicationMac.Core.ActiveDocument;

            if (oDoc != null)
            {
                if (oDoc.SecurityUserPasswordSet)
                {
                    if (oDoc.SecurityOwnerPasswordSet || oDoc.IsRemote)
                    {
                        SetLockState(LockImageEnu.Both);
                    }
                    else
                    {
                        SetLockState(LockImageEnu.Open);
                    }                    
                }
                else if (!oDoc.DocSecurityFlags.FlagModifyDoc)
                {
                    SetLockState(LockImageEnu.Owner);
                }
                else if (oDoc.SecurityOwnerPasswordSet || oDoc.IsRemote)
                {
                    SetLockState(LockImageEnu.Owner);
                }
                else
                {
                    SetLockState(LockImageEnu.Unlock);
                }
            }
        }

        private void UpdateDimmerButton()
        {
            var context = AApplicationMac.Core.ActiveDocumentContext;
            if (context == null) { return; }
            var dimmerFeature = AApplicationMac.Core.FeatureManager["Toggle.Dimmer"] as DimmerFeature;
            var viewModel = AApplicationBase.Core.ActiveDocumentContext.DimmerViewModel;

            // When the feature is selected the button shows the DimmerOff image, and when it is
            // not selected it shows DimmerOn.
            if (dimmerFeature.Selected)
            {
                _dimmerButton.ImagePath = ResourcesMac.DimmerOff;
            }
            else
            {
                _dimmerButton.ImagePath = ResourcesMac.DimmerOn;
            }

            // Ticks the sub-item whose index equals the view model's selected index and clears the
            // rest; an index outside the list leaves every entry unticked.
            for (var i = 0; i < _dimmerButton.SubItems.Count; ++i)
            {
                _dimmerButton.SubItems[i].Toggled = i == viewModel.SelectedMenuItemIndex;
            }
        }     

        private void SetLockState(LockImageEnu pImageEnu)
        {
            // The tooltip becomes the state text followed by a space and the Document.Security
            // shortcut.
            IKeyboardShortCut oKey = AApplicationMac.Core.FeatureManager.GetShortCut("Document.Security");
            var sShortcut = " " + oKey.GetShortcutString();
            Document oDoc = AApplicationMac.Core.ActiveDocument;
            
            switch (pImageEnu)
            {
                case LockImageEnu.Unlock:
                    _docSecurityButton.ImagePath = ResourcesMac.LockUnlock;
                    _docSecurityButton.ToolTip = Resources.StrNoSecurity + sShortcut;                   
                    break;
                case LockImageEnu.Open:
                    _docSecurityButton.ImagePath = ResourcesMac.LockBlue;
                    _docSecurityButton.ToolTip = Resources.StrPasswordRequiredToOpenPDF + sShortcut;                   
                    break;
                case LockImageEnu.Owner:
                    _docSecurityButton.ImagePath = ResourcesMac.LockGold;
                    _docSecurityButton.ToolTip = Resources.StrPermissionSetOnPDF + sShortcut;                    
                    break;
                case LockImageEnu.Both:
                    _docSecurityButton.ImagePath = ResourcesMac.LockRed;
                    _docSecurityButton.ToolTip = Resources.StrBothPasswordRequiredToOpenAndPermissionsSetOnPDF + sShortcut;
                    break;
                default:
                    break;
            }
            // Marks the button for redraw so the new image shows.
            _docSecurityButton.NeedsDisplay = true;
        }
        /// <summary>
        /// Action of the page field. FindPageIndex resolves the typed text and returns -1 when
        /// nothing matches. The page changes and the canvas refreshes only when SetPage reports
        /// success, so an entry that matches no page changes nothing, and the field keeps the typed
        /// text until the next refresh.
        /// </summary>
        [Export("GoToPage")]
        public void GoToPage()
        {
            IDocumentContext oCurrentContext = AApplicationMac.Core.ActiveDocumentContext;

            if (oCurrentContext != null)
            {
                int iPageIndex = oCurrentContext.Document.Pages.FindPageIndex(m_oPageIndexTextField.StringValue);
                bool bRes = false;

                if (iPageIndex != -1)
                {
                    if (oCurrentContext != null)
                    {
                        bRes = oCurrentContext.SetPage(iPageIndex, true);
                    }
                    else
                    {
                        bRes = false;
                    }
                }
                if (bRes)
                {
                    (oCurrentContext.DocumentCanvas as IDocumentCanvas).Refresh();
                }
            }
        }

        /// <summary>
        /// Action of the zoom combo box for typed text. The number is read as a percent, clamped to
        /// 1..12000 and applied as a scale factor: "150%" gives 1.5, "0.5" clamps to 1 and gives
        /// 0.01, and "20000" gives 120. Any failure resets the view to 100% actual size.
        /// </summary>
        [Export("SetZoom")]
        public void SetZoom()
        {
            IDocumentContext oCurrentContext = AApplicationMac.Core.ActiveDocumentContext;

            if (oCurrentContext == null)
            {
                return;
            }

            try
            {
                StringBuilder sBuilder = new StringBuilder();
                bool bHasFlat = false;
                int iDecNum = 0;

                // Keeps the first run of digits with at most one '.' or culture decimal separator
                // and drops what comes before it: "abc12.5%x" gives "12.5". The separator is kept
                // as '.'.
                string sDecSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                foreach (char c in m_oZoomComboBox.StringValue)
                {
                    if (char.IsDigit(c) && !bHasFlat)
                    {
                        bHasFlat = true;
                        sBuilder.Append(c);
                        continue;
                    }

                    if (bHasFlat)
                    {
                        if (char.IsDigit(c))
                        {
                            sBuilder.Append(c);
                        }
                        else if ((c == '.' || c.ToString() == sDecSep) && iDecNum == 0)
                        {
                            sBuilder.Append('.');
                            iDecNum = 1;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // Parses with the invariant culture, since only '.' is kept. No digits gives an
                // empty string, which throws and lands in the catch.
                float fScale = float.Parse(sBuilder.ToString(), CultureInfo.InvariantCulture);

                if (fScale < 1)
                {
                    fScale = 1;
                }
                if (fScale > 12000f)
                {
                    fScale = 12000f;
                }
                oCurrentContext.ZoomToCenterScreen(fScale / 100.0f);
                (oCurrentContext.DocumentCanvas as IDocumentCanvas).Refresh();
            }
            catch
            {
                // Reached on text with no digits, such as "abc" or an empty box.
                oCurrentContext.SetScale(1.0f, ZoomFitEnu.Actual, true);
            }      
        }

        /// <summary>
        /// The strips must be subviews and already populated before their WidthForButtons values
        /// are read for the constraints below.
        /// </summary>
        private void AddToolStrips()
        {
            m_oLeftToolStrip = new ToolStripView(32f);
            m_oMiddleToolStrip = new ToolStripView(32f);
            m_oRightToolStrip = new ToolStripView(32f);

            m_oLeftToolStrip.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oMiddleToolStrip.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oRightToolStrip.TranslatesAutoresizingMaskIntoConstraints = false;

            m_oLeftToolStrip.BackgroundColor = Constants.DARK_GREY;
            m_oMiddleToolStrip.BackgroundColor = Constants.DARK_GREY;
            m_oRightToolStrip.BackgroundColor = Constants.DARK_GREY;

            AddSubview(m_oLeftToolStrip);
            AddSubview(m_oMiddleToolStrip);
            AddSubview(m_oRightToolStrip);

            PopulateToolStrips();

            nfloat rightWidth = m_oRightToolStrip.WidthForButtons();
            // Right strip width equals 0 times the bar width plus the width of its buttons, which
            // makes it a fixed width. Its low priority of 250 lets it give way when the other
            // constraints conflict.
            var rightPadding = NSLayoutConstraint.Create(m_oRightToolStrip, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, 0, rightWidth);
            rightPadding.Priority = 250;
            AddConstraint(rightPadding);

            var concentricityConstraint = NSLayoutConstraint.Create(m_oMiddleToolStrip, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterX, 1, 0);
            concentricityConstraint.Priority = 750;

            // Each strip takes the bar's full height.
            this.ApplyEqualHeightConstraint(m_oLeftToolStrip, this);
            this.ApplyEqualHeightConstraint(m_oMiddleToolStrip, this);
            this.ApplyEqualHeightConstraint(m_oRightToolStrip, this);

            NSMutableDictionary oBindingsDict = NSMutableDictionary.FromObjectsAndKeys(
                new object[] { m_oLeftToolStrip, m_oMiddleToolStrip, m_oRightToolStrip },
                new object[] { new NSString("Left"), new NSString("Middle"), new NSString("Right") });

            nfloat centerWidth = m_oMiddleToolStrip.WidthForButtons();
            nfloat leftWidth = m_oLeftToolStrip.WidthForButtons();
            // The visual format places Left, Middle and Right edge to edge across the whole bar
            // and keeps Left as wide as Middle.
            NSLayoutConstraint[] pRightPaddingConstraint =
                NSLayoutConstraint.FromVisualFormat(string.Format("|[Left(==Middle)][Middle][Right]|", centerWidth, leftWidth),
                NSLayoutFormatOptions.None, null, oBindingsDict);

            AddConstraints(pRightPaddingConstraint);
        }

        /// <summary>
        /// Looks up the feature by key, makes an image-only button tied to it and appends it to the
        /// given strip; it returns the button so callers can keep it in a field.
        /// </summary>
        private ToolStripButton Add(string pFeature, ToolStripView pToolStrip)
        {
            var oFeature = AApplicationMac.Core.FeatureManager[pFeature] as Feature;
            ToolStripButton oButton = new ToolStripButton(oFeature.ImagePath, string.Empty, null, oFeature);
            pToolStrip.Add(oButton);
            return oButton;
        }

        /// <summary>
        /// Runs all updates in one pass on the main thread: security and dimmer icons, page text,
        /// page-mode and pan/zoom toggles, navigation enabling and zoom text, then each strip's own
        /// refresh.
        /// </summary>
        public void Refresh()
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                UpdateSecurityButton();

                UpdateDimmerButton();
                RefreshPageIndex();
                RefreshPageMode();
                RefreshPanZoom();
                RefreshPageNavigation();
                RefreshScaleCombo();
                m_oLeftToolStrip.Refresh();
                m_oMiddleToolStrip.Refresh();
                m_oRightToolStrip.Refresh();
            }, false);
        }

        private void RefreshPageMode()
        {
            IDocumentContext oCurrentContext = AApplicationMac.Core.ActiveDocumentContext;
            if (oCurrentContext == null)
            {
                return;
            }
            // Single Page is lit only for fit-page with the single-page layout, and Scrolling
            // Pages only for fit-width with the one-column layout; any other combination leaves
            // both off.
            ToggleButton(m_oSinglePageButton, oCurrentContext.ScaleType == ZoomFitEnu.Page
                && oCurrentContext.PageLayout == PageLayoutEnum.eSinglePage);
            ToggleButton(m_oContinuousPageButton, oCurrentContext.ScaleType == ZoomFitEnu.Width
                && oCurrentContext.PageLayout == PageLayoutEnum.eOneColumn);
        }

        private void ToggleButton(ToolStripButton pButton, bool pToggled)
        {
            pButton.Toggled = pToggled;
            pButton.NeedsDisplay = true;
        }

        private void SetButtonEnabled(ToolStripButton pButton, bool pEnabled)
        {
            pButton.Enabled = pEnabled;
            pButton.NeedsDisplay = true;
        }

        private void RefreshPanZoom()
        {
            IDocumentContext oCurrentContext = AApplicationMac.Core.ActiveDocumentContext;
            if (oCurrentContext == null)
            {
                return;
            }
            IInputManager oInputManager = AApplicationMac.Core.InputManager;
            // Pan is lit when the current interaction key is "PanZoom" and Zoom when it is
            // "ZoomRectangle"; the Select button refreshes its own state.
            ToggleButton(m_oPanButton, oInputManager.CurrentInteraction.Key == "PanZoom");
            ToggleButton(m_oZoomButton, oInputManager.CurrentInteraction.Key == "ZoomRectangle");
            m_oSelectButton.RefreshState();
        }

        private void RefreshPageNavigation()
        {
            IDocumentContext oCurrentContext = AApplicationMac.Core.ActiveDocumentContext;
            if (oCurrentContext == null)
            {
                return;
            }
            // Index of the last page. With 10 pages it is 9, so at index 9 Next and Last are
            // disabled, and at index 0 First and Previous are.
            int iTotalPages = oCurrentContext.Document.DocCatalog.Pages.Count - 1;

            SetButtonEnabled(m_oFirstPageButton, (oCurrentContext.ActivePageIndex > 0));
            SetButtonEnabled(m_oPreviousPageButton, (oCurrentContext.ActivePageIndex > 0));
            SetButtonEnabled(m_oNextPageButton, (oCurrentContext.ActivePageIndex < iTotalPages));
            SetButtonEnabled(m_oLastPageButton, (oCurrentContext.ActivePageIndex < iTotalPages));
            // The view-history buttons follow the document view manager's back and forward
            // history.
            SetButtonEnabled(m_oPreviousViewButton, AApplicationMac.Core.DocumentViewManager.ContainsBackwardHistory);
            SetButtonEnabled(m_oNextViewButton, AApplicationMac.Core.DocumentViewManager.ContainsForwardHistory);
        }

        private void RefreshPageIndex()
        {
            IDocumentContext oCurrentContext = AApplicationMac.Core.ActiveDocumentContext;

            if (oCurrentContext != null)
            {
                Document oDoc = oCurrentContext.Document;
                int iActivePageIndex = oCurrentContext.ActivePageIndex;
                Page oPage = oCurrentContext.ActivePage;
                int iTotalPageCount = oDoc.DocCatalog.Pages.Count;
                // The page label is shown when it is not empty; otherwise only the one-based
                // position appears. For index 2 of 10 pages, StrXOfY is formatted with 3 and 10.
                string sPageLabel = oPage != null ? oPage.PageLabel(false) : string.Empty;

                System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
                int iCurrentPageNumber = iActivePageIndex + 1;

                if (!string.IsNullOrEmpty(sPageLabel))
                {
                    sBuilder.Append(sPageLabel);
                    sBuilder.Append(" ");
                    sBuilder.Append(string.Format(Resources.StrXOfYInParentheses, iCurrentPageNumber, iTotalPageCount));
                }
                else
                {
                    sBuilder.Append(string.Format(Resources.StrXOfY, iCurrentPageNumber, iTotalPageCount));
                }
                m_oPageIndexTextField.StringValue = sBuilder.ToString();
            }
        }

        private void RefreshScaleCombo()
        {
            IDocumentContext oCurrentContext = AApplicationMac.Core.ActiveDocumentContext;

            if (oCurrentContext != null)
            {
                // A scale of 1.5 shows "150%". A scale of 0.0833 gives 8.33, which is not whole,
                // so it shows "8.33%". ToString uses the current culture, so the decimal separator
                // matches what SetZoom accepts.
                float fScaleAmount = oCurrentContext.Scale * 100.0f;
                string sZoomText = null;

                if (BBMath.Equals(fScaleAmount - (float)Math.Round(fScaleAmount), 0.0f))
                {
                    sZoomText = fScaleAmount.ToString("0") + "%";
                }
                else
                {
                    sZoomText = fScaleAmount.ToString("0.00") + "%";
                }
                m_oZoomComboBox.StringValue = sZoomText;
            }
        }
    }
}

/*
 * Provides a base panel for dialogs that are shown either as a sheet on another window or as an
 * application-modal window. Each panel has a bold title field, a right-hand strip with OK and
 * optionally Cancel, and an optional left strip for a Defaults button. Subclasses pick the size
 * and buttons by overriding virtual properties, which the constructor reads while it builds the
 * controls. They then place their own content with the layout helpers, which add Auto Layout
 * constraints relative to the title, to other views and to the button strip. BeginSheet or
 * RunModal records how the panel was shown, and HandleWillClose uses that record when the panel
 * closes to end the sheet or stop the modal loop before it calls DialogClosed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using AppKit;
using Foundation;
using ObjCRuntime;

using CoreGraphics;

using SelleTro.Logging;

namespace MacUIControls
{
    public class BBPanel : NSPanel
    {
		/// <summary>
		/// Chooses what HandleWillClose does on close. Sheet is the first member, so it is also the
		/// value the panel holds until BeginSheet or RunModal sets one.
		/// </summary>
		public enum PresentationType { Sheet, Modal }
		/// <summary>
		/// Inset in points used by most layout helpers: side margins for untitled sections, the
		/// default full-width padding, the sheet title height and the standard row height.
		/// </summary>
		public const int CONTENT_PADDING = 20;
		public const int TITLE_FONT_SIZE = 12;

        /// <summary>
        /// The virtual size and Has...Button properties are read here, before a subclass
        /// constructor body has run, so overrides can only depend on state that exists by then.
        /// </summary>
        public BBPanel(string pTitle)
        {
            // Subscribed first so that every way of closing the panel goes through
            // HandleWillClose, which ends the sheet or modal session.
            WillClose += HandleWillClose;

            // The content size comes from the virtual Width and Height, 600 by 400 unless
            // overridden.
            SetContentSize(new CGSize(Width, Height));
            Title = pTitle;

            TitleField = new NSTextField();
            TitleField.TranslatesAutoresizingMaskIntoConstraints = false;
            TitleField.StringValue = pTitle;
            TitleField.Editable = false;
            TitleField.Bezeled = false;
            TitleField.BackgroundColor = NSColor.Clear;
            TitleField.Cell.Alignment = NSTextAlignment.Center;
            TitleField.Font = NSFont.BoldSystemFontOfSize(TITLE_FONT_SIZE);

			ContentView.AddSubview(TitleField);

			// The buttons must exist before CreateButtonStrips, because the Buttons and
			// LeftSideButtons getters put these instances into the strips.
			SetupOkButton();
			SetUpCancelButton();
			SetUpDefaultsButton();

            CreateButtonStrips();

            // Only top, left and right are pinned here, 10 points in from the content edges; the
            // height is added later by SetupTitleForSheet or SetupTitleForModal.
            var TitleConstraint = NSLayoutConstraint.Create(TitleField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Top, 1, 10);
            var TitleRight = NSLayoutConstraint.Create(TitleField, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1, -10);
			var TitleLeft = NSLayoutConstraint.Create(TitleField, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, 10);
            ContentView.AddConstraints(new NSLayoutConstraint[] { TitleConstraint, TitleRight, TitleLeft });

			if (HasOkButton)
			{
				// Makes OK the window's default button, so the Return key presses it.
				DefaultButtonCell = OKButton.Cell;
			}
		}

        #region Events

        /// <summary>
        /// Static, so every handler hears the end of every panel's modal run, with the panel as
        /// sender.
        /// </summary>
        public static event EventHandler ModalEnded;

        #endregion

        #region Properties

        protected NSTextField TitleField { get; private set; }
        protected NSButton OKButton { get; set; }
        protected NSButton CancelButton { get; private set; }
		protected NSButton DefaultsButton { get; private set; }

		/// <summary>
		/// Written only by BeginSheet and RunModal, and read by HandleWillClose.
		/// </summary>
		private PresentationType DialogPresentationType { get; set; }

		protected ButtonStripView ButtonStrip { get; private set; }
		protected ButtonStripView LeftButtonStrip { get; private set; }

        protected NSProgressIndicator Spinner { get; set; }
        /// <summary>
        /// Holds the current fixed-height constraint of the title, so that a later presentation can
        /// remove it before adding a new one.
        /// </summary>
        private NSLayoutConstraint TitleHeightConstraint { get; set; }

        protected virtual int Width { get { return 600; } }
        protected virtual int Height { get { return 400; } }
		protected virtual bool HasOkButton { get { return true; } }
		protected virtual bool HasCancelButton { get { return false; } }
        protected virtual bool HasDefaultsButton { get { return false; } }

        /// <summary>
        /// Builds a new list on each call, OK first and then Cancel, taking only the buttons whose
        /// Has... flag is true. Overrides must return buttons that already exist when the
        /// constructor calls CreateButtonStrips.
        /// </summary>
        protected virtual List<NSButton> Buttons
        {
            get
            {
                List<NSButton> buttons = new List<NSButton>();

				if (HasOkButton)
				{
                    buttons.Add(OKButton);
                }

                if (HasCancelButton)
                {
                    buttons.Add(CancelButton);
                }

                return buttons;
            }
        }

        /// <summary>
        /// Only the Defaults button by default, and only when HasDefaultsButton is true. An empty
        /// list means no left strip is created.
        /// </summary>
        protected virtual List<NSButton> LeftSideButtons
        {
            get
            {
                List<NSButton> buttons = new List<NSButton>();

                if (HasDefaultsButton)
                {
                    buttons.Add(DefaultsButton);
                }

                return buttons;
            }
        }

        #endregion


        #region User Events

        /// <summary>
        /// Reached through the Objective-C selector set as the OK button's action. Subclasses
        /// override it to act before closing; closing runs HandleWillClose.
        /// </summary>
        [Export("OkPressed")]
        public async virtual void OkPressed()
        {
            Close();
        }

        [Export("CancelPressed")]
        public virtual void CancelPressed()
        {
            Close();
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to restore their own values.
        /// </summary>
        [Export("DefaultsPressed")]
        public virtual void DefaultsPressed()
        {
        }


        #endregion

        #region Methods

        /// <summary>
        /// The title field gets a 20-point height here because a sheet has no title bar. The type
        /// is recorded before the sheet starts so that closing calls EndSheet.
        /// </summary>
        public void BeginSheet(NSWindow pWindow)
        {
			SetupTitleForSheet();

			DialogPresentationType = PresentationType.Sheet;
			NSApplication.SharedApplication.BeginSheet(this, pWindow);
        }

        /// <summary>
        /// Runs the setup first, then RunModalForWindow blocks until HandleWillClose calls
        /// StopModal. Only after that is the panel detached from its parent and ModalEnded raised.
        /// </summary>
        public virtual void RunModal()
        {
			ReplaceMainMenuItems();
			// A modal window shows its own title bar, so the title field is collapsed to zero
			// height and the window title is used instead.
			SetupTitleForModal();

			DialogPresentationType = PresentationType.Modal;
			NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);

            AddToParentWindow();
            NSApplication.SharedApplication.RunModalForWindow(this);
            RemoveFromParentWindow();

			if (ModalEnded != null)
			{
				ModalEnded(this, EventArgs.Empty);
			}
        }

		/// <summary>
		/// Attaches the panel above the key window, or above the main window if there is no key
		/// window, and moves it onto that window's screen. If neither exists it only logs, and the
		/// panel stays where it is.
		/// </summary>
		protected virtual void AddToParentWindow()
		{
			if (NSApplication.SharedApplication.KeyWindow != null)
			{
                NSApplication.SharedApplication.KeyWindow.AddChildWindow(this, NSWindowOrderingMode.Above);
                MoveToScreen(NSApplication.SharedApplication.KeyWindow.Screen);
			}
            else if (NSApplication.SharedApplication.MainWindow != null)
            {
                NSApplication.SharedApplication.MainWindow.AddChildWindow(this, NSWindowOrderingMode.Above);
                MoveToScreen(NSApplication.SharedApplication.MainWindow.Screen);
            }
            else
			{
				LoggerUtilities.Logger.Log(string.Format("Unable to determine parent window for dialog: {0}", this.Title));
            }
        }

        /// <summary>
        /// Centres the panel horizontally and places it above the vertical centre by a quarter of
        /// the free height; AppKit's y axis grows upward. For a 1440 by 900 screen at origin 0,0
        /// and a 600 by 400 panel: x = 720 − 300 = 420, y = (900 − 400) / 4 = 125, y2 = 450 − 200 +
        /// 0 + 125 = 375.
        /// </summary>
        private void MoveToScreen(NSScreen pScreen)
        {
            var y = (pScreen.Frame.Height - Frame.Height) / 4;
            var x = pScreen.Frame.Width / 2 - Frame.Width / 2 + pScreen.Frame.X;
            var y2 = pScreen.Frame.Height / 2 - Frame.Height / 2 + pScreen.Frame.Y + y;
            SetFrameOrigin(new CGPoint(x, y2));
		}

        /// <summary>
        /// ParentWindow is null when AddToParentWindow found no window, so the check avoids calling
        /// through null.
        /// </summary>
        protected virtual void RemoveFromParentWindow()
		{
            if (ParentWindow != null)
			{
                ParentWindow.RemoveChildWindow(this);
			}
		}

		/// <summary>
		/// Points the Paste, Cut, Copy and Select All items of the third top-level menu at the
		/// standard selectors with a null target, so they go to the first responder inside the
		/// modal panel.
		/// </summary>
		private void ReplaceMainMenuItems()
        {
            SetupMenuItem(2, "Paste", new Selector("paste:"));
			SetupMenuItem(2, "Cut", new Selector("cut:"));
			SetupMenuItem(2, "Copy", new Selector("copy:"));
			SetupMenuItem(2, "Select All", new Selector("selectAll:"));
		}

		/// <summary>
		/// Picks the call that matches how the panel was shown: StopModal lets RunModal return, and
		/// EndSheet ends the sheet session. DialogClosed runs in both cases, after that call.
		/// </summary>
		protected void HandleWillClose(object sender, EventArgs e)
		{
			switch (DialogPresentationType)
			{
				case PresentationType.Modal:
					NSApplication.SharedApplication.StopModal();
					break;

				case PresentationType.Sheet:
					NSApplication.SharedApplication.EndSheet(this);
					break;
            }

			DialogClosed();
		}

		/// <summary>
		/// Hook for subclasses, called from HandleWillClose each time the panel is about to close.
		/// </summary>
		protected virtual void DialogClosed() { }

		/// <summary>
		/// Creates the button only when HasCancelButton is true, so CancelButton is null otherwise.
		/// Target is the panel, so the action resolves to CancelPressed.
		/// </summary>
		protected virtual void SetUpCancelButton()
		{
			if (HasCancelButton)
			{
				CancelButton = new NSButton();
				CancelButton.Title = Mirilix.Apple.Resources.Resources.StrCancel;
				CancelButton.TranslatesAutoresizingMaskIntoConstraints = false;
				CancelButton.BezelStyle = NSBezelStyle.Rounded;
				CancelButton.Action = new Selector("CancelPressed");
				CancelButton.Target = this;
			}
		}

		/// <summary>
		/// Called from the constructor, after which OKButton is null unless HasOkButton is true.
		/// Subclasses may override it or replace OKButton through its protected setter.
		/// </summary>
		protected virtual void SetupOkButton()
		{
			if (HasOkButton)
			{
				OKButton = new NSButton();
				OKButton.Title = Mirilix.Apple.Resources.Resources.StrOk;
				OKButton.TranslatesAutoresizingMaskIntoConstraints = false;
				OKButton.BezelStyle = NSBezelStyle.Rounded;
				OKButton.Action = new Selector("OkPressed");
				OKButton.Target = this;
			}
		}

        protected virtual void SetUpDefaultsButton()
        {
            if (HasDefaultsButton)
            {
                DefaultsButton = new NSButton();
                DefaultsButton.Title = Mirilix.Apple.Resources.Resources.StrDefaults;
                DefaultsButton.TranslatesAutoresizingMaskIntoConstraints = false;
                DefaultsButton.BezelStyle = NSBezelStyle.Rounded;
                DefaultsButton.Action = new Selector("DefaultsPressed");
                DefaultsButton.Target = this;
            }
        }

        /// <summary>
        /// A multiplier of 0 makes the height the constant alone, 0 here, which hides the field.
        /// The old constraint is removed first so that shows of either kind do not pile up
        /// conflicting heights.
        /// </summary>
        private void SetupTitleForModal()
		{
			if (TitleHeightConstraint != null)
			{
                ContentView.RemoveConstraint(TitleHeightConstraint);
			}

            TitleHeightConstraint = NSLayoutConstraint.Create(TitleField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 0);
            ContentView.AddConstraint(TitleHeightConstraint);
            // Copies the field text back to the window title, so the text shown in the title bar
            // is whatever the field holds at the time of showing.
            Title = TitleField.StringValue;
		}

		/// <summary>
		/// Fixes the title height at CONTENT_PADDING, 20 points, by the same multiplier-0 pattern
		/// used for modal display.
		/// </summary>
		private void SetupTitleForSheet()
		{
			if (TitleHeightConstraint != null)
			{
                ContentView.RemoveConstraint(TitleHeightConstraint);
			}

            TitleHeightConstraint = NSLayoutConstraint.Create(TitleField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, CONTENT_PADDING);
            ContentView.AddConstraint(TitleHeightConstraint);
		}

        /// <summary>
        /// Each strip exists only when its list was not empty in CreateButtonStrips. The count
        /// checks here keep SetButtons from calling into a strip that was never created.
        /// </summary>
        protected void SetButtons()
        {
            if (Buttons.Count > 0)
			{
                ButtonStrip.SetButtons(Buttons);
			}

			if (LeftSideButtons.Count > 0)
			{
                LeftButtonStrip.SetButtons(LeftSideButtons);
			}
        }

        /// <summary>
        /// The right strip lays its buttons out RightToLeft and the left strip LeftToRight. Only
        /// the right strip is as wide as the content; the left strip is as wide as its buttons
        /// and pinned CONTENT_PADDING from the left edge, so it does not lie over OK and Cancel.
        /// </summary>
        private void CreateButtonStrips()
        {
            if (Buttons.Count > 0)
            {
                ButtonStrip = new ButtonStripView(ButtonLayoutTypeEnum.RightToLeft);
                ContentView.AddSubview(ButtonStrip);
                ConstraintUtilities.ApplyEqualWidthConstraint(ContentView, ButtonStrip, ContentView);
                SetButtonStripConstraints(ButtonStrip);
            }

            if (LeftSideButtons.Count > 0)
            {
              LeftButtonStrip = new ButtonStripView(ButtonLayoutTypeEnum.LeftToRight);
              ContentView.AddSubview(LeftButtonStrip);
              SetButtonStripConstraints(LeftButtonStrip);
              ConstraintUtilities.SetPositionFromLeft(ContentView, LeftButtonStrip, CONTENT_PADDING);
            }

            // Adds the buttons once the strips have their constraints, and gives each strip an
            // intrinsic width for layout.
            SetButtons();
        }

        /// <summary>
        /// Gives the strip a fixed 44-point height (multiplier 0) and puts its bottom 10 points
        /// above the content bottom. The horizontal constraints are set by the caller.
        /// </summary>
        private void SetButtonStripConstraints(NSView pButtonStrip)
        {
            var buttonHeight = NSLayoutConstraint.Create(pButtonStrip, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 44);
            var buttonViewBottom = NSLayoutConstraint.Create(pButtonStrip, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Bottom, 1, -10);
            ContentView.AddConstraints(new NSLayoutConstraint[] { buttonHeight, buttonViewBottom});
        }

        /// <summary>
        /// Unlike the built-in buttons, this one keeps autoresizing-mask translation on and has no
        /// bezel style set. The caller sets those if the button is laid out with constraints.
        /// </summary>
        protected NSButton CreateButton(string pTitle, Selector pAction)
		{
			NSButton ret = new NSButton();
			ret.Target = this;
			ret.Title = pTitle;
			ret.Action = pAction;

			 return ret;
		}

        /// <summary>
        /// Puts the box 10 points below pControlAbove. Its bottom is either 10 points above
        /// pControlBelow or set by a fixed height of pHeight, which is 0 when omitted. An untitled
        /// box is inset 20 points on each side and a titled one 10.
        /// </summary>
        protected NSBox AddSectionWithOutline(NSView pSectionView, String pSectionTitle, NSView pControlAbove, int pHeight = 0, NSView pControlBelow = null, NSTitlePosition pPosition = NSTitlePosition.AtTop)
        {
            var box = new NSBox();
            box.TranslatesAutoresizingMaskIntoConstraints = false;
            box.BoxType = NSBoxType.Secondary;
            box.Title = pSectionTitle;
            box.TitlePosition = pPosition;
            ContentView.AddSubview(box);
            LayoutViewBelowView(box, pControlAbove);

            if(pControlBelow != null)
            {
                LayoutViewAboveView(box, pControlBelow);
            }
            else
            {
                var sectionHeight = NSLayoutConstraint.Create(box, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, pHeight);
                ContentView.AddConstraint(sectionHeight);
            }

            if (String.IsNullOrEmpty(pSectionTitle))
            {
                ApplyWidthConstraint(box, CONTENT_PADDING);
            }
            else
            {
                ApplyWidthConstraint(box, 10);
            }
            box.AddSubview(pSectionView);
            // The section view's left and right constraints go to the panel's content view with 20
            // points of padding, not to the box. Its top is 10 points below the box's content view
            // and its bottom is flush with it.
            AddFullWidthConstraint(pSectionView);

            NSLayoutConstraint viewTop = NSLayoutConstraint.Create(pSectionView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, box.ContentView as NSView, NSLayoutAttribute.Top, 1, 10);
            box.AddConstraint(viewTop);
            NSLayoutConstraint viewBottom = NSLayoutConstraint.Create(pSectionView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, box.ContentView as NSView, NSLayoutAttribute.Bottom, 1, 0);
            box.AddConstraint(viewBottom);

            return box;
        }

        /// <summary>
        /// Layout follows AddSectionWithOutline, except the section view's top and bottom are tied
        /// to the box itself. With pIsTop, the box is also placed 30 points from the content top
        /// through ConstraintUtilities. The BBox receives the content width at the time of the
        /// call, and pHeight less 30.
        /// </summary>
        protected BBox AddBBoxSection(NSView pSectionView, String pSectionTitle, NSView pControlAbove, int pHeight = 0, NSView pControlBelow = null, bool pBottomBorder = false, bool pIsTop = false, int pLabelSize = 90, bool pIsBold = true, bool pRightAligned = true)
        {
            BBox box = new BBox(pSectionTitle, pSectionView, (int)ContentView.Frame.Width, pLabelSize, 15, pIsBold, pBottomBorder, pHeight - 30, pRightAligned);
            ContentView.AddSubview(box);
            LayoutViewBelowView(box, pControlAbove);

            if(pIsTop)
            {
                 ConstraintUtilities.SetPositionFromTop(ContentView, box, 30);
            }

            if (pControlBelow != null)
            {
                LayoutViewAboveView(box, pControlBelow);
            }
            else
            {
                var sectionHeight = NSLayoutConstraint.Create(box, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, pHeight);
                ContentView.AddConstraint(sectionHeight);
            }

            if (String.IsNullOrEmpty(pSectionTitle))
            {
                ApplyWidthConstraint(box, CONTENT_PADDING);
            }
            else
            {
                ApplyWidthConstraint(box, 10);
            }
            box.AddSubview(pSectionView);

            NSLayoutConstraint viewTop = NSLayoutConstraint.Create(pSectionView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, box, NSLayoutAttribute.Top, 1, 10);
            box.AddConstraint(viewTop);
            NSLayoutConstraint viewBottom = NSLayoutConstraint.Create(pSectionView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, box, NSLayoutAttribute.Bottom, 1, 0);
            box.AddConstraint(viewBottom);

            return box;
        }

        /// <summary>
        /// Same vertical placement as the other section helpers, with a fixed CONTENT_PADDING inset
        /// on both sides whether or not there is a title.
        /// </summary>
        protected SectionView AddSection(NSView pSectionView, String pSectionTitle, NSView pControlAbove, int pHeight = 0, NSView pControlBelow = null, bool pSeparator = true)
        {
            var box = new SectionView(pSectionTitle, pSectionView, pSeparator);
            ContentView.AddSubview(box);
            LayoutViewBelowView(box, pControlAbove);

            if (pControlBelow != null)
            {
                LayoutViewAboveView(box, pControlBelow);
            }
            else
            {
                var sectionHeight = NSLayoutConstraint.Create(box, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, pHeight);
                ContentView.AddConstraint(sectionHeight);
            }

                ApplyWidthConstraint(box, CONTENT_PADDING);

            return box;
        }

        /// <summary>
        /// Leaves a 10-point gap below the title field.
        /// </summary>
        protected void LayoutViewBelowTitle(NSView pView)
        {
            LayoutViewBelowView(pView, TitleField);
        }

        /// <summary>
        /// Puts the view's bottom flush against the top of the right button strip, with no gap. It
        /// needs ButtonStrip, which exists only when Buttons was not empty at construction.
        /// </summary>
        protected void LayoutViewAboveButtons(NSView pView)
        {
            NSLayoutConstraint viewTop = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, ButtonStrip, NSLayoutAttribute.Top, 1, 0);
            ContentView.AddConstraint(viewTop);
        }

        /// <summary>
        /// Pins the view 20 points in from both sides of the panel's content view. The view must be
        /// inside that content view for the constraints to apply.
        /// </summary>
        protected void AddFullWidthConstraint(NSView pView)
		{
			var viewLeft = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, CONTENT_PADDING);
            ContentView.AddConstraint(viewLeft);
			var viewRight = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1, -CONTENT_PADDING);
            ContentView.AddConstraint(viewRight);
		}

        /// <summary>
        /// Adds the constraints to pParent, which must contain pView. Right uses the negated
        /// padding, so the view ends pPadding points before the right edge.
        /// </summary>
        protected void AddFullWidthConstraint(NSView pParent, NSView pView, int pPadding = CONTENT_PADDING)
		{
            var viewLeft = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Left, 1, pPadding);
			pParent.AddConstraint(viewLeft);
			var viewRight = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Right, 1, -pPadding);
			pParent.AddConstraint(viewRight);
		}

        /// <summary>
        /// Adds a 10-point gap below pTopView, with the constraint held by the panel's content
        /// view, which must contain both views.
        /// </summary>
        protected void LayoutViewBelowView(NSView pView, NSView pTopView)
        {
            var viewTop1 = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pTopView, NSLayoutAttribute.Bottom, 1, 10);
            ContentView.AddConstraint(viewTop1);
        }

        /// <summary>
        /// Use this overload when both views are inside pParentView rather than directly in the
        /// content view.
        /// </summary>
        protected void LayoutViewBelowView(NSView pParentView, NSView pView, NSView pTopView)
        {
            var viewTop1 = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pTopView, NSLayoutAttribute.Bottom, 1, 10);
            pParentView.AddConstraint(viewTop1);
        }

		/// <summary>
		/// Puts the view's bottom 10 points above pBottomView's top; the constant is negative
		/// because it is measured upward from that top edge.
		/// </summary>
		protected void LayoutViewAboveView(NSView pView, NSView pBottomView)
		{
			var viewBottom1 = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, pBottomView, NSLayoutAttribute.Top, 1, -10);
			ContentView.AddConstraint(viewBottom1);
		}

        /// <summary>
        /// Fixes the height at 20 points: multiplier 0 drops the content view's height and leaves
        /// only the constant.
        /// </summary>
        protected void AddStandardHeightConstraint(NSView pView)
		{
			var sectionHeight = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, CONTENT_PADDING);
			ContentView.AddConstraint (sectionHeight);
        }

		protected void AddStandardHeightConstraint(NSView pParentView, NSView pView)
		{
			var sectionHeight = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, pParentView, NSLayoutAttribute.Height, 0, CONTENT_PADDING);
			pParentView.AddConstraint(sectionHeight);
		}

        /// <summary>
        /// Sets left and right insets rather than a width, so the width follows the content view. A
        /// 600-point content view with a buffer of 20 gives 560.
        /// </summary>
        protected void ApplyWidthConstraint(NSView pView, int pBuffer)
		{
			var sectionWidth = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, pBuffer);
			ContentView.AddConstraint(sectionWidth);

			var sectionWidth2 = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1, -pBuffer);
			ContentView.AddConstraint(sectionWidth2);
		}

		/// <summary>
		/// The spinner starts hidden and centred in the content view; subclasses show and animate
		/// it when needed.
		/// </summary>
		protected void AddSpinner()
		{
            Spinner = new NSProgressIndicator();
			Spinner.TranslatesAutoresizingMaskIntoConstraints = false;
			Spinner.Style = NSProgressIndicatorStyle.Spinning;
			Spinner.Hidden = true;
			ContentView.AddSubview(Spinner);

			var spinnerCenterX = NSLayoutConstraint.Create(Spinner, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.CenterX, 1, 0);
			var spinnerCenterY = NSLayoutConstraint.Create(Spinner, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.CenterY, 1, 0);
			ContentView.AddConstraints(new NSLayoutConstraint[] { spinnerCenterX, spinnerCenterY });
		}

        /// <summary>
        /// Does nothing when the main menu has no item at pMenuIndex or no matching entry.
        /// </summary>
        private void SetupMenuItem(int pMenuIndex, string pTitle, Selector pSelector)
        {
            var menu = NSApplication.SharedApplication.MainMenu;
            var item = menu.ItemAt(pMenuIndex);

            if (item != null)
            {
                var menuItem = GetItemByName(item, pTitle);

                if (menuItem != null)
                {
                    menuItem.Target = null;
                    menuItem.Action = pSelector;
                }
            }
        }

        private NSMenuItem GetItemByName(NSMenuItem pMenu, string pTitle)
        {
            // Returns the first submenu item whose title contains pTitle, not one that equals it.
            // An earlier item with a longer title containing the text would be picked instead.
            return pMenu.Submenu.ItemArray().ToList().Where(i => i.Title.Contains(pTitle)).FirstOrDefault();
        }
        #endregion
    }
}

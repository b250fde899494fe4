using System;
using Reflection = System.Reflection;

using AppKit;
using CoreGraphics;
using Foundation;

using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Util;

using Mirilix.Apple.PDF;
using Mirilix.Core.Utilities;

using static Mirilix.PDF.Adapter.Adapters;
using PMC = PlatformCommon;
using Mac.Common.Application;
using Mac.Common.Extensions;
using Mac.Common.Util;
using Mac.Common.User;

namespace Mac.Common.ToolStrip
{
	/// <summary>
	/// A toolbar button drawn by hand: optional icon, optional title to its right, a toggled fill
	/// and a hover/selection outline, and a click routed to ClickHandler or else to ButtonFeature.
	/// </summary>
	public class ToolStripButton : BBViewLayerBacked, IToolStripItem
	{
		public const int TITLE_OFFSET = 4;
		private bool m_bMouseOver;
		private NSFont m_oFont;
		private bool m_bToggled;
		private bool m_bAddedTooltip;
		private NSString m_sTooltip;
		private nint _tooltipTag;
		private bool _enabled;

		public ToolStripButton()
		{
			var options = NSTrackingAreaOptions.MouseEnteredAndExited
			                       | NSTrackingAreaOptions.MouseMoved
			                       | NSTrackingAreaOptions.ActiveAlways
			                       | NSTrackingAreaOptions.InVisibleRect;
			// The tracking area is made before any frame is set, so Bounds is empty here;
			// InVisibleRect makes AppKit track the current visible rect instead, which keeps
			// enter/exit events working after the frame changes.
			var trackingArea = new NSTrackingArea(Bounds, options, this, new NSDictionary());
			AddTrackingArea(trackingArea);

			// Toggled is set before any Feature is attached, so this only clears the local flag.
			Toggled = false;
			m_oFont = NSFont.SystemFontOfSize (11);
			ShowText = true;
			Enabled = true;
		}

		public ToolStripButton (string pImagePath, string pToolTipText, Action<object, EventArgs> pClickHandler = null, Feature pFeature = null, string pTitle = null) : this(pImagePath, pToolTipText, new CGRect(0, 0, 32, 32), pClickHandler, pFeature, pTitle)
		{
		}

		///<summary>
		/// Make sure to set Enabled = false for a disabled button if you pass an action (such as accept)
		///<summary>
		public ToolStripButton(string pImagePath, string pToolTipText, CGRect pFrame, Action<object, EventArgs> pClickHandler = null, Feature pFeature = null, string pTitle = null):this()
		{
			Title = pTitle;
			ImagePath = pImagePath;
			ClickHandler = pClickHandler;
			ButtonFeature = pFeature;

			// GetTitleWidth is zero when ShowText is off or Title is empty; otherwise the title
			// gets TITLE_OFFSET padding on each side, e.g. a 40-point title adds 48 to the width.
			int buttonTitleWidth = GetTitleWidth() == 0 ? 0 : GetTitleWidth() + TITLE_OFFSET * 2;
			// Without an image the button shrinks to a 4x4 base frame, so a title-only button is
			// roughly as wide as its text.
			pFrame = string.IsNullOrEmpty (pImagePath) ? new CGRect(0f, 0f, 4, 4) : pFrame;
			Frame = new CGRect(pFrame.X, pFrame.Y, pFrame.Width + buttonTitleWidth + ExtraBuffer, pFrame.Height);
			// ImageFrame keeps the unpadded frame, so the icon stays centred in the left part
			// while the title is drawn from ImageFrame.Right.
			ImageFrame = pFrame;

		    // A Feature overrides pToolTipText; its tooltip is the display string followed by any
		    // keyboard shortcut text.
		    if (ButtonFeature != null)
		    {
		        IKeyboardShortCut keys = AApplicationMac.Core.ShortcutManager.GetShortCut(ButtonFeature.Key);
		        string shortcutString = string.Empty;
                
		        if (keys != null)
                    shortcutString = keys.GetShortcutString();

                ToolTip = ButtonFeature.DisplayString + shortcutString;
		    }
		    else if (!string.IsNullOrEmpty(pToolTipText))
		        ToolTip = pToolTipText;
		    
        }

		/// <summary>
		/// A button whose icon follows the colour theme. The frame is laid out as for an image
		/// path: the icon fills ImageFrame and the title follows it.
		/// </summary>
		public ToolStripButton(PMC.IThemedIcon pIcon, string pToolTipText, CGRect pFrame, Action<object, EventArgs> pClickHandler = null, Feature pFeature = null, string pTitle = null) : this((string)null, pToolTipText, pFrame, pClickHandler, pFeature, pTitle)
		{
			Icon = pIcon;
			if (pIcon != null)
			{
				int buttonTitleWidth = GetTitleWidth() == 0 ? 0 : GetTitleWidth() + TITLE_OFFSET * 2;
				Frame = new CGRect(pFrame.X, pFrame.Y, pFrame.Width + buttonTitleWidth + ExtraBuffer, pFrame.Height);
				ImageFrame = pFrame;
			}
		}

		PMC.IThemedIcon m_oIcon;

		/// <summary>
		/// The themed icon drawn when no image path is set; a change redraws the button.
		/// </summary>
		public PMC.IThemedIcon Icon
		{
			get { return m_oIcon; }
			set
			{
				m_oIcon = value;
				NeedsDisplay = true;
			}
		}

		/// <summary>
		/// The outline colour of the hovered or toggled button; null keeps the feature's or the
		/// default colour.
		/// </summary>
		public NSColor HighlightColor { get; set; }

		/// <summary>
		/// Replaces the mouse tracking area with one over the current bounds, after the button
		/// has moved or been resized.
		/// </summary>
		public void ReloadTrackingArea()
		{
			foreach (NSTrackingArea area in TrackingAreas())
				RemoveTrackingArea(area);
			var options = NSTrackingAreaOptions.MouseEnteredAndExited
			                       | NSTrackingAreaOptions.MouseMoved
			                       | NSTrackingAreaOptions.ActiveAlways
			                       | NSTrackingAreaOptions.InVisibleRect;
			AddTrackingArea(new NSTrackingArea(Bounds, options, this, new NSDictionary()));
		}

		public override string ToolTip
		{
			get
			{ 
				return base.ToolTip;
			}
			set
			{
				// Comparing first avoids re-registering an identical tooltip rectangle on every
				// assignment.
				if (ToolTip != value)
				{
					base.ToolTip = value;
					m_sTooltip = new NSString(value);

					//need to remove and re-add a new tooltip when setting a new tooltip.
					if (m_bAddedTooltip)
					{
						// The registered tooltip holds the old string and the old Bounds, so it
						// must be replaced instead of left as is.
						ResetTooltip();
					}
				}
			}
		}

		///<summary>
		/// Extra buffer in the frame when the tool strip button has an overflow.
		///<summary>
		public virtual float ExtraBuffer
		{
			get { return 0; }
		}

		///<summary>
		/// You can override this to change the size of the icon.
		///<summary>
		protected virtual float ImageSize
		{
			get
			{
				return ImageUtilities.ToolStripImageSize;
			}
		}

		/// <summary>
		/// The embedded resource path path.. e.g. "resName.Open.png"
		/// </summary>
		public virtual string ImagePath 
		{ 
			get; 
			set; 
		}

		/// <summary>
		/// The bitmap drawn as the button's image, by path; setting it redraws the button and
		/// takes the place of a themed icon.
		/// </summary>
		public string BitmapImagePath
		{
			get { return ImagePath; }
			set
			{
				ImagePath = value;
				NeedsDisplay = true;
			}
		}

		/// <summary>
		/// The font of the title; setting it redraws the button.
		/// </summary>
		public NSFont Font
		{
			get { return m_oFont; }
			set
			{
				m_oFont = value;
				NeedsDisplay = true;
			}
		}

		/// <summary>
		/// This is the frame of the image for the button. If you need to change the image size just change this value.
		/// </summary>
		public virtual CGRect ImageFrame 
		{ 
			get; 
			set; 
		}

		public virtual Feature ButtonFeature
		{ 
			get; 
			set; 
		}

		public virtual Action<object, EventArgs> ClickHandler
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		public String Title 
		{ 
			get; 
			set; 
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="ToolStripButton"/> show text.
		/// </summary>
		/// <value><c>true</c> if show text; otherwise, <c>false</c>.</value>
		public Boolean ShowText 
		{ 
			get; 
			set; 
		}

		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					NeedsDisplay = true;
				}
			}
		}

		/// <summary>
		/// if true, clicking this button will not cause the container to receive a mouse-down event (i.e. it won't become the first responder)
		/// </summary>
		public bool DisableClickPassthrough
		{
			get;
			set;
		}

		/// <summary>
		/// With a Feature attached, the toggle state is read from and written to Feature.Selected,
		/// so buttons sharing a Feature stay in step; the local flag is only read when no Feature
		/// is set.
		/// </summary>
		public bool Toggled
        {
			get
			{
		        if (ButtonFeature != null)
					return ButtonFeature.Selected;
				
				return m_bToggled;
			}
			set
			{
		        if (ButtonFeature != null)
					ButtonFeature.Selected = value;

				m_bToggled = value;
			}
        }

		public override void ViewDidUnhide ()
		{
			base.ViewDidUnhide ();
			// A tooltip is registered only once the view has a non-empty size, since AddToolTip
			// captures the current Bounds.
			if (ToolTip != null && ToolTip.Length > 0 && !m_bAddedTooltip && Bounds.Width > 0 && Bounds.Height > 0)
			{
				ResetTooltip ();
			}
		}


		/// <summary>
		/// Removes the previous tooltip rectangle by its tag before adding one for the current
		/// Bounds and text.
		/// </summary>
		private void ResetTooltip()
		{
			RemoveToolTip(_tooltipTag);
			m_sTooltip = new NSString(ToolTip);
			_tooltipTag = AddToolTip (Bounds, m_sTooltip, IntPtr.Zero);
			m_bAddedTooltip = true;
		}


		public void RefreshState()
		{
			// Callers may come from any thread; Enabled and redraw must be touched on the main
			// thread.
			BeginInvokeOnMainThread(() =>
			{
				if (ButtonFeature != null)
                    Enabled = ButtonFeature.Enabled;

				NeedsDisplay = true;
			});
		}

		public void SetToggled (bool pState)
		{
			Toggled = pState;
			NeedsDisplay = true;
		}

		public override void MouseDown(NSEvent theEvent)
		{
			// With DisableClickPassthrough set, the container never sees the mouse-down, so it
			// does not become first responder; the click action still runs.
			if(!DisableClickPassthrough)
				base.MouseDown(theEvent);
			Click(theEvent);
		}

		protected void Click(NSEvent theEvent)
		{
			if (Enabled)
			{
                // Only the primary button triggers the action; any other button press on an
                // enabled button still redraws.
                if(theEvent.ButtonNumber == 0)
                {
					if (ClickHandler != null)
						ClickHandler(this, EventArgs.Empty);
					else if (ButtonFeature != null)
						ButtonFeature.HandleClickEvent(this, EventArgs.Empty);
                }
			
				NeedsDisplay = true;
			}
		}

		public override void MouseEntered (NSEvent theEvent)
		{
			// Hover highlight is suppressed while disabled, but MouseExited always clears it so a
			// button disabled mid-hover does not stay lit.
			if (Enabled) 
			{
				m_bMouseOver = true;
				NeedsDisplay = true;
			}
		}

		public override void MouseExited(NSEvent theEvent)
		{
			m_bMouseOver = false; 
			NeedsDisplay = true;
		}


		public override void DrawRect(CGRect dirtyRect)
		{
			try 
			{
				base.DrawRect(dirtyRect);

				CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

				// Antialiasing is off for the fills and outlines so 1-point lines land crisply on
				// pixels, and on only while the title text is drawn.
				context.SetShouldAntialias(false);
				if(Toggled)
				{
					context.SetFillColor(Constants.LIGHT_GREY.CGColor);
					context.FillRect(dirtyRect.Deflate(2));
				}

                IBBImage img = null;
                if (!string.IsNullOrEmpty(ImagePath))
                {
					if (Enabled)
					{
						img = ImageUtilities.GetBBImage(ImagePath);
					}
					else
					{
						CGImage disabledIcon = ImageUtilities.GetDisabledIcon(ImagePath);
						img = disabledIcon == null ? null : PlatformAdapter.GraphicsAdapter.FromCGImage(disabledIcon);
					}
                    
					// The icon is clamped to 4 points less than the frame height, e.g. a 24-high
					// frame with a 32 icon size gives a 20x20 icon.
					var y = Frame.Height - 4 < ImageSize ? Frame.Height - 4 : ImageSize;
					img?.Draw(ImageUtilities.GetCenterRectangle(ImageFrame.ToBBRectF(), new BBSizeF((float)y, (float)y)));
                }
                else if (Icon != null && Icon.HasImage)
                {
					img = Icon.GetBBImage();
					var y = Frame.Height - 4 < ImageSize ? Frame.Height - 4 : ImageSize;
					img?.Draw(ImageUtilities.GetCenterRectangle(ImageFrame.ToBBRectF(), new BBSizeF((float)y, (float)y)));
                }
				context.SetShouldAntialias(true);

                if(ShowText)
                    DrawTitle(new CGPoint(img == null ? TITLE_OFFSET : ImageFrame.Right, (dirtyRect.Height - GetTitleHeight())/2));
                
                context.SetShouldAntialias(false);
				if (m_bMouseOver || Toggled)
					DrawSelectedRect(context, dirtyRect.Deflate(2));
			}
			catch(Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
        }

		protected virtual void DrawSelectedRect(CGContext pContext, CGRect pRect)
		{
		    if (HighlightColor != null)
                pContext.SetStrokeColor(HighlightColor.CGColor);
		    else if (ButtonFeature != null)
                pContext.SetStrokeColor(ButtonFeature.SelectedColor.ToCGColor());
		    else
		        pContext.SetStrokeColor(Constants.JUICY_BLUE.GetCGColor());

            pContext.SetLineWidth(1);
            pContext.StrokeRect(pRect);
		}

        protected virtual void DrawTitle(CGPoint pPoint)
        {
            if (!String.IsNullOrEmpty(Title))
            {
                NSString nsTitle = new NSString(Title);
                nsTitle.DrawString(pPoint, GetTitleAttributes());
            }
        }

        private CGSize GetTitleSize()
        {
            if (String.IsNullOrEmpty(Title)) return CGSize.Empty;

            var attributes = GetTitleAttributes();
            NSString nsTitle = new NSString(Title);

            return nsTitle.StringSize(attributes);
        }

        public int GetTitleWidth()
        {
            return ShowText ? (int)GetTitleSize().Width : 0;
        }

        protected int GetTitleHeight()
        {
            return (int)GetTitleSize().Height;
        }

        protected NSDictionary GetTitleAttributes()
        {
            var pActivePara = new NSMutableParagraphStyle();
            pActivePara.LineBreakMode = NSLineBreakMode.TruncatingTail;
            NSObject[] values = { m_oFont, pActivePara, NSColor.White };
            NSObject[] keys = { NSStringAttributeKey.Font, NSStringAttributeKey.ParagraphStyle, NSStringAttributeKey.ForegroundColor };
            return NSDictionary.FromObjectsAndKeys(values, keys);
        }

        // allows us to accept the initial click when the app isn't the key application.
        public override bool AcceptsFirstMouse(NSEvent theEvent)
        {
            return true;
        }
    }
}

/*
 * Lays out and paints a toolbar button that shows an image, with optional text measured in the
 * bar's small font. Its size can only be worked out once a parent group is attached, because
 * height, font and text visibility come from the owning ButtonBar. AttachParent and the Text
 * setter both call UpdateSize for that reason. Paint draws the image in full or greyed colour
 * depending on Enabled, then outlines the button when it is active or its feature is selected.
 * Clicks run only while the button is enabled.
 */
using System;
using AppKit;
using CoreGraphics;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Core.Application;
using Mac.Common.GUI.Bar;
using Mac;
using Mac.Common.Application;
using Mirilix.Foundation.Core.ButtonBar;
using Mirilix.PDF.Framework.User;
using ElriLio.PDF.Adapter;
using Mirilix.Framework.Menu;
using MacUIControls;
using Mirilix.Core.Utilities;
using Mirilix.PDF.Util;
using ImageIO;

namespace Mac.Common.GUI.Toolbars
{
	public partial class ButtonNormal : AButtonItem
	{
		#region Fields

		String m_sText;
		NSImage m_oImage;
		BBSizeF m_oTextSize;
		BBSizeF m_oImageSize;
		String m_sShortcutString;
		Boolean m_bHideText;

		#endregion
		
		#region Constructors

		public ButtonNormal(String pKey, String pText, String pImage) : base(pKey)
		{
			m_sText = pText;
			m_sShortcutString = null;

			// A null or empty image path leaves m_oImage null, so the button has no image and its
			// width works out to zero.
			if(! String.IsNullOrEmpty(pImage))
				m_oImage = ImageUtilities.GetImage(pImage);

			m_oTextSize = BBSizeF.Empty;
			m_bHideText = false;
		}
		
		#endregion
		
		#region Properties

		public String Text
		{
			get { return m_sText ;}
			set
			{
				m_sText = value;
				// Before a parent is attached there is no bar to measure against, so only the text
				// is stored; AttachParent measures it later.
				if(m_oParent != null)
				{
					UpdateSize();
					// A repaint is requested only when this button's group is the bar's active
					// one.
					if(m_oParent.ButtonBar.Active == m_oParent)
					{
						((ButtonBar)m_oParent.ButtonBar).View.NeedsDisplay = true;
					}
				}
			}
		}

		public String ShortcutString
		{
			get { return m_sShortcutString; }
			set { m_sShortcutString = value; }
		}

		public NSImage Image
		{
			get { return m_oImage; }
		}
		
		public BBSizeF TextSize
		{
			get { return m_oTextSize; }
		}

		/// <summary>
		/// This allows the ButtonBar to hide the text on a button on a per button basis.
		/// </summary>
		public Boolean HideText
		{
			get { return m_bHideText; }
			set { m_bHideText = value; }
		}

		public BBSizeF ImageSize
	    {
	        get { return m_oImageSize; }
	    }

        public virtual int ButtonBasedWidth
        {
            get { return (int) m_oImageSize.Width; }
        }

		public virtual bool Toggled
		{
			get 
			{
				// The selected state comes from the feature registered under this button's key; a
				// key with no feature reads as not toggled.
				AFeature nFeature = AApplicationMac.Core.FeatureManager[Key];
				
				if(nFeature != null)
					return nFeature.Selected;

				return false;
			}
		}

		#endregion

		#region AButtonItem

		public override void AttachParent(IButtonGroup pParent)
		{
			base.AttachParent(pParent);
			UpdateSize();
		}

		#endregion
		
		#region Methods
		
		internal void UpdateSize()
		{
			// Needs an attached parent, because m_oParent is read without a null check.
			ButtonBar oBar = (ButtonBar)m_oParent.ButtonBar;
			if(oBar.ShowText && !m_bHideText)
			{
				var nTextSize = TextRenderingUtilities.MeasureText(m_sText, oBar.FontSmall);
				BBSizeF nTextSizeF = nTextSize.ToBBSizeF();
				// Two points are added to the truncated measured width; for example, a measured
				// width of 37.6 becomes 37 + 2 = 39.
				m_oTextSize = new BBSize((int)nTextSizeF.Width + 2, (int)nTextSizeF.Height);
			}
			else
				m_oTextSize = BBSizeF.Empty;

			int nHeight = oBar.ImageHeight;

			if(m_oImage != null)
			{
				// The image is scaled to the bar's image height while keeping its aspect ratio;
				// with ImageHeight 20 and a 64x32 image, the width is 20 / 32 * 64 = 40. When
				// there is no image, m_oImageSize is left unchanged.
				int nWidth = (int)((nfloat)nHeight / m_oImage.Size.Height * m_oImage.Size.Width);
				m_oImageSize = new BBSizeF( (float)nWidth, (float)nHeight );
			}

			// The button's width comes only from ButtonBasedWidth, which is the image width unless
			// a subclass overrides it; the measured text size does not add to it.
			int nNewWidth = ButtonBasedWidth;
            float fWidth = nNewWidth;
			m_oSize = new BBSizeF(fWidth, oBar.PreferredHeight);
		}	
		
		/// <summary>
		/// Paints this button instance.
		/// </summary>
		/// <param name="pGraphics">The graphics context.</param>
		/// <param name="pDirtyRect">The dirty rect.</param>
		/// <param name="pActive">If set to <c>true</c> the button is active.</param>
		internal override void Paint(CGContext pGraphics, BBRectangleF pDirtyRect, Boolean pActive)
		{
            // Drawing goes through the current NSGraphicsContext's port, not the pGraphics
            // argument.
            var nGC = NSGraphicsContext.CurrentContext.GraphicsPort;

			BBRectangleF nButtonRect;
			BBRectangleF nImageRect;
			BBRectangleF nTextRect;
			GetButtonLayout(pDirtyRect, out nButtonRect, out nImageRect, out nTextRect);

			// Buttons built without an image path have no image, so nothing is drawn for them.
			if(Enabled && m_oImage != null)
			{
                m_oImage.Draw(nImageRect.ToRect(), CGRect.Empty, NSCompositingOperation.SourceOver, 1);
			}
			else if(m_oImage != null)
			{
				// A greyed copy of the image is built again on every paint of a disabled button.
				CGImage nImage = PlatformCommon.PlatformCommonUtilities.GetDisabledImage(m_oImage.CGImage);

				NSImage nImgPainter = new NSImage(nImage, new CGSize(nImage.Width, nImage.Height));

                nImgPainter.Draw(nImageRect.ToRect(), CGRect.Empty, NSCompositingOperation.SourceOver, 1);
			}

			// Antialiasing stays off only while the outline is drawn and is switched back on at
			// the end.
			nGC.SetShouldAntialias(false); // Now, set to off for the egde based lines

			if (pActive || Toggled)
			{
				//Draw Decorations (so as to not be cut off by clipping regions the bar
				DrawSelectionOutline(nGC, nButtonRect, nImageRect);
			}

            nGC.SetShouldAntialias(true);
		}

		protected virtual void DrawSelectionOutline(CGContext pContext, BBRectangleF pButtonRect, BBRectangleF pImageRect)
		{
			if (Enabled)
			{
				Constants.JUICY_BLUE.SetStroke();
                // The outline starts at the image's origin but takes the whole button's size, and
                // is stroked one point wide.
                pContext.StrokeRectWithWidth(new CGRect(pImageRect.Location.ToPointF(), pButtonRect.Size.ToSystem()), 1);
			}
		}

		#endregion
		
		#region Event Handling

		protected override void DoExecute(ExecuteModeEnum pMode)
		{
			if (!Enabled)
				return;

			// The execute mode is ignored; every enabled execute becomes a click.
			PerformClick();
		}

		#endregion
    }
}

using System.Collections.Generic;
using System.Linq;

using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

using System;

namespace MacUIControls
{
    public class ButtonStripView : NSView
    {
		const float WIDTH = 100f;
		const float HEIGHT = 32f;
        const float SPACING = 10f;

		/// <summary>
		/// Setting LayoutType calls SetLayout, which creates the layout object SetButtons relies
		/// on, so the setter must run in the constructor.
		/// </summary>
		public ButtonStripView(ButtonLayoutTypeEnum pType)
        {
            Width = WIDTH;
			Height = HEIGHT;
			Spacing = SPACING;
			LayoutType = pType;
            TranslatesAutoresizingMaskIntoConstraints = false;
        }

		float Width { get; set; }
		public float Height { get; set; }
		public float Spacing { get; set; }

		ButtonLayoutTypeEnum m_eLayoutType;
		public ButtonLayoutTypeEnum LayoutType 
		{ 
			get
			{
				return m_eLayoutType;
			}
			set
			{
				m_eLayoutType = value;
				SetLayout();
			}
		}
            
        ButtonStripLayoutBase m_oButtonLayout;

		/// <summary>
		/// Every button is at least WIDTH, 100 points, wide; a wider intrinsic width is kept.
		/// </summary>
		public virtual int GetButtonWidth(NSButton pButton)
		{
            return (int)Math.Max(pButton.IntrinsicContentSize.Width, WIDTH);
		}
            
		CGSize _intrinsicContentSize;
		public override CGSize IntrinsicContentSize => _intrinsicContentSize;

		private void SetLayout()
		{
			if (LayoutType == ButtonLayoutTypeEnum.Centered)
			{
				m_oButtonLayout = new CenteredButtonsLayout(this);
			}
			else
			{
				m_oButtonLayout = new JustifiedButtonsLayout(this);
            }
        }

		public void SetButtons(List<NSButton> pButtons)
		{
			m_oButtonLayout.AddConstraints(pButtons);

			// Set intrinsic size
			int width = 0;
			foreach (var button in pButtons)
			{
				width += GetButtonWidth(button) + (int)Spacing;
			}
            
			// Spacing is added after every button, so one is taken back for the trailing gap. Two
			// 100 point buttons give 210, or 230 right to left, where the first button sits 20
			// points in from the right edge. An empty list gives -10.
			width -= (int)Spacing;
			if (LayoutType == ButtonLayoutTypeEnum.RightToLeft)
				width += 20;
			this._intrinsicContentSize = new CGSize(width, HEIGHT);
		}
    }
}

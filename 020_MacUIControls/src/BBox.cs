using System;
using AppKit;
using Foundation;

namespace MacUIControls
{
	/// <summary>
	/// A dialog section: a title on the left, of fixed width, and the section's view to its
	/// right, with an optional separator line along the bottom.
	/// </summary>
	public class BBox : NSView
	{
		private BBLabel m_oTitle;
		private NSView m_oView;

		/// <summary>
		/// The section's view, to the right of the title.
		/// </summary>
		public NSView BoxView
		{
			get { return m_oView; }
		}
		private NSBox m_oBottomBorder;

		/// <summary>
		/// pWidth is the width the caller lays the box out for, pLabelSize the title's width, pSpacing the
		/// space between the title and the view, and pHeight the view's height (none is set when
		/// it is not positive).
		/// </summary>
		public BBox(string pTitle, NSView pView, int pWidth, int pLabelSize, int pSpacing, bool pBold, bool pBottomBorder, int pHeight, bool pRightAligned)
		{
			TranslatesAutoresizingMaskIntoConstraints = false;

			m_oTitle = new BBLabel(pTitle ?? string.Empty);
			m_oTitle.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oTitle.Alignment = pRightAligned ? NSTextAlignment.Right : NSTextAlignment.Left;
			if (pBold)
			{
				m_oTitle.Font = NSFont.BoldSystemFontOfSize(BBLabel.FONT_SIZE);
			}
			AddSubview(m_oTitle);

			m_oView = pView;
			m_oView.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(m_oView);

			AddConstraint(NSLayoutConstraint.Create(m_oTitle, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 0));
			AddConstraint(NSLayoutConstraint.Create(m_oTitle, NSLayoutAttribute.Width, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, pLabelSize));
			AddConstraint(NSLayoutConstraint.Create(m_oTitle, NSLayoutAttribute.Top, NSLayoutRelation.Equal, m_oView, NSLayoutAttribute.Top, 1, 0));

			AddConstraint(NSLayoutConstraint.Create(m_oView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, m_oTitle, NSLayoutAttribute.Right, 1, pSpacing));
			AddConstraint(NSLayoutConstraint.Create(m_oView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, 0));
			if (pHeight > 0)
			{
				AddConstraint(NSLayoutConstraint.Create(m_oView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, pHeight));
			}

			if (pBottomBorder)
			{
				m_oBottomBorder = new NSBox();
				m_oBottomBorder.BoxType = NSBoxType.NSBoxSeparator;
				m_oBottomBorder.TranslatesAutoresizingMaskIntoConstraints = false;
				AddSubview(m_oBottomBorder);
				AddConstraint(NSLayoutConstraint.Create(m_oBottomBorder, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 0));
				AddConstraint(NSLayoutConstraint.Create(m_oBottomBorder, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, 0));
				AddConstraint(NSLayoutConstraint.Create(m_oBottomBorder, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1, 0));
			}
		}
	}
}

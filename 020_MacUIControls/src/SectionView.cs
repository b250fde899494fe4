/*
 * Builds a vertically stacked Auto Layout section entirely in its constructor: a bold title pinned
 * to the top and both sides, an optional separator box, and then the supplied content view pinned
 * to both sides and to the bottom. Because the chain runs from top to bottom with fixed gaps, the
 * section's height comes from its children: the title, then 8 points, then the separator and
 * another 8 points when there is one, then the content. Nothing is laid out by hand afterwards;
 * AppKit resolves the constraints.
 */
using System;
using AppKit;
using Foundation;

namespace MacUIControls
{
	/// <summary>
	/// A dialog section: a bold title on top, an optional separator line under it, and the
	/// section's view filling the rest.
	/// </summary>
	public class SectionView : NSView
	{
		/// <summary>
		/// Gap in points between the title and the separator, and between whatever sits above the
		/// content and the content itself.
		/// </summary>
		private const int SPACING = 8;

		private BBLabel m_oTitle;
		private NSView m_oView;

		public BBLabel HeaderLabel
		{
			get { return m_oTitle; }
		}

		public SectionView(string pTitle, NSView pView, bool pSeparator)
		{
			// Auto Layout needs this turned off on the section and on each child, or the
			// autoresizing mask adds constraints of its own that conflict with the explicit ones.
			TranslatesAutoresizingMaskIntoConstraints = false;

			// A null title becomes an empty label instead of causing a failure.
			m_oTitle = new BBLabel(pTitle ?? string.Empty);
			m_oTitle.Font = NSFont.BoldSystemFontOfSize(BBLabel.FONT_SIZE);
			m_oTitle.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(m_oTitle);
			AddConstraint(NSLayoutConstraint.Create(m_oTitle, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0));
			AddConstraint(NSLayoutConstraint.Create(m_oTitle, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 0));
			AddConstraint(NSLayoutConstraint.Create(m_oTitle, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, 0));

			// The view goes below the separator when there is one, else below the title.
			NSView above = m_oTitle;
			if (pSeparator)
			{
				var separator = new NSBox();
				separator.BoxType = NSBoxType.NSBoxSeparator;
				separator.TranslatesAutoresizingMaskIntoConstraints = false;
				AddSubview(separator);
				AddConstraint(NSLayoutConstraint.Create(separator, NSLayoutAttribute.Top, NSLayoutRelation.Equal, m_oTitle, NSLayoutAttribute.Bottom, 1, SPACING));
				AddConstraint(NSLayoutConstraint.Create(separator, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 0));
				AddConstraint(NSLayoutConstraint.Create(separator, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, 0));
				above = separator;
			}

			// pView must not be null, because the next line sets a property on it.
			m_oView = pView;
			m_oView.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(m_oView);
			AddConstraint(NSLayoutConstraint.Create(m_oView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, above, NSLayoutAttribute.Bottom, 1, SPACING));
			AddConstraint(NSLayoutConstraint.Create(m_oView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 0));
			AddConstraint(NSLayoutConstraint.Create(m_oView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, 0));
			// Pinning the content's bottom to the section closes the chain, so the section's
			// height follows from its children and needs no height constraint of its own.
			AddConstraint(NSLayoutConstraint.Create(m_oView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1, 0));
		}
	}
}

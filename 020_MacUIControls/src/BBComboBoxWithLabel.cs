using System;
using AppKit;
using Foundation;

namespace MacUIControls
{
	/// <summary>
	/// A label followed by a combo box that takes the rest of the row; the label keeps the width
	/// of its text.
	/// </summary>
	public class BBComboBoxWithLabel : NSView
	{
		private BBLabel m_oLabel;
		private NSComboBox m_oComboBox;

		public BBComboBoxWithLabel() : this(string.Empty, new NativeControlFactory())
		{
		}

		/// <summary>
		/// pItems, when given, are the combo box's entries.
		/// </summary>
		public BBComboBoxWithLabel(string pLabel, System.Collections.Generic.IEnumerable<string> pItems, IControlFactory pControlFactory) : this(pLabel, pControlFactory)
		{
			if (pItems != null)
			{
				foreach (var sItem in pItems)
				{
					m_oComboBox.Add(new NSString(sItem));
				}
			}
		}

		public BBComboBoxWithLabel(string pLabel, IControlFactory pControlFactory)
		{
			m_oLabel = new BBLabel(pLabel);
			m_oComboBox = pControlFactory.CreateComboBox();

			m_oLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oComboBox.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(m_oLabel);
			AddSubview(m_oComboBox);

			AddConstraint(NSLayoutConstraint.Create(m_oLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 0));
			AddConstraint(NSLayoutConstraint.Create(m_oLabel, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, m_oComboBox, NSLayoutAttribute.CenterY, 1, 0));

			AddConstraint(NSLayoutConstraint.Create(m_oComboBox, NSLayoutAttribute.Left, NSLayoutRelation.Equal, m_oLabel, NSLayoutAttribute.Right, 1, 8));
			AddConstraint(NSLayoutConstraint.Create(m_oComboBox, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, 0));
			AddConstraint(NSLayoutConstraint.Create(m_oComboBox, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0));
		}

		public BBLabel Label
		{
			get { return m_oLabel; }
		}

		public NSComboBox ComboBox
		{
			get { return m_oComboBox; }
		}

		/// <summary>
		/// The colour of the label's and the box's text.
		/// </summary>
		public NSColor TextColor
		{
			get { return m_oLabel.TextColor; }
			set
			{
				m_oLabel.TextColor = value;
				m_oComboBox.TextColor = value;
			}
		}
	}
}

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
	}
}

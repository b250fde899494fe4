using System;
using AppKit;
using Foundation;

namespace MacUIControls
{
	/// <summary>
	/// A label of fixed width followed by a text field that takes the rest of the row. The field
	/// comes from the control factory, or is a secure field for passwords.
	/// </summary>
	public class BBLabelWithTextField : NSView
	{
		private BBLabel m_oLabel;
		private NSTextField m_oTextField;

		/// <summary>
		/// pLabelWidth is the label's width in points, fieldHeight the space in points between the
		/// label and the field, and pBoldLabel draws the label in the bold system font.
		/// </summary>
		public BBLabelWithTextField(string pLabel, IControlFactory pControlFactory, int pLabelWidth = 0, bool isSecureText = false, int fieldHeight = 8, bool pBoldLabel = false)
		{
			TranslatesAutoresizingMaskIntoConstraints = false;
			m_oLabel = new BBLabel(pLabel);
			m_oLabel.Alignment = NSTextAlignment.Right;
			if (pBoldLabel)
			{
				m_oLabel.Font = NSFont.BoldSystemFontOfSize(BBLabel.FONT_SIZE);
			}

			m_oTextField = isSecureText ? new NSSecureTextField() : pControlFactory.CreateTextField();

			m_oLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oTextField.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(m_oLabel);
			AddSubview(m_oTextField);

			AddConstraint(NSLayoutConstraint.Create(m_oLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 0));
			AddConstraint(NSLayoutConstraint.Create(m_oLabel, NSLayoutAttribute.Width, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, pLabelWidth));
			AddConstraint(NSLayoutConstraint.Create(m_oLabel, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, m_oTextField, NSLayoutAttribute.CenterY, 1, 0));

			AddConstraint(NSLayoutConstraint.Create(m_oTextField, NSLayoutAttribute.Left, NSLayoutRelation.Equal, m_oLabel, NSLayoutAttribute.Right, 1, fieldHeight));
			AddConstraint(NSLayoutConstraint.Create(m_oTextField, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, 0));
			AddConstraint(NSLayoutConstraint.Create(m_oTextField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0));
			AddConstraint(NSLayoutConstraint.Create(m_oTextField, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1, 0));
		}

		public BBLabel Label
		{
			get { return m_oLabel; }
		}

		public NSTextField TextField
		{
			get { return m_oTextField; }
		}

		/// <summary>
		/// The field's text.
		/// </summary>
		public string StringValue
		{
			get { return m_oTextField.StringValue; }
			set { m_oTextField.StringValue = value; }
		}

		public bool Editable
		{
			get { return m_oTextField.Editable; }
			set { m_oTextField.Editable = value; }
		}

		/// <summary>
		/// Only the field is disabled; the label keeps its look.
		/// </summary>
		public bool Enabled
		{
			get { return m_oTextField.Enabled; }
			set { m_oTextField.Enabled = value; }
		}

		public void SetLabelAlignment(NSTextAlignment pAlignment)
		{
			m_oLabel.Alignment = pAlignment;
		}
	}
}

using AppKit;
using Foundation;

namespace MacUIControls
{
	/// <summary>
	/// Text field that takes only whole numbers from a minimum to a maximum; its formatter does
	/// the checking, so other fields can borrow it. Its users place it by constraints, so it does
	/// not turn its autoresizing mask into constraints.
	/// </summary>
	public class BBNumbersOnlyTextField : NSTextField
	{
		/// <summary>
		/// Numbers from 1 to pMaximum, such as the page numbers of a document.
		/// </summary>
		public BBNumbersOnlyTextField(int pMaximum) : this(1, pMaximum)
		{
		}

		public BBNumbersOnlyTextField(int pMinimum, int pMaximum) : base()
		{
			TranslatesAutoresizingMaskIntoConstraints = false;
			Formatter = new NSNumberFormatter
			{
				NumberStyle = NSNumberFormatterStyle.None,
				AllowsFloats = false,
				PartialStringValidationEnabled = true,
				Minimum = NSNumber.FromInt32(pMinimum),
				Maximum = NSNumber.FromInt32(pMaximum)
			};
		}

		/// <summary>
		/// Changes the smallest number the field takes.
		/// </summary>
		public void SetMinimum(int pMinimum)
		{
			((NSNumberFormatter)Formatter).Minimum = NSNumber.FromInt32(pMinimum);
		}
	}
}

// Stand-in for the PDF engine: AcroForm fields, the form fields annotation widgets show.
using System.Collections.Generic;

namespace Mirilix.PDF.Forms
{
	public partial class AcroFormField
	{
		public enum FormatCategory { None, Number, Percentage, Date, Time, Special, Custom }

		public string Name { get; set; }
		public string Value { get; set; }
		public bool ReadOnly { get; set; }
		public bool Required { get; set; }
		public FormatCategory Format { get; set; }
	}

	public partial class AcroFormFieldText : AcroFormField
	{
		public bool Multiline { get; set; }
		public int MaxLength { get; set; }
	}

	/// <summary>One choice of a combo box or list box field: the text it shows.</summary>
	public partial class AcroFormChoiceOption
	{
		public AcroFormChoiceOption (string pOption) { Option = pOption; }

		public string Option { get; set; }
	}

	public partial class AcroFormFieldChoice : AcroFormField
	{
		public List<AcroFormChoiceOption> Options { get; } = new List<AcroFormChoiceOption> ();
		public int SelectedIndex { get; set; } = -1;
	}

	public partial class AcroFormFieldChoiceListBox : AcroFormFieldChoice
	{
		public bool MultiSelect { get; set; }
	}

	public partial class AcroFormFieldChoiceComboBox : AcroFormFieldChoice
	{
		public bool Editable { get; set; }
	}

	/// <summary>A signature field.</summary>
	public partial class AcroFormFieldSignature : AcroFormField
	{
	}
}

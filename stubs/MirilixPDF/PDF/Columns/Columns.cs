// Stand-in for the PDF engine: the custom markup columns and numbering sequences a document keeps.
using System.Collections.Generic;

namespace Mirilix.PDF.Columns
{
	// Callers hand a column item on under either name in both directions: this one carries the BSIColumnItem it was made from.
	public sealed class NORLANIAColumnItem
	{
		readonly BSIColumnItem m_oItem;
		NORLANIAColumnItem (BSIColumnItem pItem) { m_oItem = pItem; }
		public static implicit operator NORLANIAColumnItem (BSIColumnItem pItem) => pItem == null ? null : new NORLANIAColumnItem (pItem);
		public static implicit operator BSIColumnItem (NORLANIAColumnItem pItem) => pItem?.m_oItem;
	}

	public partial class BSIColumnItem
	{
		public string Name { get; set; }
		public int DisplayOrder { get; set; }
	}

	public partial class BSIColumnItemNumeric : BSIColumnItem
	{
		public enum BSIColumnItemNumberFormat { Number, Percentage }
		public BSIColumnItemNumberFormat Format { get; set; }
		public int Precision { get; set; } = 2;
	}

	public partial class BSIColumnItemDate : BSIColumnItem
	{
	}

	public partial class BSIColumns : List<BSIColumnItem>
	{
	}
}

namespace Mirilix.PDF.Sequences
{
	public partial class BSISequences : List<BSISequenceItem>
	{
	}
}

namespace Mirilix.PDF.Columns
{
	using System;
	using System.Globalization;

	/// <summary>A date column: its display format (none: the culture's short date).</summary>
	public partial class NORLANIAColumnItemDate : BSIColumnItemDate
	{
		public string Format { get; set; }

		/// <summary>The date a column's data holds; DateTime.MinValue when it holds none.</summary>
		public static DateTime DecodeDate (string pData)
			=> DateTime.TryParse (pData, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.MinValue;
	}

	/// <summary>A numeric column: whether it totals, and how numbers are written to the file and shown.</summary>
	public partial class NORLANIAColumnItemNumeric : BSIColumnItemNumeric
	{
		public bool Totals { get; set; }

		/// <summary>Reads a number as a column's data holds it (invariant culture).</summary>
		public static bool TryParse (string pData, out decimal pValue)
			=> decimal.TryParse (pData, NumberStyles.Number, CultureInfo.InvariantCulture, out pValue);

		/// <summary>The number as the file keeps it (invariant culture).</summary>
		public string EncodeNumberForPDF (decimal pValue) => pValue.ToString (CultureInfo.InvariantCulture);
	}

	/// <summary>A number column with optional bounds.</summary>
	public partial class NORLANIAColumnItemNumber : NORLANIAColumnItemNumeric
	{
		public bool HasMin { get; set; }
		public decimal Min { get; set; }
		public bool HasMax { get; set; }
		public decimal Max { get; set; }
	}

	/// <summary>A choice column: the items it offers.</summary>
	public partial class NORLANIAColumnItemChoice : BSIColumnItem
	{
		readonly System.Collections.Generic.List<string> m_oItems = new System.Collections.Generic.List<string> ();
		readonly System.Collections.Generic.List<string> m_oValues = new System.Collections.Generic.List<string> ();

		/// <summary>The items shown and the values kept for them (the subject does not narrow them in the stand-in).</summary>
		public void GetItems (string pSubject, out System.Collections.Generic.List<string> pItems, out System.Collections.Generic.List<string> pValues)
		{
			pItems = new System.Collections.Generic.List<string> (m_oItems);
			pValues = new System.Collections.Generic.List<string> (m_oValues);
		}
	}
}

// Stand-in for the PDF engine: the custom markup columns and numbering sequences a document keeps.
using System.Collections.Generic;

namespace Mirilix.PDF.Columns
{
	public abstract partial class NORLANIAColumnItem
	{
		public string Name { get; set; }
		public int DisplayOrder { get; set; }
	}

	public partial class BSIColumnItem : NORLANIAColumnItem
	{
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

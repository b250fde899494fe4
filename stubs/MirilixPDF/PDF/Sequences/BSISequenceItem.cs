// Stand-in for the PDF engine: BSISequenceItem, a numbering sequence kept in the document.
namespace Mirilix.PDF.Sequences
{
	public partial class BSISequenceItem
	{
		public string Name { get; set; }
		public int Start { get; set; } = 1;
		public int Increment { get; set; } = 1;
		public int Current { get; set; } = 1;
		public string Prefix { get; set; }
		public string Suffix { get; set; }

		/// <summary>The next value with its prefix and suffix; the counter moves on by the increment.</summary>
		public string Next ()
		{
			var s = Prefix + Current + Suffix;
			Current += Increment;
			return s;
		}
	}
}

namespace Mirilix.PDF.Sequences
{
	/// <summary>A sequence that numbers in a style.</summary>
	public partial class SequenceBuilder : BSISequenceItem
	{
		public enum SequenceStyle { Decimal }

		public SequenceStyle Style { get; set; }
	}
}

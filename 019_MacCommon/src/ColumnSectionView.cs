/*
 * Label showing a markup column's header text for one section node, in white bold 11-point type;
 * both are kept so ResetSectionString can rebuild the text later.
 */
using AppKit;
using MacUIControls;
using PlatformCommon;

namespace Mac.Common
{
	public class ColumnSectionView : BBLabel
	{
		public ColumnSectionView (ISectionNode pSection, AMarkupColumn pColumn) : base(pColumn.GetSectionHeaderString(pSection))
		{
			Node = pSection;
			Column = pColumn;
			TextColor = NSColor.White;
			Font = NSFont.BoldSystemFontOfSize (11);
		}

		public ISectionNode Node{ get; private set;}

		public AMarkupColumn Column{ get; private set;}

		public void ResetSectionString()
		{
			this.StringValue = Column.GetSectionHeaderString (Node);
		}
	}
}

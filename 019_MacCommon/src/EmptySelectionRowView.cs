using AppKit;
using CoreGraphics;

namespace Mac.Common
{
	/// <summary>
	/// Table row that keeps the default row drawing but shows no selection highlight.
	/// </summary>
	public class EmptySelectionRowView : NSTableRowView
	{
		public EmptySelectionRowView() : base()
		{
			
		}

		/// <summary>
		/// An empty override draws nothing when the row is selected.
		/// </summary>
		public override void DrawSelection(CGRect dirtyRect)
		{

		}
	}
}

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
		/// A row that shows one of two disclosure images, collapsed or expanded.
		/// </summary>
		public EmptySelectionRowView(PlatformCommon.IThemedIcon pRowImage, PlatformCommon.IThemedIcon pAlternativeImage) : this()
		{
			RowImage = pRowImage;
			AlternativeImage = pAlternativeImage;
		}

		public PlatformCommon.IThemedIcon RowImage { get; private set; }

		public PlatformCommon.IThemedIcon AlternativeImage { get; private set; }

		/// <summary>
		/// An empty override draws nothing when the row is selected.
		/// </summary>
		public override void DrawSelection(CGRect dirtyRect)
		{

		}
	}
}

/*
 * Holds the state of a document tab drag: the dragged tab, fixed at construction; three images for
 * the default, accepted and denied states; and a flag that says whether a drop is allowed.
 */
using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Core.Framework.DocumentView;
using VeldaTix;
using CoreGraphics;
using Foundation;
using Xamarin.Forms;
using Mac.Common.Application;
using Mac.Common.Controls;
using Mirilix.Core;
using Mirilix.Core.Framework;
using CoreAnimation;
using ValviDor.ViewModel.Core;

using RectangleF = CoreGraphics.CGRect;
using PointF = System.Drawing.PointF;
using SizeF = CoreGraphics.CGSize;
using Mirilix.Core.Graphics;

namespace Mac.Common.Windows.View
{
	public class DocumentTabDragSource : NSDraggingSource
	{
		public DocumentTabDragSource(ADocumentTab pTab) {
			Tab = pTab;
		}

		public ADocumentTab Tab { get; private set;}
		public NSImage DefaultImage {  get; set; }
		public NSImage AcceptImage { get; set; }
		public NSImage DenyImage { get; set; }
		public bool CanDrop { get; set; }
	}
}

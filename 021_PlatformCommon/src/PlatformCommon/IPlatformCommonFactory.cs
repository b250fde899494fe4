/*
 * Factory through which shared code obtains platform pieces. These include the application, the
 * column drawer, the markup list nodes (annotation, section, reply, group and subgroup), the
 * pasteboard, camera, alert presenter, smooth-curve drawer and tool interactions. It also supplies
 * services such as search, header and footer, tiling, page rendering, URL handler choice and
 * dialog show-again storage.
 */
using PlatformCommon.Support.Search;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Application;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Cleanse;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Framework.View;
using Mirilix.Framework.Views;
using PlatformCommon.Support.HeaderFooter;
using Platform.Common;

namespace PlatformCommon
{
	public interface IPlatformCommonFactory
	{
		AApplicationBase CreateApplication ();
		IPlatformColumnDrawer CreateColumnDrawer ();

		IAnnotationNode CreateAnnotationNode (AnnotationMarkup pAnnotation);
		/// <summary>
		/// A section node takes its child nodes, a column and a key string.
		/// </summary>
		ISectionNode CreateSectionNode (System.Collections.Generic.List<INode> pChildren, AMarkupColumn pColumn, string pKey);
		IReplyNode CreateReplyNode (AnnotationMarkup pAnnotation);
		/// <summary>
		/// Group and subgroup nodes take the same arguments: an annotation and its
		/// GroupNestingNode.
		/// </summary>
		IGroupNode CreateGroupNode (AnnotationMarkup pAnnotation, GroupNestingNode pNode);
		IGroupNode CreateSubGroupNode (AnnotationMarkup pAnnotation, GroupNestingNode pNode);

		IBBPasteboard GetPasteboard ();
		ICameraPolicy GetCamera (Mirilix.Core.Graphics.BBRectangleF pFrame);
		void PresentViewer (IDocumentCanvasCore pDocumentCanvas, AnnotationMarkup pAnnMarkup);
		/// <summary>
		/// Same signature as IInputManager.CreateAInteractionPolicy.
		/// </summary>
		IAInteractionPolicy CreateAInteractionPolicy (AInteractionBase pInteraction);
		IAlertPresenter GetAlertPresenter ();
		DrawSmoothCurve CreateDrawSmoothCurve();
		AddSignature CreateAddSignature (string pKey);
		AddFileAttachment CreateAddFileAttachment (string pKey);
		
		SearchManager GetSearchManager ();
		IHeaderFooterManager GetHeaderFooterManager ();
		ITilingService CreateTilingService ();
		IPageRenderer CreatePageRenderer ();
		StudioUrlHandlerChooser CreateStudioUrlHandlerChooser ();
		IDialogShowAgainManager CreateDialogShowAgainManager ();
		AMarkupButtonManager GetMarkupButtonManager ();
		/// <summary>
		/// Builds a capture column from a display name, a serialization key, a width and a
		/// visibility flag.
		/// </summary>
		CaptureColumn CreateMarkupListCaptureColumn (string pName, string pSerializationKey, int pWidth, bool pVisible);
	}
}

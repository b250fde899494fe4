// Stand-in for the PDF engine: PDF actions (go to a page view, to another or embedded file, a URI, a launch).
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.Actions
{
	public abstract partial class AAction
	{
		public enum ActionTypeEnu { GoTo, GoToE, GoToR, GoToRemote, GoTo3DView, URI, Launch }

		protected AAction (Document pDocument, ActionTypeEnu pType) { Document = pDocument; }

		public Document Document { get; }
		/// <summary>The action that runs after this one.</summary>
		public AAction Next { get; set; }

		/// <summary>Does the action's own work: a URI or a launch goes to the platform's path resolver. The views a
		/// GoTo shows are the platform's, which hears of a triggered action through Documents.OnAction.</summary>
		public virtual void Execute (object pEvent, bool pIsOpenAction) { }

		protected static Mirilix.PDF.Dependencies.IPDFPathResolver PathResolver => Mirilix.PDF.Dependencies.PDFFactory.Worker?.GetPDFPathResolver ();

		public static AAction CreateAction (Document pDocument, ActionTypeEnu pType)
		{
			switch (pType) {
			case ActionTypeEnu.GoToE: return new ActionGoToE (pDocument);
			case ActionTypeEnu.GoToR: case ActionTypeEnu.GoToRemote: return new ActionGoToR (pDocument);
			case ActionTypeEnu.URI: return new ActionURI (pDocument);
			case ActionTypeEnu.Launch: return new ActionLaunch (pDocument);
			case ActionTypeEnu.GoTo3DView: return new ActionGoTo3DView (pDocument);
			default: return new ActionGoTo (pDocument);
			}
		}
	}

	/// <summary>How a destination shows its page.</summary>
	public enum DestinationFitEnu { XYZ, Fit, FitH, FitV, FitR, FitB, FitBH, FitBV }

	public partial class ActionGoTo : AAction
	{
		public ActionGoTo (Document pDocument) : base (pDocument, ActionTypeEnu.GoTo) { }

		public Page Page { get; protected set; }
		public int PageIndex => Page?.Index ?? -1;
		public DestinationFitEnu Fit { get; protected set; }
		public float Left { get; protected set; }
		public float Top { get; protected set; }
		public float Zoom { get; protected set; }
		public BBRectangleF FitRect { get; protected set; }

		public void EditXYZ (Page pPage, BBPointF pPoint, float pZoom, bool pRebuild = false) { Page = pPage; Fit = DestinationFitEnu.XYZ; Left = pPoint.X; Top = pPoint.Y; Zoom = pZoom; }
		public void EditFit (Page pPage, bool pRebuild = false) { Page = pPage; Fit = DestinationFitEnu.Fit; }
		public void EditFitH (Page pPage, float pTop, bool pRebuild = false) { Page = pPage; Fit = DestinationFitEnu.FitH; Top = pTop; }
		public void EditFitR (Page pPage, BBRectangleF pRect, bool pRebuild = false) { Page = pPage; Fit = DestinationFitEnu.FitR; FitRect = pRect; }
	}

	/// <summary>Go to a view in a file embedded in the source document; the view is held as a GoTo holds it.</summary>
	public partial class ActionGoToE : AAction
	{
		readonly ActionGoTo m_oGoTo;
		public ActionGoToE (Document pDocument) : base (pDocument, ActionTypeEnu.GoToE) { m_oGoTo = new ActionGoTo (pDocument); }

		public Document EmbeddedDocument { get; private set; }

		public void EditXYZ (Document pSource, Document pEmbedded, Page pPage, BBPointF pPoint, float pZoom, bool pRebuild) { EmbeddedDocument = pEmbedded; m_oGoTo.EditXYZ (pPage, pPoint, pZoom); }
		public void EditFit (Document pSource, Document pEmbedded, Page pPage, bool pRebuild) { EmbeddedDocument = pEmbedded; m_oGoTo.EditFit (pPage); }
		public void EditFitH (Document pSource, Document pEmbedded, Page pPage, float pTop, bool pRebuild) { EmbeddedDocument = pEmbedded; m_oGoTo.EditFitH (pPage, pTop); }
		public void EditFitR (Document pSource, Document pEmbedded, Page pPage, BBRectangleF pRect, bool pRebuild) { EmbeddedDocument = pEmbedded; m_oGoTo.EditFitR (pPage, pRect); }
	}

	/// <summary>Go to a view in another file; the view is held as a GoTo holds it, and a page given names the file.</summary>
	public partial class ActionGoToR : AAction
	{
		readonly ActionGoTo m_oGoTo;
		public ActionGoToR (Document pDocument) : base (pDocument, ActionTypeEnu.GoToR) { m_oGoTo = new ActionGoTo (pDocument); }
		public string FileName { get; set; }
		public Destination Destination => m_oGoTo.Destination;

		public void EditXYZ (Page pPage, BBPointF pPoint, float pZoom, bool pRebuild = false) { FileName = pPage?.Document?.FileName ?? FileName; m_oGoTo.EditXYZ (pPage, pPoint, pZoom, pRebuild); }
		public void EditFit (Page pPage, bool pRebuild = false) { FileName = pPage?.Document?.FileName ?? FileName; m_oGoTo.EditFit (pPage, pRebuild); }
		public void EditFitH (Page pPage, float pTop, bool pRebuild = false) { FileName = pPage?.Document?.FileName ?? FileName; m_oGoTo.EditFitH (pPage, pTop, pRebuild); }
		public void EditFitR (Page pPage, BBRectangleF pRect, bool pRebuild = false) { FileName = pPage?.Document?.FileName ?? FileName; m_oGoTo.EditFitR (pPage, pRect, pRebuild); }
	}

	public partial class ActionURI : AAction
	{
		public ActionURI (Document pDocument) : base (pDocument, ActionTypeEnu.URI) { }
		public string URI { get; set; }

		public override void Execute (object pEvent, bool pIsOpenAction) => PathResolver?.LaunchURI (Document, null, URI);
	}

	public partial class ActionLaunch : AAction
	{
		public ActionLaunch (Document pDocument) : base (pDocument, ActionTypeEnu.Launch) { }
		public string FileName { get; set; }

		public override void Execute (object pEvent, bool pIsOpenAction) => PathResolver?.LaunchPath (Document, FileName, null, pIsOpenAction, out _);
	}
}

// Stand-in for the PDF engine: Destination, a page view that a link goes to.
namespace Mirilix.PDF.Actions
{
	public partial class Destination
	{
		public enum DestinationTypeEnu { XYZ, Xyz = XYZ, Fit, FitH, FitBH, FitR, FitRect = FitR }

		public Destination (Page pPage, DestinationTypeEnu pType, params float[] pParams)
		{
			Page = pPage; DesintationType = pType; Params = pParams;
		}

		public Page Page { get; }
		public DestinationTypeEnu DesintationType { get; }
		/// <summary>The numbers of the view: left, top, zoom for XYZ; top for FitH; left, bottom, right, top for FitR.</summary>
		public float[] Params { get; }
	}

	public partial class ActionGoTo
	{
		public Destination Destination {
			get {
				switch (Fit) {
				case DestinationFitEnu.XYZ: return new Destination (Page, Destination.DestinationTypeEnu.XYZ, Left, Top, Zoom);
				case DestinationFitEnu.FitH: return new Destination (Page, Destination.DestinationTypeEnu.FitH, Top);
				case DestinationFitEnu.FitR: return new Destination (Page, Destination.DestinationTypeEnu.FitR, FitRect.Left, FitRect.Top, FitRect.Right, FitRect.Bottom);
				default: return new Destination (Page, Destination.DestinationTypeEnu.Fit);
				}
			}
		}
	}

	public partial class ActionGoToR
	{
		public string RemoteFileName { get => FileName; set => FileName = value; }
		public Document RemoteDocument { get; set; }
		/// <summary>The index of the page in the other file, where the action was read from a file (its page is not open).</summary>
		public int RemotePageIndex { get; set; } = -1;
		/// <summary>The view in the other document, once it is open: on the page given, else on its page at RemotePageIndex.</summary>
		public Destination RemoteDestination => RemoteDocument == null ? null : Destination.Page != null || RemotePageIndex < 0 || RemotePageIndex >= RemoteDocument.Pages.Count
			? Destination : new Destination (RemoteDocument.Pages [RemotePageIndex], Destination.DesintationType, Destination.Params);

		/// <summary>The document the action goes to, when it is open; otherwise pDocument is left as it is.</summary>
		public bool TryLoadRemoteDocument (ref Document pDocument)
		{
			if (RemoteDocument == null)
				return false;
			pDocument = RemoteDocument;
			return true;
		}
	}

	public partial class ActionURI
	{
		public void Edit (string pURI) => URI = pURI;
	}

	public partial class ActionLaunch
	{
		public void Edit (string pPath) => FileName = pPath;
		public void GetPath (out string pPath, out string pDirectory)
		{
			pPath = FileName;
			pDirectory = string.IsNullOrEmpty (FileName) ? null : System.IO.Path.GetDirectoryName (FileName);
		}
	}
}

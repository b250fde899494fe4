// Stand-in for the PDF engine: a document, and a markup, kept in a collaboration session.
namespace Mirilix.PDF.Remote
{
	public abstract partial class ARemoteDocument
	{
		public string ID { get; set; }
		public string SessionID { get; set; }
		public bool SupportsSaveDocument { get; set; }
	}

	public partial class StudioRemoteDocument : ARemoteDocument
	{
		public string ProjectID { get; set; }
	}

	/// <summary>The session's record of a markup, held by the markup while it belongs to a session.</summary>
	public abstract partial class ARemoteMarkup
	{
	}

	public partial class StudioRemoteMarkup : ARemoteMarkup
	{
		/// <summary>True while the markup's last change has not reached the server.</summary>
		public bool IsPendingUpload { get; set; }
	}
}

// Stand-in for the PDF engine: a document kept in a collaboration session.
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
}

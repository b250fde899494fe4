// Stand-in for the PDF engine: optional content groups (layers).
namespace Mirilix.PDF.OptionalContent
{
	public partial class OCGroup
	{
		public OCGroup (string pName) { Name = pName; }
		public string Name { get; set; }
		public bool Visible { get; set; } = true;
		public bool Locked { get; set; }
	}
}

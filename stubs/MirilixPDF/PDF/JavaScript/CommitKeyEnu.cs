// Stand-in for the PDF engine: how a form field's value was committed.
namespace Mirilix.PDF.JavaScript
{
	public enum CommitKeyEnu { None, Mouse, Tab, Enter, CommitKeyEnter }
}

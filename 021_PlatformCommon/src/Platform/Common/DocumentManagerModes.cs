/*
 * Modes of the document manager: browse, edit, move and conflict resolution.
 */
namespace Platform.Common
{
	public enum DocumentManagerModes
	{
		Browse,
		Edit,
		Move,
		ConflictResolution
	}
}

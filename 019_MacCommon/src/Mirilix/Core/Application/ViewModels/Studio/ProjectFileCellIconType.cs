namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The status icon of a project file row. CheckedInBySelf shows the check mark of a file the
    /// user has checked out, CheckedOutBySelf the icon of a file someone else has checked out,
    /// CheckedIn the lock of a file nobody has checked out.
    /// </summary>
    public enum ProjectFileCellIconType
    {
        None,
        CheckedIn,
        CheckedInBySelf,
        CheckedOutBySelf,
        Conflict,
        RogueEdit,
        Session
    }
}

namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    /// <summary>
    /// What finishing a session does with its documents: write them over the originals, save them into a chosen folder, or not save them.
    /// </summary>
    public enum SaveOption
    {
        OverwriteOriginals,
        SaveInFolder,
        DoNotSave
    }
}

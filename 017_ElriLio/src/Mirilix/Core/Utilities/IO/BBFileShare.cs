namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// What others may do with a file while it is open; the values are those of System.IO.FileShare.
    /// </summary>
    public enum BBFileShare
    {
        None = 0,
        Read = 1,
        Write = 2,
        ReadWrite = 3,
        Delete = 4
    }
}

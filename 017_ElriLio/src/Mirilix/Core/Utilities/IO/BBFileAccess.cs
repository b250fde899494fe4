namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// What a stream opened on a file may do; the values are those of System.IO.FileAccess.
    /// </summary>
    public enum BBFileAccess
    {
        Read = 1,
        Write = 2,
        ReadWrite = 3
    }
}

namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// How a file is opened; the values are those of System.IO.FileMode.
    /// </summary>
    public enum BBFileMode
    {
        CreateNew = 1,
        Create = 2,
        Open = 3,
        OpenOrCreate = 4,
        Truncate = 5,
        Append = 6
    }
}

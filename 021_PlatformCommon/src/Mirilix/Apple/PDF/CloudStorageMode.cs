namespace Mirilix.Apple.PDF
{
    /// <summary>
    /// How a cloud folder listing is read: Unknown is the unset value, which a listing refuses.
    /// </summary>
    public enum CloudStorageMode
    {
        Unknown,
        Online,
        Offline,
        DeviceOnly,
        Local,
        Browse,
        Cache,
        HideMissingPagesAndProjects,
        AddSession
    }
}

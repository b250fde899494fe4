namespace Mirilix.Core.Application
{
    /// <summary>
    /// The camera session presets a resolution preference picks, by its number: low (and any
    /// number not listed), medium, high, and the photo preset.
    /// </summary>
    public enum cameraResolutionEnum
    {
        Low,
        Med,
        High,
        Photo
    }
}

namespace Mirilix.Core.Application.Helpers
{
    /// <summary>
    /// The kind of a Studio message, which decides its icon.
    /// </summary>
    public enum DialogMessageEnum
    {
        Exclamation,
        Warning
    }
}

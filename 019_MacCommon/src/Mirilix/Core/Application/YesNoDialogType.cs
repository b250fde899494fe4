namespace Mirilix.Core.Application
{
    /// <summary>
    /// How a Studio yes/no question is asked.
    /// </summary>
    public enum YesNoDialogType
    {
        Normal,
        YesNo
    }
}

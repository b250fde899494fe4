namespace Mirilix.Core.Application.Helpers
{
    /// <summary>
    /// How much of a Studio input dialog's text is checked before it is accepted.
    /// </summary>
    public enum DialogInputValidation
    {
        ValidateAllInput
    }
}

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// What a page reached during web sign-in means: Cancel when it does not end the sign-in
    /// (the browser stays open), Success when the sign-in can be completed.
    /// </summary>
    public enum BrowserNavigationResult
    {
        Cancel,
        Success
    }
}

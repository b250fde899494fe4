namespace Mirilix.Core.Application.Helpers
{
    /// <summary>
    /// The end of waiting for the host to let the user into a restricted session.
    /// </summary>
    public class SessionAccessGrantedWaitResult
    {
        public bool Cancelled { get; set; }
    }
}

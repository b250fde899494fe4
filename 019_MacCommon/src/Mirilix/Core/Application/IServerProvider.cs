namespace Mirilix.Core.Application
{
    /// <summary>
    /// Tells the Studio client which servers it may use and how users sign in to them.
    /// </summary>
    public interface IServerProvider
    {
        bool HasWhiteList { get; }

        bool DisableStudio { get; }

        ServerList WhiteList { get; set; }

        bool WindowsAuthenticationOnly { get; set; }

        bool OpenIDAuthenticationOnly { get; set; }

        bool ADFSAuthenticationOnly { get; set; }
    }
}

using System;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// The log of the studio (collaboration) clients.
    /// </summary>
    public interface IStudioLogger
    {
        void Debug(string pMessage);

        void Warn(string pMessage);

        void WarnException(string pMessage, Exception pException);

        void ErrorException(string pMessage, Exception pException);
    }
}

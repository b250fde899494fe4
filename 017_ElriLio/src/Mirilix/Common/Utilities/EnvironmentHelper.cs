using System;

namespace Mirilix.Common.Utilities
{
    /// <summary>
    /// Details of the running environment. A platform derives from it where it knows more.
    /// </summary>
    public class EnvironmentHelper
    {
        /// <summary>
        /// An ID of this computer; the base knows none and gives an empty string.
        /// </summary>
        public virtual string GetComputerUniqueID()
        {
            return string.Empty;
        }

        public virtual string GetDotNetVersion()
        {
            return GetEnvironmentVersion().ToString();
        }

        /// <summary>
        /// The version of the runtime the program runs on.
        /// </summary>
        public virtual Version GetEnvironmentVersion()
        {
            return Environment.Version;
        }
    }
}

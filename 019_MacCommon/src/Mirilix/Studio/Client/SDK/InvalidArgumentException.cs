using System;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Thrown when the arguments given do not fit together.
    /// </summary>
    public class InvalidArgumentException : ArgumentException
    {
        public InvalidArgumentException()
        {
        }
    }
}

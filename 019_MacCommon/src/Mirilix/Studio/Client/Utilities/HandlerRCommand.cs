/*
 * Delegate that receives its command data as a string-to-string dictionary.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Client.Utilities
{
    public delegate void HandlerRCommand(Dictionary<string, string> pData);
}

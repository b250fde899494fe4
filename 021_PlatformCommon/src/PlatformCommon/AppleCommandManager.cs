using Mirilix.Core.Framework;
using System;

namespace PlatformCommon
{
    /// <summary>
    /// This ICommandManager handles ICommands that may be bound to UI controls
    /// in the GUI application.
    /// </summary>
    public class AppleCommandManager : ICommandManager
    {
        public event EventHandler RequerySuggested;

        public AppleCommandManager() : base()
        {

        }
    }
}

using System;
using Mirilix.Core.Framework;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The command manager of one view model's commands: Raise tells them to check again
    /// whether they can run.
    /// </summary>
    public class CommandRequery : ICommandManager
    {
        public event EventHandler RequerySuggested;

        public void Raise()
        {
            RequerySuggested?.Invoke(this, EventArgs.Empty);
        }
    }
}

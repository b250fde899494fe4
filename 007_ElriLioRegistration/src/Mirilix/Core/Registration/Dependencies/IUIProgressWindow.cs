namespace Mirilix.Core.Registration.Dependencies
{
    using System;

    using Mirilix.Core.Utilities.GUI;

    /// <summary>
    /// A progress window shown while a registration step runs.
    /// </summary>
    public interface IUIProgressWindow
    {
        BBDialogResult Result { get; }

        void StartProgress();

        void FinishProgress(Boolean pSuccess);

        BBDialogResult ShowModal(IWindow pOwner);
    }
}

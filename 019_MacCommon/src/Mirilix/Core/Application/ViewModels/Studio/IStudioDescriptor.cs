using System;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.Helpers;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// What the Studio client is given by the application: its dialogs, its documents and the
    /// actions it may run on them, and the servers it may use.
    /// </summary>
    public interface IStudioDescriptor
    {
        string UserAgent { get; }

        DefaultStudioApplicationBehaviors StudioBehaviors { get; }

        IStudioDialogService DialogService { get; }

        Documents Documents { get; }

        IBatchAnnotationManager BatchAnnotationManager { get; }

        Action<Document> RefreshDocument { get; }

        Action<Document> ActivateDocument { get; }

        Action<Document, string, bool> GotoPagePosition { get; }

        Action InvalidateDocumentCanvas { get; }

        Action<string> LaunchWebTab { get; }

        IServerProvider ServerProvider { get; }

        Action PumpMessageLoop { get; }

        Func<Document, IDocumentContextCore> GetDocumentContext { get; }

        Action SetDefaultInteraction { get; }
    }
}

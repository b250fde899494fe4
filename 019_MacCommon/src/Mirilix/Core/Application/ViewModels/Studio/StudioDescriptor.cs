/*
 * Holds the services, the document set and the callbacks that Studio code reads through
 * IStudioDescriptor, all as plain settable properties with no checks. Nothing is filled in here,
 * so any property never assigned stays null.
 */
using System;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.Helpers;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The application's IStudioDescriptor, filled in when the Studio view model is made.
    /// </summary>
    public class StudioDescriptor : IStudioDescriptor
    {
        public string UserAgent { get; set; }

        public DefaultStudioApplicationBehaviors StudioBehaviors { get; set; }

        public IStudioDialogService DialogService { get; set; }

        public Documents Documents { get; set; }

        public IBatchAnnotationManager BatchAnnotationManager { get; set; }

        /// <summary>
        /// Each delegate property is invoked as it stands, so calling one that was never set throws
        /// a NullReferenceException.
        /// </summary>
        public Action<Document> RefreshDocument { get; set; }

        public Action<Document> ActivateDocument { get; set; }

        public Action<Document, string, bool> GotoPagePosition { get; set; }

        public Action InvalidateDocumentCanvas { get; set; }

        public Action<string> LaunchWebTab { get; set; }

        public IServerProvider ServerProvider { get; set; }

        public Action PumpMessageLoop { get; set; }

        public Func<Document, IDocumentContextCore> GetDocumentContext { get; set; }

        public Action SetDefaultInteraction { get; set; }
    }
}

using System;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using Mirilix.Foundation.Core.Features;
using Mirilix.Framework.Doc.Interface;
using Mirilix.Framework.Support.Undo;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Actions;

namespace Mirilix.Framework
{
    /// <summary>
    /// The app-level host that the Redline core calls back into.
    /// </summary>
    public interface IRedlineContainer
    {
        string Title
        {
            get;
        }

        string LogFileName
        {
            get;
        }

        string UserName
        {
            get;
        }

        /// <summary>
        /// Returns the factory for this platform's implementations.
        /// </summary>
        ICoreClassFactory GetFactory();

        IUndoManager UndoManager { get; }

        /// <summary>
        /// Tells which of the four app editions is running.
        /// </summary>
        ApplicationType ApplicationType { get; }

        IFeatureManager FeatureManager { get; }

        /// <summary>
        /// Called during startup, before tools are used.
        /// </summary>
        void OnInitialize();

        void DoDestination(Destination pDestination);

        void LaunchURL(string pURL);

        /// <summary>
        /// Registers the various tools used by the Redline.
        /// </summary>
        void RegisterTools();

        /// <summary>
        /// Returns the dock tab host.
        /// </summary>
        Mirilix.Foundation.Core.DockTabs.IDockTabs RegisterDockTabs();

        /// <summary>
        /// Given a document, does what's necessary to bring it to the front and make it viewable.
        /// </summary>
        /// <param name="pDocument"></param>
        /// <param name="pFocus"></param>
        void ActivateDocument(Document pDocument, bool pFocus);

        /// <summary>
        /// pCompletionAction may be null, which is its default.
        /// </summary>
        void OpenCloudDocument(Mirilix.Framework.Doc.Interface.ACloudStorageDocument pCloudDocument, string fileName, string pTargetPath, ActionGoToR pActionGoToR, Action pCompletionAction = null);

        /// <summary>
        /// pConfirmAction runs once the check is confirmed.
        /// </summary>
        void CheckInMarkupMode(Action pConfirmAction);

        void ProcessInteractionModeSwitch(string pInteraction);

        /// <summary>
        /// Reopens documents from recovery data.
        /// </summary>
        void RecoverDocuments();

        /// <summary>
        /// the string to send in as the listed agent string when requesting a webpage
        /// </summary>
        string UserAgent { get; }

        /// <summary>
        /// Called to get the unique keys and secrets used in coordination with the cloud api
        /// </summary>
        CloudStorageAccessInfo CloudApiInfo { get; }

        /// <summary>
        /// called to perform setup of accounts and availible services on the cloud.
        /// This call is not required for correct client functionality but it can be used
        /// to request alternate account types - IE (Finesse, OpenID)
        /// </summary>
        void LoadCloudStorageServices();

        HashSet<string> ValidExtensions();

        /// <summary>
        /// Checks against the given set rather than ValidExtensions.
        /// </summary>
        bool IsValidFileExtension(string pExt, HashSet<string> pExtensions);

        /// <summary>
        /// Checks against ValidExtensions.
        /// </summary>
        bool IsValidFileExtension(string pExt);

        SelleTro.Bundle.IBundleManager BundleManager { get;  }

        SelleTro.Logging.ILogger Logger { get; }

        SelleTro.Message.IMessenger Messenger { get; }

        /// <summary>
        /// Each StartSpinner call should be paired with a StopSpinner call.
        /// </summary>
        void StartSpinner();

        void StopSpinner();

        void NextView();

        void PreviousView();

        /// <summary>
        /// The completion receives the chosen image as a string.
        /// </summary>
        void GetUserSelectedImage(BBRectangleF pPDFRect, HandlerString pCompletionAction);

        void ProcessSelectAll();

        /// <summary>
        /// These radii and lengths are in display units.
        /// </summary>
        int ControlPointDisplayRadius { get; }

        int ControlPointSelectionRadius { get; }

        int ControlPointRotationStemLength { get; }

        /// <summary>
        /// The click tolerance used around targets.
        /// </summary>
        int ClickBuffer { get; }

        /// <summary>
        /// The context that commands act on; it can be changed.
        /// </summary>
        IDocumentContext ActiveDocumentContext { get; set; }

        string SerialNumber { get; }
    }
}

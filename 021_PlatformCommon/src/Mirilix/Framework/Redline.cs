/*
 * Holds the single process-wide core object that connects a host container to open documents,
 * preferences, annotation managers and a scratch document used for temporary annotations.
 * Initialize asks the container's factory to build the concrete subclass and stores it as Core.
 * OnInitialize then wires loggers and managers, creates the temp document, lets the container
 * register cloud services, tools and dock tabs, and loads preferences last. The constructor has
 * already started logging and routed document actions to DoAction, which handles each action by
 * its type and then follows its Next chain. The Do methods raise the matching events only when
 * handlers are attached.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using TelbeNix.Utilities;
using Mirilix.Foundation.Core.Preferences;
using Mirilix.Framework;
using Mirilix.Framework.Doc.Interface;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Framework.Support.Preferences;
using Mirilix.Framework.Support.Undo;
using Mirilix.Foundation.Core.DockTabs;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.JavaScript;
using Mirilix.PDF.Util;
using Mirilix.PDF.Sync;
using SelleTro.Logging;
using Mirilix.Core.Application;
using EventsCore = Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Graphics;
using Mirilix.Core.XFA;

#endregion

namespace Mirilix.Framework
{
    /// <summary>
    /// Abstract, so the only instance the shown code creates comes from the factory's CreateRedline
    /// call in Initialize.
    /// </summary>
    public abstract class Redline
    {
        private IRedlineContainer m_oRedlineContainer;

        private PreferenceKegManager m_oPreferenceKeyManager;

        private Document m_oTempDocument;
        private List<Annotation> m_oTempAnnotations;
        private Documents m_oDocuments;
        private RichTextManager m_oRichTextManager;
        private AnnotationManager m_oAnnotationManager;

        /// <summary>
        /// Set only by Initialize; Core returns null until Initialize has run.
        /// </summary>
        private static Redline s_oCore;

        public static float SystemBaseScaleX = 1;
        public static float SystemBaseScaleY = 1;

        /// <summary>
        /// Runs before OnInitialize. It also overwrites the static Factory with the container's
        /// factory, so any later construction replaces it for everyone.
        /// </summary>
        public Redline(IRedlineContainer pContainer)
        {            
            m_oRedlineContainer = pContainer;
            Factory = pContainer.GetFactory();

            XFAFactory.Factory = new XFAFactoryImp();

            // StartLogging reads the log file name, title and serial number from the container, so
            // it must come after m_oRedlineContainer is assigned.
            StartLogging();

            m_oDocuments = new Documents(null);
            // Every action raised by the document collection goes through DoAction, so GoTo,
            // remote GoTo and chained actions are handled in one place.
            m_oDocuments.OnAction += m_oDocuments_OnAction;
            // Starts empty; ActiveJavaScriptContext peeks this stack, so callers must push a
            // context first.
            ActiveJavaScriptContexts = new Stack<AJavaScriptContext>();
        }

        private bool m_bClosing;
        private int m_iSuspendRefreshCounter;
        private bool m_bIsRedlineLoadComplete;
        private IDockTabs m_oDockTabs;

        public static float BaseScaleX = 1;
        public static float BaseScaleY = 1;

        /// <summary>
        /// Must run once before anything reads Core. Calling it again builds a new instance and
        /// repeats the whole setup.
        /// </summary>
        public static void Initialize(IRedlineContainer pContainer)
        {
            ICoreClassFactory tFactory = pContainer.GetFactory();
            s_oCore = tFactory.CreateRedline(pContainer);
            s_oCore.OnInitialize();
        }

        /// <summary>
        /// Order matters here. Loggers are set first so later steps can log. The container's
        /// OnInitialize runs after the batch annotation and rich text managers exist, but before
        /// the preference key and annotation managers are created.
        /// </summary>
        public void OnInitialize()
        {
            ConnectorUtilities.Logger = m_oRedlineContainer.Logger;
            LoggerUtilities.Logger = m_oRedlineContainer.Logger;

            DocumentInterfaceManager = new CloudStorageServiceManager();
            SyncManager = new SyncManager(Factory.GetSyncDataStore());
           
            // The file name is only a label for this in-memory scratch document; TempPage returns
            // its first page.
            m_oTempDocument = Documents.CreateTempDocument("Filename.pdf");

            m_oTempAnnotations = new List<Annotation>();          

            PreferenceManager = Factory.GetPreferenceManager();            
            // The EULA record registers its preference as it is created, so it comes after the
            // preference manager and before Load.
            EulaManager = new PlatformCommon.EulaManager();

            BatchAnnotationManager = new BatchAnnotationManager();  
            m_oRichTextManager = new RichTextManager();

            m_oRedlineContainer.OnInitialize();

            IUndoManager tUDMgr = m_oRedlineContainer.UndoManager;

            m_oPreferenceKeyManager = new PreferenceKegManager();            
            m_oAnnotationManager = new AnnotationManager();
           
            // Static handlers registered on OnRegisterPreferences run here, after
            // PreferenceManager and the preference key manager exist and before Load.
            DoRegisterPreferences();
            m_oRedlineContainer.LoadCloudStorageServices();
            m_oRedlineContainer.RegisterTools();
            
            m_oDockTabs = m_oRedlineContainer.RegisterDockTabs();


            PreferenceManager.Load();
        }

        public static Redline Core
        {
            get { return s_oCore; }
        }

        public void EndLogging()
        {
            PDFUtil.Report.EndLog();
        }
  
        public void StartLogging()
        {
            PDFUtil.Report.StartLog(m_oRedlineContainer.LogFileName, m_oRedlineContainer.Title,
                PlatformAdapter.ProductVersion, m_oRedlineContainer.SerialNumber, true, true);
        }

        /// <summary>
        /// No state of its own; reads and writes PlatformAdapter.BaseScale directly.
        /// </summary>
        public float BaseDeviceScale
        {
            get { return PlatformAdapter.BaseScale; }
            set { PlatformAdapter.BaseScale = value; }
        }

        public IDockTabs DockTabs
        {
            get { return m_oDockTabs; }
        }

        public static ICoreClassFactory Factory { get; set; }

        public IRedlineContainer RedlineContainer
        {
            get { return m_oRedlineContainer; }
        }

        /// <summary>
        /// This is used by form library to determine if the dlls have been loaded completely,
        /// because this could also be used in thread to load the documents.  Most likely document opening
        /// will use this to determine if it should open on this thread or protect the document for loading.
        /// </summary>
        public bool IsRedlineLoadComplete
        {
            get { return m_bIsRedlineLoadComplete; }
        }

        /// <summary>
        /// This is one of the variables that will determine if a document is being closed.
        /// </summary>
        public bool IsClosing
        {
            get { return m_bClosing; }
            set { m_bClosing = value; }
        }

        /// <summary>
        /// Plain counter with no bounds checks; callers are responsible for balancing increments
        /// and decrements.
        /// </summary>
        public int SuspendRefreshCounter
        {
            get { return m_iSuspendRefreshCounter; }
            set { m_iSuspendRefreshCounter = value; }
        }

        public Documents Documents
        {
            get { return m_oDocuments; }
        }

        public IBatchAnnotationManager BatchAnnotationManager { get; set; }

        public RichTextManager RichTextManager
        {
            get { return m_oRichTextManager; }
        }

        public Document TempDocument
        {
            get { return m_oTempDocument; }
        }

        public Page TempPage
        {
            // Assumes the temp document has at least one page.
            get { return m_oTempDocument.DocCatalog.Pages[0]; }
        }

        /// <summary>
        /// Holds at most one annotation through this property. Setting it replaces the whole list
        /// with zero or one item and always raises OnTempAnnotationsSwitch, even when the value is
        /// null and the list is simply cleared.
        /// </summary>
        public Annotation TempAnnotation
        {
            get { return m_oTempAnnotations.Count > 0 ? m_oTempAnnotations[0] : null; }
            set
            {
                m_oTempAnnotations.Clear();
                if (value != null)
                {
                    m_oTempAnnotations.Add(value);
                }
                DoTempAnnotationsSwitch();
            }
        }

        public List<Annotation> TempAnnotations
        {
            get { return m_oTempAnnotations; }
            // Swapping the list through this setter raises no event, unlike the TempAnnotation
            // setter.
            set { m_oTempAnnotations = value; }
        }

        /// <summary>
        /// Activates through Core with focus on, which may be a different instance than this one.
        /// The container navigates only when a destination is given.
        /// </summary>
        public void ActivateDocumentWithDestination(Document pDoc, Destination pDestination)
        {
            Core.ActivateDocument(pDoc, true);

            if (pDestination != null)
            {
                this.Container.DoDestination(pDestination);
            }
        }

        public Document OpenLocalDocument(String pDocumentPath, ACloudStorageDocument pCloudDocument = null)
        {
            Documents.DocumentOpenResultEnu tResult;

            // The open result is discarded, so callers see only the returned document.
            Document tDocument = Documents.Open(pDocumentPath, false, out tResult, false, pCloudDocument);

            return tDocument;
        }

        /// <summary>
        /// Activated a document and focuses if specified.
        /// </summary>
        /// <param name="pDocument">The document to activate.</param>
        /// <param name="pFocus">True if activating document should focus doc window, false otherwise.</param>
        public void ActivateDocument(Document pDocument, Boolean pFocus)
        {
            m_oRedlineContainer.ActivateDocument(pDocument, pFocus);
        }

        public IPreferenceManager PreferenceManager { get; set; }

        public PlatformCommon.IEulaManager EulaManager { get; private set; }

        public PreferenceKegManager PreferenceKegManager
        {
            get { return m_oPreferenceKeyManager; }
        }

        public ICloudStorageServiceManager DocumentInterfaceManager { get; set; }

        public ISyncManager SyncManager { get; set; }

        public AnnotationManager AnnotationManager
        {
            get { return m_oAnnotationManager; }
        }

        /// <summary>
        /// Sets the flag before raising the event, so handlers already see IsRedlineLoadComplete as
        /// true. Nothing in the shown code resets it.
        /// </summary>
        public void DoLoad()
        {
            m_bIsRedlineLoadComplete = true;
            if (OnRedlineLoadComplete != null)
            {
                OnRedlineLoadComplete();
            }
        }

        public event Handler OnRedlineLoadComplete;

        /// <summary>
        /// The event is static, so handlers stay attached across instances and run each time this
        /// is called.
        /// </summary>
        public static void DoRegisterPreferences()
        {
            if (OnRegisterPreferences != null)
            {
                OnRegisterPreferences();
            }
        }

        public static event Handler OnRegisterPreferences;

        /// <summary>
        /// Forwards to the shared EventsCore dispatcher rather than to an event on this class.
        /// </summary>
        public void DoAnnotationPrimarySwitch(Annotation pAnnotation)
        {
            EventsCore.Dispatcher.RaiseAnnotationPrimarySwitch(pAnnotation);
        }

        public void DoAnnotationsSwitch(List<Annotation> pAnnotations)
        {
            EventsCore.Dispatcher.RaiseAnnotationsSwitch(pAnnotations);
        }

        public void DoTempAnnotationsSwitch()
        {
            if (OnTempAnnotationsSwitch != null)
            {
                OnTempAnnotationsSwitch();
            }
        }

        public event Handler OnTempAnnotationsSwitch;

        /// <summary>
        /// Do annotations loaded.
        /// </summary>
        /// <param name="pDocument">Document that annotations are loading into.  This can be null.</param>
        internal void DoAnnotationsLoaded(Document pDocument)
        {
            if (OnAnnotationsLoaded != null)
            {
                OnAnnotationsLoaded(pDocument);
            }
        }

        public event HandlerDocument OnAnnotationsLoaded;

        /// <summary>
        /// Saves through Core's preference manager only when asked. It is virtual, so subclasses
        /// can add their own shutdown work.
        /// </summary>
        public virtual void DoClose(bool pSavePreferences)
        {
            if (pSavePreferences)
            {
                Core.PreferenceManager.Save();
            }
        }

        public virtual void DoApplicationTerminate()
        {
            if (OnApplicationTerminate != null)
            {
                OnApplicationTerminate();
            }
        }

        public event Handler OnApplicationTerminate;

        public IRedlineContainer Container
        {
            get { return m_oRedlineContainer; }
            set { m_oRedlineContainer = value; }
        }

        /// <summary>
        /// Transaction causes the document to look like no changes ever occurred.
        /// </summary>
        ///<remarks>
        ///This is used mostly in tools that use sketch line
        ///to disburse the polys when en event occurs such as a checking if the tool crosses
        ///the page boundaries.
        ///</remarks>
        /// <param name="pDocument"></param>
        public void TransactionCancelAndRebuildDocEvent(Document pDocument)
        {
            pDocument.TransactionCancel(true);                //Get picture from old page
            pDocument.Rebuild();                              //Build new spawned annotations
            pDocument.DoDirtyUpdate(false);
        }

        /// <summary>
        /// When the current culture has an empty name, as the invariant culture does, this returns
        /// false without consulting RegionInfo. Otherwise it returns the current region's IsMetric.
        /// </summary>
        public static bool IsRegionMetric()
        {
            bool bIsMetric = false;
            String tCultureInfo = CultureInfo.CurrentCulture.Name;

            if (tCultureInfo.Length > 0)
            {
                if (RegionInfo.CurrentRegion != null)
                {
                    bIsMetric = RegionInfo.CurrentRegion.IsMetric;
                }
            }

            return bIsMetric;
        }

        private void m_oDocuments_OnAction(AAction pAction, JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            DoAction(pAction, pEvent, pIsOpenAction);
        }

        /// <summary>
        /// A null action does nothing. GoTo navigates the container with a spinner shown;
        /// exceptions are logged and swallowed, and the finally block always stops the spinner.
        /// Remote GoTo opens and activates the remote file. Every other action type runs its own
        /// Execute.
        /// </summary>
        public void DoAction(AAction pAction, JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            if (pAction == null)
            {
                return;
            }            

            if (pAction is ActionGoTo)
            {
                try
                {
                    this.Container.StartSpinner();
                    this.Container.DoDestination(((ActionGoTo)pAction).Destination);
                }
                catch (Exception e)
                {
                    Mirilix.PDF.Util.PDFUtil.Report.Err(e);
                }
                finally
                {
                    this.Container.StopSpinner();
                }
            }
            else if (pAction is ActionGoToR)
            {
                ActionGoToR tAction = (ActionGoToR)pAction;
                Document tDocument;
                // The loaded document is not used afterwards; opening is left to the hyperlink
                // launcher below.
                tAction.TryLoadRemoteDocument(out tDocument, null);

                PlatformCommon.HyperlinkLauncher.OpenAndActivateDocument(pAction.Document, tAction.RemoteFileName, tAction, this.Container, Factory.GetExternalFileOpener());
            }
            else
            {
                pAction.Execute(pEvent, pIsOpenAction);
            }

            // Execute the next action in the chain if there is one
            AAction tNextAction = pAction.Next;
            // Only the first action in a chain is treated as the open action. For an open action A
            // whose Next is B, A gets true and B gets false. Recursion depth grows with the chain
            // length.
            if (tNextAction != null)
            {
                DoAction(tNextAction, pEvent, false);
            }
        }

        public System.Collections.Generic.Stack<AJavaScriptContext> ActiveJavaScriptContexts { get; private set; }
        /// <summary>
        /// Stack.Peek throws InvalidOperationException when no context has been pushed.
        /// </summary>
        public AJavaScriptContext ActiveJavaScriptContext { get { return this.ActiveJavaScriptContexts.Peek(); } }
        
        /// <summary>
        /// Evaluated once, when the type is first initialized.
        /// </summary>
        public static BBSizeF ScreenDpi = FormsUtil.GetScreenDPI;
    }
}

using System;
using System.Linq;

using Foundation;
using AppKit;
using ElriLio.UIControls;
using Mac.Common.Views;
using Mac.Common;
using Mac.Common.Application;
using Mirilix.Foundation.Core.Features;
using Mirilix.PDF.Adapter;
using Mirilix.PDF.Dependencies;
using Mirilix.Framework;
using Mirilix.PDF;
using ElriLio.PDF.Adapter;
using ValviDor.Mac;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar;
using Mirilix.PDF.Annotations;
using Mac.Common.UI.DynamicPropertiesToolbar.Cache;
using Mirilix.Framework.Views;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.Measurements;

namespace ValviDor.Mac
{
    [Register ("MainWindowController")]
    public class MainWindowController : NSWindowController
    {
        /// <summary>
        /// Runs once, before any controller exists, so the PDF platform adapter is set however the
        /// controller is created.
        /// </summary>
        static MainWindowController() 
        {
            Mirilix.PDF.Adapter.Adapters.PlatformAdapter = new PlatformAdapterMac();
        }

        /// <summary>
        /// Set only by InitializeController; stays null for controllers created from a handle or a
        /// coder.
        /// </summary>
        public static NSWindowController MainController { get; private set; }
        #region Constructors

        // Called when created from unmanaged code
        public MainWindowController (IntPtr handle) : base (handle)
        {
            Initialize (); 
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public MainWindowController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
        
        public MainWindowController(RevuFactory pFactory) : base("MainWindow")
        {
           
            // Reading Window loads the nib; the window is taken off screen before setup, and
            // nothing in this constructor orders it back in.
            Window.OrderOut (this);

            InitializeController (pFactory);
            (pFactory.GetAppearanceUtility () as global::Mac.Common.Dock.Properties.AppearanceUtility).LoadFontImages ();
        }
        
        // Shared initialization code
        void Initialize ()
        {
        }

        private ViewContainer m_oViewContainer;
        private NSLayoutConstraint _leftEdgeConstraint;
        public void InitializeController(RevuFactory pRevuFactory)
        {
            // These three assignments come first because RevuApplication reads MainController and
            // Redline.Factory later during startup.
            MainController = this;

            PDFFactory.Create(new MacFactory());

            Redline.Factory = pRevuFactory;

            ShouldCascadeWindows = false;
            Window.CollectionBehavior = NSWindowCollectionBehavior.FullScreenPrimary;
            Window.FrameAutosaveName = "MainWindowFrame";
            // Restores the frame saved under the autosave name; with none saved, falls back to a
            // centred frame.
            if (!Window.SetFrameUsingName("MainWindowFrame"))
            {
                SetDefaultWindowFrame();
            }

            Window.ContentView.WantsLayer = true;
            // The layer is redrawn only when the view is marked as needing display.
            Window.ContentView.LayerContentsRedrawPolicy = NSViewLayerContentsRedrawPolicy.OnSetNeedsDisplay;

            AApplicationMac.Core.MainViewController = this;

            Window.DidChangeScreen += OnScreenChanged;
            // For example 2.0 on a Retina screen; OnScreenChanged updates it when the window moves
            // screens.
            Redline.Core.BaseDeviceScale = (float)Window.Screen.BackingScaleFactor;

            Window.WillClose += HandleWillClose;
            Window.DidMiniaturize += HandleDidMiniaturize;
            Window.DidDeminiaturize += HandleDidDeminiaturize;
        }

        private void HandleDidDeminiaturize(object sender, EventArgs e)
        {
            // Core can be null if this fires before the application is set up.
            if (AApplicationMac.Core != null)
            {
                AApplicationMac.Core.DockContainer.ShowAllDetached();
                AApplicationMac.Core.DocumentViewManager.ShowAllDetached();
            }
        }

        private void HandleDidMiniaturize(object sender, EventArgs e)
        {
            if (AApplicationMac.Core != null)
            {
                // Detached dock panels and document views are separate windows, so they are hidden
                // here and shown again on deminiaturize.
                AApplicationMac.Core.DockContainer.HideAllDetached();
                AApplicationMac.Core.DocumentViewManager.HideAllDetached();
            }
        }

        private void HandleWillClose(object sender, EventArgs e)
        {
            // Closing the main window closes all documents and hides the application instead of
            // quitting it.
            Redline.Core.Documents.CloseAll(false, false);
            NSApplication.SharedApplication.Hide(this);
        }

        private void OnScreenChanged(object o, EventArgs args)
        {
            // Screen is null while the window is not on any screen.
            if(Redline.Core != null && Window != null && Window.Screen != null)
            {
                Redline.Core.BaseDeviceScale = (float)Window.Screen.BackingScaleFactor;
                AApplicationMac.Core.ToolChest.RefreshToolSets();
                AApplicationMac.Core.RefreshDocumentDisplay();
                AApplicationMac.Core.RefreshDisplay();
            }
        }

        private void SetDefaultWindowFrame()
        {
            // A 1440 by 900 screen gives a 1296 by 810 frame at origin 72, 45.
            var width = Window.Screen.Frame.Width * 0.9f;
            var height = Window.Screen.Frame.Height * 0.9f;
            Window.SetFrame(new CoreGraphics.CGRect(
                (Window.Screen.Frame.Width - width) / 2,
                (Window.Screen.Frame.Height - height) / 2,
                width, height), false);
        }

        void Documents_OnDocOpened (Document pDocument)
        {
        }

        public void OnInitialize()
        {
            m_oViewContainer = new ViewContainer();

            // The container must be in the content view before the fill constraints, which relate
            // the two views.
            Window.ContentView.AddSubview(m_oViewContainer);

            m_oViewContainer.TranslatesAutoresizingMaskIntoConstraints = false;

            m_oViewContainer.BackgroundColor = NSColor.Brown;
            m_oViewContainer.Layout();


            // The dynamic properties toolbar sits above the views and shows the selected markups' properties.
            m_oPropertiesToolbar = CreatePropertiesToolbar();
            Window.ContentView.AddSubview(m_oPropertiesToolbar.View);
            MacUIControls.ConstraintUtilities.ApplyHorizontalFillConstraint(Window.ContentView, m_oPropertiesToolbar.View);
            MacUIControls.ConstraintUtilities.ApplyHorizontalFillConstraint(Window.ContentView, m_oViewContainer);
            Window.ContentView.AddConstraints(NSLayoutConstraint.FromVisualFormat("V:|[toolbar(40)][views]|", 0, new NSDictionary(),
                NSDictionary.FromObjectsAndKeys(new NSObject[] { m_oPropertiesToolbar.View, m_oViewContainer }, new NSObject[] { new NSString("toolbar"), new NSString("views") })));

            Redline.Core.Documents.OnDocOpened += Documents_OnDocOpened;

            // this is an explicit fix to connect the action selector of the open file menu item to our code
            var fileMainMenuItem = NSApplication.SharedApplication.MainMenu.ItemWithTitle("File");
            if (fileMainMenuItem != null)
            {
                // Relies on Open being the second item of the menu titled File; if either lookup
                // finds nothing, the action stays unset.
                var fileOpenMenuItem = fileMainMenuItem.Submenu.ItemAt(1);
                if (fileOpenMenuItem != null)
                {
                    // if this is called before the app has been initialized properly, because of the order of calls
                    // AwakeFromNib() is called earlier
                    fileOpenMenuItem.Action = new ObjCRuntime.Selector("openFile:");
                }
            }

            // had to move this here after the main window has been initialized
            AApplicationMac.Core.DoFinishedLoading();
        }

        private DynamicPropertiesToolbarViewController m_oPropertiesToolbar;

        /// <summary>
        /// The toolbar is rebuilt for each new primary markup and each document switch.
        /// </summary>
        private DynamicPropertiesToolbarViewController CreatePropertiesToolbar()
        {
            // The controller builds the active toolbar when it is made: file access, as no document is open yet.
            var viewModel = new DynamicPropertiesToolbarViewModel { ActiveToolbar = CreateToolbar(null, null) };
            var factory = new DynamicPropertiesToolbarControlFactory(new DynamicPropertiesToolbarControlCache(), AApplicationMac.Core.FeatureManager,
                Redline.Core.BatchAnnotationManager, () => AApplicationMac.Core.ActiveDocumentContext);
            Action<Annotation> follow = pPrimary => viewModel.ActiveToolbar = CreateToolbar(AApplicationMac.Core.ActiveDocumentContext, pPrimary);
            Mirilix.Core.Application.EventsCore.Dispatcher.OnAnnotationsSwitch += pSelection => follow(pSelection?.FirstOrDefault());
            Mirilix.Core.Application.EventsCore.Dispatcher.OnAnnotationPrimarySwitch += follow;
            Mirilix.Core.Application.EventsCore.Dispatcher.OnDocumentContextSwitch += pContext => follow(pContext?.ActiveAnnotation);
            // saved, the file is encrypted as the document's security now says: the security button follows
            Redline.Core.Documents.OnDocSaved += pDocument => follow(AApplicationMac.Core.ActiveDocumentContext?.ActiveAnnotation);
            AApplicationMac.Core.ActiveAnnotationsStateProvider.OnStateRefresh += () =>
            {
                // the document's security is read after its toolbar is built (not at all yet for the first document of a run):
                // the buttons it allows follow it
                (viewModel.ActiveToolbar as DocumentDynamicPropertiesToolbar)?.RefreshCanEdit();
                // the selected markups changed anywhere (the Properties tab, Undo) or locked: their toolbar follows
                (viewModel.ActiveToolbar as MarkupDynamicPropertiesToolbar)?.Refresh(MarkupsEditable);
            };
            return new DynamicPropertiesToolbarViewController(viewModel, factory);
        }

        private IMeasurementTotalsViewModel m_oMeasurementTotals;
        private readonly ValviDor.Model.Core.MeasurementTotalsModel m_oDocumentTotals = new ValviDor.Model.Core.MeasurementTotalsModel();

        /// <summary>
        /// The active document's measurements added up into the totals its toolbar shows.
        /// </summary>
        private void AddUpMeasurements()
        {
            var document = AApplicationMac.Core.ActiveDocumentContext?.Document;
            var measures = document == null ? new System.Collections.Generic.List<AnnotationMarkup>()
                : document.Pages.SelectMany(p => p.Annotations).OfType<AnnotationMarkup>().Where(a => a.IsMeasure).ToList();
            new PlatformCommon.Input.Measurement.PDFMeasurementMarkupTotalsCalculator(measures).CommitToTotalsModelAndSelectedMeasurementsContext(m_oDocumentTotals, null);
        }

        private bool m_bAddUpPosted;

        /// <summary>
        /// Adds the measurements up on the main loop's next turn, once for all the changes told before it (a change
        /// to many markups at once tells each).
        /// </summary>
        private void AddUpMeasurementsLater()
        {
            if (m_bAddUpPosted)
                return;
            m_bAddUpPosted = true;
            BeginInvokeOnMainThread(() => { m_bAddUpPosted = false; AddUpMeasurements(); });
        }

        /// <summary>
        /// Whether the selected markups may be changed: the document takes comments, and none is locked or read-only.
        /// </summary>
        private static bool MarkupsEditable
        {
            get
            {
                var state = AApplicationMac.Core.ActiveAnnotationsStateProvider;
                return state.CanComment && !state.IsLocked && !state.IsReadOnly;
            }
        }

        /// <summary>
        /// The one place the toolbar is chosen: the markups' toolbar when a markup is primary; else a Studio
        /// project file's or dashboard's Studio controls; else the
        /// document's own, which with no document open offers file access.
        /// </summary>
        private IDynamicPropertiesToolbar CreateToolbar(IDocumentContext pContext, Annotation pPrimary)
        {
            if (pPrimary != null)
            {
                return new MarkupDynamicPropertiesToolbar(AApplicationMac.Core.AnnotationPropertyProvider, pPrimary, MarkupsEditable);
            }
            // a Studio project's file or dashboard gets its Studio controls (the dashboard has no document)
            var studio = StudioDynamicPropertiesToolbar.For(AApplicationMac.Core.StudioViewModel, pContext?.Document,
                (AApplicationMac.Core.ActiveViewManager?.ActiveTab as global::Mac.Common.Windows.View.StudioDashboardTab)?.ViewModel);
            if (studio != null)
            {
                return studio;
            }
            if (pContext != null && m_oMeasurementTotals == null)
            {
                // the totals of the document's measurements, added up as the Measurements tab adds up those selected; again
                // after each markup added (its tool sets its points after the add is told), changed or deleted, each page
                // change and each Undo or Redo
                var measurements = AApplicationMac.Core.MeasurementManager;
                m_oMeasurementTotals = new MeasurementTotalsViewModel(m_oDocumentTotals,
                    measurements.CurrentSelectedMeasurementsContext, measurements.CurrentMeasurementContext);
                HandlerAnnotation addUp = pAnnotation => AddUpMeasurementsLater();
                Redline.Core.Documents.OnAnnotationAdd += addUp;
                Redline.Core.Documents.OnAnnotationUpdate += addUp;
                Redline.Core.Documents.OnAnnotationDelete += addUp;
                AApplicationMac.Core.OnPagesChange += (pDocumentContext, pPageIndex, pChangeActivePage) => AddUpMeasurementsLater();
                PlatformCommon.PlatformRedlineBase.Platform.OnAnnotationsRebuild += (pDocument, pText) => AddUpMeasurementsLater();
            }
            AddUpMeasurements();
            return new DocumentDynamicPropertiesToolbar(pContext, AApplicationMac.Core.FeatureManager, m_oMeasurementTotals);
        }

        public void CloseFile()
        {
        }

        
        public RevuWindow Window
        {
            // Throws InvalidCastException if the nib's window is not a RevuWindow.
            get { return (RevuWindow)base.Window; }
        }
        #endregion
    }
}

using System.Linq;
using Mirilix.PDF.Dependencies;
using AppKit;
using ElriLio.CommandControl.BarStateMachine;
using ElriLio.CommandControl.BarStateMachine.ViewModel;
using ElriLio.Framework.Appearance.FunctionColor;
using ElriLio.PlatformAdapter;
using ElriLio.PlatformControls.DocumentView;
using ElriLio.PlatformControls.Frames;
using ElriLio.PlatformControls.Frames.Tabs;
using ElriLio.PlatformControls.General;
using ElriLio.UserControls.Container;
using ElriLio.Views;
using ElriLio.Views.Frames;
using ElriLio.Views.Loaders;
using ValviDor.Mac;
using ValviDor.StateMachine.Controls.Views;
using ValviDor.Mac.RevuRibbonToolbarItems;
using SelleTro.Mac;
using Foundation;
using Mirilix.Core.Application.ApplicationLayout;
using ElriLio.Common.StateMachine;
using ElriLio.Utilities;
using ElriLio.PlatformAdapter.Menus;
using ValviDor.Mac.Adapters;
using ValviDor.Mac.Registration;
using ValviDor.Mac.StateMachineControl;
using ValviDor.Mac.UserControls.SupportControls.Frames;
using ValviDor.Mac.UserControls.Tools.Tools;
using ValviDor.Mac.ViewModel;
using ValviDor.Mac.Views;
using ValviDor.Mac.Views.Frames;
using ValviDor.ViewModel.Core;
using Mirilix.Airwolf.iOSFramework.Framework;
using Mirilix.Airwolf.iOSFramework.Framework.Appearance.FunctionColor;
using Mirilix.Airwolf.iOSFramework.Models;
using Mirilix.Core.UserInterface.Core;
using Mirilix.Core.Utilities;
using ElriLio.Foundation.Logging;
using ElriLio.Telemetry;
using ValviDor.ModernApplication.Core;
using ValviDor.ViewModel.Core.Contexts;
using ValviDor.ViewModel.Core.FloatingTools;
using Revu.Telemetry;
using ValviDor.Mac.UserControls.SupportControls;
using Mirilix.PDF;
using Mirilix.Framework;
using System.Collections.Generic;
using System;
using Mirilix.Core.UserInterface.Frames;
using Mac.Common.GUI.Bar;
using Mac.Common.Menus;
using Mac.Common.Views;
using Mac.Common.Views.ComboBox;
using Mac.Common.Views.DocumentView;
using Mac.Common.Views.TopBar;
using CoreGraphics;
using Com.Mirilix.Vc.Qos;
using ValviDor.Mac.UserControls.Navigation;
using ElriLio.Framework.PointerInput;
using PdfTrace;
using PlatformCommon;
using ElriLio.PlatformAdapter.Frames;
using ValviDor.Mac.UserControls.SupportControls.Tools.Tools;
using ElriLio.Framework.Notifications;
using ValviDor.Mac.Controllers.StartupExceptionWindow;
using ValviDor.Mac.PdfTrace.Core;
using ValviDor.Mac.UserControls.Previews;
using ValviDor.Mac.UserControls.Sessions;
using ValviDor.Telemetry;
using ValviDor.ViewModel.Core.Adapters;
using ValviDor.ViewModel.Core.Data;
using ValviDor.ViewModel.Core.Data.Properties;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.Notifications;
using Mirilix.Studio.Client.PersonalWorkspaceSDKATD.Model;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;

namespace ValviDor.Mac {
    [Register ("MainWindow")]
    public class MainWindow : NSWindow {
        public MainWindow (System.IntPtr handle) : base (handle) {
            Initialize();
        }

        [Export ("initWithCoder:")]
        public MainWindow (NSCoder coder) : base (coder) {
            Initialize();
        }

        void Initialize() {
        }

    }

    [Register ("MainWindowController")]
    public class MainWindowController : NSWindowController {
        
		private global::Mac.Common.Views.ViewContainer m_oViewContainer;
		private NSLayoutConstraint _leftEdgeConstraint;
		#region Static Methods

        static MainWindowController()
        {
            Mirilix.PDF.Adapter.Adapters.PlatformAdapter = new ElriLio.PDF.Adapter.PlatformAdapterMac();
        }

        #endregion
    
        #region Constructors
        public MainWindowController (System.IntPtr handle) : base (handle) {
            Initialize();
        }

        [Export ("initWithCoder:")]
        public MainWindowController (NSCoder coder) : base (coder) {
            Initialize();
        }

        public MainWindowController(ValviDor.Mac.RevuFactory pFactory) : base ("MainWindow")
        {
            Window.OrderOut(this);  // Keep the window hidden so it doesn't appear before startup has completed.
            this.InitializeController(pFactory);

            (pFactory.GetAppearanceUtility() as global::Mac.Common.Dock.Properties.AppearanceUtility).LoadFontImages();
        }
        
        void Initialize () {
        }

        #endregion
        
        public static NSWindowController MainController {get; private set;}

        #region Methods
        public void InitializeController (ValviDor.Mac.RevuFactory pRevuFactory) {
            MainWindowController.MainController = this;

            Mirilix.PDF.Dependencies.PDFFactory.Create(new global::Mac.Common.MacFactory());
            Mirilix.Framework.Redline.Factory = pRevuFactory;

            this.ShouldCascadeWindows = false;
            this.Window.CollectionBehavior = NSWindowCollectionBehavior.FullScreenPrimary;

            // load / size our window
            Window.FrameAutosaveName = "MainWindowFrame";
            if (!Window.SetFrameUsingName("MainWindowFrame"))
            {
                SetDefaultWindowFrame();
            }

            // set some properties
			Window.ContentView.WantsLayer = true;
			Window.ContentView.LayerContentsRedrawPolicy = NSViewLayerContentsRedrawPolicy.OnSetNeedsDisplay;

            global::Mac.Common.Application.AApplicationMac.Core.MainViewController = this;
            
            // Screen changed let's set the Device Scale correctly
            Window.DidChangeScreen += OnScreenChanged;
            Mirilix.Framework.Redline.Core.BaseDeviceScale = (float) Window.Screen.BackingScaleFactor;

            Window.WillClose += HandleWillClose;
            Window.DidMiniaturize += HandleDidMiniaturize;
            Window.DidDeminiaturize += HandleDidDeminiaturize;
        }

        void HandleDidDeminiaturize(object sender, EventArgs e)
        {
            if (global::Mac.Common.Application.AApplicationMac.Core != null)
            {
                global::Mac.Common.Application.AApplicationMac.Core.DockContainer.ShowAllDetached();
                global::Mac.Common.Application.AApplicationMac.Core.DocumentViewManager.ShowAllDetached();
            }
        }

        void HandleDidMiniaturize(object sender, EventArgs e)
        {
            if (global::Mac.Common.Application.AApplicationMac.Core != null)
            {
                global::Mac.Common.Application.AApplicationMac.Core.DockContainer.HideAllDetached();
                global::Mac.Common.Application.AApplicationMac.Core.DocumentViewManager.HideAllDetached();
            }
        }

        void HandleWillClose(object sender, EventArgs e)
        {
            Mirilix.Framework.Redline.Core.Documents.CloseAll(false, false);
            NSApplication.SharedApplication.Hide(this);
        }

        void OnScreenChanged(object o, EventArgs args)
        {
            if (Mirilix.Framework.Redline.Core != null && Window != null && Window.Screen != null)
            {
                // Set the Device Scale...
                Mirilix.Framework.Redline.Core.BaseDeviceScale = (float)Window.Screen.BackingScaleFactor;
                global::Mac.Common.Application.AApplicationMac.Core.ToolChest.RefreshToolSets();
                
                global::Mac.Common.Application.AApplicationMac.Core.RefreshDocumentDisplay();
                global::Mac.Common.Application.AApplicationMac.Core.RefreshDisplay();
            }
        }

        private void SetDefaultWindowFrame()
        {
            nfloat width = Window.Screen.Frame.Width * 0.9f;
            nfloat height = Window.Screen.Frame.Height * 0.9f;
            Window.SetFrame(new CGRect((Window.Screen.Frame.Width - width) / 2, ((Window.Screen.Frame.Height - height) / 2), width, height), false);
        }

        void Documents_OnDocOpened (Mirilix.PDF.Document pDocument)
        {
        }

        public void OnInitialize ()
        {
            m_oViewContainer = new global::Mac.Common.Views.ViewContainer();
            this.Window.ContentView.AddSubview(m_oViewContainer);
            m_oViewContainer.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oViewContainer.BackgroundColor = NSColor.Brown;
            
            // Create the view constraints for our Content View so that Full Screen App resizes properly
            m_oViewContainer.Layout();
            MacUIControls.ConstraintUtilities.ApplyFillConstraint(this.Window.ContentView, m_oViewContainer, Window.ContentView);

            // ***** Adding Button Tabs for Redline 2.0 *****
            var frame = Window;

            // Keep the tabs aligned when the toolbar's super view changes its frame.
            NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, notification => {
                var keeperFrame = Window.Toolbar.Items [0].View.Superview.Frame;
                _leftEdgeConstraint.Constant= -keeperFrame.X;
            }, Window.Toolbar.Items[0].View.Superview);

            if (frame != null)
            {
                // Add the new view
                var buttonTabs = global::Mac.Common.Application.AApplicationMac.Core.BarManager.ButtonTabs as global::Mac.Common.GUI.Bar.ButtonTabs;
                var v = frame.TitleView.Superview;
                v.AddSubview(buttonTabs.View);

                // Setup constraints
                buttonTabs.View.TranslatesAutoresizingMaskIntoConstraints = false;
                var viewsDictionary = NSDictionary.FromObjectAndKey(buttonTabs.View, new NSString("ButtonTabs"));
                var buttonTabConstraints = NSLayoutConstraint.FromVisualFormat("[ButtonTabs]-(10)-|", NSLayoutFormatOptions.None, new NSDictionary(), viewsDictionary);
                var verticalConstraint = NSLayoutConstraint.Create(v, NSLayoutAttribute.Height, NSLayoutRelation.Equal, buttonTabs.View, NSLayoutAttribute.Height, 1, 0);
                v.AddConstraints(buttonTabConstraints);
                v.AddConstraint(verticalConstraint);

                _leftEdgeConstraint = NSLayoutConstraint.Create(v, NSLayoutAttribute.Left, NSLayoutRelation.Equal, buttonTabs.View, NSLayoutAttribute.Left, 1, -70);
                v.AddConstraint(_leftEdgeConstraint);

                v.NeedsLayout = true;
                
                var tb = new NSToolbar("MainToolbar");
                tb.SizeMode = NSToolbarSizeMode.Regular;
                var item = new NSToolbarItem("Item0");
                tb.InsertItem(item.Identifier, 0);
            }
            /// ***** END TABS CODE *****
            
            Mirilix.Framework.Redline.Core.Documents.OnDocOpened += this.Documents_OnDocOpened;
            
            var fileMenu = NSApplication.SharedApplication.MainMenu.ItemWithTitle("File");
            if (fileMenu != null)
            {
                var openFileMenu = fileMenu.Submenu.ItemAt(1);
                if (openFileMenu != null)
                {
                    openFileMenu.Action = new ObjCRuntime.Selector("openFile:");
                }
            }
            
            global::Mac.Common.Application.AApplicationMac.Core.DoFinishedLoading();
        }
        
        public void CloseFile()
        {
        }
        #endregion

        public new RevuWindow Window {
            get{
                return (RevuWindow)base.Window;
            }
        }
    }

	internal class MainClass
	{
        /// <summary>
        /// XamarinInsights app Id for internal builds.
        /// </summary>
        public const string XAMARIN_INSIGHTS_APP_ID_INTERNAL = "YOUR_XAMARIN_INSIGHTS_APP_ID_INTERNAL";

        /// <summary>
        /// XamarinInsights app Id for distributed builds.
        /// </summary>
        public const string XAMARIN_INSIGHTS_APP_ID_DISTRIBUTION = "YOUR_XAMARIN_INSIGHTS_APP_ID_DISTRIBUTION";
		static void Main (string[] args)
		{
            try
            {
                NSApplication.CheckForIllegalCrossThreadCalls = false;
                NSApplication.Init ();
                string insightsId = XAMARIN_INSIGHTS_APP_ID_DISTRIBUTION;
                NSObject bundleVersion;
                NSBundle.MainBundle.InfoDictionary.TryGetValue(new NSString("CFBundleVersion"), out bundleVersion);
                Xamarin.Insights.Initialize(insightsId, bundleVersion.ToString(), "Revu Mac", null, false);
                Xamarin.Insights.Identify(Environment.MachineName, "Device Name", Environment.MachineName);
                NSApplication.Main (args);
            }
            catch (Exception exception)
            {
                Mirilix.PDF.Util.PDFUtil.Report.Err(exception);
                Mirilix.PDF.Util.PDFUtil.Report.EndLog();

                // Get the log file and pass it to xamarin insights.
                string logs = "Couldn't retrieve log.";
                string log_dir = global::Mirilix.PDF.Dependencies.PDFFactory.Worker.GetProductInformation().LogFolderLocation;
                string log_name = System.IO.Path.Combine(log_dir, global::Mac.Common.Application.AApplicationMac.Core.LogFileName);
                if (System.IO.File.Exists(log_name))
                {
                    string[] lines = System.IO.File.ReadAllLines(log_name);
                    int start = (lines.Length - 100 <= 0) ? 0 : lines.Length - 100;
                    logs = String.Join("\r\n", lines.Skip(start).Take(lines.Length - start));
                }
                Exception exceptionCapture = exception;
                var collection = new Dictionary<string, string>();
                collection.Add("LogFile", logs);
                Xamarin.Insights.Report(exceptionCapture, collection, Xamarin.Insights.Severity.Critical);

                throw exception;
            }
		}
	}

    [Register ("AppDelegate")]
    public class AppDelegate : AppDelegateBase
    {
        public AppDelegate() : base()
        {
        }
    }
}

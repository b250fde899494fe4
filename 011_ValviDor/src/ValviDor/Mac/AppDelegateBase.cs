/*
 * Acts as the macOS application delegate: it wires up dialogs, localization and a URL Apple-event
 * handler at construction, then builds and shows the main window once launching finishes.
 * File-open and URL requests that arrive before launch completes are kept in one pending action,
 * and LaunchMainWindow runs it before setting m_bFinishedLaunching. Requests that arrive after
 * launch run at once. Activation changes show or hide the dock container's detached panels.
 * Termination is allowed only after the dirty-file dialog agrees, and the shutdown then signs out,
 * saves preferences and stops analytics.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Util;
using ElriLio.Utilities;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Util;
using ValviDor.Mac;
using CoreGraphics;
using Foundation;
using Mac.Common;
using Mac.Common.Application;
using MacMirilixPDF;
using ObjCRuntime;
using Xamarin.Forms.Mac;
using PlatformCommon.Localization;
using ElriLio.UIControls;
using PlatformCommon;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Application.ViewModels.Studio;
using Mac.Common.UI.Common.Dialogs;
using Mac.Common.UI.Common.Dialogs.MarkupColumns;
using XamarinMac.Sparkle;
using ValviDor.ViewModel.Core.Stamps;
using ValviDor.ViewModel.Core.CompareDocuments;
using ElriLio.Registration;
using ValviDor.ViewModel.Core.Layers;
using Mirilix.Core.Application;
using Mac.Common.UI.Common.Dialogs.Studio;
using ValviDor.ViewModel.Core.Studio;
using AppKit;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Measurements;
using Mirilix.Core.Utilities;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns;
using ValviDor.ViewModel.Core.Measurements;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using MacUIControl.Interop;
using Resources = Mirilix.Apple.Resources.Resources;

namespace ValviDor.Mac
{
  public class AppDelegateBase : NSApplicationDelegate
  {
    private const string HOCKEY_APP_ID_INTERNAL = "<hockeyapp-internal-app-id>";
    private const string HOCKEY_APP_ID_DISTRIBUTION = "<hockeyapp-distribution-app-id>";

    /// <summary>
    /// Kept in a field so the delegate object stays referenced for as long as the notification
    /// center uses it.
    /// </summary>
    private NSUserNotificationCenterDelegate _notificationCenterDelegate;

    MainWindowController mainWindowController;
    /// <summary>
    /// Holds only the most recent open-file or URL request; a later request replaces one that has
    /// not yet run.
    /// </summary>
    private Action m_oOpenFileAction;
    /// <summary>
    /// Set to true only at the end of LaunchMainWindow, so it stays false if DidFinishLaunching
    /// returns early on an old OS.
    /// </summary>
    private bool m_bFinishedLaunching;
    protected string m_sHockeyAppID;

    private NSWindow _splashWindow;

    /// <summary>
    /// The dialog service and main-thread invoker are set before RegisterViewModels runs, so view
    /// models have both from the start. The Apple event selector string must match the Export
    /// attribute on HandleGetURLEvent, or incoming URL events are not delivered.
    /// </summary>
    public AppDelegateBase()
    {
      _notificationCenterDelegate = new NotificationCenterDelegate();
      NSUserNotificationCenter.DefaultUserNotificationCenter.Delegate = _notificationCenterDelegate;

      // Loads these frameworks from the bundle's Resources/Interop folder before any of their
      // types are used, for example SUUpdater in StartSparkle.
      Dlfcn.dlopen("@executable_path/../Resources/Interop/HockeySDK.framework/HockeySDK", 0);
      Dlfcn.dlopen("@executable_path/../Resources/Interop/Sparkle.framework/Sparkle", 0);

      MacDialogService dialogService = new MacDialogService();
      global::ValviDor.ViewModel.Core.ViewModel.SetDefaultDialogService(dialogService);
      global::ValviDor.ViewModel.Core.ViewModel.SetDefaultMainThreadInvoker(new MainThreadInvoker());
      RegisterViewModels(dialogService);
      m_sHockeyAppID = "<hockeyapp-app-id>";

      SetLocalization();
      SetUIStyling();

      NSAppleEventManager.SharedAppleEventManager.SetEventHandler(
      this,
      new Selector("HandleGetURLEvent:withReply:"),
      AEEventClass.Internet,
      AEEventID.GetUrl);
    }

    /// <summary>
    /// Maps each view model type to a factory that builds its view controller when the dialog
    /// service shows that view model. Some entries wrap a dialog's ContentView in a plain
    /// NSViewController rather than using a dedicated controller.
    /// </summary>
    private void RegisterViewModels(MacDialogService pDialogService)
    {
      pDialogService.Register<CreateStampViewModel>(vm => new CreateStampViewController(vm));
      pDialogService.Register<CompareDocumentsViewModel>(vm => new CompareDocumentsViewController(vm));
      pDialogService.Register<global::ValviDor.ViewModel.Core.BookmarkPropertiesViewModel>(vm => new BookmarkPropertiesViewController(vm));
      pDialogService.Register<global::ValviDor.ViewModel.Core.Studio.ProjectDashboardViewModel>(vm => new global::Mac.Common.UI.View.Studio.ProjectDashboardViewController { 
        DataContext = vm
      });
      pDialogService.Register<ValviDor.ViewModel.Core.Progress.ProgressViewModel>(vm => new ProgressViewController(vm));
      pDialogService.Register<global::ValviDor.ViewModel.Core.SequenceViewModel>(vm => new SequenceViewController(vm));
      pDialogService.Register<global::ValviDor.ViewModel.Core.KeyboardShortcutMappingViewModel>(vm => new EditKeyboardShortcutParentViewController(vm));

      pDialogService.Register<AddModifyCustomColumnViewModel>(vm => new AddModifyCustomColumnViewController(vm));
      pDialogService.Register<ManageCustomColumnsViewModel>(vm => new ManageCustomColumnsViewController(vm));
      pDialogService.Register<ManageColumnsViewModel>(vm => new ManageColumnsViewController(vm));
      pDialogService.Register<ManageDisplayOrderViewModel>(vm => new ManageDisplayOrderViewController(vm));
      pDialogService.Register<CreateNewLayerDialogViewModel>(vm => new CreateNewLayerDialogViewController(vm as CreateNewLayerDialogViewModel));
      
      pDialogService.Register<global::ValviDor.ViewModel.Core.MarkupColumns.CustomColumns.AddModifyChoiceItemViewModel>(vm => new AddModifyChoiceItemViewController(vm));
      pDialogService.Register<DialogOfflineLoginViewModel>(vm => new LoginOfflineViewController(vm));
      pDialogService.Register<OfflineAccessViewModel>(vm => new OfflineAccessViewController(vm as OfflineAccessViewModel));
      pDialogService.Register<global::ValviDor.ViewModel.Core.MessageBoxViewModel>(vm => new BBMessageBoxController(vm));
      pDialogService.Register<global::ValviDor.ViewModel.Core.InputBoxViewModel>(vm => new InputBoxController((vm as global::ValviDor.ViewModel.Core.InputBoxViewModel)));
      pDialogService.Register<CalibrateViewModel>(vm => new NSViewController { View = new CalibrateEndDialog((vm as CalibrateViewModel).BaseScale).ContentView });
      pDialogService.Register<ScaleNotSetViewModel>(vm => new NSViewController { View = new ScaleNotSetDialog(vm as ScaleNotSetViewModel, true).ContentView });
      pDialogService.Register<ToolSetScaleViewModel>(vm => new NSViewController { View = new ToolSetScaleDialog(vm as ToolSetScaleViewModel).ContentView });
      pDialogService.Register<global::ValviDor.ViewModel.Core.Studio.Dialogs.ADialogEditSheetViewModel>(vm => new DialogEditSheetDataViewController(vm as ValviDor.ViewModel.Core.Studio.Dialogs.ADialogEditSheetViewModel));
      pDialogService.Register<MeasurementTotalsViewModel>(vm => new MeasurementTotalsViewController(vm as MeasurementTotalsViewModel));
    }

    private void SetLocalization()
    {
      LocalizationUtilities.SetCurrentCultureInfo(LocalizationUtilities.GetCurrentCultureInfo(null));
    }

    /// <summary>
    /// Reads the dark-theme preference into the shared color defaults; it is called after the main
    /// window controller is created.
    /// </summary>
    private void SetTheme()
    {
      DefaultColors.Singleton.IsDark = ApplePreferences.Keg.DarkTheme;
    }

    private void SetUIStyling()
    {
      DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles = false;
    }

    enum Signal
    {
      SIGBUS = 10,
      SIGSEGV = 11,
    }

    [DllImport("libc")]
    private static extern int sigaction(Signal sig, IntPtr act, IntPtr oact);

    delegate void ReporterDelegate(IntPtr ex);
    [DllImport(ObjCRuntime.Constants.FoundationLibrary)]
    static extern IntPtr NSGetUncaughtExceptionHandler();

    /// <summary>
    /// Reads the current SIGBUS and SIGSEGV actions into 512-byte unmanaged buffers, installs those
    /// same actions again, and then frees the buffers. It also routes unhandled AppDomain
    /// exceptions and unobserved task exceptions into ConvertToNsExceptionAndAbort.
    /// </summary>
    private void EnableCrashReporting()
    {
      IntPtr oldSigbus = Marshal.AllocHGlobal(512);
      IntPtr oldSigabrt = Marshal.AllocHGlobal(512);

      sigaction(Signal.SIGBUS, IntPtr.Zero, oldSigbus);
      sigaction(Signal.SIGSEGV, IntPtr.Zero, oldSigabrt);

      sigaction(Signal.SIGBUS, oldSigbus, IntPtr.Zero);
      sigaction(Signal.SIGSEGV, oldSigabrt, IntPtr.Zero);

      Marshal.FreeHGlobal(oldSigbus);
      Marshal.FreeHGlobal(oldSigabrt);

      AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
      {
        ConvertToNsExceptionAndAbort(args.ExceptionObject, 0);
      };

      TaskScheduler.UnobservedTaskException += (object sender, UnobservedTaskExceptionEventArgs args) =>
        ConvertToNsExceptionAndAbort(args.Exception, 1);
    }

    /// <summary>
    /// Wraps the exception's text in an NSException and passes its handle to whatever handler
    /// NSGetUncaughtExceptionHandler returns, called through ReporterDelegate.
    /// </summary>
    private static void ConvertToNsExceptionAndAbort(object e, int from)
    {
      var nsException = new NSException(".NET Exception", e.ToString(), null);
      var reporter = (ReporterDelegate)Marshal.GetDelegateForFunctionPointer(NSGetUncaughtExceptionHandler(), typeof(ReporterDelegate));
      reporter.Invoke(nsException.Handle);
    }

    private void StartRaygun()
    {

    }

    /// <summary>
    /// Turns on automatic update checks and starts a background check at once; it runs at the end
    /// of DidFinishLaunching unless the OS check returned early.
    /// </summary>
    protected virtual void StartSparkle()
    {
      SUUpdater updater = SUUpdater.SharedUpdater;
      updater.AutomaticallyChecksForUpdates = true;
      updater.CheckForUpdatesInBackground();
    }
    public override void WillBecomeActive(NSNotification note)
    {
      showWindowIfMinimized();
    }

    public override void DidBecomeActive(NSNotification note)
    {
      showWindowIfMinimized();
    }

    /// <summary>
    /// Restores and fronts the main window if it exists. Detached dock panels are shown only after
    /// launch has finished and the core application object exists.
    /// </summary>
    private void showWindowIfMinimized()
    {

      if (null != mainWindowController)
      {
        mainWindowController.Window.IsVisible = true;
        mainWindowController.Window.IsMiniaturized = false;
        mainWindowController.Window.ResetCursorRects();
        mainWindowController.Window.OrderFront(this);
      }
      if (m_bFinishedLaunching && AApplicationMac.Core != null)
      {
        AApplicationMac.Core.DockContainer.ShowAllDetached();
      }
    }

    /// <summary>
    /// Mirrors showWindowIfMinimized by hiding the detached panels while another application is
    /// active.
    /// </summary>
    public override void DidResignActive(NSNotification notification)
    {
      if (m_bFinishedLaunching && AApplicationMac.Core != null)
      {
        AApplicationMac.Core.DockContainer.HideAllDetached();
      }
    }

    public override void DidFinishLaunching(NSNotification notification)
    {
      NSUserDefaults.StandardUserDefaults.SetBool(false, "NSFullScreenMenuItemEverywhere");

      NSOperatingSystemVersion nsOperatingSystemVersion = NSProcessInfo.ProcessInfo.OperatingSystemVersion;
      // Stops launching on macOS 10.9 or earlier: for example 10.9 shows the alert and returns,
      // while 10.10 or 11.0 continue. The early return also skips StartSparkle.
      if (nsOperatingSystemVersion.Major == 10L && nsOperatingSystemVersion.Minor <= 9L)
      {
        NSAlert.WithMessage("Revu is not supported on your operating system version. Please update your OS in order to run Revu.", "OK", string.Empty, string.Empty, string.Empty).RunModal();
        return;
      }

      if (!IsBetaOver())
      {
        // The factories are created before the splash screen and main window controller, because
        // MainWindowController is built from GetAppFactory and relies on the framework those
        // factories set up.
        FactoryRegistrationMac.Create(true);
        FactoryUtilitiesMac.Create(true);
        MacFrameworkFactory.Create();
        ShowSplashScreen();
        mainWindowController = new MainWindowController(GetAppFactory());
        SetTheme();
        DismissSplashScreen();
        LaunchMainWindow();
        RunFirstLaunchWelcome();
      }
      StartSparkle();
    }

    /// <summary>
    /// On a first launch this shows the EULA, records acceptance, asks for analytics opt-in, shows
    /// Getting Started and clears the flag. On later launches the EULA and analytics steps repeat
    /// only when no earlier acceptance is found for the current EULA path, and Getting Started is
    /// skipped.
    /// </summary>
    protected virtual void RunFirstLaunchWelcome()
    {
      string sEulaPath = (AApplicationMac.Core.FeatureManager["ShowRevuMacEULA"] as ShowRevuMacEULAFeature).EULAPath;
      if (ApplePreferences.Keg.StartupShowWelcomeDialog)
      {
        PromptForDefaultPDFViewer();
        AApplicationMac.Core.FeatureManager["ShowRevuMacEULA"].Execute(this, EventArgs.Empty);
        Mirilix.Framework.Redline.Core.EulaManager.SetEulaAcceptanceData(sEulaPath);
        AApplicationMac.Core.FeatureManager["ShowAnalyticsOptIn"].Execute(this, EventArgs.Empty);
        AApplicationMac.Core.FeatureManager["ShowGettingStarted"].Execute(this, EventArgs.Empty);
        ApplePreferences.Keg.StartupShowWelcomeDialog = false;
      }
      else if (!Mirilix.Framework.Redline.Core.EulaManager.ValidateForPriorEulaAcceptance(sEulaPath))
      {
        PromptForDefaultPDFViewer();
        AApplicationMac.Core.FeatureManager["ShowRevuMacEULA"].Execute(this, EventArgs.Empty);
        Mirilix.Framework.Redline.Core.EulaManager.SetEulaAcceptanceData(sEulaPath);
        AApplicationMac.Core.FeatureManager["ShowAnalyticsOptIn"].Execute(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Prompts only when the system's default PDF handler is not this bundle's identifier. On "yes"
    /// the previous default is saved to preferences before this application is set as the new
    /// default.
    /// </summary>
    private void PromptForDefaultPDFViewer()
    {
      var defaultPDFProgram = MacUIControl.Interop.LaunchServices.GetDefaultPDFApplication();
      if (defaultPDFProgram != NSBundle.MainBundle.BundleIdentifier)
      {
        AApplicationMac.Core.PresentAlertViewYesNo(Resources.StrRevu, Resources.StrWouldYouLikeToMakeDefaultViewer, () =>
        {
          ApplePreferences.Keg.DefaultPDFViewer = MacUIControl.Interop.LaunchServices.GetDefaultPDFApplication();
          MacUIControl.Interop.LaunchServices.SetRevuAsDefaultPDFApplication();
        });
      }
    }

    /// <summary>
    /// Handles Internet GetURL Apple events. It takes the direct parameter as a URL and builds an
    /// async action that opens the Studio tab, switches to the matching Studio server and passes
    /// the URL path to a chosen handler. Failures are reported through PDFUtil.Report.Err rather
    /// than thrown.
    /// </summary>
    [Export("HandleGetURLEvent:withReply:")]
    void HandleGetURLEvent(NSAppleEventDescriptor pEvent, NSAppleEventDescriptor pReplyEvent)
    {
      // The four ASCII bytes are read as one 32-bit keyword; all four bytes are equal, so the
      // machine's byte order does not change the value.
      byte[] utf8Data = Encoding.ASCII.GetBytes("----");
      var keyWord = BitConverter.ToUInt32(utf8Data, 0);
      NSAppleEventDescriptor descriptor = pEvent.ParamDescriptorForKeyword(keyWord);

      var url = NSUrl.FromString(descriptor.StringValue);
      m_oOpenFileAction = async () =>
      {
        try
        {
          AApplicationMac.Core.FeatureManager["ShowStudioTab"].Execute(null, EventArgs.Empty);
          StudioViewModel studioViewModel = AApplicationMac.Core.StudioViewModel;
          // Stops without handling the URL when the server switch reports false.
          if(!(await HyperlinkLauncher.SwitchToCorrectStudioServer(url, studioViewModel)))
          {
            return;
          }
          await new StudioUrlHandlerChooserMac().ChooseUrlHandler(url.Path, studioViewModel).HandleUrlAsync(null, null);
        }
        catch (Exception ex)
        {
          PDFUtil.Report.Err(ex);
        }
      };

      // Before launch finishes, the action is only stored; LaunchMainWindow runs it later.
      if (m_bFinishedLaunching)
      {
        m_oOpenFileAction.Invoke();
      }

    }
    /// <summary>
    /// Builds a borderless, transparent window sized to SplashView, centers it and brings it to the
    /// front.
    /// </summary>
    private void ShowSplashScreen()
    {
      var splashView = new SplashView();

      _splashWindow = new NSWindow(new CGRect(0, 0, splashView.Frame.Width, splashView.Frame.Height), 0, NSBackingStore.Buffered, false);
      _splashWindow.Center();
      _splashWindow.IsOpaque = false;
      _splashWindow.BackgroundColor = NSColor.Clear;
      _splashWindow.ContentView.AddSubview(splashView);
      _splashWindow.MakeKeyAndOrderFront(this);

      //load window
      NSRunLoop.Current.LimitDateForMode(NSRunLoopMode.Default);

    }

    private void DismissSplashScreen()
    {
      _splashWindow.OrderOut(this);
    }

    private bool IsBetaOver()
    {
      return false;
    }

    protected virtual RevuFactory GetAppFactory()
    {
      return new RevuFactory();
    }

    /// <summary>
    /// Fronts the main window and refreshes the menu. It sets up the recovery manager only when
    /// none exists yet. It then runs any pending open request, and only after that marks launching
    /// as finished.
    /// </summary>
    public void LaunchMainWindow()
    {
      mainWindowController.Window.MakeKeyAndOrderFront(this);

      AApplicationMac.Core.MenuGeneral.UpdateMenu();

      if (null == AApplicationMac.Core.Undo.RecoveryManager)
      {
        AApplicationMac.Core.Undo.ResetRecoveryManager();
        AApplicationMac.Core.Undo.RecoverFileSystemInitialize(true);
      }

      if (null != m_oOpenFileAction)
      {
        m_oOpenFileAction();
      }

      m_bFinishedLaunching = true;
    }

    /// <summary>
    /// The shutdown order is: sign out of Studio if logged in, save preferences, run the
    /// framework's terminate step, then stop analytics if a worker and analytics object exist.
    /// </summary>
    public override void WillTerminate(NSNotification notification)
    {

      if (null != Mirilix.Framework.Redline.Core)
      {
        if (AApplicationMac.Core.StudioViewModel.IsLoggedIn) {
            AApplicationMac.Core.StudioViewModel.SignOut(false);
        }

        Mirilix.Framework.Redline.Core.PreferenceManager.Save();
        Mirilix.Framework.Redline.Core.DoApplicationTerminate();

        UtilitiesFactory.Worker?.GetAnalytics()?.Stop();
      }
    }

    /// <summary>
    /// Termination proceeds at once when no core application exists. Otherwise it proceeds only if
    /// the dirty-file close dialog returns true, and is cancelled if it returns false.
    /// </summary>
    public override NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender)
    {
      if (null != AApplicationMac.Core)
      {
        if (AApplicationMac.Core.ShowDirtyFileCloseDialog(true)) return NSApplicationTerminateReply.Now;
        else return NSApplicationTerminateReply.Cancel;
      }
      else
        return NSApplicationTerminateReply.Now;
    }

    /// <summary>
    /// Passes the single file to OpenFiles and always reports success, even though the open itself
    /// may be deferred.
    /// </summary>
    public override bool OpenFile(NSApplication sender, string filename)
    {
      OpenFiles(sender, new string[] { filename });
      return true;
    }

    /// <summary>
    /// Each path is opened through the factory's file-open handler. If a tab is then found for that
    /// path it becomes active, so the last path with a tab ends up active. The window is restored
    /// first, even when the open is deferred.
    /// </summary>
    public override void OpenFiles(NSApplication sender, string[] filenames)
    {
      showWindowIfMinimized();

      m_oOpenFileAction = () =>
      {
        foreach (string s in filenames)
        {
          AApplicationMac.Core.GetFactory().GetFileOpenHandler().Open(s);
          var doc = AApplicationMac.Core.ActiveViewManager.DocumentTabs.GetTabForPath(s);
          if (null != doc)
            AApplicationMac.Core.ActiveViewManager.ActiveTab = doc;
        }
      };

      if (m_bFinishedLaunching)
      {
        m_oOpenFileAction.Invoke();
      }
    }
  }
}

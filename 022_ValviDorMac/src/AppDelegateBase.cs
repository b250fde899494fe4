/*
 * Application delegate that starts up and shuts down the Mac app. The constructor loads bundled
 * frameworks from the app's Resources folder, installs a dialog service with
 * view-model-to-controller mappings and applies the current culture. AppKit's launch callbacks
 * then build the main window behind a splash screen, run first-launch prompts and start background
 * update checks. Requests to open files or URLs can arrive before launch has finished, so they are
 * kept in one pending action that LaunchMainWindow runs, or that runs at once when
 * m_bFinishedLaunching is already set. Activation changes show or hide detached dock panels, and
 * quitting first asks about unsaved files.
 */
using System;
using System.Runtime.InteropServices;

using AppKit;
using Foundation;
using ObjCRuntime;

namespace ValviDor.Mac
{
	/// <summary>
	/// Subclasses can override StartSparkle, RunFirstLaunchWelcome and GetAppFactory to change
	/// startup without touching the launch order.
	/// </summary>
	public class AppDelegateBase : NSApplicationDelegate
	{
		private const string HOCKEY_APP_ID_INTERNAL = "HOCKEY_APP_ID_INTERNAL_PLACEHOLDER";
		private const string HOCKEY_APP_ID_DISTRIBUTION = "HOCKEY_APP_ID_DISTRIBUTION_PLACEHOLDER";

		MainWindowController mainWindowController;
		/// <summary>
		/// Holds at most one pending open request; a later OpenFiles or URL event replaces any
		/// earlier request that has not run yet.
		/// </summary>
		Action m_oOpenFileAction;
		/// <summary>
		/// Set only at the end of LaunchMainWindow; it decides whether open requests run
		/// immediately or wait, and whether detached panels are shown or hidden.
		/// </summary>
		bool m_bFinishedLaunching;
		protected string m_sHockeyAppID;
		NSWindow _splashWindow;

		/// <summary>
		/// Binds the C library's sigaction directly, so the crash-handler code can read and write
		/// signal handlers without a managed wrapper.
		/// </summary>
		[DllImport("libc", EntryPoint = "sigaction")]
		private static extern int sigaction(Signal sig, IntPtr act, IntPtr oact);

		[DllImport("/System/Library/Frameworks/Foundation.framework/Foundation", EntryPoint = "NSGetUncaughtExceptionHandler")]
		private static extern IntPtr NSGetUncaughtExceptionHandler();

		/// <summary>
		/// Runs before any AppKit launch callback, so the dialog service and culture are already in
		/// place when view models are first created.
		/// </summary>
		public AppDelegateBase()
		{
			// The frameworks are opened by path at runtime, so their Objective-C classes exist
			// before any binding to them is used.
			ObjCRuntime.Dlfcn.dlopen("@executable_path/../Resources/Interop/HockeySDK.framework/HockeySDK", 0);
			ObjCRuntime.Dlfcn.dlopen("@executable_path/../Resources/Interop/Sparkle.framework/Sparkle", 0);

			global::Mac.Common.MacDialogService dialogService = new global::Mac.Common.MacDialogService();
			ValviDor.ViewModel.Core.ViewModel.SetDefaultDialogService(dialogService);

			RegisterViewModels(dialogService);

			m_sHockeyAppID = "HOCKEY_APP_ID_PLACEHOLDER";
			SetLocalization();
		}

		/// <summary>
		/// Each Register call maps a view-model type to a factory that builds its controller, so
		/// the dialog service can show that view model without knowing the concrete UI.
		/// </summary>
		void RegisterViewModels(global::Mac.Common.MacDialogService pDialogService)
		{
			pDialogService.Register<ValviDor.ViewModel.Core.Stamps.CreateStampViewModel>(vm =>
				new global::Mac.Common.CreateStampViewController(vm));

			pDialogService.Register<ValviDor.ViewModel.Core.CompareDocuments.CompareDocumentsViewModel>(vm =>
				new global::Mac.Common.CompareDocumentsViewController(vm));

			pDialogService.Register<ValviDor.ViewModel.Core.BookmarkPropertiesViewModel>(vm =>
				new global::Mac.Common.BookmarkPropertiesViewController(vm));

			pDialogService.Register<ValviDor.ViewModel.Core.ProgressViewModel>(vm =>
				new global::Mac.Common.ProgressViewController(vm));
		}

		void SetLocalization()
		{
			var cultureInfo = PlatformCommon.Localization.LocalizationUtilities.GetCurrentCultureInfo(null);
			PlatformCommon.Localization.LocalizationUtilities.SetCurrentCultureInfo(cultureInfo);
		}

		void EnableCrashReporting()
		{
			// Each 512-byte buffer is scratch space that sigaction fills with the current handler
			// record; it is freed once that record has been written back.
			var previousBusHandler = Marshal.AllocHGlobal(512);
			var previousSegVHandler = Marshal.AllocHGlobal(512);

			// The handlers are first read by passing a null new action, then installed again from
			// the saved copies, so the end state matches the handlers that were present when this
			// ran.
			sigaction(Signal.SIGBUS, IntPtr.Zero, previousBusHandler);
			sigaction(Signal.SIGSEGV, IntPtr.Zero, previousSegVHandler);
			sigaction(Signal.SIGBUS, previousBusHandler, IntPtr.Zero);
			sigaction(Signal.SIGSEGV, previousSegVHandler, IntPtr.Zero);

			Marshal.FreeHGlobal(previousBusHandler);
			Marshal.FreeHGlobal(previousSegVHandler);

			// Catch unhandled .NET exceptions and abort
			AppDomain.CurrentDomain.UnhandledException += (sender, args) => ConvertToNsExceptionAndAbort(args.ExceptionObject, 0);

			// Catch unhandled .NET exceptions at the end of a task (or that are unobserved)
			System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (sender, args) => ConvertToNsExceptionAndAbort(args.Exception, 1);

		}

#pragma warning disable CC0057 // Unused parameters

		/// <summary>
		/// The from argument is not used. The exception text is wrapped in an NSException and
		/// passed to whatever native uncaught-exception handler is installed at that moment.
		/// </summary>
		private static void ConvertToNsExceptionAndAbort(object e, int from)
		{
			NSException exception = new NSException(".NET Exception", e.ToString(), null);

			// Let Hockey know
			var reporterPtr = NSGetUncaughtExceptionHandler();
			// The function pointer is called as a delegate that takes the NSException handle.
			var reporter = (ReporterDelegate)Marshal.GetDelegateForFunctionPointer(reporterPtr, typeof(ReporterDelegate));
			reporter(exception.Handle);
		}

#pragma warning restore CC0057 // Unused parameters

		void StartRaygun()
		{
		}

		protected virtual void StartSparkle()
		{
			XamarinMac.Sparkle.SUUpdater updater = XamarinMac.Sparkle.SUUpdater.SharedUpdater;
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
		/// The window is only restored once the controller exists. Detached panels are only shown
		/// after launch has finished and the core application object exists.
		/// </summary>
		void showWindowIfMinimized()
		{
			if (mainWindowController != null)
			// window is not open yet -- can happen with "Open with..."
			{
				mainWindowController.Window.IsVisible = true;
				mainWindowController.Window.IsMiniaturized = false;
				mainWindowController.Window.ResetCursorRects();
				mainWindowController.Window.OrderFront(this);
			}
			if (m_bFinishedLaunching)
			{
				if (global::Mac.Common.Application.AApplicationMac.Core != null)
					global::Mac.Common.Application.AApplicationMac.Core.DockContainer.ShowAllDetached();
			}

		}

		public override void DidResignActive(NSNotification notification)
		{
			if (m_bFinishedLaunching)
				if (global::Mac.Common.Application.AApplicationMac.Core != null)
					global::Mac.Common.Application.AApplicationMac.Core.DockContainer.HideAllDetached();
		}
		/// <summary>
		/// Example: on macOS 10.9 the alert is shown and the method returns early, so no window is
		/// created and m_bFinishedLaunching stays false; 10.10 or 11.0 continue.
		/// </summary>
		public override void DidFinishLaunching(NSNotification notification)
		{
			var version = NSProcessInfo.ProcessInfo.OperatingSystemVersion;
			if (version.Major == 10 && version.Minor <= 9)
			{
				NSAlert alert = NSAlert.WithMessage("Revu is not supported on your operating system version. Please update your OS in order to run Revu.", "OK", string.Empty, string.Empty, string.Empty);

				alert.RunModal();
				return;
			}

			// The factories are created before the main window controller, because constructing it
			// may depend on them.
			ElriLio.Registration.FactoryRegistrationMac.Create(true);
			ElriLio.Utilities.FactoryUtilitiesMac.Create(true);
			global::Mac.Common.MacFrameworkFactory.Create();

			ShowSplashScreen();

			// The splash window stays on screen while this constructor runs, and is dismissed as
			// soon as it returns.
			mainWindowController = new MainWindowController(GetAppFactory());

			DismissSplashScreen();

			LaunchMainWindow();

			RunFirstLaunchWelcome();

			//make sure sparkle doesn't lock on start
			StartSparkle();
		}

		/// <summary>
		/// Only runs when the startup-welcome preference is set. The steps run in a fixed order:
		/// default-viewer prompt, EULA feature, modal welcome wizard, then getting-started feature.
		/// </summary>
		protected virtual void RunFirstLaunchWelcome()
		{
			if (Mirilix.Apple.PDF.ApplePreferences.Keg.StartupShowWelcomeDialog)
			{
				PromptForDefaultPDFViewer();

				global::Mac.Common.Application.AApplicationMac.Core.FeatureManager["ShowRevuMacEULA"].Execute(this, EventArgs.Empty);

				var dialog = new global::Mac.Common.StudioWelcomeWizardDialog(
					new Mirilix.Core.Application.StudioWelcomeWizardViewModel(global::Mac.Common.Application.AApplicationMac.Core.StudioViewModel),
					Mirilix.Apple.Resources.Resources.StrWelcomeToMirilixStudio);
				dialog.RunModal();

				global::Mac.Common.Application.AApplicationMac.Core.FeatureManager["ShowGettingStarted"].Execute(this, EventArgs.Empty);
			}
		}

		void PromptForDefaultPDFViewer()
		{
			// The prompt appears only when this bundle is not already the default PDF handler. If
			// the user accepts, the previous default is saved before the new default is set.
			if (MacUIControl.Interop.LaunchServices.GetDefaultPDFApplication() != NSBundle.MainBundle.BundleIdentifier)
			{
				global::Mac.Common.Application.AApplicationMac.Core.PresentAlertViewYesNo(Mirilix.Apple.Resources.Resources.StrRevu,
					Mirilix.Apple.Resources.Resources.StrWouldYouLikeToMakeDefaultViewer,
					() =>
					{
						Mirilix.Apple.PDF.ApplePreferences.Keg.DefaultPDFViewer = MacUIControl.Interop.LaunchServices.GetDefaultPDFApplication();
						MacUIControl.Interop.LaunchServices.SetRevuAsDefaultPDFApplication();
					});
			}
		}

		/// <summary>
		/// The URL handler is registered here, before launch finishes, so URL events sent with the
		/// launch are not lost.
		/// </summary>
		public override void WillFinishLaunching(NSNotification notification)
		{
			NSAppleEventManager manager = NSAppleEventManager.SharedAppleEventManager;
			manager.SetEventHandler(this, new Selector("HandleGetURLEvent:withReply:"), AEEventClass.Internet, AEEventID.GetUrl);
			NSUserDefaults.StandardUserDefaults.SetBool(false, "NSFullScreenMenuItemEverywhere");
		}

		[Export("HandleGetURLEvent:withReply:")]
		void HandleGetURLEvent(NSAppleEventDescriptor pEvent, NSAppleEventDescriptor pReplyEvent)
		{
			// Turns the four ASCII bytes of "----" into a uint keyword, using host byte order, and
			// reads the event parameter stored under that keyword.
			uint key = BitConverter.ToUInt32(System.Text.Encoding.ASCII.GetBytes("----"), 0);
			NSAppleEventDescriptor address = pEvent.ParamDescriptorForKeyword(key);
			var url = NSUrl.FromString(address.StringValue);

			// The async lambda is stored as an Action, so exceptions are caught and reported
			// inside it rather than passed back to the caller.
			m_oOpenFileAction = async () =>
			{
				try
				{
					global::Mac.Common.Application.AApplicationMac.Core.FeatureManager["ShowStudioTab"].Execute(null, EventArgs.Empty);
					var vm = global::Mac.Common.Application.AApplicationMac.Core.StudioViewModel;
					await PlatformCommon.HyperlinkLauncher.SwitchToCorrectStudioServer(url, vm);

					var chooser = new global::Mac.Common.StudioUrlHandlerChooserMac();
					var handler = chooser.ChooseUrlHandler(url.Path, vm);
					await handler.HandleUrlAsync();
				}
				catch (Exception ex)
				{
					Mirilix.PDF.Util.PDFUtil.Report.Err(ex);
				}
			};

			// Before launch finishes, the action waits in m_oOpenFileAction until LaunchMainWindow
			// runs it.
			if (m_bFinishedLaunching)
				m_oOpenFileAction();
		}



		#region Splash Screen
		void ShowSplashScreen()
		{
			var splashView = new ValviDor.Mac.SplashView();
			// The borderless window is sized to the splash view and has a clear background, so
			// only the view's own drawing is visible.
			_splashWindow = new NSWindow(new CoreGraphics.CGRect(0, 0, splashView.Frame.Width, splashView.Frame.Height), NSWindowStyle.Borderless, NSBackingStore.Buffered, false);
			_splashWindow.Center();
			_splashWindow.IsOpaque = false;
			_splashWindow.BackgroundColor = NSColor.Clear;

			_splashWindow.ContentView.AddSubview(splashView);
			_splashWindow.MakeKeyAndOrderFront(this);

			// iterate through the event loop
			NSRunLoop.Current.LimitDateForMode(NSRunLoopMode.Default);
		}

		void DismissSplashScreen()
		{
			_splashWindow.OrderOut(this);
		}
		#endregion

		protected virtual ValviDor.Mac.RevuFactory GetAppFactory()
		{
			return new ValviDor.Mac.RevuFactory();
		}

		public void LaunchMainWindow()
		{
			mainWindowController.Window.MakeKeyAndOrderFront(this);

			global::Mac.Common.Application.AApplicationMac.Core.MenuGeneral.UpdateMenu();

			// Recovery state is set up only once, when no recovery manager exists yet.
			if (global::Mac.Common.Application.AApplicationMac.Core.Undo.RecoveryManager == null)
			{
				global::Mac.Common.Application.AApplicationMac.Core.Undo.ResetRecoveryManager();
				global::Mac.Common.Application.AApplicationMac.Core.Undo.RecoverFileSystemInitialize(true);
			}

			// Runs any open request that arrived during launch, now that the window and menus
			// exist.
			if (m_oOpenFileAction != null)
			{
				m_oOpenFileAction();
			}

			//do this last so that we don't build a session when we don't want to
			m_bFinishedLaunching = true;
		}

		/// <summary>
		/// Sign-out and saving preferences only happen when the core framework object exists;
		/// otherwise termination does nothing here.
		/// </summary>
		public override void WillTerminate(NSNotification notification)
		{
			if (Mirilix.Framework.Redline.Core != null)
			{
				if (global::Mac.Common.Application.AApplicationMac.Core.StudioViewModel.IsLoggedIn)
					global::Mac.Common.Application.AApplicationMac.Core.StudioViewModel.SignOut();

				Mirilix.Framework.Redline.Core.PreferenceManager.Save();
				Mirilix.Framework.Redline.Core.DoApplicationTerminate();
			}
		}

		/// <summary>
		/// Quitting goes ahead when there is no core application object, or when the dirty-file
		/// dialog returns true; any other result cancels the quit.
		/// </summary>
		public override NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender)
		{
			if (global::Mac.Common.Application.AApplicationMac.Core != null)
			{
				if (global::Mac.Common.Application.AApplicationMac.Core.ShowDirtyFileCloseDialog(true))
				{
					return NSApplicationTerminateReply.Now;
				}
				else
				{
					return NSApplicationTerminateReply.Cancel;
				}
			}
			else
			{
				return NSApplicationTerminateReply.Now;
			}
		}

		/// <summary>
		/// A single file is handled as a one-element OpenFiles call, and it always reports success.
		/// </summary>
		public override bool OpenFile(NSApplication sender, string filename)
		{
			OpenFiles(sender, new string[] { filename });
			return true;
		}

		public override void OpenFiles(NSApplication sender, string[] filenames)
		{
			showWindowIfMinimized();

			// For each path, the file is opened through the factory's handler, and its tab is made
			// active if one is found for that path.
			m_oOpenFileAction = () =>
			{
				foreach (string filename in filenames)
				{
					var handler = global::Mac.Common.Application.AApplicationMac.Core.GetFactory().GetFileOpenHandler();
					handler.Open(filename);

					var docTabs = global::Mac.Common.Application.AApplicationMac.Core.ActiveViewManager.DocumentTabs;
					var tab = docTabs.GetTabForPath(filename);
					if (tab != null)
						global::Mac.Common.Application.AApplicationMac.Core.ActiveViewManager.ActiveTab = tab;
				}
			};

			if (m_bFinishedLaunching)
				m_oOpenFileAction();
		}

		enum Signal
		{
			SIGBUS = 10,
			SIGSEGV = 11
		}

		/// <summary>
		/// Matches the native handler's signature: one pointer argument, the NSException handle.
		/// </summary>
		delegate void ReporterDelegate(IntPtr ex);
	}
}

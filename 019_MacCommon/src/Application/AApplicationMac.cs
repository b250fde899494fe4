/*
 * Hosts the macOS side of the application on AppKit. It subclasses AApplicationBase, builds the
 * platform managers and answers the core's requests to open, find, refresh and close documents. A
 * registration model is created once in the static constructor. Every method that talks to it
 * locks on it, and the first run of each app version is recorded in user defaults. Startup runs in
 * order: the constructor hooks preference construction, ApplicationInitialize sets up Redline, and
 * OnInitialize builds the page, menu, bar and comparison managers and subscribes to document
 * events. Many other managers are made lazily on first property access. Document lookups search
 * the active view manager first and then the others held by DocumentViewManager.
 */
using AppKit;
using CoreGraphics;
using Foundation;

using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using EventsCore = Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.Authenticators;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Framework;
using Mirilix.Framework.Doc.Interface;
using Mirilix.Framework.Support.Preferences;
using Mirilix.Framework.Support.Undo;
using Mirilix.Framework.Util;
using Mirilix.Framework.Views;
using ElriLio;
using ElriLio.Profiles;
using ElriLio.Registration;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Outlines;
using Mirilix.PDF.Actions;
using Mirilix.PDF.PDFGraphics.Rendering;
using PDFGraphicsTypes = Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Remote;
using Mirilix.PDF.Util;
using Mac.Common.CompareDocuments;
using Mac.Common.Dialogs.HeadersFooters;
using Mac.Common.Dock;
using Mac.Common.Factory;
using Mac.Common.Support.Annotations;
using Mac.Common.User;
using Mac.Common.Windows.View;
using MacMirilixPDF;
using MacUIControls;
using Xamarin;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;


using PlatformCommon;
using PlatformCommon.HeaderFooter;
using PlatformCommon.Support.Search;
using PlatformCommon.ToolChest;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;
using SelleTro.Bundle;
using Mirilix.Foundation.Core;
using Mirilix.Foundation.Core.ButtonBar;
using Mac.Common.GUI.Menus;
using ValviDor.ViewModel.Core.CompareDocuments;
using ILogger = SelleTro.Logging.ILogger;

namespace Mac.Common.Application
{
	/// <summary>
	/// Reached through the static Core property. Core casts the base class's shared instance with
	/// "as", so it yields null when that instance is not an AApplicationMac.
	/// </summary>
	public abstract class AApplicationMac : AApplicationBase
	{
		/// <summary>
		/// Shared by every instance and created once in the static constructor. ShowRegistration,
		/// Unregister, IsRegistered and GetLicensingProductInfo all lock on this object, so their
		/// registration calls run one at a time across threads.
		/// </summary>
		private static RegistrationModel _sRegistrationCore;

		/// <summary>
		/// Cached result of the last registration check. It stays null until ShowRegistration,
		/// Unregister or IsRegistered fills it, and IsRegistered treats null as the cue to run a
		/// full check.
		/// </summary>
		private bool? _isRegistered;

		private IBundleManager m_oBundleManager;

		private Mac.Common.User.Shortcuts.ShortcutManager m_oShortcutManager;

		private ILogger m_oLogger;

		private IProfileManager m_oProfileManager;

		private AFeatures m_oFeatures;

		private SystemMenuGeneral m_oMenuGeneral;

		private FeatureManager m_oFeatureManager;

		private IBarManager m_oBarManager;

		private IMenuManager m_oMenuManager;

		/// <summary>
		/// Assigned from outside through the ActiveViewManager setter. FindDocumentContext searches
		/// this manager before any other.
		/// </summary>
		private ViewManager m_oActiveViewManager;
		private InputManagerMac m_oInputManager;

		/// <summary>
		/// Set from outside. It must be assigned before PreviousView, NextView, ActivateDocument or
		/// a settled document context use it, because those members dereference it without a null
		/// check.
		/// </summary>
		private DocumentViewManager m_oDocumentViewManager;

		private AnnotationPropertyManagerMac m_oAnnotationPropertyManager;
		private ITargetedAnnotationPropertyProviderCollectionMac _targetedAnnotationPropertyProviderCollection;

		/// <summary>
		/// Created in OnInitialize, so UpdateSearchResultsPages and the PageManager property need
		/// OnInitialize to have run first.
		/// </summary>
		private Mirilix.Framework.Support.PageMan.PageManager m_oPageManager;

		private StudioViewModel m_oStudioViewModel;
		private global::ValviDor.ViewModel.Core.Studio.DockTabStudioViewModel m_oStudioTabViewModel;

		private IChangePermissionsManager m_oChangePermissionsManager;

		private FileChangeResponder _fileChangeResponder;

		private IComparisonSettingsManager m_oComparisonSettingsManager;

		private IDialogShowAgainManager m_oDialogShowAgainManager;

		private HatchSetManager m_oHatchSetManager;

		/// <summary>
		/// Replaced each time ShowPopup runs, so the field always refers to the most recently
		/// opened comment popover.
		/// </summary>
		private NSPopover m_oCommentsPopover;

		/// <summary>
		/// Both events are raised with a null sender and null arguments by DoFinishedLoading and
		/// DoFinishedImportingMarkup.
		/// </summary>
		public event EventHandler OnFinishedLoading;
		public event EventHandler OnFinishedImportingMarkup;

		/// <summary>
		/// Forwards the pages to the page manager made in OnInitialize.
		/// </summary>
		public override void UpdateSearchResultsPages(List<Mirilix.PDF.Page> pages)
		{
			m_oPageManager.DoSearchResultsUpdated(pages);
		}

		static AApplicationMac()
		{
			// Runs once per process, before any instance exists, so the lock object used by the
			// registration methods is never null.
			_sRegistrationCore = RegistrationModel.Create();
		}
		public AApplicationMac()
		{
			// Subscribes before the preference manager exists, so the ProfileManager is built as
			// soon as that manager is constructed. Alerter is set here so alerts work even before
			// initialization.
			PreferenceManager.OnConstructed += PreferenceManager_OnConstructed;
			Alerter = new AlerterMac();
		}
		public void DoFinishedLoading()
		{
			// Raised only when there are subscribers, with null sender and null args.
			if (OnFinishedLoading != null)
			{
				OnFinishedLoading(null, null);
			}
		}

		public void DoFinishedImportingMarkup()
		{
			// Raised only when there are subscribers. ImportMarkups calls this at its end whether
			// or not any file was chosen.
			if (OnFinishedImportingMarkup != null)
			{
				OnFinishedImportingMarkup(null, null);
			}
		}

		private void PreferenceManager_OnConstructed(Mirilix.Foundation.Core.Preferences.IPreferenceManager pPreferenceManager)
		{
			// The ProfileManager is built over the preference manager that was just constructed.
			m_oProfileManager = new ProfileManager(pPreferenceManager);
			// The search and header-footer managers are requested from the factory at this point,
			// but the results are not kept.
			var searchManager = PlatformFactory.GetSearchManager();
			var headerFooterManager = PlatformFactory.GetHeaderFooterManager();
			var thumbnailSettings = ThumbnailSettings.Instance;
			// Registers the shared thumbnail settings instance once preferences exist.
			thumbnailSettings.Register();
		}

		public static AApplicationMac Core
		{
			get
			{
				// The "as" cast gives null when the base class's current instance is another type.
				return AApplicationBase.Core as AApplicationMac;
			}
		}

		public NSWindowController MainViewController { get; set; }

		public DockPanelContainer DockContainer { get; set; }

		public Mirilix.Foundation.Core.DockTabs.IDockTabHeader BuildDockTabHeader(Mirilix.Foundation.Core.DockTabs.IDockTabItem pDockTab)
		{
			return new DockTabHeader(pDockTab);
		}

		public override void ApplicationInitialize()
		{
			// Redline.Initialize must run before the next line, because that line subscribes to
			// Redline.Core.Documents.
			m_oFeatures = PlatformFactory.CreateFeatures();
			Redline.Initialize(this);
			Redline.Core.Documents.OnSubmitEmailPost += m_oDocuments_OnSubmitEmailPost;
		}
		private void m_oDocuments_OnSubmitEmailPost(string pEmailAddress, string pCCs, string pBCCs, string pSubject, string pContents, string pFileName)
		{
			// A new opener is made for each request. The email fields are handed to it unchanged,
			// and pFileName is passed through as the file argument.
			var eopMac = new PlatformCommon.ExternalFileOpenerMac();
			eopMac.SendEmail(pEmailAddress, pCCs, pBCCs, pSubject, pContents, pFileName, string.Empty);
		}

		private Mirilix.Apple.PDF.AppleRenderService m_oRenderServiceOLD;
		/// <summary>
		/// Created together with the object, so RenderService returns the same exclusive scheduler
		/// for the object's whole lifetime.
		/// </summary>
		private readonly System.Threading.Tasks.ConcurrentExclusiveSchedulerPair m_oRenderSchedulers = new System.Threading.Tasks.ConcurrentExclusiveSchedulerPair();

		/// <summary>
		/// The render service that draws page requests on its serial operation queue; made on first use.
		/// </summary>
		public Mirilix.Core.Application.Rendering.IRenderService RenderServiceOLD
		{
			get
			{
				if (m_oRenderServiceOLD == null)
				{
					m_oRenderServiceOLD = new Mirilix.Apple.PDF.AppleRenderService();
				}
				return m_oRenderServiceOLD;
			}
		}

		/// <summary>
		/// Where queued bitmap renders run: one at a time, in the order they are queued.
		/// </summary>
		public System.Threading.Tasks.TaskScheduler RenderService
		{
			get
			{
				return m_oRenderSchedulers.ExclusiveScheduler;
			}
		}

		public Mirilix.Framework.Support.PageMan.PageManager PageManager
		{
			get
			{
				return m_oPageManager;
			}
		}

		public IPlatformClassFactory PlatformFactory
		{
			get
			{
				// The "as" cast gives null if the factory does not implement
				// IPlatformClassFactory, and callers such as OnInitialize then fail on member
				// access.
				return Redline.Factory as IPlatformClassFactory;
			}
		}

		public override Mirilix.Foundation.Core.Features.IFeatureManager FeatureManager
		{
			get
			{
				// Created lazily on first access. OnInitialize touches it through
				// LoadKeyboardShortCuts, so after initialization the backing field is set.
				if (m_oFeatureManager == null)
				{
					m_oFeatureManager = new FeatureManager();
				}
				return m_oFeatureManager;
			}
		}

		public IBarManager BarManager
		{
			get
			{
				// Null until OnInitialize creates it through the platform factory.
				return m_oBarManager;
			}
		}

		public IMenuManager MenuManager
		{
			get
			{
				if (m_oMenuManager == null)
				{
					// Created on first access and then reused.
					m_oMenuManager = new Mac.Common.GUI.Menus.MenuManager();
				}
				return m_oMenuManager;
			}
		}

		public ViewManager ActiveViewManager
		{
			get
			{
				return m_oActiveViewManager;
			}
			set
			{
				m_oActiveViewManager = value;
			}
		}
		
		public DocumentViewManager DocumentViewManager
		{
			get
			{
				return m_oDocumentViewManager;
			}
			set
			{
				m_oDocumentViewManager = value;
			}
		}

		public SystemMenuGeneral MenuGeneral
		{
			get
			{
				return m_oMenuGeneral;
			}
		}

		public AnnotationPropertyManagerMac AnnotationPropertyManager
		{
			get
			{
				// Created on first access and then reused.
				if (m_oAnnotationPropertyManager == null)
				{
					m_oAnnotationPropertyManager = new AnnotationPropertyManagerMac();
				}
				return m_oAnnotationPropertyManager;
			}
		}

		public ITargetedAnnotationPropertyProviderCollectionMac TargetedAnnotationPropertyProviderCollection
		{
			get
			{
				if (_targetedAnnotationPropertyProviderCollection == null)
				{
					// Built on first access over the batch annotation manager, so Redline must be
					// initialized before this property is read.
					_targetedAnnotationPropertyProviderCollection = new TargetedAnnotationPropertyProviderCollectionMac(Redline.Core.BatchAnnotationManager);
				}
				return _targetedAnnotationPropertyProviderCollection;
			}
		}

		public override IDialogShowAgainManager ShowAgainManager
		{
			get
			{
				// Null until OnInitialize asks the platform-common factory for it.
				return m_oDialogShowAgainManager;
			}
		}

		/// <summary>
		/// The hatch patterns shared by the dropdowns and the importer, loaded when first asked for.
		/// </summary>
		public HatchSetManager HatchSetManager
		{
			get
			{
				if (m_oHatchSetManager == null)
				{
					// The importer gets its own AlerterMac rather than the application's Alerter.
					m_oHatchSetManager = new HatchSetManager(new HatchSetImporter(new AlerterMac()));
				}
				return m_oHatchSetManager;
			}
		}

		public override ICoreClassFactory GetFactory()
		{
			// Returns the same object as PlatformFactory, without the cast.
			return Redline.Factory;
		}

		public override void OnInitialize()
		{
			// The base class initializes first. The Mac managers and event subscriptions are then
			// added in order.
			base.OnInitialize();
			// Reading FeatureManager here creates it, which is why the print interaction in
			// RegisterInteractions can read the backing field directly.
			FeatureManager.LoadKeyboardShortCuts();
			m_oBarManager = PlatformFactory.CreateBarManager();
			ToolChest = new ToolChestMac();
			// The tool chest registers for preferences right after it is created, before any
			// document events are hooked.
			ToolChest.RegisterForPreferences();
			Redline.Core.Documents.OnPromptPassword += HandleOnPromptPassword;
			EventsCore.Dispatcher.OnDocumentContextSettled += Redline_OnDocumentContextSettled;
			Redline.Core.Documents.OnDocSaved += m_oDocuments_OnDocSaved;
			Redline.Core.Documents.OnFileAttachmentLaunch += m_oDocuments_OnFileAttachmentLaunch;
			m_oPageManager = new Mirilix.Framework.Support.PageMan.PageManager();

			m_oMenuGeneral = new SystemMenuGeneral();

			m_oChangePermissionsManager = new ChangePermissionsManager();

			// Redline.Factory must implement IPlatformCommonFactory here. Otherwise the "as" cast
			// gives null and the call throws.
			m_oDialogShowAgainManager = (Redline.Factory as IPlatformCommonFactory).CreateDialogShowAgainManager();

			// Builds the current user's Documents folder from the user name, so user name u gives
			// "/Users/u/Documents/". If that folder is missing, an empty string is passed instead.
			var usersPath = string.Format("/Users/{0}/Documents/", Environment.UserName);
			if(!Directory.Exists(usersPath))
			{
				usersPath = string.Empty;
			}
			m_oComparisonSettingsManager = new Mac.Common.CompareDocuments.ComparisonSettingsManager(Redline.Core.PreferenceManager, usersPath);
		}

		void m_oDocuments_OnDocSaved(Document pDocument)
		{
			// Runs through the main-thread invoker because AppKit views and tab state may only be
			// touched on the main thread.
			Mirilix.Framework.Util.MainThreadInvoker.ExecuteOnMainThread(() =>
				{
					// Only a document shown in a PDF tab of the active view manager is affected.
					// For it, the active annotation and the focused annotation are cleared after
					// saving.
					var tab = ActiveViewManager.GetTab(pDocument) as PDFDocumentTab;
					if (tab != null)
					{
						tab.DocumentContext.ActiveAnnotation = null;
						tab.DocumentContext.ClearFocusedAnnotation();
					}
				});
		}

		void m_oDocuments_OnFileAttachmentLaunch(FileAttachment pFileAttachment, FileAttachment.FileAttachmentLaunchMode pLaunchMode)
		{
			// Make an instance of the attachment extractor.
			var attachmentExtractor = new DocumentFileAttachmentExtractor(UtilitiesFactory.Worker.GetSaveOpenUtilities(), this.FindDocumentContext, this.ActivateDocument);

			switch (pLaunchMode)
			{
				// If we're just supposed to save the attachment, run that method.
				case FileAttachment.FileAttachmentLaunchMode.Save:
					attachmentExtractor.SaveFileAttachment(pFileAttachment);
					break;
				// Don't currently have the ability to both save and open.
				case FileAttachment.FileAttachmentLaunchMode.SaveAndOpen:
					PDFUtil.Report.Err("Save and open file attachments not implemented.");
					break;
				// If we're supposed to open it and it's a PDF, go ahead.
				case FileAttachment.FileAttachmentLaunchMode.Open:
					// The extension comparison ignores case, so "a.PDF" and "a.pdf" both open
					// directly.
					if (string.Compare(Path.GetExtension(pFileAttachment.FileName), ".pdf", true) == 0)
					{
						attachmentExtractor.OpenFileAttachment(pFileAttachment);
					}
					else
					{
						// For non-PDF files, throw up a warning alert about opening files from the Internet.
						this.Alerter.PresentAlertViewYesNoWithSuppression(
							Resources.StrFileAttachments,
							Resources.StrOnlyOpenTrustedFiles,
							() =>
							{
								attachmentExtractor.OpenFileAttachment(pFileAttachment);
							});
					}
					break;
			}
		}

		/// <summary>
		/// Runs the password dialog modally and blocks until it closes. ImportMarkups also passes
		/// this method as the password callback for protected files.
		/// </summary>
		public void HandleOnPromptPassword(Document pDocument, Mirilix.PDF.Documents.PromptPasswordEventArgs e)
		{
			DocumentPasswordDialog dialog = new DocumentPasswordDialog(pDocument, e);
			dialog.RunModal();
		}

		public override void DoDestination(Destination pDestination)
		{
			// Returns silently when there is no active context, no destination, or a destination
			// without a page.
			if (ActiveDocumentContext == null || pDestination == null || pDestination.Page == null)
			{
				return;
			}
			// The handler is chosen by the destination's type. It moves the active context to that
			// destination, and the canvas is then refreshed to show the new position.
			ADocumentDestination GoToDestination = ADocumentDestination.FromDestinationType(pDestination.DesintationType);
			GoToDestination.GoToDestination(ActiveDocumentContext, pDestination);
			(ActiveDocumentContext.DocumentCanvas as Mirilix.Framework.Views.IDocumentCanvas).Refresh();
		}

		public override void LaunchURL(string pURL)
		{
			NSUrl url = null;
			// NUL characters are stripped first, so text read from a PDF string with embedded
			// terminators still forms a URL.
			pURL = pURL.Replace("\0", string.Empty);
			try
			{
				Uri uriResult = new Uri(pURL);
				url = new NSUrl(uriResult.AbsoluteUri);
			}
			catch (Exception err)
			{
				PDFUtil.Report.Err(err);
				try
				{
					url = new NSUrl("http://" + pURL);
				}
				catch(Exception err2)
				{
					// Reached only when both conversions fail. The user sees the text that could
					// not be resolved, and url stays null, so nothing is opened.
					ShowErrorAlert(Resources.StrError, Resources.StrCouldNotResolveDestination + ":\n" + pURL);

					PDFUtil.Report.Err(err2);
				}
			}
			finally
			{
				// The open runs in the finally block, but only when one of the conversions
				// produced a url.
				if (url != null)
				{
					NSWorkspace.SharedWorkspace.OpenUrl(url);
				}
			}
		}

		public override void RegisterTools()
		{
		}
		public override Mirilix.Foundation.Core.DockTabs.IDockTabs RegisterDockTabs()
		{
			throw new System.NotImplementedException();
		}
		public override void RegisterInteractions()
		{
			// Base interactions are registered first, so the three keys below are added after
			// them, each with a factory that receives its key.
			base.RegisterInteractions();

			InputManagerInterface.RegisterInteraction("EditFormDateField", key => new EditFormTextFieldRichTextContent(key));
			InputManagerInterface.RegisterInteraction("AddCameraImage", key => new AddCameraImageMac(key));
			InputManagerInterface.RegisterInteraction("GetPrintWindow", key => new PrintSelectionInteraction(key, (rect, pageIndex) =>
					{
						// Reads the backing field rather than the property. It does nothing if no
						// feature manager exists or no "Document.Print" feature is registered;
						// otherwise it prints the chosen rectangle on the given page.
						if (m_oFeatureManager == null)
						{
							return;
						}
						var feature = m_oFeatureManager["Document.Print"];
						if (feature == null)
						{
							return;
						}
						feature.Execute(this, new PrintDocumentFeatureEventArgs(rect, pageIndex));
					}));
		}

		public override void ActivateDocument(Document pDocument, bool pFocus)
		{
			// A null document is ignored. A document not found in any tab also leaves the view
			// unchanged.
			if (pDocument == null)
				return;

			// The active view manager is searched first, so a document open in several view
			// managers is shown where the user already is.
			ViewManager activeViewManager = DocumentViewManager.ActiveViewManager;

			foreach (var docTab in activeViewManager.DocumentTabs.Tabs)
			{
				if (docTab is PDFDocumentTab)
				{
					var pdfTab = docTab as PDFDocumentTab;
					if (pdfTab.Document == pDocument)
					{
						// Assigns the tab only when it is not already active.
						if (activeViewManager.ActiveTab != pdfTab)
							activeViewManager.ActiveTab = pdfTab;

						return;
					}
				}
			}

			// Fallback over every view manager. The owning manager is activated before its tab is
			// selected, and the search stops at the first match.
			foreach (var viewManager in DocumentViewManager.ViewManagers)
			{
				foreach (ADocumentTab docTab in viewManager.DocumentTabs.Tabs)
				{
					if (docTab is PDFDocumentTab)
					{
						var pdfTab = docTab as PDFDocumentTab;
						if (pdfTab.Document == pDocument)
						{
							if (viewManager != DocumentViewManager.ActiveViewManager)
							{
								DocumentViewManager.DoActivate(viewManager);
							}

							if (viewManager.ActiveTab != pdfTab)
								viewManager.ActiveTab = pdfTab;

							return;
						}
					}
				}
			}
		}


		public override void OpenCloudDocument(ACloudStorageDocument pCloudDocument, string fileName, string pTargetPath, ActionGoToR pActionGoToR, Action pCompletionAction = null)
		{
			// Only the completion action runs, when one is given; no document is opened here.
			if (pCompletionAction != null)
			{
				pCompletionAction();
			}
		}

		public override void CheckInMarkupMode(Action pCompletion)
		{
			// The completion runs at once and synchronously.
			pCompletion();
			return;
		}

		public override void RecoverDocuments()
		{
			// Every stored recovery entry is read. The dialog is shown modally only when there is
			// at least one entry.
			List<Mirilix.Framework.Support.Undo.Recovery.RecoverDocument> list = Mirilix.Framework.Support.Undo.Recovery.RecoverDocument.ReadAll();
			if (list.Count > 0)
			{
				var dlog = new FileRecoveryDialog(list);
				dlog.RunModal();
			}
		}

		public override void LoadCloudStorageServices()
		{
		}
		public override void StartSpinner()
		{
		}
		public override void StopSpinner()
		{
		}

		public override void PreviousView()
		{
			// Steps back through the history that Redline_OnDocumentContextSettled records.
			DocumentViewManager.Backward();
		}

		public override void NextView()
		{
			// Steps forward through the same recorded history.
			DocumentViewManager.Forward();
		}

		public override HashSet<string> ValidExtensions()
		{
			throw new System.NotImplementedException();
		}

		public override void GetUserSelectedImage(BBRectangleF pPdfRect, HandlerString pCompletion)
		{
			IBBOpenPanel open = BBOpenPanel.OpenPanel;

			// Only png and jpg files can be picked.
			open.AllowedFileTypes = new string[] { "png", "jpg" };
			var result = open.RunModal();

			// A modal result of 1 is the panel's OK response. On cancel or when no URL is chosen,
			// pCompletion is never called.
			if (open.Url != null && result == 1)
			{
				pCompletion(open.Url.Path);
			}
		}

		private async Task<bool> JoinProjectFunc(StudioEndpoint endPoint, StudioUser studioUser, string projectID)
		{
			// The project id is paired with the endpoint before joining. This method is handed to
			// the Studio behaviors as JoinProjectFunction in CreateDescriptor.
			var project = new StudioProjectId(endPoint, projectID);
			return await this.StudioViewModel.JoinStudioProject(project, studioUser);
		}

		public override string Title
		{
			get
			{
				throw new System.NotImplementedException();
			}
		}
		public override string LogFileName
		{
			get
			{
				throw new NotImplementedException();
			}
		}
		public override string UserName
		{
			get
			{
				// Reports the operating-system account name, the same name OnInitialize uses to
				// build the Documents path.
				return Environment.UserName;
			}
		}

		public override IUndoManager UndoManager
		{
			get
			{
				return null;
			}
		}

		public override ApplicationType ApplicationType
		{
			get
			{
				throw new System.NotImplementedException();
			}
		}

		public override string UserAgent
		{
			get
			{
				throw new System.NotImplementedException();
			}
		}

		public override CloudStorageAccessInfo CloudApiInfo
		{
			get
			{
				throw new System.NotImplementedException();
			}
		}

		public override IBundleManager BundleManager
		{
			get
			{
				// Created on first access and then reused.
				if (m_oBundleManager == null)
				{
					m_oBundleManager = new MacBundleManager();
				}
				return m_oBundleManager;
			}
		}

		/// <summary>
		/// Created and loaded from the user's shortcut file on first use.
		/// </summary>
		public Mac.Common.User.Shortcuts.ShortcutManager ShortcutManager
		{
			get
			{
				if (m_oShortcutManager == null)
				{
					// Keyboard shortcuts are loaded only once, right after the manager is created.
					m_oShortcutManager = new Mac.Common.User.Shortcuts.ShortcutManager();
					m_oShortcutManager.LoadKeyboardShortcuts();
				}
				return m_oShortcutManager;
			}
		}

		public override ILogger Logger
		{
			get
			{
				if (m_oLogger == null)
				{
					// Created on first access and then reused.
					m_oLogger = new MacLogger();
				}
				return m_oLogger;
			}
		}
		public override SelleTro.Message.IMessenger Messenger
		{
			get
			{
				throw new System.NotImplementedException();
			}
		}

		public override StudioViewModel StudioViewModel
		{
			get
			{
				if (m_oStudioViewModel == null)
				{
					// Created on first access over a descriptor from CreateDescriptor. That
					// descriptor reads Core, so Core must already be this application when the
					// property is first read.
					m_oStudioViewModel = new StudioViewModel(CreateDescriptor());
				}
				return m_oStudioViewModel;
			}
		}

		/// <summary>
		/// The Studio dock tab's state, over the application's StudioViewModel; made on first use.
		/// </summary>
		public global::ValviDor.ViewModel.Core.Studio.DockTabStudioViewModel StudioTabViewModel
		{
			get
			{
				if (m_oStudioTabViewModel == null)
				{
					// Wraps whatever StudioViewModel returns, which creates that view model too if
					// it does not exist yet.
					m_oStudioTabViewModel = new global::ValviDor.ViewModel.Core.Studio.DockTabStudioViewModel(StudioViewModel);
				}
				return m_oStudioTabViewModel;
			}
		}

		public IChangePermissionsManager ChangePermissionsManager
		{
			get
			{
				// Null until OnInitialize creates it.
				return m_oChangePermissionsManager;
			}
		}

		public IComparisonSettingsManager ComparisonSettingsManager
		{
			get
			{
				// Null until OnInitialize creates it with the preference manager and the Documents
				// path.
				return m_oComparisonSettingsManager;
			}
		}

		public IHeaderFooterDialogService HeaderFooterDialogService
		{
			get
			{
				// A new service is built on every read. If the factory's header-footer manager is
				// not the PlatformCommon type, the "as" cast passes null into it.
				return new HeaderFooterDialogService(PlatformFactory.GetHeaderFooterManager() as PlatformCommon.Support.HeaderFooter.HeaderFooterManager);
			}
		}

		private IStudioDescriptor CreateDescriptor()
		{
			// One dialog service instance is shared by the behaviors, the OpenID authenticator and
			// the descriptor's own DialogService. Method groups such as Core.ActivateDocument and
			// Core.InputManager.SetDefaultInteraction are bound when the descriptor is built, so
			// Core and its input manager must exist at that moment.
			var studioDialogService = new StudioDialogService();
			return new StudioDescriptor
			{
				UserAgent = "Mac Mirilix-SDK/1.0 Mirilix-Studio/2.0",
				StudioBehaviors = new DefaultStudioApplicationBehaviors(studioDialogService)
				{
					JoinProjectFunction = JoinProjectFunc,
					OpenIDAuthenticator = new OpenIDAuthenticator(studioDialogService)
				},
				DialogService = studioDialogService,
				Documents = Redline.Core.Documents,
				BatchAnnotationManager = Redline.Core.BatchAnnotationManager,
				RefreshDocument = (Document doc) =>
				{
					// Repaints the canvas of whichever document context is active at that moment,
					// on the main thread.
					MainThreadInvoker.ExecuteOnMainThread(() => Core.ActiveDocumentContext.DocumentCanvas.Repaint());
				},
				ActivateDocument = Core.ActivateDocument,
				GotoPagePosition = (Document doc, string position, bool following) =>
				{
					MainThreadInvoker.ExecuteInvokeOnMainThread(() =>
					{
						// Does nothing when the document is not open in any tab. Otherwise the
						// position string is wrapped in a PagePosition for that context, and the
						// view moves there.
						var docContext = Core.FindDocumentContext(doc);
						if(docContext == null)
						{
							return;
						}
						var pagePosition = new PlatformCommon.DocumentContext.PagePosition(docContext, position);
						Core.DocumentViewManager.SetView(pagePosition, following, true, true);
					});
				},
				InvalidateDocumentCanvas = () =>
				{

				},
				LaunchWebTab = (string url) => Process.Start(url),
				ServerProvider = new ServerProvider(),
				PumpMessageLoop = () => NSRunLoop.Current.LimitDateForMode(NSRunLoop.NSDefaultRunLoopMode),
                GetDocumentContext = this.FindDocumentContext,
                SetDefaultInteraction = Core.InputManager.SetDefaultInteraction
			};
		}

		public override PageLayoutEnum GetDefaultPageMode(Document pDocument)
		{
			// Returns SinglePage when any page is at least 1008 wide or the document has fewer
			// than two pages, and OneColumn otherwise. For example, three pages 612 wide give
			// OneColumn, one page 1224 wide gives SinglePage, and an empty document gives
			// SinglePage.
			bool isBigDoc = false;
			foreach (var page in pDocument.DocCatalog.Pages)
			{
				isBigDoc |= page.Width >= 1008;
				// The scan stops at the first wide page, since one is enough.
				if (isBigDoc)
				{
					break;
				}
			}
			if (pDocument.DocCatalog.Pages.Count < 2)
			{
				isBigDoc = true;
			}
			return isBigDoc ? PageLayoutEnum.SinglePage : PageLayoutEnum.OneColumn;
		}

        public override IInputManager InputManagerInterface
        {
            get
            {
                // Created on first access and then reused. The InputManager property below returns
                // the same object typed as InputManagerMac.
                if (m_oInputManager == null)
                {
					m_oInputManager = new InputManagerMac();
                }
                return m_oInputManager;
			}
		}

		/// <summary>
		/// Hides the base member and exposes the Mac type. The "as" cast gives null only if the
		/// interface property returns another type.
		/// </summary>
		public new InputManagerMac InputManager => InputManagerInterface as InputManagerMac;

		public override void RefreshDocumentDisplay()
		{
			// Does nothing without an active context. Otherwise the canvas view is forced to
			// redraw.
			if (ActiveDocumentContext != null)
			{
				(ActiveDocumentContext.DocumentCanvas as DocumentCanvas).DocumentCanvasView.ForceRedraw();
			}
		}

		public override int ControlPointDisplayRadius
		{
			get
			{
				return 4;
			}
		}

		public override int ControlPointSelectionRadius
		{
			get
			{
				return 6;
			}
		}

		public override int ControlPointRotationStemLength
		{
			get
			{
				return 24;
			}
		}

		public override int ClickBuffer
		{
			get
			{
				return 6;
			}
		}

		public override void DrawString(APDFGraphics pGraphics, string pText, PDFGraphicsTypes.IBBFont pFont, BBRectangleF pRect, BBColor pColor)
		{
			// The arrays are named the other way round. FromObjectsAndKeys takes objects first, so
			// the font and the color are the values, and the attribute names in the second array
			// are the keys.
			NSObject[] keys = new NSObject[]{(pFont as FontMac).Font, NSColor.FromCGColor(pColor.ToCGColor()) };
			NSObject[] values = new NSObject[]{NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor };

			var strAttribs = NSDictionary.FromObjectsAndKeys(keys, values);

			var macStr = new NSString(pText);
			// Draws into the current AppKit graphics context with the font and color attributes.
			macStr.DrawString(pRect.ToRect(), strAttribs);
		}
		public void ImportMarkups()
		{
			var pContext = ActiveDocumentContext;
			// An active document is required, and a false result from ShowRegistration also
			// cancels the import.
			if(pContext == null)
			{
				return;
			}
			if (!ShowRegistration())
				return;

			IBBOpenPanel op = BBOpenPanel.OpenPanel;
			op.AllowsMultipleSelection = true;
			// Several files can be chosen at once.
			op.AllowedFileTypes = new string[] { "bax", "xml", "pdf", "fdf" };
			var result = op.RunModal();

			// Each chosen file is imported into the active document in turn. The canvas is
			// refreshed after each one, and password-protected sources prompt through
			// HandleOnPromptPassword.
			if (result == 1 && op.Urls != null)
			{
				var urls = op.Urls;

				foreach (var url in urls)
				{
					pContext.Document.Annotations.ImportComments(url.Path, false, false, HandleOnPromptPassword);
					(pContext.DocumentCanvas as Mirilix.Framework.Views.IDocumentCanvas).Refresh();
				}
			}
			// Raised whether or not the user picked any file.
			DoFinishedImportingMarkup();
		}
		public void ExportMarkups()
		{
			var pContext = ActiveDocumentContext;
			if (pContext == null)
			{
				return;
			}
			// Export needs an active document and passes through ShowRegistration first, like
			// import.
			if (!ShowRegistration())
				return;

			IBBSavePanel sp = BBSavePanel.SavePanel;
			sp.ExtensionHidden = false;
			sp.AllowedFileTypes = new string[] { "bax", "fdf" };
			// The suggested name is the document's local file name without its extension.
			sp.NameFieldStringValue = Path.GetFileNameWithoutExtension(pContext.Document.LocalFileName);

			var result = sp.RunModal();



			// Comments are written only when the user confirms the save panel with a URL.
			if (sp.Url != null && result == 1)
			{
				pContext.Document.Annotations.ExportComments(sp.Url.Path, false, false);
			}
		}

		public override void ShowPopup(AnnotationMarkup pAnnotation, bool pDoubleClicked)
		{
			// Returns without a popup for a null annotation, no active document, or a document
			// whose security flags forbid commenting.
			if (pAnnotation == null)
			{
				return;
			}

			var pContext = ActiveDocumentContext;
			if (pContext == null)
			{
				return;
			}
			if (!pContext.Document.DocSecurityFlags.CanComment)
			{
				return;
			}

			// A grouped child is replaced by its group parent. If that parent is not an
			// AnnotationMarkup, the cast gives null, and the check below ends the method.
			if (pAnnotation.IsGroupedChild)
			{
				pAnnotation = pAnnotation.GroupParent as AnnotationMarkup;
			}
			if (pAnnotation == null)
			{
				return;
			}

			// The text is editable only when the annotation is unlocked and its contents may be
			// edited. Otherwise the popup is read-only.
			bool canEdit = !pAnnotation.Locked && pAnnotation.CanEditContents;

			NSWindow nsWindow = ((AApplicationMac)AApplicationBase.Core).MainViewController.Window;

			// Create a scrollable textview
			CGRect tFrame = new CGRect(0, 0, 200, 150);
			var nsView = new NSScrollView(tFrame);
			nsView.HasVerticalScroller = true;
			// The text view fills the 200 by 150 scroll view minus the width of the vertical
			// scroller, so the text does not run under it.
			var textView = new NSTextView(new CGRect(0, 0, tFrame.Width - NSScroller.GetScrollerWidth(nsView.VerticalScroller.ControlSize, NSScroller.PreferredScrollerStyle), tFrame.Height));
			textView.VerticallyResizable = true;
			textView.AutomaticQuoteSubstitutionEnabled=false;
			nsView.DocumentView = textView;

			textView.Editable = canEdit;
			// Shows the plain text of the annotation's rich text.
			textView.Value = pAnnotation.RichText.GetFlatText();

			m_oCommentsPopover = new NSPopover();
			m_oCommentsPopover.Delegate = new PopoverDelegate(pAnnotation);
			// A transient popover closes when the user clicks outside it. That triggers the
			// delegate, which writes back any edit.
			m_oCommentsPopover.Behavior = NSPopoverBehavior.Transient;

			var vc = new NSViewController();
			vc.View = nsView;
			m_oCommentsPopover.ContentViewController = vc;

			// The annotation's PDF rectangle is converted to screen coordinates, so the popover
			// points at the annotation as it is currently drawn.
			CGRect anoRect = pContext.DocumentCanvas.PDFToScreen(pAnnotation.Rect).ToRect();

			// Show the popover relative to the annotation
			m_oCommentsPopover.Show(anoRect, (pContext.DocumentCanvas as DocumentCanvas).View, NSRectEdge.MinYEdge);
		}

		/// <summary>
		/// Holds the annotation the popover was opened for, and applies the edited text to it when
		/// the popover closes.
		/// </summary>
		private class PopoverDelegate : NSPopoverDelegate
		{
			private AnnotationMarkup m_oAnnotation;

			public PopoverDelegate(AnnotationMarkup pAnnotation)
			{
				m_oAnnotation = pAnnotation;
			}

			public override void WillClose(NSNotification notification)
			{
				NSPopover popover = notification.Object as NSPopover;
				NSScrollView scrollView = popover.ContentViewController.View as NSScrollView;

				if (scrollView != null)
				{
					NSTextView textView = scrollView.DocumentView as NSTextView;

					if (textView != null)
					{
						// Null and empty are treated as equal. For example, Contents null and an
						// empty text view means no change, so no edit is recorded.
						bool pEqual = (string.IsNullOrEmpty(m_oAnnotation.Contents) && string.IsNullOrEmpty(textView.Value)) || m_oAnnotation.Contents == textView.Value;
						if (!pEqual)
						{
							// Edit is called before the comments change and Rebuild after it, so
							// the annotation is marked as edited and redrawn with the new text.
							m_oAnnotation.Edit();
							PlatformCommon.PlatformCommonUtilities.SetAnnotationComments(m_oAnnotation, textView.Value);
							m_oAnnotation.Rebuild();
						}
					}
				}
			}
		}

		public static NSColorPanel GetColorPanel(bool pSupportsNoColor = true)
		{
			var colorList = BuildMirilixColorList(pSupportsNoColor);

			// The shared panel is returned with the Mirilix list attached, so every caller sees
			// the same panel instance.
			NSColorPanel.SharedColorPanel.AttachColorList(colorList);

			return NSColorPanel.SharedColorPanel;
		}

		/// <summary>
		/// Builds a fresh color list on every call. Any saved copy is removed first, and the list
		/// is written again at the end, so the stored list always matches the colors in this
		/// method.
		/// </summary>
		private static NSColorList BuildMirilixColorList(bool pSupportsNoColor)
		{
			var aColorList = new NSColorList("Mirilix");
			aColorList.RemoveFile(); // get rid of any old version in case we've changed colors

			var aColors = new NSColor[]{
				NSColor.FromDeviceRgba(0/255f,0/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(153/255f,51/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(51/255f,51/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(0/255f,51/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(0/255f,51/255f,102/255f,1.0f),
				NSColor.FromDeviceRgba(0/255f,0/255f,128/255f,1.0f),
				NSColor.FromDeviceRgba(51/255f,51/255f,153/255f,1.0f),
				NSColor.FromDeviceRgba(51/255f,51/255f,51/255f,1.0f),
				NSColor.FromDeviceRgba(128/255f,0/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(255/255f,102/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(128/255f,128/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(0/255f,128/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(0/255f,128/255f,128/255f,1.0f),
				NSColor.FromDeviceRgba(0/255f,0/255f,255/255f,1.0f),
				NSColor.FromDeviceRgba(102/255f,102/255f,153/255f,1.0f),
				NSColor.FromDeviceRgba(128/255f,128/255f,128/255f,1.0f),
				NSColor.FromDeviceRgba(255/255f,0/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(255/255f,153/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(153/255f,204/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(51/255f,153/255f,102/255f,1.0f),
				NSColor.FromDeviceRgba(51/255f,204/255f,204/255f,1.0f),
				NSColor.FromDeviceRgba(51/255f,102/255f,255/255f,1.0f),
				NSColor.FromDeviceRgba(128/255f,0/255f,128/255f,1.0f),
				NSColor.FromDeviceRgba(153/255f,153/255f,153/255f,1.0f),
				NSColor.FromDeviceRgba(255/255f,0/255f,255/255f,1.0f),
				NSColor.FromDeviceRgba(255/255f,204/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(255/255f,255/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(0/255f,255/255f,0/255f,1.0f),
				NSColor.FromDeviceRgba(0/255f,255/255f,255/255f,1.0f),
				NSColor.FromDeviceRgba(0/255f,204/255f,255/255f,1.0f),
				NSColor.FromDeviceRgba(153/255f,51/255f,102/255f,1.0f),
				NSColor.FromDeviceRgba(192/255f,192/255f,192/255f,1.0f),
				NSColor.FromDeviceRgba(255/255f,153/255f,204/255f,1.0f),
				NSColor.FromDeviceRgba(255/255f,204/255f,153/255f,1.0f),
				NSColor.FromDeviceRgba(255/255f,255/255f,153/255f,1.0f),
				NSColor.FromDeviceRgba(204/255f,255/255f,204/255f,1.0f),
				NSColor.FromDeviceRgba(204/255f,255/255f,255/255f,1.0f),
				NSColor.FromDeviceRgba(153/255f,204/255f,255/255f,1.0f),
				NSColor.FromDeviceRgba(204/255f,153/255f,255/255f,1.0f),
				NSColor.FromDeviceRgba(255/255f,255/255f,255/255f,1.0f),

			};

			string sBaseKey = "BB Color ";
			int i = 0;
			foreach (var color in aColors)
			{
				string sKey = sBaseKey + i;
				var aRGBAColor = (color.CGColor).ToBB();
				// Each color is stored under its ARGB value written in hex, so two identical
				// colors would share one key.
				aColorList.SetColorForKey(color, aRGBAColor.ToArgb().ToString("X"));
				i++;
			}

			// A clear color is added last, under "No Color", only when the caller allows no color.
			if (pSupportsNoColor)
			{
				aColorList.SetColorForKey(NSColor.Clear, "No Color");
			}

			aColorList.WriteToFile(null);

			return aColorList;
		}

		public override DocumentContext FindDocumentContext(Document pDocument)
		{
			// The active tab of the active view manager is checked first. Then all of that
			// manager's tabs are checked, and then every other manager's tabs. The first context
			// whose document matches is returned, or null when the document is not open anywhere.
			var pView = ActiveViewManager;
			if (pView != null)
			{
				var aPDFTab = pView.ActiveTab as PDFDocumentTab;
				if (aPDFTab != null)
				{
					if (aPDFTab.Document == pDocument)
					{
						return aPDFTab.DocumentContext;
					}
				}

				foreach (var tab in pView.DocumentTabs)
				{
					if (tab is PDFDocumentTab)
					{
						if ((tab as PDFDocumentTab).Document == pDocument)
						{
							return (tab as PDFDocumentTab).DocumentContext;
						}
					}
				}
			}
            var pManagers = DocumentViewManager;
            if (pManagers != null)
            {
                foreach (var pManager in pManagers)
                {
                    // The active view manager is skipped here because its tabs were already
                    // searched above.
                    if (pManager != pView)
                    {
                        foreach (var tab in pManager.DocumentTabs)
                        {
                            if (tab is PDFDocumentTab)
                            {
                                if ((tab as PDFDocumentTab).Document == pDocument)
                                {
                                    return (tab as PDFDocumentTab).DocumentContext;
                                }
                            }
                        }
                    }
                }
            }
			return null;
		}

		public override void RebuildBookmarksOutline(Outline pOutline)
		{
			// Assumes a dock tab named "Bookmarks" exists and is a BookmarksTab. Otherwise the
			// cast gives null and the call throws.
			var pTab = Redline.Core.DockTabs["Bookmarks"] as BookmarksTab;
			pTab.ReloadOutLine(pOutline);
		}

		public bool ShowDirtyFileCloseDialog(bool pAllFiles)
		{
			// Passes null documents, so with pAllFiles false only the active document is
			// considered.
			return ShowDirtyFileCloseDialog(pAllFiles, null);
		}

		public bool ShowDirtyFileCloseDialog(bool pAllFiles, List<Document> pDocuments)
		{
			// A document is listed only when it is non-null, dirty, not busy, and not a Studio
			// remote document. For example, of three open documents where one is dirty and one is
			// dirty but busy, only the first is listed.
			List<Document> pList = new List<Document>();
			if (pAllFiles)
			{
				foreach (var pDoc in Redline.Core.Documents)
				{
					if (pDoc != null && pDoc.IsDirty && !pDoc.IsBusy && !(pDoc.RemoteDocument is StudioRemoteDocument))
					{
						pList.Add(pDoc);
					}
				}
			}
			else if (pDocuments == null)
			{
                if (Core.ActiveDocumentContext != null)
                {
                    var pDoc = Core.ActiveDocumentContext.Document;
                    if (pDoc != null && pDoc.IsDirty && !pDoc.IsBusy && !(pDoc.RemoteDocument is StudioRemoteDocument))
                    {
                        pList.Add(pDoc);
                    }
                }
			}
			else
			{
				foreach (var pDoc in pDocuments)
				{
					if (pDoc != null && pDoc.IsDirty && !pDoc.IsBusy && !(pDoc.RemoteDocument is StudioRemoteDocument))
					{
						pList.Add(pDoc);
					}
				}
			}

			// With nothing listed, true is returned without showing a dialog.
			if (pList.Count > 0)
			{
				var pDialog = new SaveChangesDialog(pList);
				pDialog.RunModal();

				if (pDialog.Result)
				{
					// The default interaction is restored before the listed documents are closed,
					// so no tool stays bound to a closing document.
					InputManagerInterface.SetDefaultInteraction();

					foreach (var pDoc in pList)
					{
						Redline.Core.Documents.Close(pDoc, false);
					}
				}
				// Returns the dialog's Result, and the listed documents are closed only when it is
				// true.
				return pDialog.Result;
			}
            return true;
		}

		void Redline_OnDocumentContextSettled(IDocumentContextCore pDocumentContext)
		{
			var pDocContext = pDocumentContext as IDocumentContext;
			// Only contexts that already have a canvas are added to the navigation history used by
			// PreviousView and NextView.
			if (pDocContext != null && pDocContext.DocumentCanvas != null)
			{
				var pManager = DocumentViewManager;
				pManager.AddHistoryItem(pDocumentContext as PlatformCommon.DocumentContext);
			}
		}

		public ModifierFlags GetModifierFlags(NSEventModifierMask pFlags)
		{
			// Each AppKit modifier bit is tested on its own, so combinations add up. For example,
			// Shift plus Command gives ModifierShift and ModifierCommand. Other bits, such as Caps
			// Lock, are dropped.
			ModifierFlags pMods = ModifierFlags.None;
			if ((pFlags & NSEventModifierMask.ShiftKeyMask) == NSEventModifierMask.ShiftKeyMask)
			{
				pMods |= ModifierFlags.ModifierShift;
			}

			if ((pFlags & NSEventModifierMask.CommandKeyMask) == NSEventModifierMask.CommandKeyMask)
			{
				pMods |= ModifierFlags.ModifierCommand;
			}

			if ((pFlags & NSEventModifierMask.AlternateKeyMask) == NSEventModifierMask.AlternateKeyMask)
			{
				pMods |= ModifierFlags.ModifierOption;
			}

			if ((pFlags & NSEventModifierMask.ControlKeyMask) == NSEventModifierMask.ControlKeyMask)
			{
				pMods |= ModifierFlags.ModifierControl;
			}

			return pMods;
		}

        public override bool DefaultSnapOrthogonal => false;

        protected override bool ProcessTwoClicks(Annotation pAnnotation)
        {
	        // A double click on a file attachment opens the attachment popover, sized to the
	        // view's height, and reports it as handled. Every other annotation is handled by the
	        // base class.
	        var fileAttachment = pAnnotation as AnnotationFileAttachment;
	        if (fileAttachment != null)
	        {
		        AttachmentPopover.ShowPopoverForAnnotation(this.ActiveDocumentContext,
			        this.DocumentViewManager.View.Frame.Height, this.DocumentViewManager.View, fileAttachment);
		        return true;
	        }
	        return base.ProcessTwoClicks(pAnnotation);
        }

		public override void SelectSearchResult(SearchResultModel pSearchResultModel)
		{
			// A result whose page has no document is ignored.
			var result = pSearchResultModel.SearchResult;
			Document pDoc = result.Page.Document;
			if (pDoc == null)
			{
				return;
			}
			var aDocumentTabs = Core.ActiveViewManager.DocumentTabs;
			// Only the active view manager is searched for a tab with the document's file name.
			// The base selection runs even when no tab is found.
			var pTab = aDocumentTabs.GetTabForPath(pDoc.FileName);
			if (pTab != null)
			{
				Core.ActiveViewManager.ActiveTab = pTab;
			}
			base.SelectSearchResult(pSearchResultModel);
		}

		public void AddDockTab(DockTab pDockTab, DockSideEnu pDockSide)
		{
            // Every tab is added with index -1. Dock sides other than left, bottom and right are
            // ignored.
            switch (pDockSide)
            {
				case DockSideEnu.Left:
					DockContainer.LeftDock.Panel.AddTab(pDockTab, -1);
				    break;
				case DockSideEnu.Bottom:
					DockContainer.BottomDock.Panel.AddTab(pDockTab, -1);
					break;
				case DockSideEnu.Right:
					DockContainer.RightDock.Panel.AddTab(pDockTab, -1);
					break;
                default:
					break;
            }
		}

		public override bool SupportsVectorSnapshot()
		{
			return true;
		}

		public override void ResetProgress(IDocumentContext pDocumentContext)
		{
			// Only PlatformCommon contexts are handled. Their Tag must hold the PDFDocumentTab,
			// which resets its progress display.
			var pContext = pDocumentContext as PlatformCommon.DocumentContext;
			if (pContext != null)
			{
				var pTab = pContext.Tag as PDFDocumentTab;
				pTab.ResetProgress();
			}
		}
		public override void SetProgress(IDocumentContext pDocumentContext, ProgressModeEnu pProgressMode, int pProgress)
		{
			// Forwards the mode and value to the tab stored in the context's Tag. Other context
			// types are ignored.
			var pContext = pDocumentContext as PlatformCommon.DocumentContext;
			if (pContext != null)
			{
				var pTab = pContext.Tag as PDFDocumentTab;
				pTab.SetProgress(pProgressMode, pProgress);
			}
		}

		public bool ShowRegistration()
		{
			// Shows the registration window without forcing it.
			return ShowRegistration(false);
		}

		private bool IsVersionFirstRun()
		{
			// Reads the app's own persistent defaults domain. No domain at all counts as a first
			// run.
			var prefs = NSUserDefaults.StandardUserDefaults.PersistentDomainForName(
				NSBundle.MainBundle.BundleIdentifier);

			// If preferences aren't created on launch, we're clean-launch edge case - it's fine, don't complain about being in version unknown
			if (prefs == null)
			{
				return true; 
			}
			
			PDFUtil.Report.Msg($"BundeIdentifier: {NSBundle.MainBundle.BundleIdentifier}");
			PDFUtil.Report.Msg($"VersionKey: {GetVersionKey()}");
			// True when this version's first-run key is missing. After
			// CreateVersionFirstRunUserDefaultsEntry writes that key, this becomes false for the
			// same version.
			return prefs[GetVersionKey()] == null;
		}

		private string GetVersionKey()
		{
			// For short version V, the key is "firstrun-version:V", so each new version starts
			// with no key.
			return $"firstrun-version:{GetAppVersion()}";
		}

		private string GetAppVersion()
		{
			// Reads CFBundleShortVersionString from the main bundle's Info.plist.
			return ((NSString) NSBundle.MainBundle.InfoDictionary["CFBundleShortVersionString"]).ToString();
		}

		private void CreateVersionFirstRunUserDefaultsEntry()
		{
			// Stores true under the version key. The next IsVersionFirstRun call for this version
			// returns false.
			NSUserDefaults.StandardUserDefaults.SetBool(true, GetVersionKey());
		}

		public bool ShowRegistration(bool pForceDisplay)
		{
			lock (_sRegistrationCore)
			{
				// The product code keys are passed as the codes to check, and the first key is the
				// one whose license status is read.
				int[] cleanCodes = ProductCodes.Keys.ToArray();

				var versionFirstRun = IsVersionFirstRun();
                // On the first run of a version, the registration window is always shown and
                // keychain registration is started with the product code values.
                if (versionFirstRun)
                {
                    var versionLicenseStatus = _sRegistrationCore.LicenseExists(cleanCodes.First());
                    KeyChainRegistration.Init(ProductCodes.Values.ToArray());
                    pForceDisplay = true;

                    // When defaults already existed and a registered license is found, the license
                    // is pushed again for this version. A failure is reported along with the
                    // registration computer name.
                    if (IsMinorUpdate() && versionLicenseStatus == EnumLicenseStatus.RegisteredRev)
                    {
                        if (!_sRegistrationCore.PushLicense(new WindowMac(), cleanCodes))
                        {
                            // Report on minor update registration fix failure
                            Exception exception = new Exception("Registration update failed");
                            var dict = new Dictionary<string, string>();
                            dict.Add("Current Computer Name", _sRegistrationCore.RegistrationDialogComputerName);
                            Insights.Report(exception, dict, Xamarin.Insights.Severity.Error);
                        }
                    }
                }
				// The cached registration state is refreshed after the window closes. The
				// first-run key is written only after that, so the forced display happens once per
				// version.
				bool success = _sRegistrationCore.ShowInProcess(new WindowMac(), versionFirstRun, cleanCodes, pForceDisplay, "");

                _isRegistered = _sRegistrationCore.IsRegistered(cleanCodes);

				if (versionFirstRun)
				{
					CreateVersionFirstRunUserDefaultsEntry();
				}

				return success;
			}
		}

		private bool IsMinorUpdate()
		{
			// True only when the app's defaults domain exists and this version's first-run key is
			// missing, which means an earlier run left preferences but none for this version.
			var prefs = NSUserDefaults.StandardUserDefaults.PersistentDomainForName(
				NSBundle.MainBundle.BundleIdentifier);

			return prefs != null && IsVersionFirstRun();
		}

		public bool Unregister()
		{
			lock (_sRegistrationCore)
			{
				int[] cleanCodes = ProductCodes.Keys.ToArray();

				bool success = true;

				EnumLicenseStatus registration;

				// Finds the best matching code and its license status. Only a RegisteredRev status
				// is unregistered; any other status leaves success true.
				int order = _sRegistrationCore.FindBestCode(cleanCodes[0], cleanCodes, out registration);

				if (registration == EnumLicenseStatus.RegisteredRev)
				{
					success = _sRegistrationCore.Unregister(new WindowMac(), order, true);
				}

				// The cached state is refreshed whether or not anything was unregistered.
				_isRegistered = _sRegistrationCore.IsRegistered(cleanCodes);

				return success;
			}
		}

		public static Dictionary<int, string> ProductCodes
		{
			get
			{
				// Returns a new dictionary with a single entry on every read. The keys are used as
				// registration codes and the values are passed to keychain registration.
				Dictionary<int, string> _productCodes = new Dictionary<int, string>();
				_productCodes.Add(807, "LicenseMac.Key");
				return _productCodes;
			}
		}

		public bool IsRegistered()
		{
			// The first call may show the registration window through ShowRegistration(false).
			// Taking the same lock again inside it is allowed because C# locks can be re-entered
			// by the thread that holds them.
			if (!_isRegistered.HasValue)
			{
				lock (_sRegistrationCore)
				{
					ShowRegistration(false);
					_isRegistered = _sRegistrationCore.IsRegistered(ProductCodes.Keys.ToArray());
				}
			}
			return _isRegistered.Value;
		}

		public override void Email(List<string> pTo, List<string> pCC, List<string> pBCC, string pSubject, string pMsg, string pAttachment)
		{
			// Uses the system compose-email sharing service, and only pTo becomes recipients when
			// it is given.
			NSSharingService sharingService = NSSharingService.GetSharingService(NSSharingServiceName.ComposeEmail);

			if (pTo != null)
			{
				NSObject[] toList = new NSObject[pTo.Count];

				for (int i = 0; i < pTo.Count; i++)
				{
					toList[i] = new NSString(pTo[i]);
				}

				sharingService.Recipients = toList;
			}

			sharingService.Subject = pSubject;

			// The message body comes first and the attachment follows as a file URL, both handed
			// to the sharing service.
			NSObject[] items = new NSObject[]{
				new NSString(pMsg),
				NSUrl.FromFilename(pAttachment)
			};

			sharingService.PerformWithItems(items);
		}

		public ProductInfo GetLicensingProductInfo()
		{
			var cleanCodes = ProductCodes.Keys.ToArray();

			int order;
			lock (_sRegistrationCore)
			{
				// Finds the best matching product code under the registration lock and returns
				// that product's info.
				order = _sRegistrationCore.FindBestCode(cleanCodes[0], cleanCodes);

				return _sRegistrationCore.GetInfo(order);
			}
		}

		public override string SerialNumber
		{
			get
			{
				var info = GetLicensingProductInfo();
				// A null serial number becomes an empty string, so callers never get null here.
				string pSerialNumber = string.IsNullOrEmpty(info.SerialNumber) ? string.Empty : info.SerialNumber;
				return pSerialNumber;
			}
		}

    }
}

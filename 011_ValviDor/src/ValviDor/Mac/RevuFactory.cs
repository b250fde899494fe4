/*
 * Builds the Mac implementations of the objects the shared core asks for through the four factory
 * interfaces this class implements. Most members construct a new instance on every call, but
 * several (search manager, header/footer manager, appearance utility, file access and preferences
 * factories, file open handler, alert presenter, markup button manager) are created on first
 * request and then reused from private fields. The constructor creates a type injector and
 * registers the recent-file-access mapping, and Resolve<T> passes lookups to that injector.
 * GetDockTabs defines each dock panel as a DockTabItem whose builder lambda turns a key into an
 * initialized tab, loading current document state where a tab needs it; the Spaces panel is added
 * only when its feature flag is set. Thin redline and features subclasses and a notification
 * delegate that always presents notifications complete the file.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.Thumbnails;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Sync;
using Mirilix.Core.Utilities;
using TelbeNix;
using Mirilix.FeatureFlags.Core;
using Mirilix.Foundation.Core.ButtonBar;
using Mirilix.Foundation.Core.DockTabs;
using Mirilix.Foundation.Core.Features;
using Mirilix.Foundation.Core.FileAccess;
using Mirilix.Foundation.Core.Preferences;
using Mirilix.Framework;
using Mirilix.Framework.Doc.Interface;
using Mirilix.Framework.Menu;
using Mirilix.Framework.Support.DialogShowAgain;
using Mirilix.Framework.Support.Preferences;
using Mirilix.Framework.User;
using Mirilix.Framework.Util;
using Mirilix.Framework.Views;
using Mirilix.MacCommon.Properties;
using VeldaTix;
using ValviDor.Model.Core.KeyboardShortcuts;
using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;
using Mirilix.Studio.HttpServices;
using Mirilix.Tabs.Properties;
using SelleTro.Collaboration;
using SelleTro.Message;
using SelleTro.Notifications;
using SelleTro.Redline;
using SelleTro.Tasks;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Database;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Sync;
using Mirilix.PDF.User.Preferences;
using Osx = Mirilix.MacCommon.Properties.ResourcesMac;
using Strings = Mirilix.Apple.Resources.Resources;
using LocalizedStrings = Mirilix.Core.Localization.Properties.Resources;

using Mac.Common;
using Mac.Common.Application;
using Mac.Common.Dock;
using Mac.Common.Dock.FileAccess;
using Mac.Common.Dock.Properties;
using Mac.Common.Docks.Thumbnails;
using Mac.Common.Factory;
using Mac.Common.FileOpener;
using Mac.Common.GUI.Bar;
using Mac.Common.GUI.Toolbars;
using Mac.Common.Preferences;
using Mac.Common.Support.Annotations;
using Mac.Common.UI.DockTabs.Spaces;
using Mac.Common.UI.Icons;
using Mac.Common.User;

using Platform.Common.Dock.Properties;

using PlatformCommon;
using PlatformCommon.Support.HeaderFooter;
using PlatformCommon.Support.Search;
using PlatformCommon.Framework;
using PlatformCommon.Framework.MarkupButtons;

using Foundation;

namespace ValviDor.Mac
{
    /// <summary>
    /// One instance serves all four interfaces, so a cached member such as the search manager is
    /// the same object whichever interface a caller reaches it through.
    /// </summary>
    public class RevuFactory : IPlatformClassFactory, IPlatformCommonFactory, ICoreClassFactory, IIconCreator
    {
        #region constructors

        /// <summary>
        /// Registration runs inside the constructor, so the injector already holds its mappings
        /// before any Resolve&lt;T&gt; call can reach it.
        /// </summary>
        public RevuFactory()
        {
            m_oInjector = new TypeInjector();
            RegisterTypes();
        }

        #endregion
        
        #region private methods

        /// <summary>
        /// Every injector mapping is added here. IRecentFileAccess is bound to RecentFileAccess
        /// with the Single registration type. A new mapping must be added here too, or
        /// Resolve&lt;T&gt; has nothing to find for it.
        /// </summary>
        private void RegisterTypes()
        {
            m_oInjector.Register(typeof(IRecentFileAccess), typeof(RecentFileAccess), VeldaTix.Injector.RegisterType.Single);
        }

        #endregion

        #region AFactory members

        public AApplicationBase CreateApplication()
        {
            return new RevuApplication();
        }

        public AFeatures CreateFeatures()
        {
            // Reads the feature manager from AApplicationMac.Core at call time, so the core
            // application must already be set up when features are created.
            return new RevuFeatures(AApplicationMac.Core.FeatureManager);
        }

        public IBarManager CreateBarManager()
        {
            return new BarManager();
        }

        public ICameraPolicy GetCamera(BBRectangleF pFrame) { return null; }
        public IFileCapturePolicy GetFileBrowser() { return null; }

        /// <summary>
        /// Created on the first call and kept in m_oSearchManager. Every later call returns that
        /// same SearchManager, so any state it holds is shared by all callers.
        /// </summary>
        public SearchManager GetSearchManager()
        {
            if (m_oSearchManager == null) m_oSearchManager = new SearchManager();
            return m_oSearchManager;
        }

        /// <summary>
        /// Uses the same create-once pattern as the search manager. The field is typed as the
        /// concrete HeaderFooterManager, but callers only see the interface.
        /// </summary>
        public IHeaderFooterManager GetHeaderFooterManager()
        {
            if (m_oHeaderFooterManager == null)
                m_oHeaderFooterManager = new HeaderFooterManager();
            return m_oHeaderFooterManager;
        }
        
        /// <summary>
        /// Each call wraps the given container in a new RevuRedline. No redline instance is cached.
        /// </summary>
        public Redline CreateRedline(IRedlineContainer pContainer)
        {
            return new RevuRedline(pContainer);
        }

        public IMainThreadInvoker GetMainThreadInvoker()
        {
            // Each call returns a new invoker. Callers should not expect to get the same object
            // back twice.
            return new MainThreadInvoker();
        }

        public IHttpService CreateHttpService()
        {
            throw new NotImplementedException();
        }
        
        public ISyncFile GetSyncFile(string pLookup)
        {
            throw new NotImplementedException();
        }

        public IConnectorExecutor CreateConnectorExecutorSync()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a new PreferenceManager on every call, unlike PreferencesFactory below, which is
        /// created once and reused.
        /// </summary>
        public IPreferenceManager GetPreferenceManager()
        {
            return new PreferenceManager();
        }

        public IEulaManager GetEulaManager()
        {
            return new EulaManager();
        }

        public virtual IPreferenceDescriptor GetPreferenceDescriptor() { return new PreferenceDescriptor(); }
        public IDatabaseDescriptor GetFileAccessDatabaseDescriptor() { return new MacFileAccessDatabaseDescriptor(); }

        /// <summary>
        /// The box size is passed unchanged to ThumbnailViewInfo. No range check is done here.
        /// </summary>
        public IThumbnailViewModel GetThumbnailViewModel(int pBoxSize) { return new ThumbnailViewInfo(pBoxSize); }
        public IThumbnailModel GetThumbnailModel() { return new ThumbnailItem(); }

        public IMenuWindow GetButtonDropDown() { return new ButtonBarDropDown(); }
        public IMenuItem GetMenuSeparator() { return new NativeMenuSeparator(); }

        /// <summary>
        /// The params array is forwarded as it is. A call with no feature IDs gives FeatureGroup an
        /// empty array, not null.
        /// </summary>
        public IFeatureGroup GetFeatureGroup(string pID, string pDisplayString, string pIcon, params string[] pFeatures)
        {
            return new FeatureGroup(pID, pDisplayString, pIcon, pFeatures);
        }

        public IMenuWindow GetMenuWindow(string pTitle) { return new NativeMenu(pTitle); }
        public IMenuWindow GetContextMenu() { return new NativeContextMenu(); }

        /// <summary>
        /// This overload carries an optional feature key, default null. The action is passed to
        /// NativeMenuItem before the key, which differs from the order of this method's parameters.
        /// </summary>
        public IMenuItem GetMenuItem(string pDisplayString, string pImage, EventHandler pAction, string pFeatureKey = null)
        {
            return new NativeMenuItem(pDisplayString, pImage, pAction, pFeatureKey);
        }

        /// <summary>
        /// This overload carries a keyboard shortcut instead of a feature key. The action again
        /// goes before the shortcut in the NativeMenuItem call.
        /// </summary>
        public IMenuItem GetMenuItem(string pDisplayString, string pImage, IKeyboardShortCut pShortcut, EventHandler pAction)
        {
            return new NativeMenuItem(pDisplayString, pImage, pAction, pShortcut);
        }

        public IPropertiesViewModel GetPropertiesViewModel()
        {
            return new PropertiesViewModel();
        }

        public IReachability Reachability { get { throw new NotImplementedException(); } }
        public INotificationCenter NotificationCenter { get { throw new NotImplementedException(); } }
        public ICloudAccountAuthenticator CloudAccountAuthenticator { get { throw new NotImplementedException(); } }
        /// <summary>
        /// The getter builds a new BBTaskFactory on each read, so two reads of TaskFactory give two
        /// different objects.
        /// </summary>
        public ITaskFactory TaskFactory { get { return new BBTaskFactory(); } }
        public IMessenger Messenger { get { throw new NotImplementedException(); } }

        public IExternalFileOpener GetExternalFileOpener() { return new ExternalFileOpenerMac(); }
        /// <summary>
        /// Each call builds a new DockTabs. Every DockTabItem is given an ID, a localized title, an
        /// icon, an NSKey, a name string, false, and a lambda that builds the tab from a key. Each
        /// lambda passes that key and null to the tab's Initialize.
        /// </summary>
        public IDockTabs GetDockTabs()
        {
            var oTabs = new DockTabs();
            var thumbnailTab = new ADockTabs.DockTabItem("Thumbnails",
                Strings.StrThumbnails,
                ResourcesMac.Thumbnails,
                NSKey.Function,
                "Thumbnails",
                false,
                key =>
                {
                    // RefreshDisplay is called right after Initialize, here and for properties, so the
                    // new tab draws its content (the selection it opens on) straight away.
                    var tab = new ThumbnailTab();
                    tab.Initialize(key, null);
                    tab.RefreshDisplay();
                    return tab;
                });

            var propertiesTab = new ADockTabs.DockTabItem("Properties",
                Strings.StrProperties,
                ResourcesMac.PropertiesTab,
                NSKey.Command,
                "Properties",
                false,
                key =>
                {
                    var tab = new PropertiesTab();
                    tab.Initialize(key, null);
                    tab.RefreshDisplay();
                    return tab;
                });

            // RebuildColumnOrder is reached through tab.Table after Initialize. The table
            // therefore has to exist once Initialize returns, and this step has to stay after it.
            var markupListTab = new ADockTabs.DockTabItem("MarkupList",
                Strings.StrMarkups,
                ResourcesMac.MarkupsList,
                NSKey.M,
                "MarkupList",
                false,
                key =>
                {
                    var tab = new MarkupListTab();
                    tab.Initialize(key, null);
                    tab.Table.MarkupList.RebuildColumnOrder();
                    return tab;
                });

            var bookmarksTab = new ADockTabs.DockTabItem("Bookmarks",
                Strings.StrBookmarks,
                ResourcesMac.Bookmarks,
                NSKey.M,
                "Bookmarks",
                false,
                key =>
                {
                    var tab = new BookmarksTab();
                    tab.Initialize(key, null);
                    // Loads the active document's outline into the new bookmarks tab. When no
                    // document is active, the null-conditional makes the whole argument null, so
                    // ReloadOutLine receives null.
                    tab.ReloadOutLine(AApplicationMac.Core.ActiveDocument?.DocCatalog.Outline);
                    return tab;
                });

            var toolchestTab = new ADockTabs.DockTabItem("Tool Chest",
                Strings.StrToolChest,
                ResourcesMac.ToolChest,
                NSKey.M,
                "Tool Chest",
                false,
                key =>
                {
                    var tab = new ToolChestTab();
                    tab.Initialize(key, null);
                    return tab;
                });

            var fileAccessTab = new ADockTabs.DockTabItem("FileAccess",
                Strings.StrFileAccess,
                ResourcesMac.FileAccess,
                NSKey.F,
                "FileAccess",
                false,
                key =>
                {
                    var tab = new FileAccessTab();
                    tab.Initialize(key, null);
                    return tab;
                });

            var measurementsTab = new ADockTabs.DockTabItem("Measurements",
                Strings.StrMeasurements,
                ResourcesMac.MeasurementTab,
                NSKey.F, "Measurements", false,
                key =>
                {
                    var tab = new MeasurementsTab();
                    tab.Initialize(key, null);
                    // The scroll view is hidden when there is no active document context. The
                    // presenter then gets a context-switch event built from the current context,
                    // which may be null. This puts the new tab in the same state a real switch to
                    // that context would have left it.
                    tab.ScrollView.Hidden = AApplicationMac.Core.ActiveDocumentContext == null;
                    tab.Presenter.HandleDocumentContextSwitch(new Mirilix.Core.Application.EventsCore.DocumentContextSwitchEventArgs(AApplicationMac.Core.ActiveDocumentContext));
                    return tab;
                });

            var searchTab = new ADockTabs.DockTabItem("Search",
                Strings.StrFeatureSearch,
                ResourcesMac.SearchTab,
                NSKey.F, "Search", false,
                key =>
                {
                    var tab = new SearchTab();
                    tab.Initialize(key, null);
                    return tab;
                });

            var studioTab = new ADockTabs.DockTabItem("Studio",
                Strings.StrStudio,
                ResourcesMac.Studio,
                NSKey.C, "Studio", false,
                key =>
                {
                    // Unlike the other tabs, the Studio tab takes its localized title in its
                    // constructor as well as in the DockTabItem.
                    var tab = new StudioDockTab(Strings.StrStudio);
                    tab.Initialize(key, null);
                    return tab;
                });

            var layersTab = new ADockTabs.DockTabItem("Layers",
                Strings.StrLayers,
                ResourcesMac.Layers,
                NSKey.M,
                "Layers",
                false,
                key =>
                {
                    var tab = new LayersTab();
                    tab.Initialize(key, null);
                    return tab;
                });
            // Spaces is built and registered only when the EnableSpaces flag is set. When it is
            // set, its Initialize call runs before every other tab's.
            if(FeatureFlagsCollection.Current[FeatureFlagDefinition.EnableSpaces])
            {
                var spacesTab = new ADockTabs.DockTabItem("Spaces",
                    LocalizedStrings.StrSpaces,
                    ResourcesMac.BlankMenuIcon,
                    NSKey.F, "Spaces", false,
                    key =>
                    {
                        var tab = new SpacesTab(LocalizedStrings.StrSpaces);
                        tab.Initialize(key, null);
                        return tab;
                    });
                // Each Initialize call passes the same ID string that was given as the item's
                // first argument. Keep them matched when adding or renaming a tab.
                oTabs.Initialize("Spaces", spacesTab);
            }
            // The tabs are registered in this order, which is not the order they were built in.
            // MarkupList comes before Properties here.
            oTabs.Initialize("Thumbnails", thumbnailTab);
            oTabs.Initialize("MarkupList", markupListTab);
            oTabs.Initialize("Properties", propertiesTab);
            oTabs.Initialize("Bookmarks", bookmarksTab);
            oTabs.Initialize("Tool Chest", toolchestTab);
            oTabs.Initialize("FileAccess", fileAccessTab);
            oTabs.Initialize("Measurements", measurementsTab);
            oTabs.Initialize("Search", searchTab);
            oTabs.Initialize("Studio", studioTab);
            oTabs.Initialize("Layers", layersTab);
            return oTabs;
        }

        public IPlatformColumnDrawer CreateColumnDrawer() { return new ColumnDrawerMac(); }
        public IAnnotationNode CreateAnnotationNode(AnnotationMarkup pAnnotation) { return new MacAnnotationNode(pAnnotation); }
        
        public ISectionNode CreateSectionNode(List<INode> pChildren, AMarkupColumn pColumn, String pKey)
        {
            return new MacSectionNode(pChildren, pColumn, pKey);
        }
        
        public IFilePropertiesNode GetFilePropertiesNode() { return new FilePropertiesNode(AApplicationBase.Core.AnnotationPropertyProvider); }
        public ICustomPropertiesNode GetCustomPropertiesNode() { return new CustomPropertiesNode(); }
        public IFileAttachmentsNode GetFileAttachmentsNode() { return new FileAttachmentNode(); }
        public IGeneralPropertiesNode GetGeneralPropertiesNode() { return new GeneralPropertiesNode(AApplicationMac.Core.AnnotationPropertyProvider); }
        public IAppearancePropertiesNode GetAppearancePropertiesNode() { return new AppearancePropertiesNode(); }
        public IMultiAnnotationAppearancePropertiesNode GetMultiAnnotationPropertiesNode() { return new MultiAnnotationAppearancePropertiesPanelNode(); }
        public ILayoutPropertiesNode GetLayoutPropertiesNode() { return new LayoutPropertiesNode(); }
        public IOptionsNode GetOptionsNode() { return new OptionsNode(); }
        /// <summary>
        /// Each call builds a new provider around Redline.Core.BatchAnnotationManager, as that
        /// property reads at the time of the call.
        /// </summary>
        public IAnnotationPropertyProvider GetAnnotationPropertyProvider() { return new AnnotationPropertyProviderMac(Redline.Core.BatchAnnotationManager); }
        public IAppearanceUtility GetAppearanceUtility()
        {
            // Created once and cached, so every caller shares a single AppearanceUtility.
            if (m_oAppearanceUtility == null)
                m_oAppearanceUtility = new AppearanceUtility();
            return m_oAppearanceUtility;
        }

        public ISyncDataStore GetSyncDataStore() { return new SyncDataStore(); }
        public ISyncConnection GetSyncConnection() { return new SyncConnection(); }

        /// <summary>
        /// Created on the first read of the property and returned from the field on every later
        /// read.
        /// </summary>
        public IFileAccessFactory FileAccessFactory
        {
            get
            {
                if (m_oFileAccessFactory == null) m_oFileAccessFactory = new FileAccessFactoryMac();
                return m_oFileAccessFactory;
            }
        }

        /// <summary>
        /// Uses the same first-read caching as FileAccessFactory. This differs from
        /// GetPreferenceManager, which returns a new object each time.
        /// </summary>
        public IPreferencesFactory PreferencesFactory
        {
            get
            {
                if (m_oPreferencesFactory == null) m_oPreferencesFactory = new PreferencesFactoryMac();
                return m_oPreferencesFactory;
            }
        }

        public bool ShouldBlend
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// The handler is created on the first call and reused afterwards.
        /// </summary>
        public IFileOpenHandler GetFileOpenHandler()
        {
            if (m_oFileOpenHandler == null) m_oFileOpenHandler = new FileOpenHandlerMac();
            return m_oFileOpenHandler;
        }

        /// <summary>
        /// Passes the lookup to the injector with a true argument. IRecentFileAccess is the one
        /// mapping registered by this factory.
        /// </summary>
        public T Resolve<T>() where T : class
        {
            return m_oInjector.Resolve<T>(true);
        }

        public IReplyNode CreateReplyNode(AnnotationMarkup pAnnotation)
        {
            return new MacReplyNode(pAnnotation);
        }

        public IBBPasteboard GetPasteboard()
        {
            return new PasteboardMac();
        }

        public IGroupNode CreateGroupNode(AnnotationMarkup pAnnotation, GroupNestingNode pNode)
        {
            return new MacGroupNode(pAnnotation, pNode);
        }

        /// <summary>
        /// Same arguments as CreateGroupNode, but builds the subgroup node type.
        /// </summary>
        public IGroupNode CreateSubGroupNode(AnnotationMarkup pAnnotation, GroupNestingNode pNode)
        {
            return new MacSubGroupNode(pAnnotation, pNode);
        }

        public IAInteractionPolicy CreateAInteractionPolicy(AInteractionBase pInteraction)
        {
            return new AInteractionPolicyMac(pInteraction);
        }

        /// <summary>
        /// The name, serialization key, width and visibility are forwarded unchanged to the Mac
        /// capture column.
        /// </summary>
        public CaptureColumn CreateMarkupListCaptureColumn(string pName, string pSerializationKey, int pWidth, bool pVisible) { return new CaptureColumnMac(pName, pSerializationKey, pWidth, pVisible); }
        /// <summary>
        /// Opens the capture UI in the PreviewPickerMenu state over the current document view, for
        /// the given markup. The local captureManager is captured by the handlers below, so it
        /// stays reachable while they can still run.
        /// </summary>
        public void PresentViewer(IDocumentCanvasCore pDocumentCanvas, AnnotationMarkup pAnnMarkup)
        {

            var captureManager = new CaptureManagerMac(CaptureStateEnum.PreviewPickerMenu, pDocumentCanvas, AApplicationMac.Core.DocumentViewManager.View, pAnnMarkup);
            // A captured image is attached to the markup with a ".jpg" extension through the batch
            // annotation manager. A captured video, in the next handler, gets ".mp4" instead.
            captureManager.OnImageCaptured += filePath =>
            {
                CaptureSupport.AttachMediaFromCameraToMarkup(pAnnMarkup, filePath, ".jpg", Redline.Core.BatchAnnotationManager, true);
            };
            captureManager.OnVideoCaptured += filePath =>
            {
                CaptureSupport.AttachMediaFromCameraToMarkup(pAnnMarkup, filePath, ".mp4", Redline.Core.BatchAnnotationManager, true);
            };
            // This is assigned with =, not +=, so it replaces any earlier success callback. On
            // success it runs PresentViewerCommand with a null parameter.
            captureManager.OnCaptureSuccess = () =>
            {
                captureManager.CaptureViewModel.PresentViewerCommand.Execute(null);
            };
            // ShowViewer runs last, so every handler is attached before the viewer can report a
            // capture.
            captureManager.ShowViewer();
        }

        /// <summary>
        /// Built on first use only, so the photo icon is loaded from file just once. The list holds
        /// the photo button first and the pending-upload button second. The manager is created with
        /// 16 and 0.
        /// </summary>
        public AMarkupButtonManager GetMarkupButtonManager()
        {
            if (m_oButtonManager == null)
            {
                MarkupButtonPhoto oPhoto = new MarkupButtonPhoto(Mirilix.PDF.Adapter.Adapters.PlatformAdapter.GraphicsAdapter.FromFile(Osx.MarkupButtonPhotoIcon));
                MarkupButtonPendingUpload oPending = new MarkupButtonPendingUpload();

                m_oButtonManager = new MarkupButtonManagerMac(new List<AMarkupButton>() { oPhoto, oPending }, 16, 0); // Mac Implementation
            }

            return m_oButtonManager;
        }
        
        /// <summary>
        /// The alert presenter is created once and the same one is returned to every caller.
        /// </summary>
        public IAlertPresenter GetAlertPresenter()
        {
            if (m_oAlertPresenter == null) m_oAlertPresenter = new AlertPresenterMac();
            return m_oAlertPresenter;
        }

        public DrawSmoothCurve CreateDrawSmoothCurve() { return new DrawSmoothCurveMac(); }
        public AddSignature CreateAddSignature(string pKey) { return null; }

        public ISignalRClient GetSignalRClient() { return null; }

        public AddFileAttachment CreateAddFileAttachment(string pKey) { return new AddFileAttachment(pKey); }
        public ITilingService CreateTilingService() { throw new NotImplementedException(); }
        public IPageRenderer CreatePageRenderer() { return new MacPageRenderer(); }
        public StudioUrlHandlerChooser CreateStudioUrlHandlerChooser() { return new StudioUrlHandlerChooserMac(); }
        public IDialogShowAgainManager CreateDialogShowAgainManager() { return new DialogShowAgainManager(); }
        public IDefaultColors GetDefaultColors() { return new MacDefaultColors(); }
        /// <summary>
        /// The dark icon comes before the light icon in this call. Swapping the arguments swaps the
        /// two themes.
        /// </summary>
        public IThemedIcon CreateThemedIcon(string darkIcon, string lightIcon) { return new ThemedIcon(darkIcon, lightIcon); }
        /// <summary>
        /// Returns a new LightThemeIconCreator each time, rather than this factory, which is itself
        /// an IIconCreator.
        /// </summary>
        public IIconCreator GetLightThemeIconCreator() => new LightThemeIconCreator();
        #endregion

        #region private members

        /// <summary>
        /// The injector is created in the constructor and used by Resolve&lt;T&gt;. The fields
        /// below stay null until the matching getter first runs, and after that they hold the
        /// shared instance.
        /// </summary>
        private TypeInjector m_oInjector;
        private IFileAccessFactory m_oFileAccessFactory;
        private IPreferencesFactory m_oPreferencesFactory;
        private IFileOpenHandler m_oFileOpenHandler;
        private IAlertPresenter m_oAlertPresenter;
        private SearchManager m_oSearchManager;
        private HeaderFooterManager m_oHeaderFooterManager;
        private AppearanceUtility m_oAppearanceUtility;
        private AMarkupButtonManager m_oButtonManager;

        #endregion
    }

    #region RevuRedline

    /// <summary>
    /// Passes the container to PlatformRedlineBase and overrides nothing, so all behavior comes
    /// from the base class.
    /// </summary>
    public class RevuRedline : PlatformRedlineBase
    {
        public RevuRedline(IRedlineContainer pContainer)
            : base(pContainer) { }
    }

    #endregion

    #region RevuFeatures

    /// <summary>
    /// Passes the feature manager to Features and adds no members of its own.
    /// </summary>
    public class RevuFeatures : Features
    {
        public RevuFeatures(IFeatureManager pFeatureManager)
            : base(pFeatureManager) { }
    }

    #endregion

    /// <summary>
    /// Returning true from ShouldPresentNotification asks NSUserNotificationCenter to show every
    /// notification, including those that arrive while the app is frontmost and would otherwise not
    /// be shown.
    /// </summary>
    public class NotificationCenterDelegate : NSUserNotificationCenterDelegate
    {
        public override bool ShouldPresentNotification(NSUserNotificationCenter center, NSUserNotification notification)
        {
            return true;
        }
    }
}

/*
 * Supplies the Mac implementations that shared application code asks for through
 * IPlatformClassFactory. Most members build a new concrete object on every call. A few services
 * are created on first request, kept in fields and returned again on later calls, so every caller
 * shares one instance: the search manager, header/footer manager, appearance utility, file access
 * factory, preferences factory, file open handler, markup button manager and alert presenter. Some
 * members return null or throw NotImplementedException instead of supplying an object. Resolve<T>
 * looks types up in a TypeInjector that the constructor fills. GetDockTabs pairs each dock tab
 * item with a loader delegate that builds and initializes that tab's view for a key.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using SelleTro.Collaboration;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mac.Common.GUI.Toolbars;
using Mac.Common.Menu;
using Platform.Common.Dock.Properties;
using Mirilix.Framework.GUI;
using Mirilix.Tabs.Properties;
using PlatformCommon.Support;
using PlatformCommon.Support.AnnotationDimensions;
using PlatformCommon.Support.ClipBoard;
using PlatformCommon.Support.HeaderFooter;
using PlatformCommon.Support.Search;
using Mac.Common;
using Mac.Common.Factory;
using Mac.Common.FileOpener;
using Mac.Common.Support.Annotations;
using Mac.Common.Support.SignatureComponent;
using Mac.Common.Dock.Properties;
using Mac.Common.Interfaces.UserInterface;
using Mac.Common.MenuHandlers.Properties_Group;
using Mac.Common.Support.AnnotationDimensions;
using Mac.Common.Support.Search;
using Mac.Common.Support.ClipBoard;
using Mac.Common.Support.HeaderFooter;
using Mirilix.Framework.Util;
using SelleTro.Message;
using Mirilix.Framework.Support;
using Mirilix.Framework.Support.Preferences;
using Mirilix.PDF.Database;
using Mirilix.PDF.Sync;
using Mirilix.PDF.Dependencies;
using Mirilix.Core.Utilities;
using TelbeNix;
using Mirilix.Studio.HttpServices;
using Mirilix.Foundation.Core.ButtonBar;
using Mirilix.Foundation.Core.DockTabs;
using SelleTro.Tasks;
using Mac.Common.Interfaces.Measurements;
using Mac.Common.Support.Measurements;
using Mirilix.Studio.Client.SDK;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Application.Annotations;
using Mirilix.Framework.User;
using Mirilix.Framework.Views;
using Mirilix.Framework.Doc.Interface;
using Mirilix.Foundation.Core.Features;
using Mirilix.Core.Application;
using Mirilix.Core.Sync;
using Mirilix.Foundation.Core.FileAccess;
using Mac.Common.Application;
using Mac.Common.Dock;
using Mac.Common.Dock.FileAccess;
using Mac.Common.GUI.Bar;
using Mac.Common.Util;
using Mac.Common.Preferences;
using SelleTro.Notifications;
using Mirilix.Framework;
using PlatformCommon;
using Mirilix.Framework.Menu;
using PlatformCommon.Support.Tokens;
using Mirilix.Framework.Support.DialogShowAgain;
using Mirilix.Cloud.Framework.Interfaces;
using Mac.Common.Interfaces.Layers;
using Mac.Common.Support.Layers;
using Mac.Common.PropertiesPanelNodes;
using static Mirilix.PDF.Adapter.Adapters;
using PlatformCommon.Support.User;
using Mirilix.Studio.Client.SDK.StudioGo;
using Mac.Common.Prompts;
using PlatformCommon.OCR;
using VeldaTix;
using Mirilix.Foundation.Core.Preferences;
using Mirilix.PDF.User.Preferences;
using Mirilix.PDF.Framework.User;
using Mirilix.MacCommon.Properties;
using Mirilix.Apple.Resources;
using SelleTro.Redline;
using PlatformCommon.ClassHandlers.Tokens;
using PlatformCommon.Event;
using PlatformCommon.Support.TimelineData;
using Mirilix.Core.Application.Portfolio;
using Mirilix.Core.Application.Thumbnails;
using Mirilix.PDF.Adapter.Graphics;

namespace ValviDor.Mac
{
    /// <summary>
    /// Factory which contains all Revu specific functions.
    /// </summary>
    public class RevuFactory : IPlatformClassFactory
    {
        /// <summary>
        /// Type registry behind Resolve&lt;T&gt;. It is created and filled only in the constructor,
        /// so every lookup sees the same mappings.
        /// </summary>
        private TypeInjector m_oInjector;

        /// <summary>
        /// Holds the FileAccessFactory property's value. It stays null until the property is first
        /// read, and is kept from then on.
        /// </summary>
        private IFileAccessFactory m_oFileAccessFactory;

        /// <summary>
        /// Holds the PreferencesFactory property's value. It is created on first read and reused
        /// afterwards.
        /// </summary>
        private IPreferencesFactory m_oPreferencesFactory;

        /// <summary>
        /// Holds the handler returned by GetFileOpenHandler. It is created on the first call and
        /// shared by every later caller.
        /// </summary>
        private IFileOpenHandler m_oFileOpenHandler;

        /// <summary>
        /// Holds the presenter returned by GetAlertPresenter. It is created on the first call and
        /// reused afterwards.
        /// </summary>
        private IAlertPresenter m_oAlertPresenter;

        /// <summary>
        /// Holds the shared SearchManager. It stays null until GetSearchManager first runs.
        /// </summary>
        private SearchManager m_oSearchManager;

        /// <summary>
        /// Holds the shared HeaderFooterManager. It is created on the first GetHeaderFooterManager
        /// call.
        /// </summary>
        private HeaderFooterManager m_oHeaderFooterManager;        

        /// <summary>
        /// Holds the shared AppearanceUtility. It is created on the first GetAppearanceUtility
        /// call.
        /// </summary>
        private AppearanceUtility m_oAppearanceUtility;

        /// <summary>
        /// Holds the markup button manager. GetMarkupButtonManager builds it once, with one photo
        /// button.
        /// </summary>
        private AMarkupButtonManager m_oButtonManager;

        /// <summary>
        /// Registers all the types we will be using.
        /// </summary>
        public RevuFactory()
        {
            // The injector must exist before RegisterTypes writes into it, and before any
            // Resolve<T> call reads from it.
            m_oInjector = new TypeInjector();
            RegisterTypes();
        }

        private void RegisterTypes()
        {
            // This is the only mapping added. Resolving any other interface depends on how
            // TypeInjector treats a type that was never registered.
            m_oInjector.Register(typeof(IRecentFileAccess), typeof(RecentFileAccess));
        }

        public AApplicationBase CreateApplication()
        {
            return new RevuApplication();
        }

        /// <summary>
        /// Creates the Revu features.
        /// </summary>
        public AFeatures CreateFeatures()
        {
            // Casts the shared Core application to AApplicationMac to reach its FeatureManager.
            // The cast throws InvalidCastException if Core holds a different application type.
            return new RevuFeatures(((AApplicationMac)AApplicationMac.Core).FeatureManager);
        }

        /// <summary>
        /// Creates a Revu Bar Manager.
        /// </summary>
        public IBarManager CreateBarManager()
        {
            // Builds a new BarManager on every call. Nothing is cached, so two callers get
            // separate managers.
            BarManager oRevuBarManager = new BarManager();
            return oRevuBarManager;
        }

        public ICameraPolicy GetCamera(BBRectangleF pFrame)
        {
            // No camera policy is supplied here. Callers get null whatever frame they pass.
            return null;
        }

        public IFileCapturePolicy GetFileBrowser()
        {
            // No file browser policy is supplied. Callers receive null.
            return null;
        }

        public SearchManager GetSearchManager()
        {
            // Created on the first call only, so every caller works with the same SearchManager
            // and any search state it holds.
            if(m_oSearchManager == null)
            {
                m_oSearchManager = new SearchManager();
            }

            return m_oSearchManager;
        }

        public IHeaderFooterManager GetHeaderFooterManager()
        {
            // Created on the first call only. Later calls return the same instance, typed as
            // IHeaderFooterManager.
            if(m_oHeaderFooterManager == null)
            {
                m_oHeaderFooterManager = new HeaderFooterManager();
            }

            return m_oHeaderFooterManager;
        }

        public Redline CreateRedline(IRedlineContainer pContainer)
        {
            // Builds the Revu subclass of Redline around the given container. Callers receive it
            // through the Redline base type.
            RevuRedline oRevuRedline = new RevuRedline(pContainer);
            return oRevuRedline;
        }

        public IMainThreadInvoker GetMainThreadInvoker()
        {
            // Builds a new invoker each time. No invoker instance is kept between calls.
            return new MainThreadInvoker();
        }

        public IHttpService CreateHttpService()
        {
            throw new NotImplementedException();
        }

        public ISyncFile GetSyncFile(String pLookup)
        {
            throw new NotImplementedException();
        }

        public IConnectorExecutor CreateConnectorExecutorSync()
        {
            throw new NotImplementedException();
        }

        public IPreferenceManager GetPreferenceManager()
        {
            // Builds a new PreferenceManager per call. State held inside one instance is not seen
            // through another.
            return new PreferenceManager();
        }

        public virtual IPreferenceDescriptor GetPreferenceDescriptor()
        {
            // Virtual, so a subclass of this factory can return a different descriptor.
            return new PreferenceDescriptor();
        }

        public IDatabaseDescriptor GetFileAccessDatabaseDescriptor()
        {
            // Builds the Mac descriptor for the file access database, new on every call.
            return new MacFileAccessDatabaseDescriptor();
        }

        public IThumbnailViewModel GetThumbnailViewModel(Int32 pBoxSize)
        {
            // Passes the box size straight to the view info without checking it.
            return new ThumbnailViewInfo(pBoxSize);
        }

        public IThumbnailModel GetThumbnailModel()
        {
            // Builds a new, empty thumbnail model per call.
            return new ThumbnailItem();
        }

        public IMenuWindow GetButtonDropDown()
        {
            return new ButtonBarDropDown();
        }

        public IMenuItem GetMenuSeparator()
        {
            return new NativeMenuSeparator();
        }

        public IFeatureGroup GetFeatureGroup(String pID, String pDisplayString, String pIcon, params String[] pFeatures)
        {
            // Fully qualified to name the FeatureGroup type in Mirilix.PDF.Framework.User. The id,
            // display string, icon and feature list are forwarded in the same order.
            return new Mirilix.PDF.Framework.User.FeatureGroup(pID, pDisplayString, pIcon, pFeatures);
        }

        public IMenuWindow GetMenuWindow(String pTitle)
        {
            // Builds a native menu with the given title, new on every call.
            return new NativeMenu(pTitle);
        }

        public IMenuWindow GetContextMenu()
        {
            return new NativeContextMenu();
        }

        public IMenuItem GetMenuItem(String pDisplayString, String pImage, IKeyboardShortCut pKeyCode, EventHandler pAction)
        {
            // Forwards the display string, image, shortcut and action to a new native menu item
            // without changes.
            return new NativeMenuItem(pDisplayString, pImage, pKeyCode, pAction);
        }

        public IPropertiesViewModel GetPropertiesViewModel()
        {
            // Builds a new properties view model each call.
            return new PropertiesViewModel();
        }

        public IReachability Reachability
        {
            get{ throw new NotImplementedException(); }
        }

        public INotificationCenter NotificationCenter 
        {
            get { throw new System.NotImplementedException(); }
        }

        public ICloudAccountAuthenticator CloudAccountAuthenticator
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public ITaskFactory TaskFactory 
        {
            // Each read of this property builds a new BBTaskFactory. Reading it twice gives two
            // different factories.
            get { return new BBTaskFactory(); }
        }

        public IMessenger Messenger
        {
            get { throw new NotImplementedException(); }
        }

        public IExternalFileOpener GetExternalFileOpener()
        {
            // Builds the Mac external file opener, new on each call.
            return new ExternalFileOpenerMac();
        }

        /// <summary>
        /// Create a collection of tabs that appear in the dock.
        /// </summary>
        public Mirilix.Foundation.Core.DockTabs.IDockTabs GetDockTabs()
        {
            #region Thumbnails Tab Load
            
            // Each of the ten loaders follows one pattern: it takes the tab key, builds the tab
            // view, calls Initialize with that key and null, and returns the view. The items built
            // below hold these delegates.
            DockTabLoader oThumbnailLoader = delegate(string pKey)
                {
                    global::Mac.Common.Docks.Thumbnails.ThumbnailTab oThumbTab = new global::Mac.Common.Docks.Thumbnails.ThumbnailTab();
                    oThumbTab.Initialize(pKey, null);
                    return oThumbTab;
                };
            #endregion

            #region Properties Tab Load

            // Builds the properties tab view for the key it is given.
            DockTabLoader oPropertiesLoader = delegate(string pKey)
                {
                    global::Mac.Common.Dock.Properties.PropertiesTab oPropertiesTab = new global::Mac.Common.Dock.Properties.PropertiesTab();
                    oPropertiesTab.Initialize(pKey, null);
                    return oPropertiesTab;
                };
            #endregion

            #region Markups List Tab Load

            // Builds the markup list tab view for the key it is given.
            DockTabLoader oMarkupListLoader = delegate(string pKey)
                {
                    MarkupListTab oMarkupListTab = new MarkupListTab();
                    oMarkupListTab.Initialize(pKey, null);
                    return oMarkupListTab;
                };
            #endregion

            #region Bookmarks Tab Load

            // Builds the bookmarks tab view for the key it is given.
            DockTabLoader oBookmarksLoader = delegate(string pKey)
                {
                    BookmarksTab oBookmarksTab = new BookmarksTab();
                    oBookmarksTab.Initialize(pKey, null);
                    return oBookmarksTab;
                };
            #endregion

            #region Tool Chest Tab Load

            // Builds the tool chest tab view for the key it is given.
            DockTabLoader oToolChestLoader = delegate(string pKey)
                {
                    ToolChestTab oToolChestTab = new ToolChestTab();
                    oToolChestTab.Initialize(pKey, null);
                    return oToolChestTab;
                };
            #endregion

            #region File Access Tab Load

            // Builds the file access tab view for the key it is given.
            DockTabLoader oFileAccessLoader = delegate(string pKey)
                {
                    FileAccessTab oFileAccessTab = new FileAccessTab();
                    oFileAccessTab.Initialize(pKey, null);
                    return oFileAccessTab;
                };
            #endregion

            #region Measurements Tab Load

            // Builds the measurements tab view. This delegate is passed as the loader of the
            // Measurements item below.
            DockTabLoader oMeasurementsTab = delegate(string pKey)
                {
                    MeasurementsTab oMeasurementTab = new MeasurementsTab();
                    oMeasurementTab.Initialize(pKey, null);
                    return oMeasurementTab;
                };
            #endregion

            #region Search Tab Load

            // Builds the search tab view for the key it is given.
            DockTabLoader oSearchLoader = delegate(string pKey)
                {
                    SearchTab oSearchTab = new SearchTab();
                    oSearchTab.Initialize(pKey, null);
                    return oSearchTab;
                };
            #endregion

            #region Studio Tab Load

            // Builds the studio tab view for the key it is given.
            DockTabLoader oStudioLoader = delegate(string pKey)
                {
                    StudioTab oStudioTab = new StudioTab();
                    oStudioTab.Initialize(pKey, null);
                    return oStudioTab;
                };
            #endregion

            #region Layers Tab Load

            // Builds the layers tab view for the key it is given.
            DockTabLoader oLayersLoader = delegate(string pKey)
                {
                    LayersTab oLayersTab = new LayersTab();
                    oLayersTab.Initialize(pKey, null);
                    return oLayersTab;
                };
            #endregion

            #region Markups Items and Collection

            

            // A new Mac DockTabs collection is built on each call. GetDockTabs keeps nothing, so
            // each call produces a separate set of tabs.
            IDockTabs oDockTabs = new global::Mac.Common.Dock.DockTabs();
            

            #region Thumbnail Tab Item

            // Arguments in order: the key string, the localized title, the icon resource, an
            // AppKit key value, a second string equal to the key, false, and the loader delegate.
            // The other nine items use the same shape.
            IDockTabItem oThumbnailItem = new ADockTabs.DockTabItem(
                "Thumbnails",
                Mirilix.Apple.Resources.Resources.StrThumbnails,
                ResourcesMac.Thumbnails,
                AppKit.NSKey.Function,
                "Thumbnails",
                false,
                oThumbnailLoader
                );

            #endregion

            #region Properties Tab Item

            // Uses the Properties key and title, with the properties loader.
            IDockTabItem oPropertiesItem = new ADockTabs.DockTabItem(
                "Properties",
                Mirilix.Apple.Resources.Resources.StrProperties,
                ResourcesMac.PropertiesTab,
                AppKit.NSKey.Command,
                "Properties",
                false,
                oPropertiesLoader
                );

            #endregion

            #region Markups List Tab Item

            // The MarkupList, Bookmarks, Tool Chest and Layers items all pass AppKit.NSKey.M.
            // FileAccess, Measurements and Search all pass AppKit.NSKey.F.
            IDockTabItem oMarkupListItem = new ADockTabs.DockTabItem(
                "MarkupList",
                Mirilix.Apple.Resources.Resources.StrMarkups,
                ResourcesMac.MarkupsList,
                AppKit.NSKey.M,
                "MarkupList",
                false,
                oMarkupListLoader
                );

            #endregion

            #region Bookmarks Tab Item

            // Built with the Bookmarks key and the bookmarks loader.
            IDockTabItem oBookmarkTabItem = new ADockTabs.DockTabItem(
                "Bookmarks",
                Mirilix.Apple.Resources.Resources.StrBookmarks,
                ResourcesMac.Bookmarks,
                AppKit.NSKey.M,
                "Bookmarks",
                false,
                oBookmarksLoader
                );

            #endregion

            #region Tool Chest Tab Item

            // This key contains a space. The identical string "Tool Chest" must be passed to
            // Initialize below.
            IDockTabItem oToolChestItem = new ADockTabs.DockTabItem(
                "Tool Chest",
                Mirilix.Apple.Resources.Resources.StrToolChest,
                ResourcesMac.ToolChest,
                AppKit.NSKey.M,
                "Tool Chest",
                false,
                oToolChestLoader
                );

            #endregion

            #region File Access Tab Item

            // Built with the FileAccess key and the file access loader.
            IDockTabItem oFileAccessItem = new ADockTabs.DockTabItem(
                "FileAccess",
                Mirilix.Apple.Resources.Resources.StrFileAccess,
                ResourcesMac.FileAccess,
                AppKit.NSKey.F,
                "FileAccess",
                false,
                oFileAccessLoader
                );

            #endregion

            #region Measurements Tab Item

            // Built with the Measurements key and the oMeasurementsTab loader delegate.
            IDockTabItem oMeasurementsItem = new ADockTabs.DockTabItem(
                "Measurements",
                Mirilix.Apple.Resources.Resources.StrMeasurements,
                ResourcesMac.MeasurementTab,
                AppKit.NSKey.F,
                "Measurements",
                false,
                oMeasurementsTab
                );

            #endregion

            #region Search Tab Item

            // Built with the Search key; its title comes from StrFeatureSearch.
            IDockTabItem oSearchItem = new ADockTabs.DockTabItem(
                "Search",
                Mirilix.Apple.Resources.Resources.StrFeatureSearch,
                ResourcesMac.SearchTab,
                AppKit.NSKey.F,
                "Search",
                false,
                oSearchLoader
                );

            #endregion

            #region Studio Tab Item

            // Built with the Studio key and AppKit.NSKey.C.
            IDockTabItem oStudioItem = new ADockTabs.DockTabItem(
                "Studio",
                Mirilix.Apple.Resources.Resources.StrStudio,
                ResourcesMac.Studio,
                AppKit.NSKey.C,
                "Studio",
                false,
                oStudioLoader
                );

            #endregion

            #region Layer Tab Item

            // Built with the Layers key and the layers loader.
            IDockTabItem oLayersItem = new ADockTabs.DockTabItem(
                "Layers",
                Mirilix.Apple.Resources.Resources.StrLayers,
                ResourcesMac.Layers,
                AppKit.NSKey.M,
                "Layers",
                false,
                oLayersLoader
                );

            #endregion

            // Each call pairs an item with the key string it was built with. MarkupList is
            // registered before Properties here, unlike the order in which the items were built
            // above.
            oDockTabs.Initialize("Thumbnails", oThumbnailItem);
            oDockTabs.Initialize("MarkupList", oMarkupListItem);
            oDockTabs.Initialize("Properties", oPropertiesItem);
            oDockTabs.Initialize("Bookmarks", oBookmarkTabItem);
            oDockTabs.Initialize("Tool Chest", oToolChestItem);
            oDockTabs.Initialize("FileAccess", oFileAccessItem);
            oDockTabs.Initialize("Measurements", oMeasurementsItem);
            oDockTabs.Initialize("Search", oSearchItem);
            oDockTabs.Initialize("Studio", oStudioItem);
            oDockTabs.Initialize("Layers", oLayersItem);
            
            #endregion

            // Returns all ten tabs registered in the collection.
            return oDockTabs;
        }

        public IPlatformColumnDrawer CreateColumnDrawer()
        {
            // Builds a new Mac column drawer per call.
            return new ColumnDrawerMac();
        }

        public IAnnotationNode CreateAnnotationNode(AnnotationMarkup pAnnotation)
        {
            // Wraps the given annotation in a new Mac node.
            return new MacAnnotationNode(pAnnotation);
        }

        public ISectionNode CreateSectionNode(List<INode> pChildren, AMarkupColumn pColumn, String pKey)
        {
            // Forwards the children list, column and key to a new Mac section node.
            return new MacSectionNode(pChildren, pColumn, pKey);
        }

        public IFilePropertiesNode GetFilePropertiesNode()
        {
            // Reads the annotation property provider through AApplicationBase.Core, without the
            // AApplicationMac cast used in GetGeneralPropertiesNode.
            return new FilePropertiesNode(AApplicationBase.Core.AnnotationPropertyProvider);
        }

        public ICustomPropertiesNode GetCustomPropertiesNode()
        {
            return new CustomPropertiesNode();
        }

        public IFileAttachmentsNode GetFileAttachmentsNode()
        {
            return new FileAttachmentNode();
        }

        public IGeneralPropertiesNode GetGeneralPropertiesNode()
        {
            // Casts Core to AApplicationMac before reading AnnotationPropertyProvider. The cast
            // throws if Core holds a different application type.
            return new GeneralPropertiesNode(((AApplicationMac)AApplicationMac.Core).AnnotationPropertyProvider);
        }

        public IAppearancePropertiesNode GetAppearancePropertiesNode()
        {
            return new AppearancePropertiesNode();
        }

        public IMultiAnnotationAppearancePropertiesNode GetMultiAnnotationPropertiesNode()
        {
            return new MultiAnnotationAppearancePropertiesPanelNode();
        }

        public ILayoutPropertiesNode GetLayoutPropertiesNode()
        {
            return new LayoutPropertiesNode();
        }

        public IOptionsNode GetOptionsNode()
        {
            return new OptionsNode();
        }

        public IAnnotationPropertyProvider GetAnnotationPropertyProvider()
        {
            // Builds a new provider around Redline.Core's BatchAnnotationManager on every call.
            // Redline.Core must already be set when this runs.
            return new AnnotationPropertyProviderMac(Redline.Core.BatchAnnotationManager);
        }

        public IAppearanceUtility GetAppearanceUtility()
        {
            // Created on the first call and then returned to every caller.
            if(m_oAppearanceUtility == null)
            {
                m_oAppearanceUtility = new AppearanceUtility();
            }

            return m_oAppearanceUtility;
        }

        public ISyncDataStore GetSyncDataStore()
        {
            // Builds a new sync data store each call.
            return new SyncDataStore();
        }

        public ISyncConnection GetSyncConnection()
        {
            // Builds a new sync connection each call.
            return new SyncConnection();
        }

        public IFileAccessFactory FileAccessFactory
        {
            get{
                // Created on the first read of the property. All later reads return the same
                // FileAccessFactoryMac.
                if (m_oFileAccessFactory == null)
                    m_oFileAccessFactory = new FileAccessFactoryMac();
                return m_oFileAccessFactory;
            }
        }

        public IPreferencesFactory PreferencesFactory
        {
            get{
                // Created on the first read of the property. All later reads return the same
                // PreferencesFactoryMac.
                if (m_oPreferencesFactory == null)
                    m_oPreferencesFactory = new PreferencesFactoryMac();
                return m_oPreferencesFactory;
            }
        }

        /// <summary>
        /// Always reads true. The setter discards the assigned value, so assigning false has no
        /// effect.
        /// </summary>
        public Boolean ShouldBlend
        {
            get
            {
                return true;
            }
            set
            {
                // do nothing
            }
        }

        public IFileOpenHandler GetFileOpenHandler()
        {
            if(m_oFileOpenHandler == null)
            {
                // Created on the first call and shared by every later caller.
                m_oFileOpenHandler = new FileOpenHandlerMac();
            }

            return m_oFileOpenHandler;
        }

        public T Resolve<T>() where T : class
        {
            // Passes true to the injector. IRecentFileAccess is the only interface registered in
            // RegisterTypes.
            return m_oInjector.Resolve<T>(true);
        }

        public IReplyNode CreateReplyNode(AnnotationMarkup pAnnotation)
        {
            // Wraps the given annotation in a new Mac reply node.
            return new MacReplyNode(pAnnotation);
        }

        public IBBPasteboard GetPasteboard()
        {
            // Builds a new pasteboard wrapper per call.
            return new PasteboardMac();
        }

        public IGroupNode CreateGroupNode(AnnotationMarkup pAnnotation, Mirilix.PDF.Annotations.GroupNestingNode pNode)
        {
            // Takes the same arguments as CreateSubGroupNode but builds a MacGroupNode rather than
            // a MacSubGroupNode.
            return new MacGroupNode(pAnnotation, pNode);
        }

        public IGroupNode CreateSubGroupNode(AnnotationMarkup pAnnotation, GroupNestingNode pNode)
        {
            // Builds the sub-group variant from the same annotation and nesting node.
            return new MacSubGroupNode(pAnnotation, pNode);
        }

        public IAInteractionPolicy CreateAInteractionPolicy(AInteractionBase pInteraction)
        {
            // Wraps the given interaction in a new Mac policy.
            return new AInteractionPolicyMac(pInteraction);
        }
            
        public CaptureColumn CreateMarkupListCaptureColumn(String pName, String pSerializationKey, Int32 pWidth, Boolean pVisible)
        {
            // Forwards the name, serialization key, width and visibility to a new Mac capture
            // column.
            return new CaptureColumnMac(pName, pSerializationKey, pWidth, pVisible);
        }

        public void PresentViewer(IDocumentCanvasCore pDocumentCanvas, AnnotationMarkup pAnnMarkup)
        {
            // Each call builds a new capture manager in the Undefined state, bound to the canvas,
            // the current DocumentViewManager view and the markup. The handlers are attached
            // before ShowViewer runs.
            CaptureManagerMac oMac = new CaptureManagerMac(CaptureStateEnum.Undefined, pDocumentCanvas, AApplicationMac.Core.DocumentViewManager.View, pAnnMarkup);

            // A captured photo is attached to the markup as ".jpg" through Redline.Core's batch
            // annotation manager. The call passes true as its last argument.
            oMac.OnImageCaptured += delegate(String pFilePath)
                {
                    CaptureSupport.AttachMediaFromCameraToMarkup(pAnnMarkup, pFilePath, ".jpg", Redline.Core.BatchAnnotationManager, true);
                };

            // A captured video is attached the same way as a photo, but as ".mp4".
            oMac.OnVideoCaptured += delegate(String pFilePath)
                {
                    CaptureSupport.AttachMediaFromCameraToMarkup(pAnnMarkup, pFilePath, ".mp4", Redline.Core.BatchAnnotationManager, true);
                };

            // Assigned with = rather than +=, so it replaces any earlier handler. It runs the view
            // model's PresentViewerCommand with a null parameter.
            oMac.OnCaptureSuccess = delegate
                {
                    oMac.CaptureViewModel.PresentViewerCommand.Execute(null);
                };

            oMac.ShowViewer();
        }

        public AMarkupButtonManager GetMarkupButtonManager()
        {
            if (m_oButtonManager == null)
            {
                // Built only once. It loads the photo icon, wraps it in a MarkupButtonPhoto, and
                // gives the manager a list holding that single button, with 16 and 0 as the
                // remaining arguments.
                var oPhotoIcon = PlatformAdapter.GraphicsAdapter.FromFile(ResourcesMac.MarkupButtonPhotoIcon);
                var oMarkupPhoto = new MarkupButtonPhoto(oPhotoIcon);
                m_oButtonManager = new MarkupButtonManagerMac(
                    new List<AMarkupButton>(new AMarkupButton[] { oMarkupPhoto }), 16, 0);
            }

            return m_oButtonManager;
        }

        public IAlertPresenter GetAlertPresenter()
        {
            if (m_oAlertPresenter == null)
            {
                // Created on the first call and reused afterwards.
                m_oAlertPresenter = new AlertPresenterMac();
            }

            return m_oAlertPresenter;
        }

        public DrawSmoothCurve CreateDrawSmoothCurve()
        {
            // Builds a new Mac smooth-curve drawer per call.
            return new DrawSmoothCurveMac();
        }

        public AddSignature CreateAddSignature(String pKey)
        {
            // Returns null for any key, so callers get no signature tool from this factory.
            return null;
        }

        public ISignalRClient GetSignalRClient()
        {
            // Returns null, so callers get no SignalR client from this factory.
            return null;
        }

        public AddFileAttachment CreateAddFileAttachment(String pKey)
        {
            // Builds a new file attachment tool for the given key.
            return new AddFileAttachment(pKey);
        }

        public ITilingService CreateTilingService()
        {
            throw new NotImplementedException();
        }

        public IPageRenderer CreatePageRenderer()
        {
            // Builds a new Mac page renderer per call.
            return new MacPageRenderer();
        }

        public Mirilix.Core.Application.StudioUrlHandlerChooser CreateStudioUrlHandlerChooser()
        {
            // Builds the Mac chooser for Studio URL handlers.
            return new StudioUrlHandlerChooserMac();
        }

        public IDialogShowAgainManager CreateDialogShowAgainManager()
        {
            // Builds a new dialog-show-again manager per call.
            return new DialogShowAgainManager();
        }
    }
}

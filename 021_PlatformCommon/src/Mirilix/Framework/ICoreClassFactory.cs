/*
 * Single factory through which shared code gets platform objects: menus and menu items,
 * property-panel nodes and models, thumbnail models, sync stores and connections, preference
 * access, HTTP and notification services. Methods named Create or Get return instances, while
 * properties expose services such as the task factory and messenger. Resolve offers a generic
 * lookup for any other reference type. IRedlineContainer returns this factory from GetFactory, and
 * CreateRedline takes a container back, so the two are used together.
 */
using System;

using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.Thumbnails;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Menu;
using Mirilix.PDF;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Sync;
using Mirilix.Tabs.Properties;

namespace Mirilix.Framework
{
    public interface ICoreClassFactory
    {
        Redline CreateRedline(IRedlineContainer pContainer);

        IMainThreadInvoker GetMainThreadInvoker();

        Mirilix.Studio.HttpServices.IHttpService CreateHttpService();

        IReachability Reachability { get; }

        ISyncFile GetSyncFile(string pLookup);

        Mirilix.Foundation.Core.Preferences.IPreferenceManager GetPreferenceManager();

        SelleTro.Redline.IPreferenceDescriptor GetPreferenceDescriptor();

        IThumbnailViewModel GetThumbnailViewModel(int pBoxSize);

        IThumbnailModel GetThumbnailModel();

        SelleTro.Notifications.INotificationCenter NotificationCenter { get; }

        Mirilix.Framework.Doc.Interface.ICloudAccountAuthenticator CloudAccountAuthenticator { get; }

        SelleTro.Tasks.ITaskFactory TaskFactory { get; }

        SelleTro.Message.IMessenger Messenger { get; }

        IMenuWindow GetButtonDropDown();

        IMenuItem GetMenuSeparator();

        /// <summary>
        /// pFeatures is a params array, so any number of feature keys may be passed, including
        /// none, which gives an empty array.
        /// </summary>
        IFeatureGroup GetFeatureGroup(string pID, string pDisplayString, string pIcon, params string[] pFeatures);

        IMenuWindow GetMenuWindow(string pTitle);

        IMenuWindow GetContextMenu();

        IMenuItem GetMenuItem(string pDisplayString, string pImage, IKeyboardShortCut pKeyCode, EventHandler pAction);

        IPropertiesViewModel GetPropertiesViewModel();

        IFilePropertiesNode GetFilePropertiesNode();

        ICustomPropertiesNode GetCustomPropertiesNode();

        IFileAttachmentsNode GetFileAttachmentsNode();

        IGeneralPropertiesNode GetGeneralPropertiesNode();

        IAppearancePropertiesNode GetAppearancePropertiesNode();

        PlatformCommon.IMultiAnnotationAppearancePropertiesNode GetMultiAnnotationPropertiesNode();

        ILayoutPropertiesNode GetLayoutPropertiesNode();

        IOptionsNode GetOptionsNode();

        IAnnotationPropertyProvider GetAnnotationPropertyProvider();

        IAppearanceUtility GetAppearanceUtility();

        Mirilix.Core.Sync.ISyncDataStore GetSyncDataStore();

        ISyncConnection GetSyncConnection();

        Mirilix.Framework.User.IFileOpenHandler GetFileOpenHandler();

        IDatabaseDescriptor GetFileAccessDatabaseDescriptor();

        /// <summary>
        /// The class constraint limits lookups to reference types; a struct cannot be requested.
        /// </summary>
        T Resolve<T>() where T : class;

        Mirilix.Foundation.Core.FileAccess.IFileAccessFactory FileAccessFactory { get; }

        Mirilix.PDF.User.Preferences.IPreferencesFactory PreferencesFactory { get; }

        /// <summary>
        /// The only settable member; every other member is read-only or a method.
        /// </summary>
        bool ShouldBlend { get; set; }

        PlatformCommon.IExternalFileOpener GetExternalFileOpener();
    }
}

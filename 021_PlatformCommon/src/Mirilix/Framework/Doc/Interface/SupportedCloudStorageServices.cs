/*
 * Static registry of display info for each loaded service, kept both as a list for ordering and as
 * a dictionary keyed by service name.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.PDF.Util;

namespace Mirilix.Framework.Doc.Interface
{
    public static class SupportedCloudStorageServices
    {
        private static List<CloudStorageServiceInfo> s_oSupportedServices;
        private static Dictionary<string, CloudStorageServiceInfo> s_oServiceMapping;

        static SupportedCloudStorageServices()
        {
             s_oSupportedServices = new List<CloudStorageServiceInfo>();
             s_oServiceMapping = new Dictionary<string, CloudStorageServiceInfo>();
        }

        /// <summary>
        /// Both icons are loaded from their files when the service registers, and a name already
        /// present makes Dictionary.Add throw.
        /// </summary>
        public static void Register(string pName, string pImageFile, string pPinnedFolderImage)
        {
            var info = new CloudStorageServiceInfo { Name = pName, 
                                                     Icon = Mirilix.PDF.Adapter.Adapters.PlatformAdapter.GraphicsAdapter.FromFile(pImageFile), 
                                                     PinnedFolderIcon = Mirilix.PDF.Adapter.Adapters.PlatformAdapter.GraphicsAdapter.FromFile(pPinnedFolderImage) };
            
            s_oSupportedServices.Add(info);
            s_oServiceMapping.Add(pName, info);
        }

        public static List<CloudStorageServiceInfo> SupportedServices
        {
            get { return s_oSupportedServices; }
        }

        public static Dictionary<string, CloudStorageServiceInfo> SupportedServicesMapping
        {
            get { return s_oServiceMapping; }
        }

        public static void OrderServicesByName()
        {
            // Replaces the list with a new sorted one; the dictionary is unchanged, and a list
            // obtained earlier from SupportedServices keeps its old order.
            s_oSupportedServices = s_oSupportedServices.OrderBy(arg => arg.Name).ToList();
        }
    }
}

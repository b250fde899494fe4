/*
 * Maps a location filter type to a delegate that narrows a document list. All, and any
 * unrecognised value through the default label, keep everything, while Device and Offline both
 * keep only documents on the device.
 */
using Mirilix.Core.Framework;
using Mirilix.Framework.Doc.Interface;
using System.Collections.Generic;
using Platform.Common;
using Mirilix.Core.PDF;
using SelleTro;
using Mirilix.Apple.PDF;

namespace PlatformCommon
{
    public static class LocationFilter
    {
        public static DocumentFilter GetLocationFilter(DocManagerLocationFilterType pType)
        {
            switch (pType)
            {
                default:
                case DocManagerLocationFilterType.All:
                    return FilterAllDocuments;

                case DocManagerLocationFilterType.Device:
                    return FilterOnDeviceDocuments;

                case DocManagerLocationFilterType.Offline:
                    return FilterOnDeviceDocuments;
            }
        }

        public static List<ACloudStorageDocument> FilterAllDocuments(List<ACloudStorageDocument> pOriginalDocuments)
        {
            // Returns the same list instance, whereas the on-device filter builds a new list
            // through FindAll.
            return pOriginalDocuments;
        }

        public static List<ACloudStorageDocument> FilterOnDeviceDocuments(List<ACloudStorageDocument> pOriginalDocuments)
        {
            return pOriginalDocuments.FindAll(d => d.IsLocal);
        }
    }
}

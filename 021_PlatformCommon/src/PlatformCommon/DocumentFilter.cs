/*
 * Filter callback that takes a list of cloud storage documents and returns a resulting list.
 */
using System.Collections.Generic;
using Mirilix.Framework.Doc.Interface;

namespace PlatformCommon
{
    public delegate List<ACloudStorageDocument> DocumentFilter(List<ACloudStorageDocument> pOriginalList);
}

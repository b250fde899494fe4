/*
 * Callback that reports a connection error for a given cloud storage account.
 */
using Mirilix.Framework.Doc.Interface;

namespace PlatformCommon
{
	public delegate void ConnectionErrorHandler(ACloudStorageAccount pService);
}

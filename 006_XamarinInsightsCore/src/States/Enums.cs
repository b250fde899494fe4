/*
 * Enumerations for compression and network state; Device compresses for every CompressionMode
 * except Decompress.
 */
namespace Xamarin.InsightsCore.States
{
	internal enum CompressionType
	{
		None,
		GZip
	}

	internal enum CompressionMode
	{
		Uncompressed,
		Compress,
		Decompress
	}

	internal enum FuzzyNetworkState
	{
		Unlimited,
		Limited,
		Disconnected
	}
}

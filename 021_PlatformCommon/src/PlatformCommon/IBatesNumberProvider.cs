/*
 * Bates numbering settings: digit count, start number, prefix and suffix.
 */
namespace PlatformCommon
{
	public interface IBatesNumberProvider
	{	
		int BatesDigits { get; set; }
		int BatesStart { get; set; }
		string BatesPrefix { get; set; }
		string BatesSuffix { get; set; }
	}
}

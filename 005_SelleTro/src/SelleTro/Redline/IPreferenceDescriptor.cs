/*
 * Exposes a read-only PreferenceLocation string that describes where a preference belongs.
 */
namespace SelleTro.Redline
{
	public interface IPreferenceDescriptor
	{
		string PreferenceLocation
		{
			get;
		}
	}
}

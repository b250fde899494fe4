/*
 * Declares a profile with a stored profile name and a display name.
 */
namespace Mirilix.Foundation.Core
{
	public interface IProfileItem
	{
		string ProfileName { get; }
		
		string DisplayName { get; }
	}
}

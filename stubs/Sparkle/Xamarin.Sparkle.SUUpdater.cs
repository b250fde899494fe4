// Stand-in for Xamarin.Sparkle (the Sparkle updater). The project only imports this namespace
// (019 ToolChestMac.cs); the updater it calls is XamarinMac.Sparkle.SUUpdater, so the type here is empty.
using Foundation;

namespace Xamarin.Sparkle
{
	/// <summary>Keeps the namespace in existence for its `using`; nothing calls it.</summary>
	public class SUUpdater : NSObject
	{
	}
}

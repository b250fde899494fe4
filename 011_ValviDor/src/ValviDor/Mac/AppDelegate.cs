/*
 * Registers AppDelegateBase's behavior with Objective-C under the name AppDelegate.
 */
using Foundation;
using Mac.Common.Application;

namespace ValviDor.Mac
{
    [Register("AppDelegate")]
    public class AppDelegate : AppDelegateBase
    {
        public AppDelegate() : base()
        {
        }
    }
}

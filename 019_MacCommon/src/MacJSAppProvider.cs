/*
 * Gives the Apple JavaScript app provider the platform name "Mac".
 */
using PlatformCommon;
namespace Mac.Common
{
    public class MacJSAppProvider : AAppleJSAppProvider
    {
        public override string Platform => "Mac";
    }
}

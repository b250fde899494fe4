/*
 * Creates themed icons that use the light image for both variants and ignore the dark one.
 */
using PlatformCommon;
using PlatformCommon.Framework;

namespace Mac.Common.UI.Icons
{
    public class LightThemeIconCreator : IIconCreator
    {
        public IThemedIcon CreateThemedIcon(string darkIcon, string lightIcon)
        {
            return new ThemedIcon(lightIcon, lightIcon, null);
        }
    }
}

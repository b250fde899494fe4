/*
 * SKSvgImages source that maps each requested name to its dark or light variant according to
 * DefaultColors.Singleton.IsDark at lookup time.
 */
using Mirilix.Core.Image;
using ElriLio.UIControls;
using SkiaSharp.Extended.Svg;

namespace Mac.Common
{
    public class ThemeSKSvgImages : SKSvgImages
    {
        protected override string GetFullName(string name) => DefaultColors.Singleton.IsDark
            ? ThemeIdentifier.ToDark(name)
            : ThemeIdentifier.ToLight(name);
    }
}

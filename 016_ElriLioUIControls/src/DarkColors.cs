/*
 * The dark theme's surfaces step up from near-black. UIBackground is (30,32,34), then
 * UIForeground, Canvas, ControlFill and Disabled, up to ControlOutline at (90,92,94). White is
 * used for text and icons. Brand and interaction colors come unchanged from BaseColors.
 */
using AppKit;

namespace ElriLio.UIControls
{
    public class DarkColors : BaseColors
    {
        public override NSColor Canvas { get; } = NSColor.FromRgb(50, 52, 54); //#323436
        public override NSColor ControlFill { get; } = NSColor.FromRgb(60, 62, 64); //#3c3e40
        public override NSColor ControlOutline { get; } = NSColor.FromRgb(90, 92, 94); //#5a5c5e
        public override NSColor ErrorOutline { get; } = NSColor.FromRgb(255, 0, 0); // #ff0000
        public override NSColor Disabled { get; } = NSColor.FromRgb(70, 72, 74); //#46484a
        public override NSColor Icon { get; } = NSColor.FromRgb(255, 255, 255); //#ffffff
        public override NSColor PrimaryText { get; } = NSColor.FromRgb(255, 255, 255); //#ffffff
        public override NSColor RecessedUI { get; } = NSColor.FromRgb(0, 0, 0); //#000000
        public override NSColor UIBackground { get; } = NSColor.FromRgb(30, 32, 34); //#1e2022
        public override NSColor UIForeground { get; } = NSColor.FromRgb(45, 47, 49); //#2d2f31
    }
}

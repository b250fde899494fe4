/*
 * The light theme uses warm off-whites. UIForeground (250,250,240) is lightest, then UIBackground,
 * ControlFill, Canvas, ControlOutline and RecessedUI (equal), down to Disabled (170,170,160). Text
 * and icons are black.
 */
using AppKit;

namespace ElriLio.UIControls
{
    public class LightColors : BaseColors
    {
        public override NSColor Canvas { get; } = NSColor.FromRgb(210, 210, 200); //#d2d2c8
        public override NSColor ControlFill { get; } = NSColor.FromRgb(220, 220, 210); //#dcdcd2
        public override NSColor ControlOutline { get; } = NSColor.FromRgb(200, 200, 190); //#c8c8be
        public override NSColor ErrorOutline { get; } = NSColor.FromRgb(255, 0, 0); // #ff0000
        public override NSColor Disabled { get; } = NSColor.FromRgb(170, 170, 160); //#aaaaa0
        public override NSColor Icon { get; } = NSColor.FromRgb(0, 0, 0); //#000000
        public override NSColor PrimaryText { get; } = NSColor.FromRgb(0, 0, 0); //#000000
        public override NSColor RecessedUI { get; } = NSColor.FromRgb(200, 200, 190); //#c8c8be
        public override NSColor UIBackground { get; } = NSColor.FromRgb(240, 240, 230); //#f0f0e6
        public override NSColor UIForeground { get; } = NSColor.FromRgb(250, 250, 240); //#fafaf0
    }
}

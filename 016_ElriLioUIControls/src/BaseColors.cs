/*
 * A shared color palette. Brand colors are fixed RGB values that every theme inherits. The five
 * interaction shades are one static blue at falling alpha. The surface and text colors are
 * abstract, so each concrete theme such as DarkColors or LightColors must supply them.
 */
using AppKit;

namespace ElriLio.UIControls
{
    public abstract class BaseColors : IColors
    {
        /// <summary>
        /// These are get-only auto-properties with initializers, so each palette instance builds
        /// its own NSColor objects once and returns the same one on every read.
        /// </summary>
        public NSColor White { get; } = NSColor.FromRgb(255, 255, 255); //#ffffff
        public NSColor Black { get; } = NSColor.FromRgb(0, 0, 0); //#000000
        public NSColor Clear { get; } = NSColor.FromDeviceRgba(255, 255, 255, 0); //#ffffff at 0 opacity

        public NSColor MirilixBlue { get; } = NSColor.FromRgb(0, 131, 219); //#0083db
        public NSColor LightBlue { get; } = NSColor.FromRgb(0, 164, 255); //#00a4ff

        public NSColor Green { get; } = NSColor.FromRgb(172, 204, 74); //#accc4a
        public NSColor DarkGreen { get; } = NSColor.FromRgb(98, 127, 42); //#627f2a
        public NSColor LightGreen { get; } = NSColor.FromRgb(224, 255, 95); //#e0ff5f

        public NSColor Red { get; } = NSColor.FromRgb(127, 28, 38); //#7f1c26
        public NSColor LightRed { get; } = NSColor.FromRgb(193, 40, 42); //#c1282a

        public NSColor DarkOrange { get; } = NSColor.FromRgb(255, 114, 0); //#ff7200
        public NSColor Orange { get; } = NSColor.FromRgb(255, 153, 0); //#ff9900
        public NSColor Gold { get; } = NSColor.FromRgb(247, 217, 43); //#f7d92b
        public NSColor YellowColor { get; } = NSColor.FromRgb(255, 255, 0); //#ffff00

        public NSColor Purple { get; } = NSColor.FromRgb(120, 88, 165); //#7858a5
        public NSColor LightPurple { get; } = NSColor.FromRgb(183, 138, 255); //#b78aff

        /// <summary>
        /// The field is static, so it is initialized before any instance initializer below reads
        /// it.
        /// </summary>
        private static readonly NSColor _focused = NSColor.FromRgb(0, 131, 219); //#0083db

        /// <summary>
        /// The alpha falls from selected to plain interaction, so selected rows stay more opaque.
        /// SelectedHover is 0.7, SelectedPress 0.6, Selected 0.5, Hover 0.2 and Press 0.1.
        /// </summary>
        public NSColor SelectedHover { get; } = _focused.ColorWithAlphaComponent(.7f);
        public NSColor SelectedPress { get; } = _focused.ColorWithAlphaComponent(.6f);
        public NSColor Selected { get; } = _focused.ColorWithAlphaComponent(.5f);
        public NSColor Hover { get; } = _focused.ColorWithAlphaComponent(.2f);
        public NSColor Press { get; } = _focused.ColorWithAlphaComponent(.1f);

        /// <summary>
        /// Unlike the other colors, this returns the single static object, so every palette
        /// instance shares it.
        /// </summary>
        public NSColor Focused => _focused;

        /// <summary>
        /// A subclass has to provide all ten of these before it can be instantiated.
        /// </summary>
        public abstract NSColor Canvas { get; }
        public abstract NSColor ControlFill { get; }
        public abstract NSColor ControlOutline { get; }
        public abstract NSColor ErrorOutline { get; }
        public abstract NSColor Disabled { get; }
        public abstract NSColor Icon { get; }
        public abstract NSColor PrimaryText { get; }
        public abstract NSColor RecessedUI { get; }
        public abstract NSColor UIBackground { get; }
        public abstract NSColor UIForeground { get; }
    }
}

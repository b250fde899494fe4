/*
 * The contract for a theme palette. Fixed brand colors, interaction shades and theme-specific
 * surface colors are all exposed as read-only NSColor values. BaseColors implements the shared
 * part, and DarkColors and LightColors fill in the rest.
 */
using AppKit;

namespace ElriLio.UIControls
{
    public interface IColors
    {
        NSColor White { get; }
        NSColor Black { get; }
        NSColor Clear { get; }

        NSColor MirilixBlue { get; }
        NSColor LightBlue { get; }

        NSColor Green { get; }
        NSColor DarkGreen { get; }
        NSColor LightGreen { get; }

        NSColor Red { get; }
        NSColor LightRed { get; }

        NSColor DarkOrange { get; }
        NSColor Orange { get; }
        NSColor Gold { get; }
        NSColor YellowColor { get; }

        NSColor Purple { get; }
        NSColor LightPurple { get; }

        /// <summary>
        /// In BaseColors the five shades below are this color at reduced alpha.
        /// </summary>
        NSColor Focused { get; }

        NSColor SelectedHover { get; }
        NSColor SelectedPress { get; }
        NSColor Selected { get; }
        NSColor Hover { get; }
        NSColor Press { get; }

        /// <summary>
        /// These ten differ per theme and are abstract in BaseColors.
        /// </summary>
        NSColor Canvas { get; }
        NSColor ControlFill { get; }
        NSColor ControlOutline { get; }
        NSColor ErrorOutline { get; }
        NSColor Disabled { get; }
        NSColor Icon { get; }
        NSColor PrimaryText { get; }
        NSColor RecessedUI { get; }
        NSColor UIBackground { get; }
        NSColor UIForeground { get; }
    }
}

/*
 * Style definitions for explorer items and table rows. Each visual state maps to a UIState whose
 * font and colour values are lambdas. Because of that, DefaultColors.Singleton is read each time a
 * value is requested rather than once when the style is built. The explorer item style varies only
 * its ForegroundColor between the normal, hover and selected states.
 */
using System;
using ElriLio.UIControls;
using AppKit;

namespace Mac.Common.UI.View.Studio
{
    public class ExplorerItemStyle : UIStyle
    {
        /// <summary>
        /// Defaults to the system font size.
        /// </summary>
        public ExplorerItemStyle() : this(NSFont.SystemFontSize)
        {}

        /// <summary>
        /// fontSize is captured by every Font lambda, so all three states share one font size.
        /// </summary>
        public ExplorerItemStyle(nfloat fontSize)
        {
            var state = new UIState
            {
                Font = () => NSFont.SystemFontOfSize(fontSize),
                TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
                BackgroundColor = () => DefaultColors.Singleton.DefaultUIForeground,
                ForegroundColor = () => DefaultColors.Singleton.DefaultUIForeground,
            };
            var hover = new UIState
            {
                Font = () => NSFont.SystemFontOfSize(fontSize),
                TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
                BackgroundColor = () => DefaultColors.Singleton.DefaultUIForeground,
                ForegroundColor = () => DefaultColors.Singleton.DefaultHover,
            };
            var selected = new UIState
            {
                Font = () => NSFont.SystemFontOfSize(fontSize),
                TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
                BackgroundColor = () => DefaultColors.Singleton.DefaultUIForeground,
                ForegroundColor = () => DefaultColors.Singleton.DefaultSelection
            };
            AddState(UIStateEnum.None, state);
            AddState(UIStateEnum.Hover, hover);
            AddState(UIStateEnum.Selected, selected);
        }
    }

    /// <summary>
    /// Row style that sets only the background: clear normally and the theme's hover colour under
    /// the pointer. It registers no Selected state.
    /// </summary>
    public class EmptySelectionTableRowStyle : UIStyle
    {
        public EmptySelectionTableRowStyle()
        {
            var state = new UIState
            {
                BackgroundColor = () => DefaultColors.Singleton.ColorTheme.Clear
            };
            var hover = new UIState
            {
                BackgroundColor = () => DefaultColors.Singleton.ColorTheme.Hover
            };
            AddState(UIStateEnum.None, state);
            AddState(UIStateEnum.Hover, hover);
        }
    }
}

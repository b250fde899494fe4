/*
 * Defines the breadcrumb look as four visual states, Normal, Hover, Depressed and Disabled, each
 * given as a UIState. Every colour and font is a lambda, so it is read from
 * DefaultColors.Singleton or Fonts when it is requested rather than fixed when the style is built.
 */
using AppKit;
using Mirilix.Common.Utilities;
using ElriLio.UIControls;
using CoreGraphics;

namespace Mac.Common.UI.View.Studio
{
    public class BreadcrumbStyle : Style
    {
        public BreadcrumbStyle() : base(true)
        {
            var normal = new UIState()
            {
                Font = () => Fonts.DefaultBBFont,
                TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
                BackgroundColor = () => DefaultColors.Singleton.DefaultUIForeground,
                ForegroundColor = () => DefaultColors.Singleton.DefaultControlFill
            };
            // Hover and press differ from Normal only in the fill, which blends the UI foreground
            // with the hover or press colour; the text and the outline stay the same.
            var hover = new UIState()
            {
                Font = () => Fonts.DefaultBBFont,
                TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
                BackgroundColor = () => DefaultColors.Blend(DefaultColors.Singleton.DefaultUIForeground, DefaultColors.Singleton.DefaultHover),
                ForegroundColor = () => DefaultColors.Singleton.DefaultControlFill
            };

            var click = new UIState()
            {
                Font = () => Fonts.DefaultBBFont,
                TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
                BackgroundColor = () => DefaultColors.Blend(DefaultColors.Singleton.DefaultUIForeground, DefaultColors.Singleton.DefaultPress),
                ForegroundColor = () => DefaultColors.Singleton.DefaultControlFill
            };
            // Here fill and outline use the same control colour, so the outline no longer stands
            // out from the fill.
            var disabled = new UIState()
            {
                Font = () => Fonts.DefaultBBFont,
                TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
                BackgroundColor = () => DefaultColors.Singleton.DefaultControlFill,
                ForegroundColor = () => DefaultColors.Singleton.DefaultControlFill
            };
            AddState(UIStateEnum.Normal, normal);
            AddState(UIStateEnum.Hover, hover);
            AddState(UIStateEnum.Depressed, click);
            AddState(UIStateEnum.Disabled, disabled);
        }
    }
}

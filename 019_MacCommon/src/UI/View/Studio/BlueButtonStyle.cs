/*
 * Defines a button look as four UI states that share one system font of the given size, white text
 * and a blue base colour. Every value is a lambda, so fonts and colours are read each time a state
 * is applied, not fixed at construction.
 */
using System;

using AppKit;

using ElriLio.UIControls;

namespace Mac.Common.UI.View.Studio
{
    public class BlueButtonStyle : Style
    {
        public BlueButtonStyle() : this(NSFont.SystemFontSize) {
        }

        public BlueButtonStyle(nfloat fontSize) : base(true) {
            UIState normal = new UIState() {
                Font = () => NSFont.SystemFontOfSize(fontSize),
                TextColor = () => NSColor.White,
                BackgroundColor = () => DefaultColors.Singleton.BBBlue,
                ForegroundColor = () => DefaultColors.Singleton.BBBlue
            };

            // Hover keeps the blue outline but fades the fill to 80% opacity. Pressed fades it
            // further, to 60%.
            UIState highlightStyle = new UIState() {
                Font = () => NSFont.SystemFontOfSize(fontSize),
                TextColor = () => NSColor.White,
                BackgroundColor = () => DefaultColors.Singleton.BBBlue.ColorWithAlphaComponent(0.8f),
                ForegroundColor = () => DefaultColors.Singleton.BBBlue
            };

            UIState pressedStyle = new UIState() {
                Font = () => NSFont.SystemFontOfSize(fontSize),
                TextColor = () => NSColor.White,
                BackgroundColor = () => DefaultColors.Singleton.BBBlue.ColorWithAlphaComponent(0.6f),
                ForegroundColor = () => DefaultColors.Singleton.BBBlue
            };

            // Disabled passes text, fill and outline through DefaultColors.GetDisabledColor
            // instead of using a fixed alpha.
            UIState disabledStyle = new UIState() {
                Font = () => NSFont.SystemFontOfSize(fontSize),
                TextColor = ()=> DefaultColors.GetDisabledColor(NSColor.White),
                BackgroundColor = () => DefaultColors.GetDisabledColor(DefaultColors.Singleton.BBBlue),
                ForegroundColor = () => DefaultColors.GetDisabledColor(DefaultColors.Singleton.BBBlue)
            };

            // Each UIState is registered under its matching UIStateEnum key.
            AddState(UIStateEnum.NORMAL, normal);
            AddState(UIStateEnum.HIGHLIGHTED, highlightStyle);
            AddState(UIStateEnum.PRESSED, pressedStyle);
            AddState(UIStateEnum.DISABLED, disabledStyle);
        }
    }
}

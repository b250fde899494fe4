using Mirilix.Tabs.Properties;
using SelleTro.Attributes;
using VeldaTix;

namespace Platform.Common.Dock.Properties
{
    /// <summary>
    /// Bold, italic, underline and strikethrough toggles of the markup's text; each one is set on its own.
    /// The appearance view model sets each command; a command stays null until then.
    /// </summary>
    public class FontStyle : IFontStyleSubPanel
    {
        public FontStyle()
        {
        }

        [Command(ButtonType = CommandAttribute.CommandButtonType.Toggle, DisplayText = "Bold")]
        public IReactorToggleCommand Bold { get; set; }

        [Command(ButtonType = CommandAttribute.CommandButtonType.Toggle, DisplayText = "Italic")]
        public IReactorToggleCommand Italic { get; set; }

        [Command(ButtonType = CommandAttribute.CommandButtonType.Toggle, DisplayText = "Underline")]
        public IReactorToggleCommand Underline { get; set; }

        [Command(ButtonType = CommandAttribute.CommandButtonType.Toggle, DisplayText = "Strikethrough")]
        public IReactorToggleCommand StrikeThrough { get; set; }
    }
}

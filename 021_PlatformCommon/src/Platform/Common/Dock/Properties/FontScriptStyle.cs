using Mirilix.Tabs.Properties;
using SelleTro.Attributes;
using VeldaTix;

namespace Platform.Common.Dock.Properties
{
    /// <summary>
    /// Superscript and subscript toggles of the markup's text.
    /// The appearance view model sets each command; a command stays null until then.
    /// </summary>
    public class FontScriptStyle : IFontScriptSubPanel
    {
        public FontScriptStyle()
        {
        }

        [Command(ButtonType = CommandAttribute.CommandButtonType.Toggle, DisplayText = "Superscript")]
        public IReactorToggleCommand SuperScript { get; set; }

        [Command(ButtonType = CommandAttribute.CommandButtonType.Toggle, DisplayText = "Subscript")]
        public IReactorToggleCommand SubScript { get; set; }
    }
}

using Mirilix.Tabs.Properties;
using SelleTro.Attributes;
using VeldaTix;

namespace Platform.Common.Dock.Properties
{
    /// <summary>
    /// Horizontal alignment of the markup's text: only one of left, center and right is on.
    /// The appearance view model sets each command; a command stays null until then.
    /// </summary>
    [ToolStrip(StripType = ToolStripAttribute.ToolStripType.RadioGroup)]
    public class HorizontalAlignment : IHorizontalAlignment
    {
        public HorizontalAlignment()
        {
        }

        [Command(ButtonType = CommandAttribute.CommandButtonType.Radio, DisplayText = "Left")]
        public IReactorToggleCommand Left { get; set; }

        [Command(ButtonType = CommandAttribute.CommandButtonType.Radio, DisplayText = "Center")]
        public IReactorToggleCommand Center { get; set; }

        [Command(ButtonType = CommandAttribute.CommandButtonType.Radio, DisplayText = "Right")]
        public IReactorToggleCommand Right { get; set; }
    }
}

using Mirilix.Tabs.Properties;
using SelleTro.Attributes;
using VeldaTix;

namespace Platform.Common.Dock.Properties
{
    /// <summary>
    /// Vertical alignment of the markup's text: only one of top, middle and bottom is on.
    /// The appearance view model sets each command; a command stays null until then.
    /// </summary>
    [ToolStrip(StripType = ToolStripAttribute.ToolStripType.RadioGroup)]
    public class VerticalAlignment : IVerticalAlignment
    {
        public VerticalAlignment()
        {
        }

        [Command(ButtonType = CommandAttribute.CommandButtonType.Radio, DisplayText = "Top")]
        public IReactorToggleCommand Top { get; set; }

        [Command(ButtonType = CommandAttribute.CommandButtonType.Radio, DisplayText = "Middle")]
        public IReactorToggleCommand Center { get; set; }

        [Command(ButtonType = CommandAttribute.CommandButtonType.Radio, DisplayText = "Bottom")]
        public IReactorToggleCommand Bottom { get; set; }
    }
}

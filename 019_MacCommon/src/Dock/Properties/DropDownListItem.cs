using Mirilix.Apple.PDF;
using Mirilix.Tabs.Properties;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// One entry of a drop-down list property, with an optional image and two titles.
    /// </summary>
    public class DropDownListItem : IDropDownListItem
    {
        public DropDownListItem()
        {
        }

        public virtual IBBImage Image { get; set; }

        /// <summary>
        /// This title is what appears in the button's menu
        /// </summary>
        public virtual string Title { get; set; }

        /// <summary>
        /// This title is what appears after a menu item has been selected
        /// </summary>
        public virtual string ButtonDisplayTitle { get; set; }
    }
}

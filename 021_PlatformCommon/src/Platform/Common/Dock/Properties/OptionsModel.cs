/*
 * Holds four commands shown as buttons in the options section of a properties panel.
 * OptionsViewModel assigns every command. The attributes give the label and button text, and all
 * but AddToToolSet carry SkipIfHidden.
 */
using System.Windows.Input;
using VeldaTix;
using Mirilix.Tabs.Properties;
using SelleTro.Attributes;
using SelleTro.Mac;

namespace Platform.Common.Dock.Properties
{
    public class OptionsModel : IOptionsModel
    {
        public OptionsModel()
        {
        }

        [PropertyLabel ("Add To My Tools"), Command (DisplayText="Add to My Tools")]
        public ICommand AddToToolSet {get; set; }

        [PropertyLabel ("Set As Default"), Command (DisplayText="Set as Default")]
        [SkipIfHidden]
        public ICommand SetAsDefault { get; set; }

        [PropertyLabel ("Group"), Command(DisplayText = "Group")]
        [SkipIfHidden]
        public ICommand Group { get; set; }

        [PropertyLabel("Ungroup"), Command(DisplayText = "Ungroup")]
        [SkipIfHidden]
        public ICommand Ungroup { get; set; }
    }

}

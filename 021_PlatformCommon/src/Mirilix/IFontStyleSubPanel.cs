/*
 * Radio-group sub-panel with one IReactorToggleCommand each for bold, italic, underline and
 * strike-through, the type of the appearance model's FontStyle member.
 */
using VeldaTix;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace Tabs
    {
        namespace Properties
        {
            public interface IFontStyleSubPanel : ISubPanelRadioGroup
            {
                IReactorToggleCommand Bold { get; set; }

                IReactorToggleCommand Italic { get; set; }

                IReactorToggleCommand Underline { get; set; }

                IReactorToggleCommand StrikeThrough { get; set; }
            }
        }
    }

}

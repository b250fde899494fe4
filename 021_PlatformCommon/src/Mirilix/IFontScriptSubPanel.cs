/*
 * Radio-group sub-panel with superscript and subscript toggles as two IReactorToggleCommand
 * members.
 */
using VeldaTix;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace Tabs
    {
        namespace Properties
        {
            public interface IFontScriptSubPanel : ISubPanelRadioGroup
            {
                IReactorToggleCommand SuperScript { get; set; }

                IReactorToggleCommand SubScript { get; set; }
            }
        }
    }

}

/*
 * Radio-group sub-panel offering one toggle command per count symbol: Check, Triangle, Square,
 * Circle and Diamond.
 */
using VeldaTix;
using Mirilix.View.Panels;

namespace Mirilix
{
	namespace Tabs
	{
		namespace Properties
		{
			public interface ICountSymbolSubPanel: ISubPanelRadioGroup
			{
				IReactorToggleCommand Check { get; set; }

				IReactorToggleCommand Triangle { get; set; }

				IReactorToggleCommand Square { get; set; }

				IReactorToggleCommand Circle { get; set; }

				IReactorToggleCommand Diamond { get; set; }
			}
		}
	}

}

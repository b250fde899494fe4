/*
 * Gives access to one tab strip and one button bar.
 */
namespace Mirilix.Foundation.Core.ButtonBar
{
	public interface IBarManager
	{
		IButtonTabs ButtonTabs { get; }
		IButtonBar ButtonBar { get; }
	}
}

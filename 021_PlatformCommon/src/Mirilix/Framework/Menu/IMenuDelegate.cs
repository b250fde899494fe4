/*
 * Callback that IMenu.Delegate holds, told when its menu is dismissed.
 */
namespace Mirilix.Framework.Menu
{
	public interface IMenuDelegate
	{
		void DidDismissMenu();
	}
}

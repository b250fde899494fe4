/*
 * Contract with an Enabled flag and a method that receives an Action.
 */
namespace Xamarin.Forms.Mac
{
	public interface IControl
	{
		bool Enabled { get; set; }

		void HookupExecuteAction(System.Action pExecuteAction);
	}
}

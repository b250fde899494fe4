/*
 * An NSViewController subclass with an empty constructor and no further behaviour.
 */
using Foundation;
using AppKit;

namespace MacCommon
{
	public class AMainController : NSViewController
	{
		public AMainController()
		{
		}
	}
}

/*
 * Callback receiving an action, used as the completion of the add-link action dialog.
 */
using Mirilix.PDF.Actions;

namespace PlatformCommon
{
	public delegate void HandlerAAction(AAction pAction);
}

/*
 * Carries the BBNubbie that raised an event, set through Sender after the object is created.
 */
namespace Mac.Common.Dock.Nubbie
{
	public class NubbieEventArgs
	{
		public NubbieEventArgs ()
		{
		}

		public BBNubbie Sender
		{ get; set; }
	}
}

/*
 * Contract with one method that reports reachability as true or false.
 */
namespace Mirilix.Framework
{
	public interface IReachability
	{
		bool CheckReachability();
	}
}

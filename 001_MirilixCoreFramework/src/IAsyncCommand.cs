/*
 * Extends ICommand with a Task-returning execute whose argument defaults to null.
 */
using System.Windows.Input;
using System.Threading.Tasks;

namespace Mirilix.Core.Framework
{
	public interface IAsyncCommand : ICommand
	{
		Task ExecuteAsync( object pObject = null );
	}
}

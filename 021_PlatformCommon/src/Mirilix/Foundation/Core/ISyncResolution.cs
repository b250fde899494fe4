using System.Timers;

namespace Mirilix.Foundation.Core
{
	/// <summary>
	/// an object that represents an action that a SyncOperation performs to change it's state. 
	/// 
	/// <para>Let's do a fictional example of an operation that has the jobs of moving a file from one location to another. 
	/// This operation would have a few resolutions:
	/// <list type="Bullet">
	/// <item><description>Discard Remote File</description></item>
	/// <item><description>Discard Local File</description></item>
	/// <item><description>Overwrite Remote File With Local</description></item>
	/// <item><description>Overwrite Local File With Remote</description></item>
	/// </list></para>
	/// each of this options right now represents a different state of the operation. this is a basic implementation 
	/// of a strategy pattern. the resolution's implemented execution will differ for each operation the category contains.
	/// for example in the case of another resolution MySpecialResolution, this could perform a totally different function.
	/// </summary>
	public interface ISyncResolution
	{
		/// <summary>
		/// A resolution acts on the operation passed to Execute.
		/// </summary>
		string Name { get; }

		void Execute (ISyncOperation pOperation);

		/// <summary>
		/// PromptForComment asks for a comment before Execute runs.
		/// </summary>
		bool PromptForComment { get; }
	}
}

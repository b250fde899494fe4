/*
 * Stores a show-again choice for each dialog name, optionally with a stored DialogResult, and can
 * reset them all.
 */
using Mirilix.Framework;

namespace PlatformCommon
{
	public interface IDialogShowAgainManager
	{
		void ResetAll ();
		bool ShowAgain (string pDialogName);
		DialogResult GetShowAgainDialogResult (string pDialogName);
		void SetShowAgain (string pDialogName, bool pValue);
		void SetShowAgain (string pDialogName, bool pValue, DialogResult pDialogResult);
	}
}

using System;
using System.Threading;

namespace SelleTro.GUI.ActivityIndicator
{
	public enum BBActivityIndicatorMode
	{
		Spinner,
		ProgressIndicator
	}

	/// <summary>
	/// pPercentDone is a percentage, so 0 to 100 is expected.
	/// </summary>
	public interface IProgressIndicator
	{
		void UpdateProgress (int pPercentDone);
		void Hide ();
	}

	public interface IBBActivityIndicator : IProgressIndicator
	{
		// Set whether the ShowButton property is enabled when drawing the iBB
		// Property is setable so user code can modify as necessary
		bool SupportsCancel { get; set; }

		// View the action, display a gray screen and spinning wheel in the interim period
		// Action is the action to perform
		// Competion action is run in the main thread
		void Show (Action<CancellationToken> pAction, Action pCompletionAction = null, string pCaption = "");

		// Time to wait before showing the Gray screen
		float Delay { get; set; }

		// Action will wait until completion action executes to return
		void ShowAndWait (Action<CancellationToken> pAction, Action pCompletionAction = null, string pCaption = "");

		// Check whether the display is active
		bool ShouldDisplayIndicator { get; set; }

		// How big should the spinning obe be
		float Radius { get; set; }

		/// <summary>
		/// Long-running actions should watch this source's token so that a cancel from the
		/// indicator can stop them.
		/// </summary>
		CancellationTokenSource TokenSource { get; }

		// Which indicator mode should be used by default
		// Defaults to indeterminate mode
		BBActivityIndicatorMode Mode { get; set; }

		/// <summary>
		/// Values are given as x, y, width, height. For example, (0, 0, 200, 100) is a 200 by 100
		/// frame at the origin.
		/// </summary>
		void UpdateFrame (float x, float y, float width, float height);
	}
}

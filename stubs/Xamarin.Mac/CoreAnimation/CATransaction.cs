// Stand-in for Apple's CoreAnimation (Xamarin.Mac): CATransaction.
using System.Collections.Generic;

namespace CoreAnimation
{
	/// <summary>Groups layer changes; nothing animates, so only the nesting and the settings are kept.</summary>
	public static class CATransaction
	{
		static readonly Stack<bool> s_disableActions = new Stack<bool>();

		public static void Begin() => s_disableActions.Push(DisableActions);

		public static void Commit()
		{
			if (s_disableActions.Count > 0)
				DisableActions = s_disableActions.Pop();
		}

		public static void Flush() { }

		public static bool DisableActions { get; set; }

		public static double AnimationDuration { get; set; } = 0.25;
	}
}

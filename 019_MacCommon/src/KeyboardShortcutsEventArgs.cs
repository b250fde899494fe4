/*
 * Event data that carries one flag, ShowGuide, which is set by the constructor and stays writable
 * afterwards.
 */
using System;

namespace Mac.Common
{
	public class KeyboardShortcutsEventArgs : EventArgs
	{
		public KeyboardShortcutsEventArgs(bool pShowGuide) : base()
		{
			ShowGuide = pShowGuide;
		}

		public bool ShowGuide { get; set; }
	}
}

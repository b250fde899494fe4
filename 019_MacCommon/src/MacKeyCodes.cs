using System;

namespace Mac.Common
{
	/// <summary>
	/// The macOS virtual key codes (NSEvent.KeyCode) of the keys the input handlers react to.
	/// </summary>
	public enum MacKeyCodes : ushort
	{
		Tab = 0x30,
		Space = 0x31,
		Escape = 0x35
	}
}

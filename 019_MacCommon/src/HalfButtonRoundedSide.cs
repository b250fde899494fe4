/*
 * Selects which side of a half button, left or right, is rounded.
 */
using AppKit;
using CoreText;
using Foundation;

namespace Mac.Common
{
	public enum HalfButtonRoundedSide
	{
		Left,
		Right
	}
}

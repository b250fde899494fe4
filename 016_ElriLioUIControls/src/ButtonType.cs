/*
 * Three button kinds: normal, destructive and positive.
 */
namespace ElriLio.UIControls
{
	public enum ButtonType
	{
		Normal, Destructive, Positive
	}
}

/*
 * Lazily creates one shared IDefaultStyles on first read, with system-look styles switched on.
 */
namespace ElriLio.UIControls
{
	public class DefaultStyleSingleton
	{
		/// <summary>
		/// The private constructor leaves the static DefaultStyles property as the only way in.
		/// </summary>
		private DefaultStyleSingleton ()
		{
		}

		private static IDefaultStyles _defaultStyleSingleton;
		public static IDefaultStyles DefaultStyles
		{
			get
			{
				if (_defaultStyleSingleton == null)
				{
					_defaultStyleSingleton = new DefaultStyles (true);
				}

				return _defaultStyleSingleton;
			}
		}

	}

}

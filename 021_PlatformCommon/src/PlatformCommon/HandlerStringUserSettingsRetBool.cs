/*
 * Predicate that takes a string and user settings and returns a boolean.
 */
using Mirilix.Framework;

namespace PlatformCommon
{
	public delegate bool HandlerStringUserSettingsRetBool (string pString, IUserSettings pUserSettings);
}

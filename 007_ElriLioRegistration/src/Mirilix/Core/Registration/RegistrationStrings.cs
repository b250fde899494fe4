// The texts of these strings are not in the first commit: each property gives back its own key.
namespace Mirilix.Core.Registration
{
    using System;

    /// <summary>
    /// The registration texts the dialogs show or compare error messages with.
    /// </summary>
    public static class RegistrationStrings
    {
        public static String MsgVersion
        {
            get { return "MsgVersion"; }
        }

        public static String MsgToAuthorize
        {
            get { return "MsgToAuthorize"; }
        }

        public static String MsgAuthSuccessful
        {
            get { return "MsgAuthSuccessful"; }
        }

        public static String MsgThankYou
        {
            get { return "MsgThankYou"; }
        }

        public static String RegErrorPrivileges
        {
            get { return "RegErrorPrivileges"; }
        }
    }
}

// The texts of these messages are not in the first commit: each property gives back its own key.
namespace Mirilix.Core.Registration.Properties
{
    using System;

    /// <summary>
    /// The registration messages the dialogs show in a message box.
    /// </summary>
    public static class Resources
    {
        public static String WARN_PROC_LICENSE_FILE
        {
            get { return "WARN_PROC_LICENSE_FILE"; }
        }

        public static String WARN_INVALID_REGISTRATION
        {
            get { return "WARN_INVALID_REGISTRATION"; }
        }

        public static String WARN_UNREG_KEY
        {
            get { return "WARN_UNREG_KEY"; }
        }

        public static String ERR_USER_PRIVILEGES
        {
            get { return "ERR_USER_PRIVILEGES"; }
        }

        public static String ERR_INVALID_VERSION
        {
            get { return "ERR_INVALID_VERSION"; }
        }

        public static String ERR_INVALID_PRODUCT_CODE
        {
            get { return "ERR_INVALID_PRODUCT_CODE"; }
        }
    }
}

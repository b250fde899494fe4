/*
 * Holds the most recently reported storage state and maps each state type to a fixed user-facing
 * message. UpdateState stores the caller's object itself as CurrentState, which stays null until
 * the first update.
 */
using System;

namespace Mirilix.Framework.Doc.Interface
{
    public class CloudStorageStateManager
    {
        #region Construction
        public CloudStorageStateManager()
        {
        }
        #endregion

        #region  Instance Variables
        private CloudStorageState m_oState;
        #endregion

        #region Public Functions
        public void UpdateState(CloudStorageState pState)
        {
            this.m_oState = pState;
        }
        #endregion

        #region Properties
        public CloudStorageState CurrentState
        {
            get { return this.m_oState; }
        }
        #endregion

        #region Static Functions
        /// <summary>
        /// Each listed state type has its own text; a value not listed gives an empty string.
        /// </summary>
        public static string GetMessageForState(CloudStorageStateType pStateType)
        {
            switch (pStateType)
            {
                case CloudStorageStateType.AuthenticationTokenRevoked:
                    return "Authentication Token needs to be reacquired, please repeat the last operation";

                case CloudStorageStateType.CannotGetDirectoryContents:
                    return "Cannot Get the contents of the specified directory";

                case CloudStorageStateType.Error:
                    return "An error occured";

                case CloudStorageStateType.Exception:
                    return "An unknown exception has occured";

                case CloudStorageStateType.FileNotFound:
                    return "Unable to find the specified file";

                case CloudStorageStateType.OK:
                    return "OK";

                case CloudStorageStateType.UnableToConnect:
                    return "Unable to connect";

                case CloudStorageStateType.UnableToDownloadFile:
                    return "Unable to download the specified file";

                case CloudStorageStateType.UnableToLogin:
                    return "Unable to login to account";

                case CloudStorageStateType.UserCanceled:
                    return "User canceled operation";

                default:
                    return string.Empty;
            }
        }
        #endregion
    }
}

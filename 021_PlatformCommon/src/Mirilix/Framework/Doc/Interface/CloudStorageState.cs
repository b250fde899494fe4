/*
 * Records the outcome of a storage operation as a state type, a message and an optional exception.
 * A new instance starts as OK with an empty message, and Reset returns it to that with the
 * exception cleared.
 */
using System;
using TelbeNix;

namespace Mirilix.Framework.Doc.Interface
{
    public class CloudStorageState
    {
        #region Construction
        public CloudStorageState()
        {
            this.m_eState = CloudStorageStateType.OK;
            this.m_sMessage = string.Empty;
        }
        public CloudStorageState(string pMessage, CloudStorageStateType pType)
        {
            this.m_sMessage = pMessage;
            this.m_eState = pType;
        }
        #endregion

        #region Instance Variables
        private string m_sMessage;
        private CloudStorageStateType m_eState;
        #endregion

        #region Properties
        public string Message
        {
            get { return m_sMessage; }
            set { m_sMessage = value; }
        }
        public CloudStorageStateType State
        {
            get { return m_eState; }
            set { m_eState = value; }
        }

        public Exception Exception {get; set;}
        #endregion

        #region Public Functions
        public void Reset()
        {
            this.m_sMessage = string.Empty;
            this.m_eState = CloudStorageStateType.OK;
            this.Exception = null;
        }

        /// <summary>
        /// True only when State is Exception and Exception is a CloudConnectorException with Code
        /// 404; any other state or exception type gives false.
        /// </summary>
        public bool HadErrorHttp404
        {
            get
            {
                if (State == CloudStorageStateType.Exception)
                {
                    var connectorException = Exception as CloudConnectorException;
                    if (connectorException != null)
                    {
                        return connectorException.Code == 404;
                    }
                }

                return false;
            }
        }
        #endregion

    }
}

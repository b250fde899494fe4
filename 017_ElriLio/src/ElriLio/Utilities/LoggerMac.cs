/*
 * A logger with no output: every logging call does nothing, debugging reports as off, and Open,
 * Show and IsAvailable report success. Code that shares the logger interface can call it on this
 * platform without special cases.
 */
using System;
using Mirilix.Core.Utilities.Dependencies;

namespace ElriLio.Utilities
{
    public class LoggerMac : ILogger
    {
        public LoggerMac()
        {

        }

        #region ILogger Properties

        public bool IsDebuggingOn
        {
            get { return false; }
        }

        #endregion

        #region ILogger Methods

        public void Close()
        {
        }

        public void Debug(string pLocation, string pMessage)
        {
        }
        
        public void Err(string pLocation, string pMessage, Exception pE)
        {
        }

        public bool IsAvailable()
        {
            return true;
        }

        public void Log(string pLocation, string pMessage)
        {
        }

        public void Log(string pMessage)
        {
        }

        public bool Open(string FileName, string AppName, string SerialNumber)
        {
            // Reports success without opening any file.
            return true;
        }

        public void Warn(string pLocation, string pMessage)
        {
        }

        public void Begin(string pLocation)
        {
        }

        public void End(string pResult)
        {
        }

        public void End()
        {
        }

        public bool Show(string FileName)
        {
            // Returns true without showing anything.
            return true;
        }

        #endregion
    }
}

using System;
using Mirilix.PDF.Util;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// A platform's logger. LogFolder and OpenLogFilePath name where the program's log is written
    /// (the log that PDFUtil.Report keeps), unless a logger keeps its own.
    /// </summary>
    public interface ILogger
    {
        bool IsDebuggingOn { get; }

        string LogFolder
        {
            get { return PDFUtil.Report.LogFolder; }
        }

        string OpenLogFilePath
        {
            get { return PDFUtil.Report.OpenLogFilePath ?? string.Empty; }
        }

        void Close();

        void Debug(string pLocation, string pMessage);

        void Err(string pLocation, string pMessage, Exception pE);

        bool IsAvailable();

        void Log(string pLocation, string pMessage);

        void Log(string pMessage);

        bool Open(string FileName, string AppName, string SerialNumber);

        void Warn(string pLocation, string pMessage);

        void Begin(string pLocation);

        void End(string pResult);

        void End();

        bool Show(string FileName);
    }
}

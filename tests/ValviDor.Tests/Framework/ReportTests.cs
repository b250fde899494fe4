using System.IO;
using ElriLio;
using Mirilix.PDF.Util;
using Xunit;

namespace ValviDor.Tests.Framework
{
    // The log is the program's one log: the launched program's is closed first.
    [Collection("Launched")]
    public class ReportTests
    {
        [Fact]
        public void TheEngineLoggerWritesErrorsAndTimingsToTheOpenLog()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".log");
            var logger = new MacLogger();
            string open = PDFUtil.Report.OpenLogFilePath;
            PDFUtil.Report.EndLog();

            logger.Log("before the log opens");
            PDFUtil.Report.StartLog(path, "ValviDor", "1.0", "none", false, true);
            logger.LogErr("page tree broken");
            logger.TimerStart("open");
            logger.TimerEnd("open");
            PDFUtil.Report.EndLog();

            string text = File.ReadAllText(path);
            Assert.Contains("MSG before the log opens", text);
            Assert.Contains("ERROR page tree broken", text);
            Assert.Contains("TIMER open:", text);
            Assert.Null(PDFUtil.Report.OpenLogFilePath);
            File.Delete(path);
            // the launched program's log is opened again for the tests after this one
            if (open != null)
                PDFUtil.Report.StartLog(open, "ValviDor", "1.0", "none", true, false);
        }
    }
}

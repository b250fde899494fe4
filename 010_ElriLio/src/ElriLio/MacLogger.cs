/*
 * Implements the SelleTro ILogger by passing every call unchanged to PDFUtil.Report, so that
 * library's messages, timers and errors go to the PDF library's reporting. Plain messages go
 * through MsgSilent.
 */
using System;
using SelleTro.Logging;
using Mirilix.PDF.Util;

namespace ElriLio
{
	public class MacLogger : ILogger
	{
		public MacLogger ()
		{
		}

		#region ILogger implementation

		public void Log (string pString)
		{
			PDFUtil.Report.MsgSilent (pString);
		}

		public void TimerStart (string pCmd)
		{
			PDFUtil.Report.TimerStart (pCmd);
		}

		public void TimerEnd (string pCmd)
		{
			PDFUtil.Report.TimerEnd (pCmd);
		}

		public void LogErr (string pErr)
		{
			PDFUtil.Report.Err (pErr);
		}

		public void LogErr (Exception pErr)
		{
			PDFUtil.Report.Err (pErr);
		}

		#endregion
	}
}

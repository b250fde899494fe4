/*
 * Logging contract: messages, errors as text or exceptions, and named start and end timers.
 */
using System;

namespace SelleTro.Logging
{
	public interface ILogger
	{
		void Log(string pString);

		void TimerStart(string pCmd);

		void TimerEnd(string pCmd);

		void LogErr(string pErr);
		void LogErr(Exception pEx);
	}
}

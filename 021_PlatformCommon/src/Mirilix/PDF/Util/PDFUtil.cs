using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.Util
{
    /// <summary>
    /// Shared helpers of the PDF layer: the program's log (Report), invariant number formatting,
    /// temporary files, page list text and the zipped hex form used to store strings in XML.
    /// </summary>
    public static class PDFUtil
    {
        /// <summary>
        /// Numbers written to files always use the invariant format ('.' as decimal separator), so
        /// they read back the same under every culture.
        /// </summary>
        public static readonly NumberFormatInfo NFI = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// The program's log. Lines go to the file opened by StartLog (inside LogFolder); lines
        /// written before that are kept and written once the file is opened. Err, Warn and Msg also
        /// go to the standard error stream; the Silent forms go to the log only.
        /// </summary>
        public static class Report
        {
            private static readonly object s_oLock = new object();
            private static readonly List<string> s_oPending = new List<string>();
            private static readonly Dictionary<string, Stopwatch> s_oTimers = new Dictionary<string, Stopwatch>();
            private static StreamWriter s_oWriter;
            private static string s_sOpenLogFilePath;

            /// <summary>
            /// The folder that holds the program's log files ("Mirilix Software" in the user's
            /// application data folder, made on a first run where it does not exist yet).
            /// </summary>
            public static string LogFolder
            {
                get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Mirilix Software"); }
            }

            /// <summary>
            /// The log file that StartLog opened (null while no log is open).
            /// </summary>
            public static string OpenLogFilePath
            {
                get { return s_sOpenLogFilePath; }
            }

            /// <summary>
            /// Opens the log file (a bare name is placed in LogFolder) and writes a header with the
            /// title, version and serial number. With pAppend false the file starts empty.
            /// </summary>
            public static void StartLog(string pFileName, string pTitle, string pVersion, string pSerialNumber, bool pAppend, bool pWriteHeader)
            {
                lock (s_oLock)
                {
                    CloseWriter();
                    string sPath = Path.IsPathRooted(pFileName) ? pFileName : Path.Combine(LogFolder, pFileName);
                    Directory.CreateDirectory(Path.GetDirectoryName(sPath));
                    s_oWriter = new StreamWriter(sPath, pAppend, Encoding.UTF8);
                    s_sOpenLogFilePath = sPath;
                    if (pWriteHeader)
                    {
                        WriteLine("LOG", string.Format("{0} {1} (serial number {2}) log opened", pTitle, pVersion, pSerialNumber));
                    }
                    foreach (string sLine in s_oPending)
                    {
                        s_oWriter.WriteLine(sLine);
                    }
                    s_oPending.Clear();
                    s_oWriter.Flush();
                }
            }

            /// <summary>
            /// Closes the log file; later lines are kept until the next StartLog.
            /// </summary>
            public static void EndLog()
            {
                lock (s_oLock)
                {
                    if (s_oWriter != null)
                    {
                        WriteLine("LOG", "log closed");
                    }
                    CloseWriter();
                }
            }

            public static void Err(Exception pException)
            {
                Write("ERROR", pException == null ? string.Empty : pException.ToString(), true);
            }

            public static void Err(string pMessage)
            {
                Write("ERROR", pMessage, true);
            }

            public static void Err(string pMessage, Exception pException)
            {
                Write("ERROR", pMessage + ": " + pException, true);
            }

            public static void Err(Exception pException, string pMessage)
            {
                Err(pMessage, pException);
            }

            public static void ErrSilent(Exception pException)
            {
                Write("ERROR", pException == null ? string.Empty : pException.ToString(), false);
            }

            public static void Warn(string pMessage)
            {
                Write("WARNING", pMessage, true);
            }

            public static void Msg(string pMessage)
            {
                Write("MSG", pMessage, true);
            }

            public static void MsgSilent(string pMessage)
            {
                Write("MSG", pMessage, false);
            }

            public static void MsgSilent(string pLocation, string pMessage)
            {
                Write("MSG", pLocation + ": " + pMessage, false);
            }

            /// <summary>
            /// Starts timing pCmd; the matching TimerEnd with the same text logs the elapsed time.
            /// </summary>
            public static void TimerStart(string pCmd)
            {
                lock (s_oLock)
                {
                    s_oTimers[pCmd ?? string.Empty] = Stopwatch.StartNew();
                }
            }

            public static void TimerEnd(string pCmd)
            {
                Stopwatch oWatch;
                lock (s_oLock)
                {
                    if (!s_oTimers.TryGetValue(pCmd ?? string.Empty, out oWatch))
                    {
                        return;
                    }
                    s_oTimers.Remove(pCmd ?? string.Empty);
                }
                Write("TIMER", string.Format(NFI, "{0}: {1} ms", pCmd, oWatch.ElapsedMilliseconds), false);
            }

            private static void Write(string pKind, string pMessage, bool pShow)
            {
                lock (s_oLock)
                {
                    WriteLine(pKind, pMessage);
                }
                if (pShow)
                {
                    Console.Error.WriteLine(pKind + ": " + pMessage);
                }
            }

            private static void WriteLine(string pKind, string pMessage)
            {
                string sLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + pKind + " " + pMessage;
                if (s_oWriter == null)
                {
                    s_oPending.Add(sLine);
                    return;
                }
                s_oWriter.WriteLine(sLine);
                s_oWriter.Flush();
            }

            private static void CloseWriter()
            {
                if (s_oWriter != null)
                {
                    s_oWriter.Dispose();
                    s_oWriter = null;
                    s_sOpenLogFilePath = null;
                }
            }
        }

        /// <summary>
        /// A path in a new folder of its own under the temp folder, named after the file name of
        /// pBaseName (with pExtension added when given), so the copy keeps the original's name. The
        /// file itself is not created.
        /// </summary>
        public static string GetTempFile(string pBaseName, string pExtension = null)
        {
            string sFolder = Path.Combine(Path.GetTempPath(), BuildUniqueID());
            Directory.CreateDirectory(sFolder);
            string sName = Path.GetFileName(pBaseName ?? string.Empty);
            if (sName.Length == 0)
            {
                sName = "temp";
            }
            return Path.Combine(sFolder, sName + (pExtension ?? string.Empty));
        }

        /// <summary>
        /// A new identifier, unique across calls and program runs.
        /// </summary>
        public static string BuildUniqueID()
        {
            return Guid.NewGuid().ToString("N").ToUpperInvariant();
        }

        /// <summary>
        /// The characters of pString as bytes, UTF-8 encoded.
        /// </summary>
        public static byte[] StrToByte(string pString)
        {
            return Encoding.UTF8.GetBytes(pString ?? string.Empty);
        }

        /// <summary>
        /// Writes 0-based page indices as 1-based page ranges: 0,1,2,4 gives "1-3,5". Indices are
        /// taken in the given order; a run of consecutive ones becomes a range.
        /// </summary>
        public static string ParsePageListToRanges(List<int> pPages)
        {
            StringBuilder oText = new StringBuilder();
            int i = 0;
            while (i < pPages.Count)
            {
                int iStart = pPages[i];
                int iEnd = iStart;
                while (i + 1 < pPages.Count && pPages[i + 1] == iEnd + 1)
                {
                    iEnd = pPages[++i];
                }
                if (oText.Length > 0)
                {
                    oText.Append(',');
                }
                oText.Append((iStart + 1).ToString(NFI));
                if (iEnd != iStart)
                {
                    oText.Append('-').Append((iEnd + 1).ToString(NFI));
                }
                i++;
            }
            return oText.ToString();
        }

        /// <summary>
        /// Reads 1-based page ranges such as "1-3,5" into 0-based page indices (0,1,2,4) of pDoc.
        /// A list that does not parse, or names a page the document does not have, gives an empty
        /// list.
        /// </summary>
        public static List<int> ParsePageRangesToList(Document pDoc, string pText)
        {
            return ParsePageRanges(pText, pDoc == null ? -1 : pDoc.DocCatalog.Pages.Count);
        }

        /// <summary>
        /// The parse of ParsePageRangesToList; no upper limit when pPageCount is negative.
        /// </summary>
        private static List<int> ParsePageRanges(string pText, int pPageCount)
        {
            List<int> oPages = new List<int>();
            if (string.IsNullOrWhiteSpace(pText))
            {
                return oPages;
            }
            foreach (string sPart in pText.Split(','))
            {
                string[] oBounds = sPart.Split('-');
                int iStart;
                int iEnd;
                if (oBounds.Length > 2
                    || !int.TryParse(oBounds[0].Trim(), NumberStyles.None, NFI, out iStart))
                {
                    return new List<int>();
                }
                iEnd = iStart;
                if (oBounds.Length == 2 && !int.TryParse(oBounds[1].Trim(), NumberStyles.None, NFI, out iEnd))
                {
                    return new List<int>();
                }
                if (iStart < 1 || iEnd < iStart || (pPageCount >= 0 && iEnd > pPageCount))
                {
                    return new List<int>();
                }
                for (int iPage = iStart; iPage <= iEnd; iPage++)
                {
                    oPages.Add(iPage - 1);
                }
            }
            return oPages;
        }

        /// <summary>
        /// True when the two points differ by no more than pTolerance in X and in Y.
        /// </summary>
        public static bool ComparePoint(BBPointF pPoint1, BBPointF pPoint2, float pTolerance = 0f)
        {
            return Math.Abs(pPoint1.X - pPoint2.X) <= pTolerance && Math.Abs(pPoint1.Y - pPoint2.Y) <= pTolerance;
        }

        public static string StringToZippedHexString(string pString)
        {
            return ByteArrayToZippedHexString(Encoding.UTF8.GetBytes(pString ?? string.Empty));
        }

        public static string ZippedHexStringToString(string pZippedHex)
        {
            return Encoding.UTF8.GetString(ZippedHexStringToByteArray(pZippedHex));
        }

        /// <summary>
        /// Compresses pBytes (zlib, as PDF's Flate filter) and writes the result as uppercase hex.
        /// </summary>
        public static string ByteArrayToZippedHexString(byte[] pBytes)
        {
            using (MemoryStream oOut = new MemoryStream())
            {
                using (ZLibStream oZip = new ZLibStream(oOut, CompressionLevel.Optimal, true))
                {
                    oZip.Write(pBytes, 0, pBytes.Length);
                }
                return Convert.ToHexString(oOut.ToArray());
            }
        }

        public static byte[] ZippedHexStringToByteArray(string pZippedHex)
        {
            byte[] oZipped = Convert.FromHexString((pZippedHex ?? string.Empty).Trim());
            using (MemoryStream oIn = new MemoryStream(oZipped))
            using (ZLibStream oZip = new ZLibStream(oIn, CompressionMode.Decompress))
            using (MemoryStream oOut = new MemoryStream())
            {
                oZip.CopyTo(oOut);
                return oOut.ToArray();
            }
        }
    }
}

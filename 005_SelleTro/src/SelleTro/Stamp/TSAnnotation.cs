/*
 * Unpacks a stamp archive into a new temporary directory and returns an annotation that records
 * that directory. The appearance values start at fixed defaults, of which only Scale is exposed
 * here.
 */
using System;
using System.Collections;
using System.IO;
using Mirilix.Core.Graphics;

using ICSharpCode.SharpZipLib.Zip;
using System.Globalization;

namespace SelleTro.Stamp
{
    public class TSAnnotation : ITSStream
	{
		#region Constants

        /// <summary>
        /// Formats doubles to four decimals, so 1.5 becomes "1.5000".
        /// </summary>
        public const string DOUBLE_FORMAT = "0.0000";

        #endregion

        #region Private Members/Variables

        private ArrayList m_oObjects;

        private ArrayList m_oIncludedFiles;

        private int m_iNextIndex;

        /// <summary>
        /// Stays empty until LoadFromFile sets it to the directory that holds the extracted files.
        /// </summary>
        protected string m_sTempPath;

        private CommandState m_oCommandState;

        //Appearance Data
        private string m_sName;

        private string m_sAuthor;

        private int m_iOpacity;

        private int m_iBlendMode;

        private double m_dRotation;

        private double m_dScale;

        /// <summary>
        /// The en-US number format keeps "." as the decimal separator whatever the thread culture
        /// is.
        /// </summary>
        public static NumberFormatInfo NFI = new CultureInfo("en-US", false).NumberFormat;

        /// <summary>
        /// Shared by all loads and increased every time a directory name clashes.
        /// </summary>
        public static int STAMP_LOAD_COUNTER = 1;

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults: full opacity (100), blend mode 0, no rotation and a scale of 1.
        /// </summary>
        public TSAnnotation(Mirilix.Core.Graphics.BBRectangleF pBox)
        {
            m_iNextIndex = 0;
            m_oObjects = new ArrayList();
            m_oIncludedFiles = new ArrayList();
            m_oCommandState = new CommandState();

            m_sTempPath = string.Empty;
            m_sName = string.Empty;
            m_sAuthor = string.Empty;
            m_iOpacity = 100;
            m_iBlendMode = 0;
            m_dRotation = 0;
            m_dScale = 1;
        }

        #endregion

        /// <summary>
        /// Returns null when the file is missing or when any exception occurs. The temporary
        /// directory is created before the existence check.
        /// </summary>
        public static TSAnnotation LoadFromFile(string pFileName)
        {
            try
            {
                Guid gId = Guid.NewGuid();

                // Removing the dashes leaves the 32 hex digits of the GUID.
                string sGuid = gId.ToString().Replace("-", string.Empty);

                string sTempPath = Path.Combine(Path.GetTempPath(), "Mirilix Software");
                sTempPath = Path.Combine(sTempPath, string.Format("Stamp-{0}", sGuid));

                // The trailing separator lets later code build file paths by plain concatenation
                // of the directory and a file name.
                sTempPath += "\\";

                //This is in case there is every a conflict, keep incrementing until something works.
                while (Directory.Exists(sTempPath))
                    sTempPath = sTempPath + (STAMP_LOAD_COUNTER++).ToString();

                Directory.CreateDirectory(sTempPath);

                TSAnnotation newTS = new TSAnnotation(new Mirilix.Core.Graphics.BBRectangleF(0, 0, 0, 0));

                if (File.Exists(pFileName))
                {
                    ZipInputStream s = new ZipInputStream(File.OpenRead(pFileName));

                    ZipEntry theEntry;

                    while ((theEntry = s.GetNextEntry()) != null)
                    {
                        // GetFileName drops folder parts, so every entry lands flat in one
                        // directory. A later entry with the same name overwrites an earlier one,
                        // because File.Create truncates the existing file.
                        string sFileName = Path.GetFileName(theEntry.Name);
                        string sFilePath = sTempPath + sFileName;

                        // A folder entry yields no file name and is skipped.
                        if (sFileName != string.Empty)
                        {
                            FileStream streamWriter = File.Create(sFilePath);

                            int size = 2048;
                            byte[] data = new byte[2048];

                            // Copies the current entry in 2048-byte chunks until Read returns 0,
                            // which marks the end of that entry.
                            while (true)
                            {
                                size = s.Read(data, 0, data.Length);

                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            streamWriter.Close();
                        }
                    }
                    s.Close();

                    // The path is stored only after every entry has been written.
                    newTS.m_sTempPath = sTempPath;
                    return newTS;
                }
                else
                    return null;
            }
            catch (Exception) { }

            return null;
        }

        #region Appearance Data

        /// <summary>
        /// Starts at 1.
        /// </summary>
        public double Scale
        {
            get { return m_dScale; }
            set { m_dScale = value; }
        }

        #endregion
    }
}

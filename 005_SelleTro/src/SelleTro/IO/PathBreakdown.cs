/*
 * Splits a path string into a folder part and a name part, computing both lazily on the first read
 * of Path or Name.
 */
using System;
using SelleTro.Redline;

namespace SelleTro.IO
{
    public class PathBreakdown : IPathBreakdown
    {
        private String m_sFullName;
        private String m_sPath;
        private String m_sName;

        public PathBreakdown(string pFullName)
        {
            m_sFullName = pFullName;
        }

        public String Path
        {
            get
            {
                if (String.IsNullOrEmpty(m_sPath))
                    Breakdown();
                return m_sPath;
            }
        }

        public String Name
        {
            get
            {
                if (String.IsNullOrEmpty(m_sName))
                    Breakdown();
                return m_sName;
            }
        }

        public String FullName
        {
            get
            {
                return m_sFullName;
            }
        }

        /// <summary>
        /// NormalizePath trims separators from both ends and adds one leading separator, so any
        /// non-empty input contains a separator. For example, "a/b/c.txt" with '/' becomes
        /// "/a/b/c.txt", giving Path "/a/b/" and Name "c.txt". An empty FullName leaves both parts
        /// null, and each later read tries again.
        /// </summary>
        private void Breakdown()
        {
            // unify our path strings to enable using a consistent breakdown method.
            string sFileName = FileSystemUtilities.NormalizePath(m_sFullName, true);

            int nFileNameSeparator = sFileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            if (nFileNameSeparator != -1)
            {
                m_sPath = sFileName.Substring(0, nFileNameSeparator + 1);
                m_sName = sFileName.Substring(nFileNameSeparator + 1);
            }
        }
    }

}

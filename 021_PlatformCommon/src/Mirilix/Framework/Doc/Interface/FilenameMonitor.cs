/*
 * Holds a filename paired with a cloud document. The parameterless constructor leaves the name
 * null until Filename is set.
 */
using System;

namespace Mirilix.Framework.Doc.Interface
{
    public class FilenameMonitor : IDisposable
    {
        private string m_sFilename;
        public FilenameMonitor()
        {
        }

        public FilenameMonitor(string pFilename)
        {
            m_sFilename = pFilename;
        }

        /// <summary>
        /// Filename to watch for changes. Must be a fully qualified
        /// path.
        /// </summary>
        public string Filename
        {
            get { return m_sFilename; }
            set { m_sFilename = value; }
        }
        
        public ACloudStorageDocument Document { get; set; }

        public void Dispose()
        {
            // Clearing the name is the only cleanup. Document keeps its reference.
            m_sFilename = null;
        }
    }
}

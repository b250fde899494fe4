/*
 * Walks a directory tree depth-first and reports each directory and file to an IFileSystemVisitor,
 * an Action callback, or both. A directory is reported before the whole trees of its
 * subdirectories, and its own files come after them. A start folder that does not exist reports
 * nothing.
 */
using System;
using System.IO;

namespace SelleTro.IO
{
    public class FileSystemIterator
    {
        private bool m_bRecurse;
        private string m_sRoot;
        private IFileSystemVisitor m_oVisitor;
        private Action<FileSystemInfo> m_oActionVisitor;

        public FileSystemIterator(string pRoot, IFileSystemVisitor pVisitor, bool pRecurse = true)
        { 
            m_sRoot = pRoot;
            m_oVisitor = pVisitor;
            m_oActionVisitor = null;
            m_bRecurse = pRecurse;
        }

        /// <summary>
        /// Chains to the visitor constructor with a NullFileSystemVisitor, so Visit always has a
        /// non-null visitor, and the action runs after that visitor.
        /// </summary>
        public FileSystemIterator(string pRoot, Action<FileSystemInfo> pAction, bool pRecurse = true) : this(pRoot, new NullFileSystemVisitor(), pRecurse)
        {
            m_oActionVisitor = pAction;
        }

        private void Visit(FileSystemInfo pInfo)
        {
            if (m_oVisitor != null)
                m_oVisitor.Visit(pInfo);

            if (m_oActionVisitor != null)
                m_oActionVisitor(pInfo);
        }

        public void Iterate()
        { 
            Iterate(m_sRoot);
        }

        public void Iterate(string pFolder)
        {
            DirectoryInfo oDirectory = new DirectoryInfo(pFolder);
            if (oDirectory.Exists)
            {
                Visit(oDirectory);

                // With recursion off, only the start folder and its direct files are reported.
                if (m_bRecurse)
                {
                    foreach (DirectoryInfo oSubDirectory in oDirectory.GetDirectories())
                    {
                        Iterate(oSubDirectory.FullName);
                    }
                }

                foreach (FileInfo oInfo in oDirectory.GetFiles()) 
                {
                    Visit(oInfo);
                }
            }
        }
    }
}

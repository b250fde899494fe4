/*
 * Implements IFileSystemVisitor with an empty Visit, so FileSystemIterator can run with only an
 * action callback.
 */
using SelleTro.Message;
using System.IO;

namespace SelleTro.IO
{
    public class NullFileSystemVisitor : IFileSystemVisitor
    {
        public NullFileSystemVisitor()
        {
        }

        public void Visit(FileSystemInfo pInfo)
        {
            // do nothing here
        }
    }
}

/*
 * A Mac subclass of the shared file-access factory that adds no members of its own.
 */
using System.IO;
using Mirilix.Foundation.Core.FileAccess;
using Mirilix.Framework.User;
using Mirilix.PDF;
using static Mirilix.Framework.Redline;
using Mac.Common.Factory.FileAccess;

namespace Mac.Common
{
    public class FileAccessFactoryMac : Mac.Common.Factory.FileAccess.FileAccessFactory
    {
        public FileAccessFactoryMac() { }
    }
}

/*
 * Opens files through IFileOpener objects registered per extension and looked up by file name.
 */
namespace Mirilix.Framework.User
{
    public enum FileOpenResult
    {
        Ok,
        /// <summary>
        /// The name the openers return for Ok.
        /// </summary>
        Success = Ok,
        /// <summary>
        /// Success equals Ok, so CouldNotOpen continues from there at 1.
        /// </summary>
        CouldNotOpen,
        InvalidFile,
        Error
    }

    public interface IFileOpenHandler
    {
        FileOpenResult Open(string pFile);

        IFileOpener GetOpener(string pFile);

        IFileOpener Register(string pExtension, IFileOpener pOpener);
    }

    public interface IFileOpener
    {
        FileOpenResult Open(string pFile);
    }
}

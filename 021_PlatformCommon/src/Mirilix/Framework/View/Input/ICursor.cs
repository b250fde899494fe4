/*
 * Wraps a platform cursor as an object passed to SetDocumentCursor.
 */
namespace Mirilix.Framework.View.Input
{
    public interface ICursor
    {
        object Cursor {get;}
    }
}

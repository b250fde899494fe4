/*
 * Delegate type whose only argument is the document tab.
 */
using Mac.Common.Windows.View;

namespace Mac
{
    public delegate void DocumentTabClosedHandler(ADocumentTab pDocumentTab);
}

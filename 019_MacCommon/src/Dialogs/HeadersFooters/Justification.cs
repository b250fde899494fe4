/*
 * Three lowercase alignment options, numbered zero to two in declaration order.
 */
namespace Mac.Common.Dialogs.HeadersFooters
{
    public enum Justification
    {
        left,
		center,
		right,
    }
}

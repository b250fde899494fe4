namespace VeldaTix.Cocoa.Mac
{
    /// <summary>
    /// Graphics helpers for the Cocoa views. The views name it through an alias and call none of
    /// its members.
    /// </summary>
    public static class MacGraphicsUtil
    {
    }
}

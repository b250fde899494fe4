namespace Mirilix.PDF.Util.Clipping
{
    /// <summary>
    /// Which path of a clipping a vertex belongs to: the one being clipped.
    /// </summary>
    public enum VertexPathType
    {
        Subject
    }
}

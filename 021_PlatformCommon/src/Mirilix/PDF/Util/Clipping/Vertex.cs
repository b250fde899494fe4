using Mirilix.Core.Graphics;

namespace Mirilix.PDF.Util.Clipping
{
    /// <summary>
    /// A corner of a polygon in a clipping, with the path it belongs to.
    /// </summary>
    public class Vertex
    {
        public Vertex(BBPointF pPoint, VertexPathType pPathType)
        {
            Point = pPoint;
            PathType = pPathType;
        }

        public BBPointF Point { get; private set; }

        public VertexPathType PathType { get; private set; }
    }
}

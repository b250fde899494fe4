namespace Mirilix.PDF.Util.Clipping
{
    /// <summary>
    /// How Polygon.Clip combines two polygons: Intersection keeps the area inside both.
    /// </summary>
    public enum PolygonClipModeEnu
    {
        Intersection
    }
}

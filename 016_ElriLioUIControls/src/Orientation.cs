namespace ElriLio.UIControls
{
    /// <summary>
    /// Layout direction for controls that lay out items either horizontally or vertically.
    /// </summary>
    public enum Orientation
    {
        Horizontal,
        Vertical
    }
}

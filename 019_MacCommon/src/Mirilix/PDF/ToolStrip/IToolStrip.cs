namespace Mirilix.PDF.ToolStrip
{
    /// <summary>
    /// The tool strip a dock tab shows above its content.
    /// </summary>
    public interface IToolStrip
    {
        /// <summary>
        /// Puts the item at the end of the strip.
        /// </summary>
        void Add(Mac.Common.ToolStrip.IToolStripItem pItem);
    }
}

namespace Mirilix.PDF.ToolStrip
{
    /// <summary>
    /// Adds controls of its own to a dock tab when the tab is initialized.
    /// </summary>
    public interface IDockTabExtender
    {
    }
}

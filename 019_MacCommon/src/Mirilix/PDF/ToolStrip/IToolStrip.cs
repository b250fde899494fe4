namespace Mirilix.PDF.ToolStrip
{
    /// <summary>
    /// The tool strip a dock tab shows above its content.
    /// </summary>
    public interface IToolStrip
    {
    }
}

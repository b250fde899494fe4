/*
 * Creates a titled BBPanel, then passes it to BBStyledWindow.SetStyledAppearance.
 */
using ElriLio.UIControls;

namespace MacUIControls
{
    public class BBStyledPanel : BBPanel
    {
        public BBStyledPanel(string pTitle) : base(pTitle)
        {
            // Runs only after base(pTitle) has finished.
            BBStyledWindow.SetStyledAppearance(this);
        }
    }
}

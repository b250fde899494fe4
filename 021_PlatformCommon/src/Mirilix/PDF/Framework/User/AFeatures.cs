/*
 * Abstract base that only requires subclasses to implement RefreshDisplay.
 */
namespace Mirilix.PDF.Framework.User
{
    public abstract class AFeatures
    {
        #region Abstract Methods

        public abstract void RefreshDisplay();

        #endregion
    }
}

using Mirilix.Core.Framework.DocumentView;

namespace Mirilix.Foundation.Core.DockTabs
{
  /// <summary>
  /// Defines the available header areas. Can be shared with the view in one place instead of different enumerations.
  /// </summary>
  public enum HeaderPosition
  {
    /// <summary>
    /// One value per header side, shared by the view and the model.
    /// </summary>
    Left,
    Right,
  }
}

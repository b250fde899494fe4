namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// One right of the selected user or group: which right (or, for folders, which folder id)
    /// and its setting, as the number of the permission enum it belongs to.
    /// </summary>
    public interface IPermissionModel
    {
        int Type { get; }

        int Allow { get; }
    }
}

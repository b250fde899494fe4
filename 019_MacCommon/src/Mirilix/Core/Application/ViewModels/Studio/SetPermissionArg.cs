namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The setting chosen for one right (or folder, by id) of the selected user or group.
    /// </summary>
    public class SetPermissionArg<T>
    {
        public SetPermissionArg(T pPermission, int pType)
        {
            Permission = pPermission;
            Type = pType;
        }

        public T Permission { get; private set; }

        public int Type { get; private set; }
    }
}

using System;
using System.Collections.Generic;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The saved document-security settings; OnSavedModelsUpdated is raised, with the list as
    /// sender, whenever the list is replaced or reloaded.
    /// </summary>
    public interface IChangePermissionsManager
    {
        event EventHandler OnSavedModelsUpdated;

        List<IChangePermissionsModel> SavedModels { get; set; }

        /// <summary>
        /// Puts the setting first in the list as the unsaved custom one.
        /// </summary>
        void AddFirstModel(IChangePermissionsModel pModel);
    }
}

/*
 * Specializes the URL handler chooser so that project file URLs get a ProjectFileUrlHandlerMac,
 * built from the URL path, the ID and the view model. Any other handler creation is inherited from
 * the base chooser.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.PDF.Property;
using Mirilix.PDF.Remote;
using Mac.Common.Util;

namespace Mac.Common
{
    public class StudioUrlHandlerChooserMac : StudioUrlHandlerChooser
    {
        #region constructors

        public StudioUrlHandlerChooserMac()
        {
        }

        #endregion

        #region overrides

        public override StudioUrlHandler CreateProjectFileUrlHandler(string pUrlPath, string pStudioID, string pStudioPath, int pIndex, StudioViewModel pViewModel)
        {
            return new ProjectFileUrlHandlerMac(pUrlPath, pStudioID, pViewModel);
        }

        #endregion
    }
}

using System;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Util;
using ValviDor.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mac.Common.Application;
using PlatformCommon.ToolChest;

namespace Mac.Common
{
    /// <summary>
    /// Markup - Add to ToolChest feature.
    /// </summary>
    public class MarkupAddToToolchestFeature : User.Feature
    {
        // This field has to be a field as java static extension does not fully supports 
        // command/event binding yet
        /// <summary>
        /// Add to toolchest command.
        /// </summary>
        public System.Windows.Input.ICommand AddToToolchestCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkupAddToToolchestFeature"/> class.
        /// </summary>
        public MarkupAddToToolchestFeature()
            : base("Markup.AddToToolchest", String.Empty, CoreLocBind.Strings.StrFeatureAddToToolChest)
        {
            Handler = AddToToolchestHandler;

            AddToToolchestCommand = new RelayCommand<ToolSet>(AddToToolchestCommandExecute, AddToToolchestCommandCanExecute);
        }

        /// <summary>
        /// Add to toolchest handler.
        /// </summary>
        private void AddToToolchestHandler(object sender, EventArgs e)
        {
            // The menu handler always targets the set that the tool chest identifies as My Tools.
            // Other sets are reached only through AddToToolchestCommand.
            var myToolSet = AApplicationMac.Core.ToolChest.ToolSets.FirstOrDefault(x => AApplicationMac.Core.ToolChest.IsMyTools(x));
            if (myToolSet == null)
            {
                PDFUtil.Report.Err("Cannot find My Tools tool set.");
                return;
            }

            AddToToolchestCommandExecute(myToolSet);
        }

        /// <summary>
        /// Add To Toolchest command execute
        /// </summary>
        /// <param name="pToolSet">The selected toolbox</param>
        private void AddToToolchestCommandExecute(ToolSet pToolSet)
        {
            var annotations = AApplicationMac.Core.AnnotationPropertyProvider.ActiveAnnotations;
            // All currently active annotations are added to the chosen set's path in a single
            // call.
            AApplicationMac.Core.ToolChest.AddItem(pToolSet.FullPath, annotations);
        }

        /// <summary>
        /// Add to toolchest command can execute.
        /// </summary>
        private bool AddToToolchestCommandCanExecute(ToolSet pToolSet)
        {
            // The tool set argument is ignored; availability follows only the feature's Enabled
            // state.
            return Enabled;
        }
    }
}

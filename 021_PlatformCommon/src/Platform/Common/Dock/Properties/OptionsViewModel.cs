/*
 * Drives the options section of the properties panel. The constructor fills OptionsModel with
 * commands that add the selection to the "My Tools" tool set, make the active annotation the
 * default, and run the group and ungroup features through the feature manager. IsHidden and
 * IsDisabled compare each reflected property name with the PROPERTY_ constants. Visibility depends
 * on how many annotations are selected, whether the selection contains a cloud-plus set and
 * whether it forms a group. The group and ungroup buttons are enabled only when the matching
 * feature is enabled and no reply is selected.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;
using Mirilix.PDF.Annotations;
using VeldaTix;
using PlatformCommon;

namespace Platform.Common.Dock.Properties
{
    public class OptionsViewModel : PanelViewModel, IOptionsViewModel
    {
        /// <summary>
        /// Name of the tool set that ToolChest.AddItem receives.
        /// </summary>
        public const string MY_TOOLS_TOOL_SET = "My Tools";
        /// <summary>
        /// Keys used to look up the group and ungroup features in FeatureManager.
        /// </summary>
        public    const string MARKUP_GROUP          = "Markup.Group";
        public    const string MARKUP_UNGROUP        = "Markup.UnGroup";

        /// <summary>
        /// These must equal the OptionsModel property names, or the IsHidden and IsDisabled checks
        /// never match.
        /// </summary>
        public const string PROPERTY_GROUP = "Group";
        public const string PROPERTY_UNGROUP = "Ungroup";
        public const string PROPERTY_SET_AS_DEFAULT = "SetAsDefault";
        public const string PROPERTY_ADD_TO_TOOLSET = "AddToToolSet";



        #region Fields

        IAnnotationPropertyProvider m_oPropertyProvider;

        #endregion
        public OptionsViewModel(IAnnotationPropertyProvider pPropertyProvider)
        {
            Model = new OptionsModel();

            m_oPropertyProvider = pPropertyProvider;

            ThisModel.AddToToolSet  = ReactorCommand.Create((o) => { return true; }, AddToToolSet);
            ThisModel.SetAsDefault = ReactorCommand.Create((o) => { return true; }, SetAsDefault);
            ThisModel.Ungroup = ReactorCommand.Create((o) => { return true; }, Ungroup);
            ThisModel.Group = ReactorCommand.Create((o) => { return true; }, Group);
        }

        public IOptionsModel ThisModel
        {
            get { return Model as IOptionsModel; }
        }

        #region PropertyBag methods

        public override void Load()
        {

        }

        public  override bool IsHidden(PropertyInfo pProperty)
        {
            // comments is true when exactly two annotations are selected and they contain a
            // cloud-plus set. noComments is true when a cloud-plus set is present with any other
            // count.
            bool comments = m_oPropertyProvider.ActiveAnnotations.Count == 2 && EditCloudPlus.ContainsCloudPlus(m_oPropertyProvider.ActiveAnnotations);
            bool noComments = m_oPropertyProvider.ActiveAnnotations.Count != 2 && EditCloudPlus.ContainsCloudPlus(m_oPropertyProvider.ActiveAnnotations);
            // && binds tighter than ||, so multi = (one selected and not noComments) || comments.
            // One plain annotation gives true, and three plain annotations give false, despite the
            // name.
            bool multi = m_oPropertyProvider.ActiveAnnotations.Count == 1 && !noComments|| comments;
            // Set as Default shows only for those single-item cases.
            if (pProperty.Name == PROPERTY_SET_AS_DEFAULT)
                return !multi;

            Annotation pParent;
            List <AnnotationMarkup > oChildren;
            // IsGroupOnly reports whether the selection is just a group, and outputs its parent
            // and children.
            bool oGroupActive = AnnotationMarkup.IsGroupOnly(m_oPropertyProvider.ActiveAnnotations, out pParent, out oChildren);
            // A group whose parent belongs to a temporary document is treated as active, so Group
            // stays hidden for it.
            if (pParent != null && pParent.Document.IsTemp)
                oGroupActive = true;

            if (pProperty.Name == PROPERTY_GROUP)
                return multi || oGroupActive;

            // Ungroup is hidden for single-item selections, for selections that are not a group,
            // and for cloud-plus selections whose count is not two.
            if (pProperty.Name == PROPERTY_UNGROUP)
                return multi || !oGroupActive || noComments ;

            return false;
        }

        public override bool IsDisabled(PropertyInfo pProperty)
        {
            // Add to My Tools is disabled whenever the active annotation is a hyperlink.
            if(pProperty.Name == PROPERTY_ADD_TO_TOOLSET && m_oPropertyProvider.ActiveAnnotation is AnnotationHyperlink)
                return true;
            
            // A selected reply disables the button; otherwise the button follows the feature's
            // Enabled flag.
            if (pProperty.Name == PROPERTY_GROUP)
                return AApplicationBase.Core.AnnotationPropertyProvider.ReplySelected() ? true : !CanGroup(null);

            if (pProperty.Name == PROPERTY_UNGROUP)
                return AApplicationBase.Core.AnnotationPropertyProvider.ReplySelected() ? true : !CanUngroup(null);

            return false;

        }

        #endregion

        #region ViewModel methods

        public override void Update()
        {

        }

        #endregion

        #region - Private Methods

        /// <summary>
        /// The whole selection list is added, not just the active annotation.
        /// </summary>
        public void AddToToolSet(object pParameter)
        {
            List<Annotation> oSelectedAnnots = m_oPropertyProvider.ActiveAnnotations;
            AApplicationBase.Core.ToolChest.AddItem(MY_TOOLS_TOOL_SET, oSelectedAnnots);
        }

        /// <summary>
        /// Only the active annotation is used, even when more are selected.
        /// </summary>
        public void SetAsDefault(object pParameter)
        {
            Annotation oSelectedAnnot = m_oPropertyProvider.ActiveAnnotation;
            AApplicationBase.Core.DefaultsManager.SetDefaultAnnotation(oSelectedAnnot, false);
        }

        public void Group(object pParameter)
        {
            // Runs the feature with a null sender and EventArgs.Empty; the command parameter is
            // ignored.
            AApplicationBase.Core.FeatureManager[MARKUP_GROUP].Execute(null, EventArgs.Empty);
        }

        public bool CanGroup(object pParameter)
        {
            return AApplicationBase.Core.FeatureManager[MARKUP_GROUP].Enabled;
        }

        public void Ungroup(object pParameter)
        {

            AApplicationBase.Core.FeatureManager[MARKUP_UNGROUP].Execute(null, EventArgs.Empty);
        }

        public bool CanUngroup(object pParameter)
        {
            return AApplicationBase.Core.FeatureManager[MARKUP_UNGROUP].Enabled;
        }

        #endregion
    }
}

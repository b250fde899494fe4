/*
 * A menu feature that stores the single selected markup or hyperlink annotation as the default
 * annotation through the defaults manager. The same SetAsDefault handler backs both the feature's
 * Handler and a RelayCommand for the flyout button. The command's can-execute reads Enabled, so
 * the menu item and the button share one availability rule.
 */
using System;
using Mirilix.PDF.Framework.User;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Annotations;
using Mac.Common.Application;
using Mirilix.Core.Framework;

namespace Mac.Common.User
{
    public class MarkupSetAsDefaultFeature : Feature
    {
        /// <summary>
        /// Set as default command, for the markup flyout's button.
        /// </summary>
        public System.Windows.Input.ICommand SetAsDefaultCommand;

        /// <summary>
        /// Constructor for the Markup Set As Default Menu Feature
        /// </summary>
        public MarkupSetAsDefaultFeature()
            : base("Markup.SetAsDefault", string.Empty, Resources.StrSetAsDefault, null, FeatureToolbarType.None)
        {
            Handler = SetAsDefault;

            // The lambda ignores its parameter and reads Enabled again each time it is evaluated.
            SetAsDefaultCommand = new RelayCommand(SetAsDefault, pParameter => Enabled);
        }

        /// <summary>
        /// Stores the selected markup as the default markup
        /// </summary>
        private void SetAsDefault(Object sender, System.EventArgs e)
        {
            var docContext = AApplicationMac.Core.ActiveDocumentContext;
            if (docContext != null)
            {
                Annotation annotation = docContext.ActiveAnnotation;
                // ActiveAnnotation can be null when nothing is selected, and then nothing is
                // stored.
                if (annotation != null)
                    AApplicationMac.Core.DefaultsManager.SetDefaultAnnotation(annotation, false);
            }
        }

        public override bool Enabled
        {
            get
            {
                PlatformCommon.ActiveAnnotationsStateProvider state = AApplicationMac.Core.ActiveAnnotationsStateProvider;
                // For example, a single locked markup gives false, and two selected markups give
                // false even when both are unlocked.
                return state.AnnotCount == 1 && (state.IsMarkup||state.HasHyperlink) && !state.IsLocked && state.CanComment;
            }
            set
            {
                base.Enabled = value;
            }
        }

        public override bool Visible
        {
            get
            {
                PlatformCommon.ActiveAnnotationsStateProvider state = AApplicationMac.Core.ActiveAnnotationsStateProvider;
                // Visible checks only the count, so the item can show but stay disabled, for
                // example for a single locked markup.
                return state.AnnotCount == 1;
            }
            set
            {
                base.Visible = value;
            }
        }
    }
}

using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Framework.Views;
using Mac.Common.Application;
using PlatformCommon;
using System;

namespace Mac.Common
{
	/// <summary>
	/// Implements feature for Align Horizontal/Vertical
	/// </summary>
	public class GroupAlignmentFeature : Common.User.Feature
	{
		/// <summary>
		/// Fixed at construction, so each alignment direction is registered as its own feature
		/// instance sharing this class.
		/// </summary>
		private AnnotationAlignmentEnu _alignment;

		/// <summary>
		/// Construct a new feature for aligning multiple annotations
		/// </summary>
		/// <param name="pKey">the feature key</param>
		/// <param name="pImagePath">the image path</param>
		/// <param name="pDisplayString">The display key</param>
		/// <param name="pAlignment">The alignment</param>
		public GroupAlignmentFeature(string pKey, string pImagePath, string pDisplayString, AnnotationAlignmentEnu pAlignment)
			: base(pKey, pImagePath, pDisplayString)
		{
			_alignment = pAlignment;
		}

		/// <summary>
		/// Feature was executed with no arguments
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void FeatureHandler(object sender, System.EventArgs e)
		{
			// A new applier is built on every run, so it always sees the document context and
			// batch manager that are active now.
			var aligner = new AnnotationAlignmentApplier(AApplicationMac.Core.ActiveDocumentContext, Mirilix.Framework.Redline.Core.BatchAnnotationManager, UtilitiesFactory.Worker.GetAnalytics(), new AnnotationAlignerFactory());

			aligner.Align(_alignment);
		}

        /// <summary>
        /// Alignment needs at least two annotations; a single one has nothing to align against.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                ActiveAnnotationsStateProvider aProvider = AApplicationMac.Core.ActiveAnnotationsStateProvider;
                // Editing is allowed only when commenting is possible and the selection is neither
                // locked nor restricted to the Cloud9-only state.
                bool bCommentable = aProvider.CanComment && !aProvider.IsCloud9Only && !aProvider.IsLocked;
                // Group-only selections are excluded on top of the commentable checks.
                bool bGroupable = bCommentable && !aProvider.IsGroupOnly;
                // With AnnotCount of 1 this is false; 2 or more enables the feature.
                return bGroupable && aProvider.AnnotCount > 1;
            }
        }
	}

	/// <summary>
	/// Aligns Space Equally Horizontal/Vertical
	/// </summary>
	public class DistributeMarkupFeature : Common.User.Feature
	{
		/// <summary>
		/// Same role as in the alignment feature: the distribute direction is chosen when the
		/// feature is registered.
		/// </summary>
		private AnnotationAlignmentEnu _alignment;

		/// <summary>
		/// Construct a new feature to distribute markups
		/// </summary>
		/// <param name="pKey">the feature key</param>
		/// <param name="pImagePath">the image path</param>
		/// <param name="pDisplayString">The display key</param>
		/// <param name="pAlignment">The alignment</param>
		public DistributeMarkupFeature(string pKey, string pImagePath, string pDisplayString, AnnotationAlignmentEnu pAlignment)
			: base(pKey, pImagePath, pDisplayString)
		{
			_alignment = pAlignment;
		}

		/// <summary>
		/// Feature was executed with no arguments
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void FeatureHandler(object sender, EventArgs e)
		{
			var aligner = new AnnotationAlignmentApplier(AApplicationMac.Core.ActiveDocumentContext, Mirilix.Framework.Redline.Core.BatchAnnotationManager, UtilitiesFactory.Worker.GetAnalytics(), new AnnotationAlignerFactory());

			aligner.Align(_alignment);
		}

        /// <summary>
        /// Distributing needs more than two annotations, one more than aligning, so that there are
        /// inner items to space between the outer two.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                ActiveAnnotationsStateProvider aProvider = AApplicationMac.Core.ActiveAnnotationsStateProvider;
                bool bCommentable = aProvider.CanComment && !aProvider.IsCloud9Only && !aProvider.IsLocked;
                bool bXbarDistribute = bCommentable && !aProvider.IsGroupOnly;
                // AnnotCount of 2 disables it; 3 or more enables it.
                return bXbarDistribute && aProvider.AnnotCount > 2;
            }
        }
	}

    /// <summary>
    /// Aligns selected markups with center page
    /// </summary>
    public class CenterInDocumentFeature : Common.User.Feature
    {
        /// <summary>
        /// Construct new feature to center markups in document
        /// </summary>
        public CenterInDocumentFeature()
            : base("Align.CenterDocument", Mirilix.MacCommon.Properties.ResourcesMac.AlignCenterDocumentIcon, Mirilix.Apple.Resources.Resources.StrCenterInDocument)
        { }

        /// <summary>
        /// Feature was executed with no arguments
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var aligner = new AnnotationAlignmentApplier(AApplicationMac.Core.ActiveDocumentContext, Mirilix.Framework.Redline.Core.BatchAnnotationManager, UtilitiesFactory.Worker.GetAnalytics(), new AnnotationAlignerFactory());

            // The direction is always CenterInPage here, so this feature takes no alignment
            // argument.
            aligner.Align(AnnotationAlignmentEnu.CenterInPage);
        }

        /// <summary>
        /// A single annotation is enough to center; group-only selections are still allowed, unlike
        /// align and distribute.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                ActiveAnnotationsStateProvider aProvider = AApplicationMac.Core.ActiveAnnotationsStateProvider;
                bool bCommentable = aProvider.CanComment && !aProvider.IsCloud9Only && !aProvider.IsLocked;
                return bCommentable && aProvider.AnnotCount >= 1;
            }
        }
    }
}

/*
 * Provides a menu feature that removes a cutout from the active measure-area annotation at the
 * current pointer position. Visible is true only when the active annotation is an
 * AnnotationMeasureArea. Enabled also needs a resolvable input manager and asks
 * EditMeasureArea.CanDeleteCutout about the current PDF point. The handler passes that same point
 * source to EditMeasureArea.DeleteCutout. The input manager is looked up lazily from the redline
 * container.
 */
using System;
using Mirilix.Core.Application;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.User;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.Types;
using Mirilix.Apple.Resources;
using PlatformCommon;

namespace Mac.Common
{
	public class DeleteCutoutFeature : Mac.Common.User.Feature
	{
		private IRedlineContainer _container;
		private IInputManager _inputManager;

		public DeleteCutoutFeature(IRedlineContainer pRedlineContainer)
			: base("Cutout.Delete", string.Empty, Resources.StrDeleteCutout, null, FeatureToolbarType.None)
		{
			// The container is the single source of both the active document context and, through
			// AApplicationBase, the input manager.
			_container = pRedlineContainer;
		}

		public IInputManager InputManager
		{
			get
			{
				if (_inputManager == null)
				{
					// The lookup is cached once it returns non-null. It stays null when the
					// container is not an AApplicationBase, and Enabled checks for that case.
					_inputManager = (_container as AApplicationBase)?.InputManagerInterface;
				}
				return _inputManager;
			}
		}

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			var documentContext = _container.ActiveDocumentContext as DocumentContext;
			var measureAreaAnnot = documentContext.ActiveAnnotation as AnnotationMeasureArea;
			if (measureAreaAnnot != null)
			{
				// Deletes using InputManager.CurrentPDFPoint, the same point source that Enabled
				// passed to CanDeleteCutout, so the cutout under the pointer is the one affected.
				EditMeasureArea.DeleteCutout(documentContext.DocumentCanvas as IDocumentCanvas, measureAreaAnnot, InputManager.CurrentPDFPoint);
			}
		}

		public override bool Enabled
		{
			get
			{
				var documentContext = _container.ActiveDocumentContext as DocumentContext;
				var measureAreaAnnot = documentContext?.ActiveAnnotation as AnnotationMeasureArea;

				// Enabled means "active and clickable" - Visibility is determined by whether or not the ActiveAnnotation is a MeasureArea annotation
				if (measureAreaAnnot != null && InputManager != null)
				{
					// The annotation type alone only decides visibility. Whether the item can be
					// clicked depends on a cutout existing at the current point.
					return EditMeasureArea.CanDeleteCutout(documentContext.DocumentCanvas as IDocumentCanvas, measureAreaAnnot, InputManager.CurrentPDFPoint);
				}
				return false;
			}
		}

		public override bool Visible
		{
			get
			{
				var documentContext = _container.ActiveDocumentContext as DocumentContext;
				return documentContext?.ActiveAnnotation is AnnotationMeasureArea;
			}
		}
	}
}

using System;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Security;
using ValviDor.Model.Core;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{

	/// <summary>
	/// Adds a rectangle annotation to a document.
	/// </summary>
	public class AddRectangle : SelectRectangleBase, IAddAnnotation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AddRectangle"/> class.
		/// </summary>
		/// <param name="pKey">Resource Key</param>
		public AddRectangle(string pKey)
			: base(pKey)
		{
		}

		/// <summary>
		/// Returns the cursor which should be shown
		/// </summary>
		public override ICursor Cursor
		{
			get
			{
				return GetCursor(CursorEnum.Rectangle);
			}
		}

		/// <summary>
		/// Determines whether a specified set of security flags lists the add rectangle action
		/// as a valid action.
		/// </summary>
		/// <param name="pDocSecurityFlags">Security flags that should be checked.</param>
		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			// A null flags object counts as no permission, so the tool is refused rather than
			// throwing.
			return pDocSecurityFlags?.CanComment ?? false;
		}

		/// <summary>
		/// Determines whether the Add Rectangle Action supports dynamic grid snapping
		/// </summary>
		public override bool SupportSnapToGrid
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether snap to content is supported.
		/// </summary>
		public override bool SupportSnapToContent
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether selection is possible on create new annotation action.
		/// </summary>
		public override bool AllowAnnotationSelection
		{
			get
			{
				return false;
			}
		}


		/// <summary>
		/// Defines the rectangle's line color.
		/// </summary>
		protected virtual BBColor LineColor
		{
			get
			{
				// Falls back to red until a square template exists, so the preview is always drawn
				// with some color.
				if (Redline.Core.TempAnnotation is AnnotationSquare)
				{
					return ((AnnotationSquare)Redline.Core.TempAnnotation).Color;
				}

				return BBColor.Red;
			}
		}

		/// <summary>
		/// Override this method to draw your annotation.
		/// This method is called when the active annotation is rendered for display in the UI.
		/// </summary>
		/// <param name="pGraphics">Annotation will be drawn to these graphics</param>
		protected override void PaintMarkup(APDFGraphics pGraphics)
		{
			pGraphics.StrokeColor = LineColor;
			var canvas = DocumentCanvas;
			// The bounding rectangle is held in PDF coordinates and must be converted to screen
			// space before drawing the preview.
			pGraphics.DrawRectangle(canvas.PDFToScreen(GetBoundingRectangle()));
		}

		/// <summary>
		/// Provides the functionality to create an annotation. 
		/// </summary>
		/// <param name="pCanvas">Document canvas which should receive the new annotation.</param>
		/// <returns>New annotation.</returns>
		protected override Annotation CreateNewAnnotation(IDocumentCanvas pCanvas)
		{
			var annotationRect = pCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Rectangle) as AnnotationSquare;

			// Copies the template's style onto the new annotation before the rectangle is set, so
			// the copied data cannot overwrite the snapped geometry.
			if ((Redline.Core.TempAnnotation as AnnotationSquare) != null)
			{
				annotationRect.SetData(Redline.Core.TempAnnotation.GetData(false), false, false);
			}

			// The preview shows the raw drag, but the stored rectangle is snapped, so the final
			// shape may differ slightly from what was drawn.
			annotationRect.RectangleF = AApplicationBase.Core.UnitsManager.GetSnapRectanglePDF(pCanvas, GetBoundingRectangle(), true, true, true);
			return annotationRect;
		}

		/// <summary>
		/// Method to build the dynamic temp annotation out of settings/state.
		/// </summary>
		public virtual void BuildTempAnnotation()
		{
			// Keeps an existing square template so its settings survive repeated uses, and only
			// creates one when it is missing or of another type.
			if (Redline.Core.TempAnnotation as AnnotationSquare == null)
			{
				Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Rectangle);
				Redline.Core.TempAnnotation.Rebuild();
			}
		}

		/// <summary>
		/// Can the user latch this tool to remain a persistant tool instead of one time use.
		/// </summary>
		public override bool CanBeSticky
		{
			get
			{
				return true;
			}
		}
	}
}

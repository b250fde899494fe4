using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Framework.Views;
using Mirilix.Framework.View.Input;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Security;
using Mirilix.PDF.Util;
using ValviDor.Model.Core;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{
	/// <summary>
	/// Action object for drawing poly line, polygon, or cloud annotations.
	/// </summary>
	public class AddPoly : SelectPolyOrRectangleBase, IAddAnnotation
	{
		public delegate void SelectPolygonHandler(List<PolyPointItem> pPoints);
		public event SelectPolygonHandler OnSelectPolygon;

		private PolyTypeEnum m_ePolyType;
		private readonly ICursor _crossHairCursor;
		private readonly ICursor _cloudCursor;
		private readonly ICursor _polygonCursor;
		private readonly ICursor _cloudPlusCursor;


		/// <summary>
		/// Initializes a new instance of the <see cref="AddPoly" /> class.
		/// </summary>
		/// <param name="pKey">The key.</param>
		/// <param name="pPolyType">The polyType</param>
		public AddPoly(string pKey, PolyTypeEnum pPolyType)
			: base(pKey)
		{
			_crossHairCursor = GetCursor(CursorEnum.Crosshair);
			_polygonCursor = GetCursor(CursorEnum.Polygon);
			_cloudCursor = GetCursor(CursorEnum.Cloud);
			_cloudPlusCursor = GetCursor(CursorEnum.CloudPlus);
			m_ePolyType = pPolyType;
			// Reset runs after the poly type is stored, so any state it sets up already sees the
			// chosen type.
			Reset();
		}

		/// <summary>
		/// Gets the cursor for this mode, indicating the desired action
		/// </summary>
		public override ICursor Cursor
		{
			get
			{
				switch (m_ePolyType)
				{
					// Unknown poly types fall through to the line case, here and in
					// CompleteCreation, so they act as polylines.
					default:
					case PolyTypeEnum.Line:
						return _crossHairCursor;

					case PolyTypeEnum.Polygon:
						return _polygonCursor;

					case PolyTypeEnum.Cloud:
						return _cloudCursor;

					case PolyTypeEnum.CloudPlus:
						return _cloudPlusCursor;
				}
			}
		}


		/// <summary>
		/// Determines whether a specified set of security flags lists the add polygon action
		/// as a valid action.
		/// </summary>
		/// <param name="pDocSecurityFlags">Security flags that should be checked.</param>
		public override bool ValidateSecurity(
			DocSecurityFlags pDocSecurityFlags)
		{
			return pDocSecurityFlags?.CanComment ?? false;
		}

		/// <summary>
		/// Override this property to return False if your action should not allow annotation selection.
		/// Default is True.
		/// </summary>
		public override bool AllowAnnotationSelection
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Override this method to return false if your action should not allow self-intersecting polygons.
		/// </summary>
		protected override bool AllowSelfIntersection
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Determines whether or not to close the poly when it is created.
		/// </summary>
		protected override bool AllowUnclosed
		{
			get
			{
				// Only polylines may stay open; polygons and both cloud types are always closed.
				return m_ePolyType == PolyTypeEnum.Line;
			}
		}

		/// <summary>
		/// Return true if this markup is appropriate for 3D content.
		/// </summary>
		/// <param name="pBBox">BBox being compared</param>
		/// <returns>True if this markup should be associated with 3D content.</returns>
		public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
		{
			return true;
		}

		/// <summary>
		/// Returns true if the action has the concept of markups
		/// This property defines if the action can be restricted for 3D or OfficeMode.
		/// </summary>
		public override bool IsMarkup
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
		/// Determines whether the Add Poly Action supports dynamic grid snapping
		/// </summary>
		public override bool SupportSnapToGrid
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// Complete the creation of the polygon.
		/// </summary>
		/// <param name="pPDFPoints">Points.</param>
		protected override void CompleteCreation(List<PolyPointItem> pPDFPoints)
		{
			// Make sure there is a document context.
			var canvas = DocumentCanvas;
			var context = canvas.DocumentContext;
			// Without a document context there is no page to add to, so the points are dropped and
			// no annotation is made.
			if (context == null)
			{
				return;
			}

			AnnotationPolyBase annotation = null;
			switch (m_ePolyType)
			{
				// Unknown types default to a polyline, matching the cursor chosen for them.
				default:
				case PolyTypeEnum.Line:
					annotation = context.ActivePage.Annotations.Add(AnnotationTypeEnu.Polyline) as AnnotationPolyline;
					break;

				case PolyTypeEnum.Polygon:
					annotation = context.ActivePage.Annotations.Add(AnnotationTypeEnu.Polygon) as AnnotationPolygon;
					break;

				case PolyTypeEnum.Cloud:
					annotation = context.ActivePage.Annotations.Add(AnnotationTypeEnu.Cloud) as AnnotationPolygon;
					break;

				case PolyTypeEnum.CloudPlus:
					annotation = context.ActivePage.Annotations.Add(AnnotationTypeEnu.CloudPlus) as AnnotationPolygon;
					break;
			}

			// Template data is applied before the points are assigned, so the collected points win
			// over any geometry in the copied data.
			if (Redline.Core.TempAnnotation as AnnotationPolyBase != null)
			{
				annotation.SetData(Redline.Core.TempAnnotation.GetData(false), false, false);
			}

			foreach (var vPoint in pPDFPoints)
			{
				// Each vertex is snapped in place before assignment; unlike the rectangle, the
				// last snap flag is false here.
				vPoint.ProcessPoints(pPoint => AApplicationBase.Core.UnitsManager.GetSnapPointPDF(canvas, pPoint, true, true, false));
			}

			annotation.Points = pPDFPoints;
			// Rebuild runs after the points are set so the appearance reflects the final geometry.
			annotation.Rebuild();

			// In one-shot mode the new annotation becomes active and the default tool returns; in
			// sticky mode the vertex lists are cleared so the next shape starts empty.
			if (!AApplicationBase.Core.InputManagerInterface.StickyInteractionMode)
			{
				context.ActiveAnnotation = annotation;
				AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
			}
			else
			{
				OldPDFVerts.Clear();
				PDFVerts.Clear();
			}
			Reset();
			canvas.Refresh();

			// Listeners get the snapped points as stored on the annotation, after the canvas has
			// been refreshed.
			OnSelectPolygon?.Invoke(annotation.Points);
		}

		/// <summary>
		/// Create the proper pen to "draw" with.
		/// </summary>
		/// <returns>New pen.</returns>
		protected override IPDFPen CreatePen()
		{
			var bbColor = BBColor.Red;
			// Uses the template's color for the drawing pen when one exists, otherwise red, with a
			// width of 1.
			if (Redline.Core.TempAnnotation as AnnotationPolyBase != null)
			{
				bbColor = Redline.Core.TempAnnotation.Color;
			}
			return new Mirilix.Apple.PDF.PDFPenCG(bbColor, 1);
		}

		/// <summary>
		/// Method to build the dynamic temp annotation out of settings/state.
		/// </summary>
		public void BuildTempAnnotation()
		{
			var annotation = Redline.Core.TempAnnotation as AnnotationPolyBase;
			var fNewAnnot = false;

			switch (m_ePolyType)
			{
				case PolyTypeEnum.Polygon:
					// A polygon template of a different polygon type is replaced, because polygon,
					// cloud and cloud-plus share one class and differ only by PolygonType.
					if (Redline.Core.TempAnnotation == null || !(Redline.Core.TempAnnotation is AnnotationPolygon) ||
						(Redline.Core.TempAnnotation as AnnotationPolygon).PolygonType != AnnotationPolygon.PolygonTypeEnum.Polygon)
					{
						annotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Polygon) as AnnotationPolygon;
						fNewAnnot = true;
					}
					break;

				case PolyTypeEnum.CloudPlus:
					if (Redline.Core.TempAnnotation == null || !(Redline.Core.TempAnnotation is AnnotationPolygon) ||
						(Redline.Core.TempAnnotation as AnnotationPolygon).PolygonType != AnnotationPolygon.PolygonTypeEnum.CloudPlus)
					{
						annotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.CloudPlus) as AnnotationPolygon;
						fNewAnnot = true;
					}
					break;

				case PolyTypeEnum.Cloud:
					if (Redline.Core.TempAnnotation == null || !(Redline.Core.TempAnnotation is AnnotationPolygon) ||
						(Redline.Core.TempAnnotation as AnnotationPolygon).PolygonType != AnnotationPolygon.PolygonTypeEnum.Cloud)
					{
						annotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Cloud) as AnnotationPolygon;
						fNewAnnot = true;
					}
					break;

				case PolyTypeEnum.Line:
					if (Redline.Core.TempAnnotation as AnnotationPolyline == null)
					{
						annotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Polyline) as AnnotationPolyline;
						// New polyline templates start with a red interior color; existing ones
						// keep theirs.
						annotation.InteriorColor = BBColor.Red;
						fNewAnnot = true;
					}
					break;
			}
			// Always reassigned, so a template of the wrong type is dropped even when no
			// replacement was built.
			Redline.Core.TempAnnotation = annotation;
			// Subject and rebuild only run for a newly made template, so an existing one keeps its
			// current settings.
			if (annotation != null && fNewAnnot)
			{
				annotation.SetSubject();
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

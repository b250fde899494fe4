/*
 * Edits the caption text of a line annotation. Init takes the current input annotation as a line
 * and marks it Editing and Moving; Reset clears those flags and makes it the active annotation.
 * TextArea centers a box between the line's endpoints after they are moved by the leader length
 * plus the leader extension. The box is at least as wide as the preferred text width. CommitText
 * writes the flat text into the annotation's contents and rebuilds it.
 */
using Mirilix.Core.Graphics;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Renderers;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
	public class EditLeaderLineRichTextContent : AEditRichText
	{
		#region properties

		/// <summary>
		/// Line annotation being edited. It is null before Init and after Reset.
		/// </summary>
		private AnnotationLine m_oAnnotationLine;        

		#endregion

		#region constructors

		public EditLeaderLineRichTextContent(string pKey) : base(pKey)
		{
			m_oAnnotationLine = null;
		}

		#endregion

		#region Interaction overrides

		public override void Init()
		{
			var documentContext = DocumentCanvas.DocumentContext;
			if (documentContext == null)
				return;

			m_oAnnotationLine = AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation as AnnotationLine;

			if(m_oAnnotationLine == null)
			{
				AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
				return;
			}

			m_oAnnotationLine.Editing = true;
			m_oAnnotationLine.Moving = true;

			base.Init();
		}
		/// <summary>
		/// base.Reset runs first. The active annotation is always assigned, so it becomes null when
		/// Init had found no line annotation.
		/// </summary>
		public override void Reset()
        {
			base.Reset();
			if (m_oAnnotationLine != null)
			{
				m_oAnnotationLine.Editing = false;
				m_oAnnotationLine.Moving = false;
			}
			DocumentCanvas.DocumentContext.ActiveAnnotation = m_oAnnotationLine;
			m_oAnnotationLine = null;
		}
		#endregion

		#region properties

		protected override Annotation Annotation
		{
			get {
				return m_oAnnotationLine;
			}
		}       


		public override BBRectangleF TextArea
		{
			get {
				if (m_oAnnotationLine == null) {
                    // Fallback to empty rect if annotation not found
					return BBRectangleF.Empty;
				}

				BBPointF leftPoint = m_oAnnotationLine.StartPoint;
				BBPointF rightPoint = m_oAnnotationLine.EndPoint;

				// Both endpoints are moved through GetNormalFromLine by this total: negated for
				// the start point, and with the point order swapped for the end point.
				float leader = m_oAnnotationLine.LeaderLength + m_oAnnotationLine.LeaderExtention;
				BBPointF normalLeftPoint = GraphicUtil.GetNormalFromLine(leftPoint, rightPoint, -leader);
				BBPointF normalRightPoint = GraphicUtil.GetNormalFromLine(rightPoint, leftPoint, leader);

				float width = GraphicUtil.LineLength(normalLeftPoint, normalRightPoint);
				BBPointF center = GraphicUtil.MidPoint(normalLeftPoint, normalRightPoint);

				var prefSize = GetPreferredSize();
				float height = prefSize.Height;
				float prefWidth = prefSize.Width;

				// The box is never narrower than the preferred text width, even on a short line.
				if (prefWidth > width) {
					width = prefWidth;
				}

				// With no preferred height, one line at the default font size is assumed. Example:
				// size 12 gives 13.8.
				if (height == 0) {                    
					height = RichText.DefaultFontSize * 1.15f;
				}

				// At 90 or 270 degrees the width and height are swapped about the same center.
				switch (m_oAnnotationLine.Page.Rotate % 360) { // Copied from freetext and changed accordingly
					default:	// 0 degrees
					case 180:	// 180 degrees
						return new BBRectangleF(center.X - width / 2, center.Y - height / 2, width, height);
					case 90:	// 90 degrees
					case 270:	// 270 degrees
						return new BBRectangleF(center.X - height / 2, center.Y - width / 2, height, width);
				}
			}
		}
		protected override float SelectionBuffer
		{
			get {
				return 4.5f;
			}
		}

		public override PDFRichText RichText
		{
			get {
				return m_oAnnotationLine.RichText;
			}
		}

		public override BBColor InteriorColor
		{
			get {
				return BBColor.Transparent;
			}
		}

		public override bool CommitText()
		{
			Dirty = false;
			if (m_oAnnotationLine != null) {
				// The flat text is read before Edit. After Rebuild, InvalidateRichText(false) runs
				// as the last step.
				string text = RichText.GetFlatText();

				m_oAnnotationLine.Edit();
				m_oAnnotationLine.UpdateContentsFromRichText(text);
				m_oAnnotationLine.Rebuild();

				InvalidateRichText(false);

				return true;
			}
			return false;
		}

		public override ARTRenderer.DisplayModeEnu DisplayMode
		{
			get
			{
				return ARTRenderer.DisplayModeEnu.LeaderLine;
			}
		}

		public override ARTRenderer.WordWrapModeEnu WordWrapMode
		{
			get
			{
				return ARTRenderer.WordWrapModeEnu.Character;
			}
		}

		#endregion
	}
}

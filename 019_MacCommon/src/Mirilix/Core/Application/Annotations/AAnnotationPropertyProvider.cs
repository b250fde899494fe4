/*
 * Backs annotation toolbars with one set of properties: getters read the single active annotation,
 * while setters push the new value to every active annotation. Most setters call UpdateAnnotation.
 * It drops locked, read-only and comment-barred annotations, groups the rest by document and wraps
 * each group in Begin and End on the batch manager. UpdateAnnotationData writes the value unless a
 * setter passes its own delegate, as the layout, caption-measurement and label setters do. Text
 * styles other than the font go through the platform's UpdateAnnotationRichText instead, and the
 * Layer and Lock setters take their own paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Elements;
using Mirilix.PDF.Fonts.Type1.Standard14;
using Mirilix.PDF.PDFGraphics.Line;
using Mirilix.Types.Core.Enums;
using ValviDor.Model.Core.Enums.Annotations;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources;

namespace Mirilix.Core.Application.Annotations
{
	/// <summary>
	/// Reads the active annotation's properties and writes a change to every active annotation.
	/// Each change is one batch per document: the annotation is flagged as edited, the property is
	/// written by UpdateAnnotationData (or the updater given), and the annotation is rebuilt.
	/// The platform provider says which annotations are active and how text selection and layout
	/// are handled. A value set back as it is (a toolbar control sets back the value it is given
	/// when it is bound) is not written again and records no step.
	/// </summary>
	public abstract class AAnnotationPropertyProvider : IAnnotationPropertyProvider
	{
		/// <summary>
		/// May be null; edits are then still written, only without Begin and End. The Layer setter
		/// also passes it on to LayerModel.
		/// </summary>
		protected IBatchAnnotationManager m_oBatchAnnotationManager;

		protected AAnnotationPropertyProvider(IBatchAnnotationManager pAnnotationManager)
		{
			m_oBatchAnnotationManager = pAnnotationManager;
		}

		#region Platform
		public abstract IDocumentContextCore ActiveDocumentContext { get; }
		/// <summary>
		/// May be null or empty, and every update path then writes nothing. Getters read only
		/// ActiveAnnotation, so a mixed selection shows the active one's values.
		/// </summary>
		public abstract List<Annotation> ActiveAnnotations { get; }
		public abstract Annotation ActiveAnnotation { get; }

		/// <summary>
		/// Read once per UpdateAnnotation call and used as the text of every document's batch in
		/// that call.
		/// </summary>
		protected abstract string GetUpdateAnnotationTransactionText();
		/// <summary>
		/// Together with GetTextSelectionEnd, this gives the range that the selected-element reads
		/// and the RichText font write use.
		/// </summary>
		protected abstract int GetTextSelectionStart();
		protected abstract int GetTextSelectionEnd(AnnotationMarkup pAnnMarkup);
		/// <summary>
		/// Serves both the LineStyle and the Line_Style property values.
		/// </summary>
		protected abstract void SetLineStyle(object pValue, Annotation pAnnotation);
		/// <summary>
		/// These layout writers are passed as the updater delegate, so they run inside the same
		/// filter, batch and Edit/Rebuild bracket as UpdateAnnotationData.
		/// </summary>
		protected abstract void UpdateLayoutLocationX(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);
		protected abstract void UpdateLayoutLocationY(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);
		protected abstract void UpdateLayoutLocationX2(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);
		protected abstract void UpdateLayoutLocationY2(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);
		protected abstract void UpdateLayoutSizeWidth(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);
		protected abstract void UpdateLayoutSizeHeight(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);
		protected abstract void UpdateLineLength(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);
		/// <summary>
		/// Font size, colour, alignment and the bold, italic and line styles are written here
		/// rather than through UpdateAnnotation, so any filtering and batching for them are the
		/// platform provider's own.
		/// </summary>
		public abstract void UpdateAnnotationRichText(bool pRefresh, PDFRichText.RichTextStyleSetEnu pStyleEnu, object pStyle);

		/// <summary>
		/// Redraws the view after a change; the platform provider does the drawing.
		/// </summary>
		public virtual void DoViewRefresh()
		{
		}

		/// <summary>
		/// The font style a caption's bold or italic toggle gives; the platform provider works it out.
		/// </summary>
		public virtual Standard14.FontStyleEnu GetFontStyle(object pValue, AnnotationPropertyEnu pProperty)
		{
			// With no override, Regular is returned whatever the value and property are.
			return Standard14.FontStyleEnu.Regular;
		}

		/// <summary>
		/// The text elements of the markup's selected range, whose styles the text properties show.
		/// </summary>
		protected virtual List<AElement> GetSelectedTextElements(AnnotationMarkup pMarkup)
		{
			// Needs RichText to be non-null; FirstSelectedElement checks that before calling. An
			// empty result makes every text getter fall back to its default.
			return pMarkup.RichText.GetElementsInRange(GetTextSelectionStart(), GetTextSelectionEnd(pMarkup));
		}
		#endregion

		#region Updating
		/// <summary>
		/// True when a reply is among the active annotations.
		/// </summary>
		public virtual bool ReplySelected()
		{
			List<Annotation> lList = ActiveAnnotations;
			// A null list gives false. Only the AnnotationMarkup entries are checked, because
			// InReplyTo is read from them.
			return lList != null && lList.OfType<AnnotationMarkup>().Any(a => a.InReplyTo != null);
		}

		/// <summary>
		/// The plain path taken by most property setters, with UpdateAnnotationData as the writer.
		/// </summary>
		public virtual void UpdateAnnotation(bool pRefresh, AnnotationPropertyEnu pProperty, object pValue)
		{
			UpdateAnnotation(pRefresh, pProperty, pValue, UpdateAnnotationData);
		}

		/// <summary>
		/// Does the same as UpdateAnnotation with the default writer; a platform subclass can
		/// override it separately for edits made during text editing.
		/// </summary>
		public virtual void UpdateTextEditingAnnotation(bool pRefresh, AnnotationPropertyEnu pProperty, object pValue)
		{
			UpdateAnnotation(pRefresh, pProperty, pValue);
		}

		/// <summary>
		/// Writes the value through pUpdater to every active annotation that may be edited (not
		/// locked, not read-only, in a document that allows comments), one batch per document.
		/// </summary>
		public virtual void UpdateAnnotation(bool pRefresh, AnnotationPropertyEnu pProperty, object pValue, Action<Annotation, AnnotationPropertyEnu, object> pUpdater)
		{
			List<Annotation> lList = ActiveAnnotations;
			// A null or empty list returns before any refresh, even when pRefresh is true.
			if (lList == null || lList.Count == 0)
				return;

			string lText = GetUpdateAnnotationTransactionText();
			// An annotation with no document skips the comment-rights check and lands in a group
			// whose key is null. For example, A and B in one document and C in another give two
			// batches, with A and B in the first.
			foreach (var lGroup in lList.Where(a => a != null && !a.Locked && !a.ReadOnly && (a.Document == null || a.Document.DocSecurityFlags.CanComment)).GroupBy(a => a.Document))
			{
				Document lDoc = lGroup.Key;
				// The null-document group, or a missing manager, gets no batch, but its
				// annotations are still edited.
				if (lDoc != null && m_oBatchAnnotationManager != null)
					m_oBatchAnnotationManager.Begin(lDoc, lText);
				// If a writer throws, End still closes this document's batch. The exception then
				// leaves the loop, so later groups are not edited and no refresh happens.
				try
				{
					foreach (Annotation lAnnotation in lGroup)
					{
						// Each write is bracketed by Edit before and Rebuild after, and a custom
						// updater gets the same bracket.
						lAnnotation.Edit();
						pUpdater(lAnnotation, pProperty, pValue);
						lAnnotation.Rebuild();
					}
				}
				finally
				{
					if (lDoc != null && m_oBatchAnnotationManager != null)
						m_oBatchAnnotationManager.End(lDoc);
				}
			}

			// The view is refreshed once, after all documents are done, not once per annotation.
			if (pRefresh)
				DoViewRefresh();
		}

		/// <summary>
		/// Writes one property onto one annotation. A property the annotation's kind does not have
		/// leaves it unchanged.
		/// </summary>
		protected virtual void UpdateAnnotationData(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue)
		{
			// Null for kinds that are not markups; the markup-only cases below then leave the
			// annotation unchanged.
			AnnotationMarkup lMarkup = pAnnotation as AnnotationMarkup;
			switch (pProperty)
			{
				// pValue must be a boxed BBColor, or the cast throws InvalidCastException and the
				// batch is closed by the finally block.
				case AnnotationPropertyEnu.Color:
				case AnnotationPropertyEnu.StrokeColor:
					pAnnotation.Color = (BBColor)pValue;
					break;
				// Both values land in InteriorColor, which is why the ColorFill and
				// LineEndFillColor getters read the same field.
				case AnnotationPropertyEnu.FillColor:
				case AnnotationPropertyEnu.LineEndFillColor:
					pAnnotation.InteriorColor = (BBColor)pValue;
					break;
				// Convert.ToSingle takes any numeric IConvertible, so a double 0.5 becomes 0.5f,
				// and a null value becomes 0.
				case AnnotationPropertyEnu.Opacity:
					pAnnotation.Opacity = Convert.ToSingle(pValue);
					break;
				case AnnotationPropertyEnu.FillOpacity:
					pAnnotation.FillOpacity = Convert.ToSingle(pValue);
					break;
				case AnnotationPropertyEnu.LineWidth:
					pAnnotation.BorderWidth = Convert.ToSingle(pValue);
					break;
				case AnnotationPropertyEnu.BlendMode:
					// The highlight toggle: multiply lets the page show through the markup.
					pAnnotation.BlendMode = Convert.ToBoolean(pValue) ? BlendModeEnum.Multiply : BlendModeEnum.Normal;
					break;
				// Convert.ToBoolean of null gives false, so a null value hides the annotation.
				case AnnotationPropertyEnu.Visible:
					pAnnotation.Hidden = !Convert.ToBoolean(pValue);
					break;
				case AnnotationPropertyEnu.Icon:
					pAnnotation.Icon = (string)pValue;
					break;
				case AnnotationPropertyEnu.LineStyle:
				case AnnotationPropertyEnu.Line_Style:
					SetLineStyle(pValue, pAnnotation);
					break;
				case AnnotationPropertyEnu.CloudSize:
					pAnnotation.BorderEffectIntensity = Convert.ToSingle(pValue);
					break;
				case AnnotationPropertyEnu.InvertCloud:
					pAnnotation.InvertCloud = Convert.ToBoolean(pValue);
					break;
				// Only lines take a start end and a start scale, while both lines and free-text
				// callouts take an end; other kinds are left unchanged.
				case AnnotationPropertyEnu.Line_Start:
					if (pAnnotation is AnnotationLine lStartLine)
						lStartLine.LineStart = (Annotation.LineEndEnum)pValue;
					break;
				case AnnotationPropertyEnu.Line_End:
					if (pAnnotation is AnnotationLine lEndLine)
						lEndLine.LineEnd = (Annotation.LineEndEnum)pValue;
					else if (pAnnotation is AnnotationFreeText lCallout)
						lCallout.LineEnd = (Annotation.LineEndEnum)pValue;
					break;
				case AnnotationPropertyEnu.Line_Start_Scale:
					if (pAnnotation is AnnotationLine lStartScaleLine)
						lStartScaleLine.StartLineScale = Convert.ToSingle(pValue);
					break;
				case AnnotationPropertyEnu.Line_End_Scale:
					if (pAnnotation is AnnotationLine lEndScaleLine)
						lEndScaleLine.EndLineScale = Convert.ToSingle(pValue);
					else if (pAnnotation is AnnotationFreeText lScaleCallout)
						lScaleCallout.LineEndScale = Convert.ToSingle(pValue);
					break;
				case AnnotationPropertyEnu.Shape:
					if (pAnnotation is AnnotationFreeText lShapeText)
						lShapeText.Shape = (AnnotationFreeText.FreeTextShapeEnu)pValue;
					break;
				case AnnotationPropertyEnu.UnderlineStyle:
					if (pAnnotation is AnnotationUnderline lUnderline)
						lUnderline.Mode = (AnnotationUnderline.UnderlineModeEnum)pValue;
					break;
				case AnnotationPropertyEnu.CountStyle:
					if (pAnnotation is AnnotationMeasureCount lCountStyle)
						lCountStyle.CountStyle = (MeasureCountStyleEnum)pValue;
					break;
				case AnnotationPropertyEnu.CountScale:
					if (pAnnotation is AnnotationMeasureCount lCountScale)
						lCountScale.Scale = Convert.ToSingle(pValue);
					break;
				// Like AutoSizeFont and Author, these flags are written only on markups.
				case AnnotationPropertyEnu.ShowCaption:
					if (lMarkup != null) lMarkup.ShowCaption = Convert.ToBoolean(pValue);
					break;
				case AnnotationPropertyEnu.ShowCaptionLeaderLine:
					if (lMarkup != null) lMarkup.ShowCaptionLeaderLine = Convert.ToBoolean(pValue);
					break;
				case AnnotationPropertyEnu.ShowAllMeasurements:
					if (lMarkup != null) lMarkup.ShowAllMeasurements = Convert.ToBoolean(pValue);
					break;
				case AnnotationPropertyEnu.ShowCentroid:
					if (lMarkup != null) lMarkup.ShowCentroid = Convert.ToBoolean(pValue);
					break;
				case AnnotationPropertyEnu.Margin:
					if (pAnnotation is AnnotationFreeText lMarginText)
						lMarginText.Margin = Convert.ToSingle(pValue);
					break;
				case AnnotationPropertyEnu.LineSpace:
					if (pAnnotation is AnnotationFreeText lSpaceText)
						lSpaceText.LineSpace = Convert.ToSingle(pValue);
					break;
				// A markup with no rich text is skipped rather than given a new one.
				case AnnotationPropertyEnu.AutoSizeFont:
					if (lMarkup != null && lMarkup.RichText != null)
						lMarkup.RichText.AutoFontSize = Convert.ToBoolean(pValue);
					break;
				case AnnotationPropertyEnu.RichText:
					// The font picked for the selected text.
					if (lMarkup != null && lMarkup.RichText != null)
						lMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, pValue, GetTextSelectionStart(), GetTextSelectionEnd(lMarkup));
					break;
				case AnnotationPropertyEnu.Author:
					if (lMarkup != null) lMarkup.Author = (string)pValue;
					break;
				case AnnotationPropertyEnu.Subject:
					pAnnotation.Subject = (string)pValue;
					break;
				case AnnotationPropertyEnu.Comments:
					// Written through the shared platform helper rather than straight into
					// Contents, which the Comments getter reads.
					PlatformCommon.PlatformCommonUtilities.SetAnnotationComments(pAnnotation, (string)pValue);
					break;
				// Reached through UpdateAnnotation only for annotations that are not locked
				// already; the Lock property writes Locked directly, so locked ones are reached
				// too.
				case AnnotationPropertyEnu.Lock:
					pAnnotation.Locked = Convert.ToBoolean(pValue);
					break;
				case AnnotationPropertyEnu.Rotation:
					pAnnotation.Rotation = Convert.ToSingle(pValue);
					break;
			}
		}
		#endregion

		#region Appearance
		/// <summary>
		/// The setter writes even when the value is unchanged, so every call records a step.
		/// </summary>
		public virtual bool Visible
		{
			get { return ActiveAnnotation != null && !ActiveAnnotation.Hidden; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.Visible, value); }
		}

		public virtual BBColor? Color
		{
			get { return ActiveAnnotation?.Color; }
			// the toolbar's picker sets back the colour it was given (the first selected markup's): it is not written again,
			// to that markup or to the others selected with it
			set { if (value.HasValue && value != Color) UpdateAnnotation(true, AnnotationPropertyEnu.Color, value.Value); }
		}

		/// <summary>
		/// A null value is ignored, and so is the value the getter already returns.
		/// </summary>
		public virtual BBColor? ColorFill
		{
			get { return ActiveAnnotation?.InteriorColor; }
			set { if (value.HasValue && value != ColorFill) UpdateAnnotation(true, AnnotationPropertyEnu.FillColor, value.Value); }
		}

		/// <summary>
		/// Reads InteriorColor, the same field as ColorFill, so a change made through either
		/// property shows in both.
		/// </summary>
		public virtual BBColor? LineEndFillColor
		{
			get { return ActiveAnnotation?.InteriorColor; }
			set { if (value.HasValue && value != LineEndFillColor) UpdateAnnotation(true, AnnotationPropertyEnu.LineEndFillColor, value.Value); }
		}

		/// <summary>
		/// True means Multiply; any other blend mode reads as false.
		/// </summary>
		public virtual bool BlendMode
		{
			get { return ActiveAnnotation != null && ActiveAnnotation.BlendMode == BlendModeEnum.Multiply; }
			set { if (value != BlendMode) UpdateAnnotation(true, AnnotationPropertyEnu.BlendMode, value); }
		}

		public virtual float? Opacity
		{
			get { return ActiveAnnotation?.Opacity; }
			set { if (value.HasValue && value != Opacity) UpdateAnnotation(true, AnnotationPropertyEnu.Opacity, value.Value); }
		}

		/// <summary>
		/// Unlike Opacity, an unchanged value is still written.
		/// </summary>
		public virtual float? OpacityFill
		{
			get { return ActiveAnnotation?.FillOpacity; }
			set { if (value.HasValue) UpdateAnnotation(true, AnnotationPropertyEnu.FillOpacity, value.Value); }
		}

		public virtual float? LineWidth
		{
			get { return ActiveAnnotation?.BorderWidth; }
			set { if (value.HasValue && value != LineWidth) UpdateAnnotation(true, AnnotationPropertyEnu.LineWidth, value.Value); }
		}

		public abstract ALineStyle LineStyle { get; set; }
		public abstract ALineStyle HyperlinkStyle { get; set; }

		/// <summary>
		/// The value goes into BorderEffectIntensity, and it is written even when unchanged.
		/// </summary>
		public virtual float? LineStyleCloudSize
		{
			get { return ActiveAnnotation?.BorderEffectIntensity; }
			set { if (value.HasValue) UpdateAnnotation(true, AnnotationPropertyEnu.CloudSize, value.Value); }
		}

		public virtual bool InvertCloud
		{
			get { return ActiveAnnotation != null && ActiveAnnotation.InvertCloud; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.InvertCloud, value); }
		}

		/// <summary>
		/// Reads None for kinds that are not lines, so on such a selection setting None is skipped.
		/// Any other value is written only to the lines among the active annotations.
		/// </summary>
		public virtual Annotation.LineEndEnum LineStart
		{
			get { return (ActiveAnnotation as AnnotationLine)?.LineStart ?? Annotation.LineEndEnum.None; }
			set { if (value != LineStart) UpdateAnnotation(true, AnnotationPropertyEnu.Line_Start, value); }
		}

		/// <summary>
		/// Reads from a line first, then from a free-text callout; other kinds read None.
		/// </summary>
		public virtual Annotation.LineEndEnum LineEnd
		{
			get
			{
				if (ActiveAnnotation is AnnotationLine lLine) return lLine.LineEnd;
				if (ActiveAnnotation is AnnotationFreeText lCallout) return lCallout.LineEnd;
				return Annotation.LineEndEnum.None;
			}
			set { if (value != LineEnd) UpdateAnnotation(true, AnnotationPropertyEnu.Line_End, value); }
		}

		/// <summary>
		/// Reads 0 for kinds that are not lines; setting 0 is then skipped.
		/// </summary>
		public virtual float LineStartScale
		{
			get { return (ActiveAnnotation as AnnotationLine)?.StartLineScale ?? 0f; }
			set { if (value != LineStartScale) UpdateAnnotation(true, AnnotationPropertyEnu.Line_Start_Scale, value); }
		}

		public virtual float LineEndScale
		{
			get
			{
				if (ActiveAnnotation is AnnotationLine lLine) return lLine.EndLineScale;
				if (ActiveAnnotation is AnnotationFreeText lCallout) return lCallout.LineEndScale;
				return 0f;
			}
			set { if (value != LineEndScale) UpdateAnnotation(true, AnnotationPropertyEnu.Line_End_Scale, value); }
		}

		/// <summary>
		/// Kinds other than free text read None, and a None value is then not written.
		/// </summary>
		public virtual AnnotationFreeText.FreeTextShapeEnu TextShape
		{
			get { return (ActiveAnnotation as AnnotationFreeText)?.Shape ?? AnnotationFreeText.FreeTextShapeEnu.None; }
			set { if (value != TextShape) UpdateAnnotation(true, AnnotationPropertyEnu.Shape, value); }
		}

		/// <summary>
		/// Reads Underline when the active annotation is not an underline, and writes every value
		/// it is given, even an unchanged one.
		/// </summary>
		public virtual AnnotationUnderline.UnderlineModeEnum UnderlineStyle
		{
			get { return (ActiveAnnotation as AnnotationUnderline)?.Mode ?? AnnotationUnderline.UnderlineModeEnum.Underline; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.UnderlineStyle, value); }
		}

		public virtual string Icon
		{
			get { return ActiveAnnotation?.Icon; }
			// the toolbar's icon dropdown sets back the icon it was given: not written again
			set { if (value != Icon) UpdateAnnotation(true, AnnotationPropertyEnu.Icon, value); }
		}

		/// <summary>
		/// A note's icon as the toolbar's icon dropdown lists it: the icon name after "NIE_" (NIE_Unknown:
		/// a name not listed, which is not written).
		/// </summary>
		public virtual NoteIconEnum NoteIcon
		{
			get
			{
				// Example: an Icon of X parses to NIE_X when the enum has that member. A null icon
				// gives "NIE_", which fails to parse, so the result is NIE_Unknown.
				NoteIconEnum lIcon;
				return Enum.TryParse("NIE_" + Icon, out lIcon) ? lIcon : NoteIconEnum.NIE_Unknown;
			}
			// Drops the four-character prefix and sets Icon, so the same-icon skip in Icon still
			// applies.
			set { if (value != NoteIconEnum.NIE_Unknown) Icon = value.ToString().Substring("NIE_".Length); }
		}

		public virtual MeasureCountStyleEnum CountStyle
		{
			// Kinds other than count measurements read Circle and CountScale reads 1, and these
			// defaults decide whether a set is skipped.
			get { return (ActiveAnnotation as AnnotationMeasureCount)?.CountStyle ?? MeasureCountStyleEnum.Circle; }
			set { if (value != CountStyle) UpdateAnnotation(true, AnnotationPropertyEnu.CountStyle, value); }
		}

		/// <summary>
		/// Writes even when the value is unchanged.
		/// </summary>
		public virtual float CountScale
		{
			get { return (ActiveAnnotation as AnnotationMeasureCount)?.Scale ?? 1f; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.CountScale, value); }
		}

		/// <summary>
		/// Kinds other than markups read false, and setting false is then skipped.
		/// </summary>
		public virtual bool ShowCaption
		{
			get { return (ActiveAnnotation as AnnotationMarkup)?.ShowCaption ?? false; }
			set { if (value != ShowCaption) UpdateAnnotation(true, AnnotationPropertyEnu.ShowCaption, value); }
		}

		/// <summary>
		/// The measurements a markup's caption lists, one bit each (Mirilix.PDF.Measurement.MeasurementTypeBits).
		/// </summary>
		public virtual uint MeasurementTypes
		{
			get { return (ActiveAnnotation as AnnotationMarkup)?.MeasurementTypes ?? 0; }
			// The ShowCaption tag only labels the change; UpdateAnnotationData is not called, and
			// the lambda unboxes the value as a uint. For example, a value of 5 sets the first and
			// third bits.
			set
			{
				// one change to the caption: the updater writes the measurements
				if (value != MeasurementTypes)
					UpdateAnnotation(true, AnnotationPropertyEnu.ShowCaption, value, (a, p, v) => { if (a is AnnotationMarkup lMarkup) lMarkup.MeasurementTypes = (uint)v; });
			}
		}

		/// <summary>
		/// This setter and the next two write every value, even an unchanged one.
		/// </summary>
		public virtual bool ShowCaptionLeaderLine
		{
			get { return (ActiveAnnotation as AnnotationMarkup)?.ShowCaptionLeaderLine ?? false; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.ShowCaptionLeaderLine, value); }
		}

		public virtual bool ShowAllMeasurements
		{
			get { return (ActiveAnnotation as AnnotationMarkup)?.ShowAllMeasurements ?? false; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.ShowAllMeasurements, value); }
		}

		public virtual bool ShowCentroid
		{
			get { return (ActiveAnnotation as AnnotationMarkup)?.ShowCentroid ?? false; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.ShowCentroid, value); }
		}
		#endregion

		#region Text
		public abstract AFontItem FontItem { get; set; }

		/// <summary>
		/// The first selected text element of the active rich-text markup, or null.
		/// </summary>
		private AElement FirstSelectedElement
		{
			// Worked out again on every read, so Bold's setter queries the selection twice.
			get
			{
				AnnotationMarkup lMarkup = ActiveAnnotation as AnnotationMarkup;
				if (lMarkup == null || lMarkup.RichText == null)
					return null;
				return GetSelectedTextElements(lMarkup).FirstOrDefault();
			}
		}

		public virtual int FontSize
		{
			// The first selected element's size comes first, then the rich text's default size,
			// then 0, and the result is truncated. An 11.7 size reads 11, so setting 11 on it is
			// skipped.
			get { return (int)(FirstSelectedElement?.FontSize ?? (ActiveAnnotation as AnnotationMarkup)?.RichText?.DefaultFontSize ?? 0f); }
			set { if (value != FontSize) UpdateAnnotationRichText(true, PDFRichText.RichTextStyleSetEnu.FontSize, (float)value); }
		}

		/// <summary>
		/// Reads null when nothing is selected; a non-null value is always written, even an
		/// unchanged one.
		/// </summary>
		public virtual BBColor? ColorFont
		{
			get { return FirstSelectedElement?.Color; }
			set { if (value.HasValue) UpdateAnnotationRichText(true, PDFRichText.RichTextStyleSetEnu.FontColor, value.Value); }
		}

		public virtual bool AutoSizeFont
		{
			get { return (ActiveAnnotation as AnnotationMarkup)?.RichText?.AutoFontSize ?? false; }
			set { if (value != AutoSizeFont) UpdateAnnotation(true, AnnotationPropertyEnu.AutoSizeFont, value); }
		}

		public virtual float LineSpace
		{
			get { return (ActiveAnnotation as AnnotationFreeText)?.LineSpace ?? 0f; }
			set { if (value != LineSpace) UpdateAnnotation(true, AnnotationPropertyEnu.LineSpace, value); }
		}

		public virtual float Margin
		{
			get { return (ActiveAnnotation as AnnotationFreeText)?.Margin ?? 0f; }
			set { if (value != Margin) UpdateAnnotation(true, AnnotationPropertyEnu.Margin, value); }
		}

		/// <summary>
		/// Reads Left when nothing is selected, and writes every value it is given; FontVAlignment
		/// works the same way with Top.
		/// </summary>
		public virtual Annotation.JustificationEnu FontAlignment
		{
			get { return FirstSelectedElement?.Justification ?? Annotation.JustificationEnu.Left; }
			set { UpdateAnnotationRichText(true, PDFRichText.RichTextStyleSetEnu.Justification, value); }
		}

		public virtual PDFRichText.VJustificationEnu FontVAlignment
		{
			get { return FirstSelectedElement?.VJustification ?? PDFRichText.VJustificationEnu.Top; }
			set { UpdateAnnotationRichText(true, PDFRichText.RichTextStyleSetEnu.VAlign, value); }
		}

		public virtual bool Bold
		{
			// Reads the first selected element only, so a selection that is half bold reads as
			// whatever its first element has.
			get { return HasFontStyle(Standard14.FontStyleEnu.Bold); }
			set { if (value != Bold) SetFontStyle(Standard14.FontStyleEnu.Bold, value); }
		}

		public virtual bool Italic
		{
			get { return HasFontStyle(Standard14.FontStyleEnu.Italic); }
			set { if (value != Italic) SetFontStyle(Standard14.FontStyleEnu.Italic, value); }
		}

		public virtual bool FontUnderline
		{
			get { return FirstSelectedElement?.Underline ?? false; }
			set { if (value != FontUnderline) UpdateAnnotationRichText(true, PDFRichText.RichTextStyleSetEnu.Underline, value); }
		}

		public virtual bool FontStrikeThrough
		{
			get { return FirstSelectedElement?.LineThrough ?? false; }
			set { if (value != FontStrikeThrough) UpdateAnnotationRichText(true, PDFRichText.RichTextStyleSetEnu.StrikeThrough, value); }
		}

		public virtual bool FontSuperscript
		{
			get { return FirstSelectedElement?.Superscript ?? false; }
			set { if (value != FontSuperscript) UpdateAnnotationRichText(true, PDFRichText.RichTextStyleSetEnu.Superscript, value); }
		}

		public virtual bool FontSubscript
		{
			get { return FirstSelectedElement?.Subscript ?? false; }
			set { if (value != FontSubscript) UpdateAnnotationRichText(true, PDFRichText.RichTextStyleSetEnu.Subscript, value); }
		}

		private bool HasFontStyle(Standard14.FontStyleEnu pStyle)
		{
			AElement lElement = FirstSelectedElement;
			// Every bit of pStyle must be set, and with no selected element the result is false.
			return lElement != null && (lElement.FontStyle & pStyle) == pStyle;
		}

		/// <summary>
		/// Turns one style bit on or off and keeps the other (bold with italic stays italic).
		/// </summary>
		private void SetFontStyle(Standard14.FontStyleEnu pStyle, bool pOn)
		{
			Standard14.FontStyleEnu lStyle = FirstSelectedElement?.FontStyle ?? Standard14.FontStyleEnu.Regular;
			// Example: a current style of Italic with Bold turned on becomes Italic and Bold, and
			// turning Bold off again leaves Italic. With nothing selected it starts from Regular.
			lStyle = pOn ? (lStyle | pStyle) : (lStyle & ~pStyle);
			UpdateAnnotationRichText(true, PDFRichText.RichTextStyleSetEnu.FontStyle, lStyle);
		}
		#endregion

		#region Layout
		/// <summary>
		/// X and Y share the LayoutLocation tag, so their own updaters decide which coordinate
		/// moves; a null value is ignored.
		/// </summary>
		public virtual float? LayoutLocationX
		{
			get { return ActiveAnnotation?.LayoutLocation.X; }
			set { if (value.HasValue) UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation, value.Value, UpdateLayoutLocationX); }
		}

		public virtual float? LayoutLocationY
		{
			get { return ActiveAnnotation?.LayoutLocation.Y; }
			set { if (value.HasValue) UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation, value.Value, UpdateLayoutLocationY); }
		}

		/// <summary>
		/// A line's first end is its layout location.
		/// </summary>
		public virtual float LayoutLocationX1
		{
			// Unlike LayoutLocationX, these values are never null and are written even when
			// unchanged.
			get { return ActiveAnnotation?.LayoutLocation.X ?? 0f; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation, value, UpdateLayoutLocationX); }
		}

		public virtual float LayoutLocationY1
		{
			get { return ActiveAnnotation?.LayoutLocation.Y ?? 0f; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation, value, UpdateLayoutLocationY); }
		}

		public virtual float LayoutLocationX2
		{
			// Kinds other than lines read 0.
			get { return (ActiveAnnotation as AnnotationLine)?.LayoutLocation2.X ?? 0f; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation2, value, UpdateLayoutLocationX2); }
		}

		public virtual float LayoutLocationY2
		{
			get { return (ActiveAnnotation as AnnotationLine)?.LayoutLocation2.Y ?? 0f; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation2, value, UpdateLayoutLocationY2); }
		}

		public virtual float? LayoutSizeWidth
		{
			get { return ActiveAnnotation?.LayoutSize.Width; }
			set { if (value.HasValue) UpdateAnnotation(true, AnnotationPropertyEnu.LayoutSize, value.Value, UpdateLayoutSizeWidth); }
		}

		public virtual float? LayoutSizeHeight
		{
			get { return ActiveAnnotation?.LayoutSize.Height; }
			set { if (value.HasValue) UpdateAnnotation(true, AnnotationPropertyEnu.LayoutSize, value.Value, UpdateLayoutSizeHeight); }
		}

		public virtual float LayoutLength
		{
			// Kinds other than lines read 0; the platform's UpdateLineLength decides how a length
			// reaches each annotation.
			get { return (ActiveAnnotation as AnnotationLine)?.LayoutLength ?? 0f; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLength, value, UpdateLineLength); }
		}

		public virtual float? Rotation
		{
			get { return ActiveAnnotation?.Rotation; }
			set { if (value.HasValue) UpdateAnnotation(true, AnnotationPropertyEnu.Rotation, value.Value); }
		}
		#endregion

		#region General
		public virtual string Author
		{
			// Kinds other than markups read null and are left unchanged by the default writer, and
			// every value is written.
			get { return (ActiveAnnotation as AnnotationMarkup)?.Author; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.Author, value); }
		}

		public virtual string Subject
		{
			get { return ActiveAnnotation?.Subject; }
			// the flyout's field sets back the subject it was given when it is shown: not written again
			set { if (value != Subject) UpdateAnnotation(true, AnnotationPropertyEnu.Subject, value); }
		}

		/// <summary>
		/// A measurement's label, as the Markups list's Label column shows it; set, as one change.
		/// </summary>
		public virtual string Label
		{
			get { return ActiveAnnotation?.Label; }
			// Tagged as Subject, but the lambda writes Label on every kind of annotation instead
			// of calling the default writer.
			set { if (value != Label) UpdateAnnotation(true, AnnotationPropertyEnu.Subject, value, (pAnnotation, pProperty, pValue) => pAnnotation.Label = (string)pValue); }
		}

		/// <summary>
		/// The layer the active annotation is on (null: none). Set, the active annotations go onto
		/// that layer as one change, as the Markup Layer menu puts them.
		/// </summary>
		public virtual ValviDor.Model.Core.Interfaces.DocumentModels.Layers.ILayerModel Layer
		{
			get
			{
				// A new DocumentLayer is built on each read, so compare layers by Group rather
				// than by reference.
				Annotation lAnnotation = ActiveAnnotation;
				if (lAnnotation?.OptionalContentGroup == null || lAnnotation.Document == null)
					return null;
				return new DocumentLayer(lAnnotation.Document, lAnnotation.OptionalContentGroup);
			}
			set
			{
				// the flyout's list sets back the layer it was given when it is shown: not put on it again
				if ((value as DocumentLayer)?.Group == ActiveAnnotation?.OptionalContentGroup)
					return;
				// Takes the document context rather than the filtered list, so what is moved is up
				// to LayerModel, and a refresh always follows.
				LayerModel.AddMarkupToLayer(m_oBatchAnnotationManager, ActiveDocumentContext, (value as DocumentLayer)?.Group);
				DoViewRefresh();
			}
		}

		public virtual string Comments
		{
			get { return ActiveAnnotation?.Contents; }
			set { UpdateAnnotation(true, AnnotationPropertyEnu.Comments, value); }
		}

		/// <summary>
		/// Locking is the one change a locked annotation takes, so it is written without the
		/// locked-annotation filter.
		/// </summary>
		public virtual bool Lock
		{
			get { return ActiveAnnotation != null && ActiveAnnotation.Locked; }
			set
			{
				// A null list returns with no refresh. An empty list still refreshes.
				List<Annotation> lList = ActiveAnnotations;
				if (lList == null)
					return;
				// each told of as an edit, as any other change is (undone, and shown where the markup shows)
				foreach (Annotation lAnnotation in lList.Where(a => a != null))
				{
					// Unlike UpdateAnnotation, no batch is opened here, and read-only annotations
					// and comment rights are not checked.
					lAnnotation.Edit();
					lAnnotation.Locked = value;
					lAnnotation.Rebuild();
				}
				DoViewRefresh();
			}
		}
		#endregion
	}
}

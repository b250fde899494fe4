/*
 * Reads and writes properties of the annotations selected in the active document, using the input
 * manager's current interaction to find the text selection and any rich-text edit in progress.
 * When a rich-text edit is running, style, font and property changes go straight to the active
 * annotation and mark the edit dirty. Otherwise they go through the base class's UpdateAnnotation.
 * The layout setters ignore float.MaxValue, leave grouped children alone, and keep the aspect
 * ratio of grouped parents. The constructor fills a family-name lookup from
 * AnnotationPropertyManager.FONTS, and the FontItem getter uses it to map selected text elements
 * back to font items.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Utilities;
using Mirilix.Framework;
using Mirilix.IOS.Common.MarkupMode;
using Mirilix.IOS.Common.SelectionItems;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Annotations.Appearance;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Elements;
using Mirilix.PDF.Fonts.RichText.Layout.Page;
using Mirilix.PDF.Fonts.RichText.Layout.Text;
using Mirilix.PDF.Fonts.RichText.Paragraph;
using Mirilix.PDF.Fonts.RichText.StandardRichText;
using Mirilix.PDF.Fonts.Type1.Standard14;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.CompilationService;
using Mirilix.PDF.PDFGraphics.CompilationService.Annotation;
using Mirilix.PDF.PDFGraphics.ColorSpace.Patterns;
using Mirilix.PDF.PDFGraphics.ColorSpace;
using Mirilix.PDF.PDFGraphics.Line;
using Mirilix.PDF.PDFGraphics.Transparency;
using Mirilix.PDF.PDFGraphics.ColorSpace.Patterns.Hatch;
using PlatformCommon;

namespace PlatformCommon
{
    /// <summary>
    /// Responsible for providing an interface to allow access to and manipulate annotation properties.
    /// </summary>
    public abstract class AnnotationPropertyProviderApple : AAnnotationPropertyProvider
        {
        /// <summary>
        /// Maps a family name to its font item, built once in the constructor and only read after
        /// that.
        /// </summary>
        private Dictionary<string, AFontItem> m_oFontFamilyLookup;

            /// <summary>
            /// Starts a new instance of an Apple Annotation Property Provider.
            /// </summary>
            public AnnotationPropertyProviderApple(IBatchAnnotationManager pAnnotationManager) : base(pAnnotationManager)
            {
                m_oFontFamilyLookup = new Dictionary<string, AFontItem>();

                foreach (var font in AnnotationPropertyManager.FONTS)
                {
                    // Dictionary.Add throws ArgumentException if two entries in FONTS share a
                    // FamilyName, so construction depends on family names being unique.
                    m_oFontFamilyLookup.Add(font.FamilyName, font);
                }
            }

            #region Public Properties
            /// <summary>
            /// Gets the Active Document From the Data Provider
            /// </summary>
            public override IDocumentContextCore ActiveDocumentContext
            {
                // Read through the static core on each access, so it always follows whichever
                // document is active at the moment of the call.
                get { return AApplicationBase.Core.ActiveDocumentContext; }
            }

            #region getting and setting methods
            protected override string GetUpdateAnnotationTransactionText()
            {
                // The transaction text is built from the whole ActiveAnnotations list, not just
                // the single active annotation.
                return EditMarkupBase.ResolveDocTransactionDisplayText(EditMarkupBase.EditMarkupTransactionType.Edit, ActiveAnnotations);
            }
            #endregion

            /// <summary>
            /// Update the annotation rich text style for the selected text range
            /// </summary>
            /// <param name="pRefresh">Whether to refresh markup</param>
            /// <param name="pStyleEnu">Enum value to specify the style</param>
            /// <param name="pStyle">Actual style value</param>
            public override void UpdateAnnotationRichText(bool pRefresh, PDFRichText.RichTextStyleSetEnu pStyleEnu, Object pStyle)
            {
                // During a live rich-text edit, the style is applied at once to the active
                // annotation's selected range and the edit is marked dirty. Otherwise the same
                // styling is handed to UpdateAnnotation as a delegate, together with pRefresh.
                if (AApplicationBase.Core.InputManagerInterface.CurrentInteraction is AEditRichText edition)
                {
                    var lMarkup = this.ActiveAnnotation as AnnotationMarkup;
                    int lStart = AApplicationBase.Core.InputManagerInterface.CurrentInteraction.GetTextSelectionStart();
                    // The end index is resolved against lMarkup before the null check below, so it
                    // can be asked for with a null markup.
                    int lEnd = AApplicationBase.Core.InputManagerInterface.CurrentInteraction.GetTextSelectionEnd(lMarkup);

                    if (lMarkup != null)
                    {
                        lMarkup.RichText.SetStyle(pStyleEnu, pStyle, lStart, lEnd);
                    }
                    edition.SetDirty();
                }
                else
                {
                    UpdateAnnotation(pRefresh, AnnotationPropertyEnu.RichTextStyle, pStyle, (ann, prop, value) =>
                    {
                        var lMarkup = ann as AnnotationMarkup;
                        // Inside the delegate, the selection is read again from the current
                        // interaction when the delegate runs, and is applied to whichever
                        // annotation the delegate receives.
                        int lStart = AApplicationBase.Core.InputManagerInterface.CurrentInteraction.GetTextSelectionStart();
                        int lEnd = AApplicationBase.Core.InputManagerInterface.CurrentInteraction.GetTextSelectionEnd(lMarkup);

                        if (lMarkup != null)
                        {
                            lMarkup.RichText.SetStyle(pStyleEnu, pStyle, lStart, lEnd);
                        }
                    });
                }
            }

            /// <summary>
            /// With an edit in progress, the typed text is committed first, so the property is
            /// applied to content already in the markup. The change goes through
            /// UpdateAnnotationData to the active annotation only, and pRefresh is not used.
            /// Without an edit, base.UpdateAnnotation handles it.
            /// </summary>
            public override void UpdateTextEditingAnnotation(bool pRefresh, AnnotationPropertyEnu pProperty, Object pValue)
            {

                AEditRichText edition = AApplicationBase.Core.InputManagerInterface.CurrentInteraction as AEditRichText;

                if (edition != null)
                {
                    edition.CommitText();

                    this.UpdateAnnotationData(this.ActiveAnnotation, pProperty, pValue);
                    edition.SetDirty();
                }
                else base.UpdateAnnotation(pRefresh, pProperty, pValue);
            }

            /// <summary>
            /// A caret at the very end of non-empty text has no element of its own, so a single
            /// EditingTextElement is returned in its place. It reports the pending styles from the
            /// current edit and, as a fallback, the element just before the caret. For example,
            /// with Count 5 and the caret at 5, the range is fetched from index 4 and its first
            /// element is used.
            /// </summary>
            protected override List<AElement> GetSelectedTextElements(AnnotationMarkup pMarkup)
            {
                int lStart = this.GetTextSelectionStart();
                int lEnd = this.GetTextSelectionEnd(pMarkup);

                if (lStart > 0 && lStart == pMarkup.RichText.Count)
                {
                    List<AElement> lElements = pMarkup.RichText.GetElementsInRange(lStart - 1, lEnd);
                    AEditRichText edition = AApplicationBase.Core.InputManagerInterface.CurrentInteraction as AEditRichText;
                    return new List<AElement>(new[] { new EditingTextElement(edition.StyleQueue, lElements.FirstOrDefault()) });
                }

                // A selection that starts at or past the end, or ends past it, collapses to the
                // empty range (0, 0). For example, start 7 with Count 5 gives 0, 0.
                if (lStart >= pMarkup.RichText.Count || lEnd > pMarkup.RichText.Count)
                {
                    lStart = 0; lEnd = 0;
                }

                return pMarkup.RichText.GetElementsInRange(lStart, lEnd);
            }

            /// <summary>
            /// Maps a LineStyleItem onto the border properties. A Pattern gives a dashed border.
            /// CloudIntensity -2 gives CloudDash with width 0.01. Any other value except -1 gives a
            /// solid cloudy border at that intensity. -1 gives a plain solid border.
            /// </summary>
            protected override void SetLineStyle(object pValue, Annotation pAnnotation)
            {
                // pValue must be a LineStyleItem, because the `as` cast gives null otherwise and
                // the next member access throws.
                LineStyleItem lStyleItem = pValue as LineStyleItem;

                // The old style is recorded before any branch overwrites it, because the width
                // restore below depends on what the border was before.
                bool bHasCloudDashBorderStyle = pAnnotation.BorderStyle == Annotation.BorderStyleEnu.CloudDash;
                bool bHasBorderRestore = false;
                if (lStyleItem.Pattern != null)
                {
                    pAnnotation.BorderStyle = Annotation.BorderStyleEnu.Dashed;
                    pAnnotation.BorderPattern = lStyleItem.Pattern;
                    pAnnotation.BorderEffect = Annotation.BorderEffectEnum.None;

                    bHasBorderRestore = bHasCloudDashBorderStyle;
                }
                else if (lStyleItem.CloudIntensity == -2)
                {
                    // CloudDash is the only case here that sets the width, and it sets it to 0.01.
                    pAnnotation.BorderWidth = 0.01f;
                    pAnnotation.BorderPattern = null;
                    pAnnotation.BorderEffect = Annotation.BorderEffectEnum.None;
                    pAnnotation.BorderStyle = Annotation.BorderStyleEnu.CloudDash;
                }
                else if (lStyleItem.CloudIntensity != -1)
                {
                    pAnnotation.BorderStyle = Annotation.BorderStyleEnu.Solid;
                    pAnnotation.BorderPattern = null;
                    pAnnotation.BorderEffect = Annotation.BorderEffectEnum.Cloudy;
                    pAnnotation.BorderEffectIntensity = lStyleItem.CloudIntensity;

                    bHasBorderRestore = bHasCloudDashBorderStyle;
                }
                else
                {
                    pAnnotation.BorderStyle = Annotation.BorderStyleEnu.Solid;
                    pAnnotation.BorderPattern = null;
                    pAnnotation.BorderEffect = Annotation.BorderEffectEnum.None;

                    bHasBorderRestore = bHasCloudDashBorderStyle;
                }

                // Moving from CloudDash to any other style resets the width to 1, undoing the 0.01
                // that CloudDash sets. Moving between other styles leaves the width as it was.
                if (bHasBorderRestore)
                {
                    pAnnotation.BorderWidth = 1;
                }
            }

            #endregion

            #region Private Methods

            #region Support methods
            /// <summary>
            /// Gets the starting index of the rich text selection
            /// </summary>
            protected override int GetTextSelectionStart()
            {
                // Both selection lookups go to the input manager's current interaction, so the
                // range always belongs to whatever interaction is active.
                return AApplicationBase.Core.InputManagerInterface.CurrentInteraction.GetTextSelectionStart();
            }

            protected override int GetTextSelectionEnd(AnnotationMarkup pAnnMarkup)
            {
                return AApplicationBase.Core.InputManagerInterface.CurrentInteraction.GetTextSelectionEnd(pAnnMarkup);
            }
            #endregion Support methods

            #region Data Manipulation methods
            /// <summary>
            /// pValue goes through Convert.ToSingle, and float.MaxValue counts as "no value" and is
            /// ignored. Grouped children are never moved here. The annotation must support
            /// LayoutLocation or be a grouped parent, and LayoutLocation is assigned only when X
            /// actually changes.
            /// </summary>
            protected override void UpdateLayoutLocationX(Annotation pAnnotation, AnnotationPropertyEnu pProperty, Object pValue)
            {
                float lNewVal = Convert.ToSingle(pValue);

                if (lNewVal == float.MaxValue) return;

                var lMarkup = pAnnotation as AnnotationMarkup;
                bool lGroupChild = lMarkup != null && lMarkup.IsGroupedChild;

                if (!lGroupChild)
                {
                    if ((pAnnotation.SupportedProperties & AnnotationPropertyEnu.LayoutLocation) == AnnotationPropertyEnu.LayoutLocation
                            || pAnnotation.IsGroupedParent)
                    {
                        var lCurrLoc = pAnnotation.LayoutLocation;

                        // Object.Equals compares the boxed floats by value and, unlike ==, treats
                        // NaN as equal to NaN.
                        if (!Object.Equals(lNewVal, lCurrLoc.X))
                            pAnnotation.LayoutLocation = new BBPointF(lNewVal, lCurrLoc.Y);
                    }
                }
            }

            /// <summary>
            /// Works like the X setter, but keeps the current X and replaces Y.
            /// </summary>
            protected override void UpdateLayoutLocationY(Annotation pAnnotation, AnnotationPropertyEnu pProperty, Object pValue)
            {
                float lNewVal = Convert.ToSingle(pValue);

                if (lNewVal == float.MaxValue) return;

                var lMarkup = pAnnotation as AnnotationMarkup;
                bool lGroupChild = lMarkup != null && lMarkup.IsGroupedChild;

                if (!lGroupChild)
                {
                    if ((pAnnotation.SupportedProperties & AnnotationPropertyEnu.LayoutLocation) == AnnotationPropertyEnu.LayoutLocation
                            || pAnnotation.IsGroupedParent)
                    {
                        var lCurrLoc = pAnnotation.LayoutLocation;
                        if (!Object.Equals(lNewVal, lCurrLoc.Y))
                            pAnnotation.LayoutLocation = new BBPointF(lCurrLoc.X, lNewVal);
                    }
                }
            }

            /// <summary>
            /// Values whose magnitude is below 0.00072 are ignored, while negative values above
            /// that pass. The same LayoutLocation flag or grouped-parent test used by the location
            /// setters decides whether the size can change. Grouped parents are resized with their
            /// aspect ratio kept, and other annotations change only their width.
            /// </summary>
            protected override void UpdateLayoutSizeWidth(Annotation pAnnotation, AnnotationPropertyEnu pProperty, Object pValue)
            {
                float lNewVal = Convert.ToSingle(pValue);

                if (Math.Abs(lNewVal) < 0.00072f)
                    return; //Only update size if the entered value is at least the minimum markup size

                if (lNewVal == float.MaxValue) return;

                var lMarkup = pAnnotation as AnnotationMarkup;
                bool lGroupChild = lMarkup != null && lMarkup.IsGroupedChild;

                if (!lGroupChild)
                {
                    if ((pAnnotation.SupportedProperties & AnnotationPropertyEnu.LayoutLocation) == AnnotationPropertyEnu.LayoutLocation
                            || pAnnotation.IsGroupedParent)
                    {
                        if (pAnnotation.IsGroupedParent)
                        {
                            var lCurrSize = pAnnotation.LayoutSize;
                            if (!Object.Equals(lNewVal, lCurrSize.Width))
                            {
                                // Height follows the width proportionally. For example, a 200 x
                                // 100 parent given width 50 gets height 50 * 100 / 200 = 25.
                                float lNewHeight = lNewVal * lCurrSize.Height / lCurrSize.Width;       // Maintain aspect ratio
                                pAnnotation.LayoutSize = new BBSizeF(lNewVal, lNewHeight);
                            }
                        }
                        else
                        {
                            var lSize = pAnnotation.LayoutSize;
                            if (!Object.Equals(lNewVal, lSize.Width))
                                pAnnotation.LayoutSize = new BBSizeF(lNewVal, lSize.Height);
                        }
                    }
                }
            }

            /// <summary>
            /// Mirrors the width setter with the same minimum, MaxValue and group rules, but the
            /// new value sets the height.
            /// </summary>
            protected override void UpdateLayoutSizeHeight(Annotation pAnnotation, AnnotationPropertyEnu pProperty, Object pValue)
            {

                float lNewVal = Convert.ToSingle(pValue);

                if (Math.Abs(lNewVal) < 0.00072f)
                    return; //Only update size if the entered value is at least the minimum markup size

                if (lNewVal == float.MaxValue) return;

                var lMarkup = pAnnotation as AnnotationMarkup;
                bool lGroupChild = lMarkup != null && lMarkup.IsGroupedChild;

                if (!lGroupChild)
                {
                    if ((pAnnotation.SupportedProperties & AnnotationPropertyEnu.LayoutLocation) == AnnotationPropertyEnu.LayoutLocation
                            || pAnnotation.IsGroupedParent)
                    {
                        if (pAnnotation.IsGroupedParent)
                        {
                            var lCurrSize = pAnnotation.LayoutSize;
                            if (!Object.Equals(lNewVal, lCurrSize.Height))
                            {
                                // For example, a 200 x 100 parent given height 50 gets width 50 *
                                // 200 / 100 = 100.
                                float lNewWidth = lNewVal * lCurrSize.Width / lCurrSize.Height;       // Maintain aspect ratio
                                pAnnotation.LayoutSize = new BBSizeF(lNewWidth, lNewVal);
                            }

                        }
                        else
                        {
                            var lSize = pAnnotation.LayoutSize;
                            if (!Object.Equals(lNewVal, lSize.Height))
                                pAnnotation.LayoutSize = new BBSizeF(lSize.Width, lNewVal);
                        }
                    }

                }
            }

            /// <summary>
            /// Moves the second endpoint of a line annotation. Other annotation types are ignored,
            /// and no group checks apply, unlike the first-location setters.
            /// </summary>
            protected override void UpdateLayoutLocationX2(Annotation pAnnotation, AnnotationPropertyEnu pProperty, Object pValue)
            {

                float lNewVal = Convert.ToSingle(pValue);

                if (lNewVal == float.MaxValue) return;

                if (pAnnotation is AnnotationLine lLine)
                {
                    BBPointF lCurrLoc = lLine.LayoutLocation2;

                    if (!Object.Equals(lNewVal, lCurrLoc.X))
                        lLine.LayoutLocation2 = new BBPointF(lNewVal, lCurrLoc.Y);
                }
            }

            protected override void UpdateLayoutLocationY2(Annotation pAnnotation, AnnotationPropertyEnu pProperty, Object pValue)
            {

                float lNewVal = Convert.ToSingle(pValue);

                if (lNewVal == float.MaxValue) return;

                if (pAnnotation is AnnotationLine lLine)
                {
                    BBPointF lCurrLoc = lLine.LayoutLocation2;
                    if (!Object.Equals(lNewVal, lCurrLoc.Y))
                        lLine.LayoutLocation2 = new BBPointF(lCurrLoc.X, lNewVal);
                }
            }

            /// <summary>
            /// Sets LayoutLength only on line annotations. There is no minimum-size check here,
            /// unlike width and height.
            /// </summary>
            protected override void UpdateLineLength(Annotation pAnnotation, AnnotationPropertyEnu pProperty, Object pValue)
            {
                float lNewVal = Convert.ToSingle(pValue);

                if (lNewVal == float.MaxValue) return;

                if (pAnnotation is AnnotationLine lLine)
                {
                    float lCurrLen = lLine.LayoutLength;
                    if (!Object.Equals(lNewVal, lCurrLen))
                        lLine.LayoutLength = lNewVal;
                }
            }

            #endregion

            #region Settings

            /// <summary>
            /// Gets the Active Annotation List
            /// </summary>
            public override List<Annotation> ActiveAnnotations
            {
                // Returns null when Redline.Core is null, and otherwise a new list on each call.
                // Annotations selected inside a group take precedence over the document's active
                // annotations. When the list ends up empty, including when the context is not an
                // IDocumentContext, the core's TempAnnotation becomes its only item, if there is
                // one.
                get
                {

                    if (Redline.Core == null)
                        return null;

                    List<Annotation> lList = new List<Annotation>();
                    if (ActiveDocumentContext is Mirilix.Framework.Views.IDocumentContext doc)
                    {
                        if (doc.SelectedInGroupAnnotations.IsEmpty)
                            lList = new List<Annotation>(doc.ActiveAnnotations);
                        else
                            lList = doc.SelectedInGroupAnnotations.ToAnnotList();
                    }

                    if ((lList.Count == 0) && (Redline.Core.TempAnnotation != null))
                        lList.Add(Redline.Core.TempAnnotation);

                    return lList;
                }
            }

            /// <summary>
            /// Gets the Active Annotation
            /// </summary>
            public override Annotation ActiveAnnotation
            {
                // Follows the same precedence as ActiveAnnotations: the first annotation selected
                // inside a group, then the document's active annotation, then TempAnnotation.
                get
                {
                    if (Redline.Core == null)
                        return null;

                    Annotation lAnn = null;
                    if (ActiveDocumentContext is Mirilix.Framework.Views.IDocumentContext doc)
                    {
                        if (doc.SelectedInGroupAnnotations.IsEmpty)
                            lAnn = doc.ActiveAnnotation;
                        else
                            lAnn = doc.SelectedInGroupAnnotations.FirstAnnotation;
                    }

                    if (lAnn == null)
                        lAnn = Redline.Core.TempAnnotation;

                    return lAnn;
                }
            }
            #endregion settings
            #endregion private methods

            #region colorspace

            /// <summary>
            /// Gets/Sets the line style
            /// </summary>
            public override ALineStyle LineStyle
            {
                get
                {
                    if (ActiveAnnotation != null)
                    {
                        int lStyle;
                        // The matched style item is returned and the out index is discarded.
                        var lLayout = AnnotationPropertyManager.MatchStyleItem(AnnotationPropertyManager.LINE_STYLE_NORMAL_ITEMS, this.ActiveAnnotation, out lStyle);

                        return lLayout;
                    }

                    return null;
                }
                set
                {
                    // The setter compares against the getter, which runs the matching again, and
                    // updates with refresh only when the value differs.
                    if (value != LineStyle)
                        base.UpdateAnnotation(true, AnnotationPropertyEnu.LineStyle, value);
                }
            }

            /// <summary>
            /// Gets/Sets the hyperlink style
            /// </summary>
            public override ALineStyle HyperlinkStyle
            {
                get
                {
                    if (ActiveAnnotation != null)
                    {
                        int lStyle;
                        var lLayout = AnnotationPropertyManager.MatchStyleItem(AnnotationPropertyManager.HYPERLINK_STYLE_ITEMS, this.ActiveAnnotation, out lStyle);

                        return lLayout;
                    }

                    return null;
                }

                set
                {
                    // Unlike LineStyle, this setter always updates and does so through the
                    // LineStyle property, with no comparison to the current value.
                    base.UpdateAnnotation(true, AnnotationPropertyEnu.LineStyle, value);
                }
            }
            #endregion

            #region FontManager
            /// <summary>
            /// Gets/Sets the Active Font
            /// </summary>
            public override AFontItem FontItem
            {
                // Walks every active annotation that supports RichText and reports one font only
                // if all selected elements with a known family agree. lResult carries over between
                // annotations. For example, if one markup gives Helvetica and a later one has a
                // Times element, the result is null.
                get
                {
                    AFontItem lResult = null;
                    foreach (var ann in this.ActiveAnnotations)
                    {
                        if (ann is AnnotationMarkup lMarkup)
                        {
                            if ((lMarkup.SupportedProperties & AnnotationPropertyEnu.RichText) != AnnotationPropertyEnu.RichText)
                                continue;

                            PDFRichText lRichText = lMarkup.RichText;
                            if (lRichText == null)
                                continue;

                            List<AElement> lElements = GetSelectedTextElements(lMarkup);
                            foreach (var lElement in lElements)
                            {

                                // Elements with no family, or with a family missing from the
                                // lookup, are skipped and never count toward a mixed selection.
                                if (lElement.FontFamily == null || !m_oFontFamilyLookup.TryGetValue(lElement.FontFamily, out AFontItem lFontItem))
                                    continue;

                                if (lResult == null || lResult.FamilyName == lElement.FontFamily)
                                {
                                    lResult = lFontItem;
                                }
                                else
                                {
                                    // A different family means the selection is mixed, so no
                                    // single font is reported.
                                    return null;
                                }
                            }

                            // The markup's default font stands in when no selected element gives
                            // a family, so an empty selection still shows a font.
                            if (lResult == null)
                                lResult = lMarkup.RichText.GetDefaultFontItem(true);
                        }
                    }

                    return lResult;
                }
                set
                {
                    // The value is compared with the recomputed getter. The change goes through
                    // UpdateTextEditingAnnotation, so an ongoing edit is committed before the font
                    // is applied.
                    if (value != FontItem)
                        this.UpdateTextEditingAnnotation(true, AnnotationPropertyEnu.RichText, value);
                }
            }
            #endregion
        }
    }

using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ElriLio.PDF.Adapter;
using Mac.Common.UI.DockTabs.Properties.Panels.Controls;
using Mac.Common.UI.Icons;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.IOS.Common.MarkupMode;
using Mirilix.IOS.Common.SelectionItems;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts;
using Mirilix.Tabs.Properties;
using Mirilix.PDF.Fonts.Cache.FontItem;
using LineEndEnum = Mirilix.Types.Core.Enums.LineEndEnum;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// The Mac appearance utility: builds the appearance panel's drop-down lists from the style
    /// tables of AnnotationPropertyManager and Constants, in the same order, so an index that the
    /// view model finds in a table selects the matching list item. Line and shape items carry an
    /// image drawn by the style item itself; font items an image of the family name, made once by
    /// LoadFontImages.
    /// </summary>
    public class AppearanceUtility : IAppearanceUtility
    {
        private const float ITEM_IMAGE_WIDTH = 100;
        private const float ITEM_IMAGE_HEIGHT = 20;
        private const float FONT_IMAGE_SIZE = 13;

        private readonly Dictionary<string, DarkLightImage> m_oFontImages = new Dictionary<string, DarkLightImage>();

        #region Instancing methods
        public AppearanceUtility()
        {
        }
        #endregion

        #region Fonts
        /// <summary>
        /// Makes the image of each font family in AnnotationPropertyManager.FONTS (its name set in
        /// that font), dark and light. Fonts already loaded are kept; with no font list yet there is
        /// nothing to load.
        /// </summary>
        public void LoadFontImages()
        {
            if (AnnotationPropertyManager.FONTS == null)
            {
                return;
            }

            foreach (AFontItem oFont in AnnotationPropertyManager.FONTS)
            {
                string sFamily = oFont.FamilyName;
                if (sFamily == null || m_oFontImages.ContainsKey(sFamily))
                {
                    continue;
                }
                m_oFontImages[sFamily] = new DarkLightImage(CreateFontImage(sFamily, NSColor.White), CreateFontImage(sFamily, NSColor.Black));
            }
        }

        private static NSImage CreateFontImage(string pFamily, NSColor pColor)
        {
            NSFont oFont = NSFont.FromFontName(pFamily, FONT_IMAGE_SIZE) ?? NSFont.SystemFontOfSize(FONT_IMAGE_SIZE);
            var oText = new NSAttributedString(pFamily, new NSStringAttributes { Font = oFont, ForegroundColor = pColor });
            var oImage = new NSImage(new CGSize(ITEM_IMAGE_WIDTH * 2, ITEM_IMAGE_HEIGHT));
            oImage.LockFocus();
            oText.DrawString(new CGPoint(0, 0));
            oImage.UnlockFocus();
            return oImage;
        }
        #endregion

        #region IAppearanceUtility implementation
        public IDropDownList GetStyles()
        {
            return CreateLineStyleList(AnnotationPropertyManager.LINE_STYLE_ALL_ITEMS);
        }

        /// <summary>
        /// The start list for Line_Start (or the line start style), the end list otherwise.
        /// </summary>
        public IDropDownList GetLineStartEnd(AnnotationPropertyEnu pLineType)
        {
            bool bStart = pLineType == AnnotationPropertyEnu.Line_Start || pLineType == AnnotationPropertyEnu.AP_LINE_STARTSTYLE;
            LineEndItem[] oItems = bStart ? AnnotationPropertyManager.LINE_START_ITEMS : AnnotationPropertyManager.LINE_END_ITEMS;

            var oList = new List<IDropDownListItem>();
            foreach (LineEndItem oItem in oItems)
            {
                NSImage oImage = CreateItemImage(oItem);
                oList.Add(new LineStartEndStyleDropdownListItem(new DarkLightImage(oImage, oImage))
                {
                    Title = oItem.Name,
                    ButtonDisplayTitle = oItem.Name,
                    // Both enumerations list the same line endings in the same order.
                    Style = (LineEndEnum)(int)oItem.LineEndEnu,
                    HasFill = IsFilled(oItem.LineEndEnu)
                });
            }
            return new DropDownList { Items = oList };
        }

        /// <summary>
        /// The scales are the same for the line start and the line end.
        /// </summary>
        public IDropDownList GetLineStyleScales(AnnotationPropertyEnu pLineType)
        {
            return CreateTitleList(AnnotationPropertyManager.LINE_START_END_SCALES);
        }

        public IDropDownList GetFontSizes()
        {
            return CreateTitleList(global::Platform.Common.Constants.SUPPORTED_FONT_SIZES);
        }

        public IDropDownList GetTextBoxShapes()
        {
            var oList = new List<IDropDownListItem>();
            foreach (TextShapeItem oItem in AnnotationPropertyManager.TEXT_SHAPE_ITEMS)
            {
                oList.Add(new DropDownListItem { Title = oItem.Name, ButtonDisplayTitle = oItem.Name, Image = new BBImageMac(CreateItemImage(oItem)) });
            }
            return new DropDownList { Items = oList };
        }

        public IDropDownList GetUnderlineStyles()
        {
            return CreateTitleList(AnnotationPropertyManager.UNDERLINE_STYLES.Select(s => s.Name));
        }

        public IDropDownList GetNoteIcons()
        {
            return CreateTitleList(global::Platform.Common.Constants.NOTE_ICONS);
        }

        /// <summary>
        /// Each font item shows the image LoadFontImages made for its family, or none when the
        /// images were not loaded.
        /// </summary>
        public IDropDownList GetFonts()
        {
            var oList = new List<IDropDownListItem>();
            foreach (AFontItem oFont in AnnotationPropertyManager.FONTS ?? new List<AFontItem>())
            {
                DarkLightImage oImage;
                m_oFontImages.TryGetValue(oFont.FamilyName ?? string.Empty, out oImage);
                oList.Add(new FontDropdownListItem(oImage) { FontItem = oFont, Title = oFont.FamilyName, ButtonDisplayTitle = oFont.FamilyName });
            }
            return new DropDownList { Items = oList };
        }

        public IDropDownList GetHyperlinkStyles()
        {
            return CreateLineStyleList(AnnotationPropertyManager.HYPERLINK_STYLE_ITEMS);
        }

        /// <summary>
        /// The caption measurements offered for the single selected markup of the active document.
        /// </summary>
        public IToggledMultiSelectList GetMeasurementList()
        {
            List<Annotation> oAnnotations = PlatformCommon.AApplicationBase.Core.ActiveDocumentContext?.ActiveAnnotations ?? new List<Annotation>();
            return new MeasurementListFactory(oAnnotations).CreateMeasurementList();
        }

        /// <summary>
        /// Writes the selected items' bits, as one mask, to each selected markup.
        /// </summary>
        public void UpdateMeasurementTypes(IToggledMultiSelectList pMeasurementList, IAnnotationPropertyProvider pPropertyProvider)
        {
            if (pMeasurementList?.Items == null || pPropertyProvider?.ActiveAnnotations == null)
            {
                return;
            }

            uint iTypes = 0;
            foreach (IMultiSelectListItem oItem in pMeasurementList.Items.Where(i => i.Selected))
            {
                iTypes |= oItem.Id;
            }
            foreach (AnnotationMarkup oMarkup in pPropertyProvider.ActiveAnnotations.OfType<AnnotationMarkup>())
            {
                oMarkup.MeasurementTypes = iTypes;
            }
        }
        #endregion

        #region Private methods
        private static IDropDownList CreateLineStyleList(LineStyleItem[] pStyles)
        {
            var oList = new List<IDropDownListItem>();
            foreach (LineStyleItem oStyle in pStyles)
            {
                NSImage oImage = CreateItemImage(oStyle);
                oList.Add(new LineStyleDropdownListItem(new DarkLightImage(oImage, oImage))
                {
                    Title = oStyle.Title,
                    ButtonDisplayTitle = oStyle.Title,
                    LineStyle = oStyle
                });
            }
            return new DropDownList { Items = oList };
        }

        private static IDropDownList CreateTitleList(IEnumerable<string> pTitles)
        {
            var oList = new List<IDropDownListItem>();
            foreach (string sTitle in pTitles)
            {
                oList.Add(new DropDownListItem { Title = sTitle, ButtonDisplayTitle = sTitle });
            }
            return new DropDownList { Items = oList };
        }

        /// <summary>
        /// The style item draws itself into the image.
        /// </summary>
        private static NSImage CreateItemImage(AStyleItem pItem)
        {
            var oImage = new NSImage(new CGSize(ITEM_IMAGE_WIDTH, ITEM_IMAGE_HEIGHT));
            oImage.LockFocus();
            pItem.DrawItem(new BBRectangleF(0, 0, ITEM_IMAGE_WIDTH, ITEM_IMAGE_HEIGHT));
            oImage.UnlockFocus();
            return oImage;
        }

        private static bool IsFilled(Annotation.LineEndEnum pEnd)
        {
            switch (pEnd)
            {
                case Annotation.LineEndEnum.ClosedArrow:
                case Annotation.LineEndEnum.RClosedArrow:
                case Annotation.LineEndEnum.ReverseClosedArrow:
                case Annotation.LineEndEnum.Closed_Arrow:
                case Annotation.LineEndEnum.Diamond:
                case Annotation.LineEndEnum.Square:
                case Annotation.LineEndEnum.Circle:
                    return true;
                default:
                    return false;
            }
        }
        #endregion
    }
}

using System.Collections.Generic;
using System.Linq;
using AppKit;
using Mac.Common.UI.DockTabs.Properties.Panels.Controls;
using Mac.Common.UI.Icons;
using Mirilix.Core.Application.Annotations;
using Mirilix.IOS.Common.MarkupMode;
using Mirilix.IOS.Common.SelectionItems;
using Mirilix.PDF.Annotations;
using Mirilix.Tabs.Properties;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// Builds the appearance panel's lists from the choices AnnotationPropertyManager and Constants
    /// hold. Every Get call returns a new list, so each panel keeps its own selection. The items'
    /// images are blank placeholders: no preview art ships with the program.
    /// </summary>
    public class AppearanceUtility : IAppearanceUtility
    {
        private List<FontDropdownListItem> m_oFontItems;

        /// <summary>
        /// Builds the font items once, so later GetFonts calls reuse them instead of walking the
        /// font cache again.
        /// </summary>
        public void LoadFontImages()
        {
            m_oFontItems = AnnotationPropertyManager.FONTS
                .Select(f => new FontDropdownListItem(BlankImage()) { FontItem = f, Title = f.FamilyName, ButtonDisplayTitle = f.FamilyName })
                .ToList();
        }

        public IDropDownList GetStyles()
        {
            return BuildList(AnnotationPropertyManager.LINE_STYLE_ALL_ITEMS.Select(s => (IDropDownListItem)new LineStyleDropdownListItem(BlankImage()) { Title = s.Title, ButtonDisplayTitle = s.Title }));
        }

        /// <summary>
        /// The start list is given for Line_Start and AP_LINE_STARTSTYLE, the end list otherwise.
        /// </summary>
        public IDropDownList GetLineStartEnd(AnnotationPropertyEnu pLineType)
        {
            bool bStart = pLineType == AnnotationPropertyEnu.Line_Start || pLineType == AnnotationPropertyEnu.AP_LINE_STARTSTYLE;
            LineEndItem[] oItems = bStart ? AnnotationPropertyManager.LINE_START_ITEMS : AnnotationPropertyManager.LINE_END_ITEMS;
            return BuildList(oItems.Select(i => (IDropDownListItem)new LineStartEndStyleDropdownListItem(BlankImage()) { Title = i.Name, ButtonDisplayTitle = i.Name }));
        }

        /// <summary>
        /// Start and end share the same scales.
        /// </summary>
        public IDropDownList GetLineStyleScales(AnnotationPropertyEnu pLineType)
        {
            return BuildList(AnnotationPropertyManager.LINE_START_END_SCALES.Select(TextItem));
        }

        public IDropDownList GetFontSizes()
        {
            return BuildList(global::Platform.Common.Constants.SUPPORTED_FONT_SIZES.Select(TextItem));
        }

        public IDropDownList GetTextBoxShapes()
        {
            return BuildList(AnnotationPropertyManager.TEXT_SHAPE_ITEMS.Select(s => TextItem(s.Name)));
        }

        public IDropDownList GetUnderlineStyles()
        {
            return BuildList(AnnotationPropertyManager.UNDERLINE_STYLES.Select(s => TextItem(s.Name)));
        }

        public IDropDownList GetNoteIcons()
        {
            return BuildList(global::Platform.Common.Constants.NOTE_ICONS.Select(TextItem));
        }

        public IDropDownList GetFonts()
        {
            if (m_oFontItems == null)
                LoadFontImages();
            return BuildList(m_oFontItems);
        }

        public IDropDownList GetHyperlinkStyles()
        {
            return BuildList(AnnotationPropertyManager.HYPERLINK_STYLE_ITEMS.Select(s => TextItem(s.Title)));
        }

        /// <summary>
        /// Empty until UpdateMeasurementTypes fills it from the annotation.
        /// </summary>
        public IToggledMultiSelectList GetMeasurementList()
        {
            return new ToggledMultiSelectList();
        }

        /// <summary>
        /// Takes the items MeasurementListFactory offers for the provider's active annotations;
        /// with no single markup selected the list ends up empty.
        /// </summary>
        public void UpdateMeasurementTypes(IToggledMultiSelectList pMeasurementList, IAnnotationPropertyProvider pPropertyProvider)
        {
            List<Annotation> oAnnotations = pPropertyProvider == null ? null : pPropertyProvider.ActiveAnnotations;
            MeasurementListFactory oFactory = new MeasurementListFactory(oAnnotations ?? new List<Annotation>());
            pMeasurementList.Items = oFactory.CreateMeasurementList().Items;
        }

        private static DropDownList BuildList(IEnumerable<IDropDownListItem> pItems)
        {
            DropDownList oList = new DropDownList();
            oList.Items.AddRange(pItems);
            return oList;
        }

        private static IDropDownListItem TextItem(string pTitle)
        {
            return new DropDownListItem { Title = pTitle, ButtonDisplayTitle = pTitle };
        }

        private static DarkLightImage BlankImage()
        {
            return new DarkLightImage(new NSImage(), new NSImage());
        }
    }
}

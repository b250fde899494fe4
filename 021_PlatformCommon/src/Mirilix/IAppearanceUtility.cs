/*
 * Supplies the option lists that the appearance drop-downs are filled from, one getter per kind,
 * plus the measurement multi-select list. Line start/end and scale lists are selected by an
 * AnnotationPropertyEnu argument, so one method covers whichever line property is passed.
 * UpdateMeasurementTypes takes an existing list together with a property provider.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.PDF.Annotations;

namespace Mirilix
{
    namespace Tabs
    {
        namespace Properties
        {
            public interface IAppearanceUtility
            {
                IDropDownList GetStyles();
                IDropDownList GetLineStartEnd(AnnotationPropertyEnu pLineType);
                IDropDownList GetLineStyleScales(AnnotationPropertyEnu pLineType);
                IDropDownList GetFontSizes();
                IDropDownList GetTextBoxShapes();
                IDropDownList GetUnderlineStyles();
                IDropDownList GetNoteIcons();
                IDropDownList GetFonts();
                IDropDownList GetHyperlinkStyles();

                IToggledMultiSelectList GetMeasurementList();
                void UpdateMeasurementTypes(IToggledMultiSelectList pMeasurementList, IAnnotationPropertyProvider pPropertyProvider);
            }
        }
    }
}

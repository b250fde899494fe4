/*
 * Holds the string keys that name each interaction, so code can refer to an interaction by a
 * shared constant instead of a repeated literal. The class has only constants and a protected
 * constructor.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.DIContainer;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Commands;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
    /// <summary>
    /// Contains string constants for interaction keys.
    /// </summary>
    public class AInteractions
    {
        public const string PanZoom = "PanZoom";
        public const string ZoomRectangle = "ZoomRectangle";
        /// <summary>
        /// This value and the next two leave out the word Form that appears in their constant
        /// names. Any lookup by string has to use these values, not the constant names.
        /// </summary>
        public const string EditFormTextFieldContent = "EditTextFieldContent";
        public const string EditFormComboBoxContent = "EditComboBoxContent";
        public const string EditFormListBoxContent = "EditListBoxContent";
        public const string EditFormDateField = "EditFormDateField";
        public const string GetColor = "GetColor";
        public const string GetPoints = "GetPoints";
        public const string GetRectangle = "GetRectangle";
        public const string MultiSelect = "MultiSelect";
        public const string Select = "Select";
        public const string SelectRectangle = "SelectRectangle";
        public const string SelectSnapshot = "SelectSnapshot";
        public const string SelectText = "SelectText";
        public const string EditSnapshotSelection = "EditSnapshotSelection";
        public const string SelectView3DControl = "SelectView3DControl";
        public const string ZoomTablet = "ZoomTablet";

        /// <summary>
        /// Being protected, the constructor allows instances only through subclasses. The constants
        /// themselves are read through the class name.
        /// </summary>
        protected AInteractions()
        {
        }
    }
}

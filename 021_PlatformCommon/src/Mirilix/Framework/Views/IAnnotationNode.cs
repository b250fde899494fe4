using System;
using System.Collections.Generic;

using Mirilix.Apple.PDF;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Columns;

namespace Mirilix.Framework.Views
{
    /// <summary>
    /// A view node that wraps one markup annotation.
    /// </summary>
    public interface IAnnotationNode : INode
    {
        #region Properties

        /// <summary>
        /// Gets or sets the annotation associated with the node.
        /// </summary>
        AnnotationMarkup Annotation { get; set; }

        /// <summary>
        /// Read-only, and kept separate from Annotation for editing.
        /// </summary>
        AnnotationMarkup EditAnnotation { get; }

        /// <summary>
        /// Whether the node should be drawn.
        /// </summary>
        bool ShouldDraw { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns the formatted string for a column identified by pDisplayOrder
        /// </summary>
        /// <param name="pDisplayOrder">the column identified by it's column position index</param>
        /// <returns>the formatted string for the supplied column</returns>
        string GetCustomColumnString(int pDisplayOrder);

        /// <summary>
        /// Returns the custom column string associated with a custom number item. The formatted string for a column identified by pDisplayOrder
        /// </summary>
        /// <param name="pDisplayOrder">the column identified by it's column position index</param>
        /// <param name="pNumberItem">the custom number item to obtain the value from</param>
        /// <param name="pFormat">if true the string returned will use the custom column formatting rules</param>
        /// <returns>the formatted string for the supplied column</returns>
        string GetCustomNumberString(int pDisplayOrder, BSIColumnItemNumeric pNumberItem, bool pFormat = true);

        /// <summary>
        /// Returns the string for the slope info column
        /// </summary>
        /// <returns></returns>
        string GetSlopeString();

        /// <summary>
        /// Returns the string for the Rise Drop column
        /// </summary>
        string GetRiseDropString();

        /// <summary>
        /// Returns the string for the space column
        /// </summary>
        string GetSpaceString();

        /// <summary>
        /// A list of children in this node
        /// </summary>
        /// <returns></returns>
        List<IAnnotationNode> GetAllChildren();

        /// <summary>
        /// Returns the top level annotation of a grouped annotation
        /// </summary>
        /// <returns>The group if one exists, otherwise the node's annotation</returns>
        AnnotationMarkup GetGroupedParent();

        /// <summary>
        /// Each measurement comes back as three out values: the units, the scaled value and the
        /// decimal precision, for example "ft", 12.5 and 2, which displays as 12.50 ft.
        /// </summary>
        void GetMeasureLength(out string pTargetUnits, out float pScaledValue, out int pPrecision);
        void GetMeasure(out string pTargetUnits, out float pScaledValue, out int pPrecision);
        void GetMeasureArea(out string pTargetUnits, out float pScaledValue, out int pPrecision);
        /// <summary>
        /// Reports the wall area measurement in the same three-value form.
        /// </summary>
        void GetMeasureWallArea(out string pWallAreaUnits, out float pScaledValue, out int pPrecision);
        void GetMeasureVolume(out string pTargetUnits, out float pScaledValue, out int pPrecision);
        /// <summary>
        /// Reports a count in the same form, with its own units label.
        /// </summary>
        void GetMeasureCount(out string pTargetUnits, out float pScaledValue, out int pPrecision);
        void GetMeasureWidth(out string pTargetUnits, out float pScaledValue, out int pPrecision);
        void GetMeasureHeight(out string pTargetUnits, out float pScaledValue, out int pPrecision);

        #region Tooltip functions

        ///<summary>
        ///Returns the annotation thumbnail image
        ///</summary>
        IBBImage GetImage();

        ///<summary>
        ///Is the annotation able to be replied to
        ///</summary>
        bool CanAddReply();

        ///<summary>
        ///Can the annotation be edited by the current user
        ///</summary>
        bool CanEdit();

        ///<summary>
        ///Is the annotation able to have it's checkmark edited
        ///</summary>
        bool CanEditCheckmark();

        ///<summary>
        ///Is the annotation able to have it's label editied
        ///</summary>
        bool CanEditLabel();

        ///<summary>
        ///Is the annotation able to have it's subject edited
        ///</summary>
        bool CanEditSubject();

        ///<summary>
        ///Is the annotation able to have it's custom number edited
        ///</summary>
        bool CanEditCustomNumber();

        ///<summary>
        ///Is the annotation able to have it's status edited
        ///</summary>
        bool CanEditStatus();

        ///<summary>
        ///Is the annotation able to have it's depth edited
        ///</summary>
        bool CanEditDepth();

        ///<summary>
        ///Is the annotation able to have it's comments edited (if it has them)
        ///</summary>
        bool CanEditComments();

        /// <summary>
        /// Applies a new subject; check CanEditSubject first.
        /// </summary>
        void EditSubject(string pNewValue);

        #endregion Tooltip functions

        string GetSubject();

        string GetAuthor();

        string GetCheckmarkString();

        string GetColorString();

        string GetComment();

        /// <summary>
        /// Each date comes in a full and a short string form.
        /// </summary>
        string GetCreationDateFull();

        string GetCreationDateShort();

        string GetDateFull();

        string GetDateShort();

        string GetHeight();

        string GetLabel();

        string GetLockString();

        /// <summary>
        /// The page string and the page index string are separate values.
        /// </summary>
        string GetPageString();

        string GetPageIndexString();

        string GetSequenceString();

        string GetStatusString();

        /// <summary>
        /// A separate string used only for sorting by status, apart from the status text shown.
        /// </summary>
        string GetStatusSortString();

        string GetWidthString();

        /// <summary>
        /// The position comes back as strings rather than numbers.
        /// </summary>
        string GetX();

        string GetY();

        string GetDepthUnit();

        string GetDepthString();

        string GetLayerString();

        /// <summary>
        /// Returns the replies to this annotation.
        /// </summary>
        List<IReplyNode> GetReplies();
        /// <summary>
        /// Lets callers check for replies without building the list.
        /// </summary>
        bool HasReplies { get; }

        /// <summary>
        /// The modification date; CreationDate below is separate.
        /// </summary>
        DateTime ModDate { get; }

        DateTime CreationDate { get; }

        #endregion Methods
    }
}

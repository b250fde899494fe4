/*
 * Wraps platform-neutral tree nodes in NSObject subclasses so that AppKit code can hold them. Each
 * member forwards to the wrapped PlatformCommon node. MacNode keeps that node in a protected
 * property filled by each subclass constructor and exposes its children. MacSectionNode wraps a
 * SectionNode built from children, a column and a key, and adds lookup of a descendant by an index
 * path. MacAnnotationNode wraps an AnnotationNode for one markup annotation and passes values,
 * permissions, edits, replies, dates, equality and hashing straight through with no conversion of
 * its own.
 */
using Mirilix.Framework.Views;
using Mirilix.Apple.PDF;
using System.Collections.Generic;
using Foundation;

namespace Mac.Common
{
    public class MacNode : NSObject, INode
    {
        public MacNode()
        {
        }

        /// <summary>
        /// Stays null until a subclass constructor sets it; every member below reads through it.
        /// </summary>
        protected PlatformCommon.Node Node { get; set; }

        public List<INode> Children
        {
            get { return Node.Children; }
        }
    }

    public class MacSectionNode : MacNode, PlatformCommon.ISectionNode
    {
        public MacSectionNode(List<INode> pChildren, PlatformCommon.AMarkupColumn pColumn, string pKey)
        {
            Node = new PlatformCommon.SectionNode(pChildren, pColumn, pKey);
        }

        public IAnnotationNode GetFirstChild()
        {
            // Each section member casts Node to SectionNode, which is the type the constructor
            // stores.
            return (Node as PlatformCommon.SectionNode).GetFirstChild();
        }

        public int CompareTo(object obj)
        {
            // Ordering is decided entirely by the wrapped SectionNode, which receives obj as
            // given.
            return (Node as PlatformCommon.SectionNode).CompareTo(obj);
        }

        public PlatformCommon.AMarkupColumn Column
        {
            get { return (Node as PlatformCommon.SectionNode).Column; }
        }

        public string Key
        {
            get { return (Node as PlatformCommon.SectionNode).Key; }
        }

        /// <summary>
        /// Walks down by index. Every entry except the last picks a child whose Children become the
        /// next level, and the last entry picks the result. For the path [2, 0, 3] it takes
        /// Children[2], then that node's Children[0], then index 3 in that list. The path must hold
        /// at least one index. The result is null when the node found is not an IAnnotationNode.
        /// </summary>
        public IAnnotationNode GetChild(List<int> pPath)
        {
            int count = pPath.Count;
            INode node = null;
            var children = Children;
            for (int i = 0; i < count - 1; i++)
            {
                children = children[pPath[i]].Children;
            }
            node = children[pPath[count - 1]];
            return node as IAnnotationNode;
        }

        public IAnnotationNode GetChild(int pIndex)
        {
            // Indexes only this section's direct children; null when that child is not an
            // annotation node.
            return Children[pIndex] as IAnnotationNode;
        }
    }

    public class MacAnnotationNode : MacNode, IAnnotationNode
    {
        /// <summary>
        /// The wrapped AnnotationNode is built from the markup annotation, and all state lives
        /// there.
        /// </summary>
        public MacAnnotationNode(Mirilix.PDF.Annotations.AnnotationMarkup pAnnotation)
        {
            Node = new PlatformCommon.AnnotationNode(pAnnotation);
        }

        public PlatformCommon.AnnotationNode AnnNode
        {
            // Casts Node; every annotation member below goes through this property.
            get { return Node as PlatformCommon.AnnotationNode; }
        }

        public bool ShouldDraw
        {
            get { return AnnNode.ShouldDraw; }
        }

        public Mirilix.PDF.Annotations.AnnotationMarkup Annotation
        {
            get { return AnnNode.Annotation; }
            // The setter writes through to the wrapped node; the wrapper keeps no copy of the
            // annotation.
            set { AnnNode.Annotation = value; }
        }

        public Mirilix.PDF.Annotations.AnnotationMarkup EditAnnotation
        {
            get { return AnnNode.EditAnnotation; }
        }

        #region Values
        /// <summary>
        /// Each measure getter fills units, scaled value and precision straight from the wrapped
        /// node, with no conversion added here.
        /// </summary>
        public void GetMeasureLength(out string pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            AnnNode.GetMeasureLength(out pTargetUnits, out pScaledValue, out pPrecision);
        }

        public void GetMeasure(out string pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            AnnNode.GetMeasure(out pTargetUnits, out pScaledValue, out pPrecision);
        }

        public void GetMeasureArea(out string pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            AnnNode.GetMeasureArea(out pTargetUnits, out pScaledValue, out pPrecision);
        }

        public void GetMeasureWallArea(out string pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            AnnNode.GetMeasureWallArea(out pTargetUnits, out pScaledValue, out pPrecision);
        }

        public void GetMeasureVolume(out string pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            AnnNode.GetMeasureVolume(out pTargetUnits, out pScaledValue, out pPrecision);
        }

        public void GetMeasureCount(out string pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            AnnNode.GetMeasureCount(out pTargetUnits, out pScaledValue, out pPrecision);
        }

        public void GetMeasureWidth(out string pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            AnnNode.GetMeasureWidth(out pTargetUnits, out pScaledValue, out pPrecision);
        }

        public void GetMeasureHeight(out string pTargetUnits, out float pScaledValue, out int pPrecision)
        {
            AnnNode.GetMeasureHeight(out pTargetUnits, out pScaledValue, out pPrecision);
        }

        public IBBImage GetImage()
        {
            return AnnNode.GetImage();
        }

        /// <summary>
        /// Permission checks are answered by the wrapped node alone, so the wrapper adds no rules
        /// of its own.
        /// </summary>
        public bool CanAddReply()
        {
            return AnnNode.CanAddReply();
        }

        public bool CanEdit()
        {
            return AnnNode.CanEdit();
        }

        public bool CanEditComments()
        {
            return AnnNode.CanEditComments();
        }

        public bool CanEditCheckmark()
        {
            return AnnNode.CanEditCheckmark();
        }

        public bool CanEditLabel()
        {
            return AnnNode.CanEditLabel();
        }

        public bool CanEditSubject()
        {
            return AnnNode.CanEditSubject();
        }

        public bool CanEditStatus()
        {
            return AnnNode.CanEditStatus();
        }

        public bool CanEditDepth()
        {
            return AnnNode.CanEditDepth();
        }

        /// <summary>
        /// The wrapped node applies the edit; this wrapper has no state of its own to update.
        /// </summary>
        public void EditSubject(string pNewValue)
        {
            AnnNode.EditSubject(pNewValue);
        }

        public string GetSubject()
        {
            return AnnNode.GetSubject();
        }

        public List<IAnnotationNode> GetAllChildren()
        {
            return AnnNode.GetAllChildren();
        }

        /// <summary>
        /// obj is passed on unchanged, so the wrapped node compares itself with the other object as
        /// given, not with that object's wrapped node.
        /// </summary>
        public override bool Equals(object obj)
        {
            return AnnNode.Equals(obj);
        }

        /// <summary>
        /// The hash also comes from the wrapped node, so it follows the same source as Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return AnnNode.GetHashCode();
        }

        public string GetAuthor()
        {
            return AnnNode.GetAuthor();
        }

        /// <summary>
        /// String getters return the wrapped node's display text unchanged.
        /// </summary>
        public string GetCheckmarkString()
        {
            return AnnNode.GetCheckmarkString();
        }

        public string GetColorString()
        {
            return AnnNode.GetColorString();
        }

        public string GetSlopeString()
        {
            return AnnNode.GetSlopeString();
        }

        public string GetRiseDropString()
        {
            return AnnNode.GetRiseDropString();
        }

        public string GetComment()
        {
            return AnnNode.GetComment();
        }

        public string GetCreationDateFull()
        {
            return AnnNode.GetCreationDateFull();
        }

        public string GetCreationDateShort()
        {
            return AnnNode.GetCreationDateShort();
        }

        public string GetDateFull()
        {
            return AnnNode.GetDateFull();
        }

        public string GetDateShort()
        {
            return AnnNode.GetDateShort();
        }

        public string GetHeight()
        {
            return AnnNode.GetHeight();
        }

        public string GetLabel()
        {
            return AnnNode.GetLabel();
        }

        public string GetLockString()
        {
            return AnnNode.GetLockString();
        }

        public string GetPageString()
        {
            return AnnNode.GetPageString();
        }

        public string GetPageIndexString()
        {
            return AnnNode.GetPageIndexString();
        }

        public string GetSequenceString()
        {
            return AnnNode.GetSequenceString();
        }

        public string GetSpaceString()
        {
            return AnnNode.GetSpaceString();
        }

        public string GetStatusString()
        {
            return AnnNode.GetStatusString();
        }

        public string GetStatusSortString()
        {
            return AnnNode.GetStatusSortString();
        }

        public string GetWidthString()
        {
            return AnnNode.GetWidthString();
        }

        public string GetX()
        {
            return AnnNode.GetX();
        }

        public string GetY()
        {
            return AnnNode.GetY();
        }

        /// <summary>
        /// pDisplayOrder is passed through unchanged.
        /// </summary>
        public string GetCustomColumnString(int pDisplayOrder)
        {
            return AnnNode.GetCustomColumnString(pDisplayOrder);
        }
        #endregion

        public Mirilix.PDF.Annotations.AnnotationMarkup GetGroupedParent()
        {
            return AnnNode.GetGroupedParent();
        }

        /// <summary>
        /// Replies and the HasReplies flag both come from the wrapped node.
        /// </summary>
        public List<IReplyNode> GetReplies()
        {
            return AnnNode.GetReplies();
        }

        public bool HasReplies
        {
            get { return AnnNode.HasReplies; }
        }

        public bool CanEditCustomNumber()
        {
            return AnnNode.CanEditCustomNumber();
        }

        /// <summary>
        /// pFormat defaults to true here, and all three arguments go to the wrapped node unchanged.
        /// </summary>
        public string GetCustomNumberString(int pDisplayOrder, Mirilix.PDF.Columns.BSIColumnItemNumeric pNumberItem, bool pFormat = true)
        {
            return AnnNode.GetCustomNumberString(pDisplayOrder, pNumberItem, pFormat);
        }

        /// <summary>
        /// Modification and creation times are the wrapped node's values.
        /// </summary>
        public System.DateTime ModDate
        {
            get { return AnnNode.ModDate; }
        }

        public System.DateTime CreationDate
        {
            get { return AnnNode.CreationDate; }
        }

        public string GetDepthString()
        {
            return AnnNode.GetDepthString();
        }

        public string GetDepthUnit()
        {
            return AnnNode.GetDepthUnit();
        }

        public string GetLayerString()
        {
            return AnnNode.GetLayerString();
        }
    }
}

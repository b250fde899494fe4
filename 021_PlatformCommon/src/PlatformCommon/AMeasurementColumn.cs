/*
 * Base for markup-list columns that show a measured value. Subclasses implement GetMeasure to
 * report the units, scaled value and precision of one annotation. This class builds sorting and
 * section totals on that single method: Compare orders annotations by scaled value, and a section
 * header sums the values of its annotation children.
 */
using Mirilix.Framework.Views;
using static Mirilix.Framework.Redline;
using System;
using System.Windows;

namespace PlatformCommon
{
	public abstract class AMeasurementColumn : AMarkupColumn
	{
        public abstract void GetMeasure(out string pTargetUnits, out float pScaledValue, out int pPrecision, IAnnotationNode pAnnotation);

        public AMeasurementColumn(string pName, string pSerializationKey, int pWidth, bool pVisible, MarkupListColumnType pColumnType)
            : base(pName, pSerializationKey, pWidth, pVisible, pColumnType)
        {
        }
		
        public override int Compare(IAnnotationNode pAnn1, IAnnotationNode pAnn2)
        {
            string pDummy = null;
            float fMeasV1 = 0;
            float fMeasV2 = 0;
            int dummy;
            // Units and precision are discarded, so two annotations in different units are
            // compared by raw number only; for example, 3 ft sorts before 5 in.
            this.GetMeasure(out pDummy, out fMeasV1, out dummy, pAnn1);
            this.GetMeasure(out pDummy, out fMeasV2, out dummy, pAnn2);

            return fMeasV1.CompareTo(fMeasV2);
        }
		
        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }
        public override string GetSectionHeaderString(ISectionNode pNode)
        {
            float fLengthTotal = 0;

            string pTargetUnit = string.Empty;
            int iPrecision = 0;
            // Children that are not annotations are skipped. Units and precision end up as those
            // of the last annotation measured, so lengths 2.5 and 1.5 give a total of 4, formatted
            // with the last child's precision and units.
            foreach (INode oNode in pNode.Children)
            {
                IAnnotationNode oAnnotation = oNode as IAnnotationNode;
                if (oAnnotation != null)
                {
                    float fLength;
                    this.GetMeasure(out pTargetUnit, out fLength, out iPrecision, oAnnotation);
                    fLengthTotal += fLength;
                }
            }
            // A zero total, which includes a section with no annotation children, gives an empty
            // header.
            if (fLengthTotal == 0)
            {
                return string.Empty;
            }
            else
            {
                return FormatMeasurement(fLengthTotal, iPrecision, pTargetUnit, true);
            }
        }
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using Mirilix.PDF.Measurement;
using NumberFormat = Mirilix.Types.Core.Measurements.NumberFormat;

namespace PlatformCommon.Input.Measurement
{
    /// <summary>
    /// The units a scale is set in: base units measure the paper, target units the world, depth units
    /// a volume's depth. A unit's PointsPerUnit is its length in PDF points (1/72 inch), so 1 in is 72
    /// and 1 ft is 864; feet and inches is one unit of two links.
    /// </summary>
    public class MeasureUnitManager
    {
        private const float POINTS_PER_INCH = 72f;
        private const float POINTS_PER_CM = POINTS_PER_INCH / 2.54f;

        private readonly MeasureUnit m_oInch = new MeasureUnit("in", POINTS_PER_INCH);
        private readonly MeasureUnit m_oFoot = new MeasureUnit("ft", POINTS_PER_INCH * 12);
        private readonly MeasureUnit m_oFeetAndInches = new MeasureUnit("ft' in\"", POINTS_PER_INCH * 12);
        private readonly MeasureUnit m_oYard = new MeasureUnit("yd", POINTS_PER_INCH * 36);
        private readonly MeasureUnit m_oMile = new MeasureUnit("mi", POINTS_PER_INCH * 63360);
        private readonly MeasureUnit m_oPoint = new MeasureUnit("pt", 1f);
        private readonly MeasureUnit m_oMillimeter = new MeasureUnit("mm", POINTS_PER_CM / 10);
        private readonly MeasureUnit m_oCentimeter = new MeasureUnit("cm", POINTS_PER_CM);
        private readonly MeasureUnit m_oMeter = new MeasureUnit("m", POINTS_PER_CM * 100);
        private readonly MeasureUnit m_oKilometer = new MeasureUnit("km", POINTS_PER_CM * 100000);

        public MeasureUnitManager()
        {
            m_oFeetAndInches.AddLink(new NumberFormat(12f, "in"));

            MeasureUnitsBase = new List<MeasureUnit> { m_oInch, m_oPoint, m_oMillimeter, m_oCentimeter };
            MeasureUnitsTarget = new List<MeasureUnit> { m_oInch, m_oFoot, m_oFeetAndInches, m_oYard, m_oMile, m_oMillimeter, m_oCentimeter, m_oMeter, m_oKilometer };
            MeasureUnitsDepth = new List<MeasureUnit> { m_oInch, m_oFoot, m_oMillimeter, m_oCentimeter, m_oMeter };

            PrecisionsDecimal = new List<APrecision>();
            for (int i = 0; i <= 4; i++)
            {
                PrecisionsDecimal.Add(new APrecision(i));
            }
            // Fraction units are shown to 1/2, 1/4 ... 1/64 of their last link.
            PrecisionsFraction = new List<APrecision>();
            for (int i = 1; i <= 6; i++)
            {
                PrecisionsFraction.Add(new APrecision(i));
            }
        }

        public List<MeasureUnit> MeasureUnitsBase { get; private set; }
        public List<MeasureUnit> MeasureUnitsTarget { get; private set; }
        public List<MeasureUnit> MeasureUnitsDepth { get; private set; }
        public List<APrecision> PrecisionsDecimal { get; private set; }
        public List<APrecision> PrecisionsFraction { get; private set; }

        // The imperial scale is 1/4 in = 1 ft, the metric one 2 cm = 1 m; a volume's depth is 8 ft or
        // 2438.4 mm (MeasurementManager's DEFAULT_DEPTH and DEFAULT_METRIC_DEPTH).
        public MeasureUnit DefaultBase { get { return m_oInch; } }
        public MeasureUnit DefaultTarget { get { return m_oFoot; } }
        public MeasureUnit DefaultDepthUnit { get { return m_oFoot; } }
        public MeasureUnit DefaultMetricBase { get { return m_oCentimeter; } }
        public MeasureUnit DefaultMetricTarget { get { return m_oMeter; } }
        public MeasureUnit DefaultMetricDepthUnit { get { return m_oMillimeter; } }

        /// <summary>
        /// The base unit of that culture-invariant name, or null.
        /// </summary>
        public MeasureUnit LookupBase(string pName)
        {
            return Lookup(MeasureUnitsBase, pName);
        }

        /// <summary>
        /// The target unit of that culture-invariant name, or null.
        /// </summary>
        public MeasureUnit LookupTarget(string pName)
        {
            return Lookup(MeasureUnitsTarget, pName);
        }

        private static MeasureUnit Lookup(List<MeasureUnit> pUnits, string pName)
        {
            if (string.IsNullOrEmpty(pName))
            {
                return null;
            }
            return pUnits.Find(u => string.Equals(u.ToStringCultureInvariant(), pName.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Reads a value typed with a unit of the target (or base) list, e.g. "3 m", "1 1/2 in" or
        /// "5' 6\"" (5.5 in feet and inches). A number typed without a unit, e.g. "12.5", is refused
        /// with its value read and pUnit null (callers give it the unit picked beside it); an unknown
        /// unit or a bad number is refused with no value.
        /// </summary>
        public bool TryParseMeasureText(bool pTarget, string pText, out float pValue, out MeasureUnit pUnit)
        {
            pValue = 0f;
            pUnit = null;
            if (string.IsNullOrWhiteSpace(pText))
            {
                return false;
            }
            string sText = pText.Trim();

            int iFeet = sText.IndexOf('\'');
            if (iFeet > 0 && pTarget)
            {
                float fFeet;
                float fInches = 0f;
                string sInches = sText.Substring(iFeet + 1).Trim().TrimStart('-').TrimEnd('"').Trim();
                if (!Measure.TryParseNumber(sText.Substring(0, iFeet), out fFeet, false) ||
                    (sInches.Length > 0 && !Measure.TryParseNumber(sInches, out fInches, true)))
                {
                    return false;
                }
                pValue = fFeet + Math.Sign(fFeet == 0 ? 1 : fFeet) * fInches / 12f;
                pUnit = m_oFeetAndInches;
                return true;
            }

            List<MeasureUnit> oUnits = pTarget ? MeasureUnitsTarget : MeasureUnitsBase;
            int iUnitStart = sText.Length;
            while (iUnitStart > 0 && (char.IsLetter(sText[iUnitStart - 1]) || sText[iUnitStart - 1] == '"'))
            {
                iUnitStart--;
            }
            string sUnit = sText.Substring(iUnitStart).Trim();
            if (sUnit.Length > 0)
            {
                pUnit = sUnit == "\"" ? m_oInch : Lookup(oUnits, sUnit);
                if (pUnit == null)
                {
                    return false;
                }
            }
            return Measure.TryParseNumber(sText.Substring(0, iUnitStart), out pValue, true) && pUnit != null;
        }

        /// <summary>
        /// Shows a value in feet as feet and inches when the unit is feet and inches, e.g. 5.5 as
        /// 5' 6"; other units give false and the plain number.
        /// </summary>
        public bool TryFormatFeetAndInches(float pValue, MeasureUnit pUnit, out string pResult)
        {
            if (pUnit == null || pUnit.Count < 2 || pUnit[1].Unit != "in")
            {
                pResult = pValue.ToString(CultureInfo.CurrentCulture);
                return false;
            }

            double dFeet = Math.Truncate(Math.Abs((double)pValue));
            double dInches = Math.Round((Math.Abs((double)pValue) - dFeet) * 12, 2);
            if (dInches >= 12)
            {
                dFeet += 1;
                dInches -= 12;
            }
            pResult = string.Format(CultureInfo.CurrentCulture, "{0}{1}' {2}\"", pValue < 0 ? "-" : "", dFeet, dInches);
            return true;
        }

        /// <summary>
        /// Sets a measure to a definition's units, scale and precision; a scale that does not read as a
        /// number counts as 1; with pDepthDefinition, the measure's depth takes that definition's unit.
        /// </summary>
        public void PopulateMeasure(Measure pMeasure, MeasureDefinition pBaseDefinition, MeasureDefinition pDepthDefinition)
        {
            if (pMeasure == null || pBaseDefinition == null)
            {
                return;
            }
            float fBase, fTarget;
            pMeasure.BaseUnit = pBaseDefinition.BaseUnit;
            pMeasure.TargetUnit = pBaseDefinition.TargetUnit;
            pMeasure.Base = Measure.TryParseNumber(pBaseDefinition.BaseScale, out fBase, true) ? fBase : 1f;
            pMeasure.Target = Measure.TryParseNumber(pBaseDefinition.TargetScale, out fTarget, true) ? fTarget : 1f;
            pMeasure.Precision = pBaseDefinition.Precision;
            if (pDepthDefinition != null)
            {
                pMeasure.DepthUnit = pDepthDefinition.TargetUnit;
            }
        }

        /// <summary>
        /// Reads a measure back as this manager's units (the measure's own when the lists do not hold
        /// them), its scale texts and its precision.
        /// </summary>
        public void ParseMeasure(Measure pMeasure, out MeasureUnit pBaseFormat, out MeasureUnit pTargetFormat, out string pBaseSuffix,
            out string pBaseFractionOrTenths, out MeasureUnit pBaseSigFigMeasureA, out MeasureUnit pBaseSigFigMeasureB,
            out string pBaseMeasureA, out string pBaseMeasureB, out APrecision pPrecision)
        {
            MeasureUnit oBase = pMeasure.BaseUnit;
            MeasureUnit oTarget = pMeasure.TargetUnit;
            pBaseFormat = (oBase == null ? null : LookupBase(oBase.ToStringCultureInvariant())) ?? oBase;
            pTargetFormat = (oTarget == null ? null : LookupTarget(oTarget.ToStringCultureInvariant())) ?? oTarget;
            pBaseSuffix = pBaseFormat == null ? string.Empty : pBaseFormat.ToString();
            pBaseFractionOrTenths = pTargetFormat != null && pTargetFormat.FirstMeasureUnit.Fraction ? "Fraction" : "Tenths";
            pBaseSigFigMeasureA = pBaseFormat;
            pBaseSigFigMeasureB = pTargetFormat;
            pBaseMeasureA = pMeasure.Base.ToString(CultureInfo.InvariantCulture);
            pBaseMeasureB = pMeasure.Target.ToString(CultureInfo.InvariantCulture);
            pPrecision = pMeasure.Precision;
        }

        /// <summary>
        /// A page's scale as read from its measure; the Y axis has the same scale as the X axis.
        /// </summary>
        public Scale GetScaleFromMeasure(Measure pMeasure)
        {
            MeasureUnit oBase, oTarget, oSigFigA, oSigFigB;
            string sSuffix, sFractionOrTenths, sBase, sTarget;
            APrecision oPrecision;
            ParseMeasure(pMeasure, out oBase, out oTarget, out sSuffix, out sFractionOrTenths, out oSigFigA, out oSigFigB, out sBase, out sTarget, out oPrecision);
            return new Scale(sBase, sTarget, oBase, oTarget, sBase, sTarget, oBase, oTarget);
        }

        /// <summary>
        /// The length in PDF points that a measurement text names on the measure, e.g. "10 ft" on a
        /// 1/4 in = 1 ft scale is 180 points; a text given in another target unit is converted first.
        /// Unreadable text gives 0.
        /// </summary>
        public float RemeasureLength(Measure pMeasure, string pNewMeasurement)
        {
            float fValue;
            MeasureUnit oUnit;
            if (pMeasure == null || !TryParseMeasureText(true, pNewMeasurement, out fValue, out oUnit) && fValue == 0)
            {
                return 0f;
            }
            MeasureUnit oTarget = pMeasure.TargetUnit;
            if (oUnit != null && oTarget != null && oTarget.PointsPerUnit != 0)
            {
                fValue = fValue * oUnit.PointsPerUnit / oTarget.PointsPerUnit;
            }
            double dScale = pMeasure.ScaleFactor;
            return dScale == 0 ? 0f : (float)(fValue / dScale);
        }

        /// <summary>
        /// A length in PDF points in the base unit, e.g. 36 points as "0.50 in".
        /// </summary>
        public string FormatBaseLength(MeasureUnit pBaseUnit, APrecision pPrecision, float pLength)
        {
            if (pBaseUnit == null || pBaseUnit.PointsPerUnit == 0)
            {
                return pLength.ToString(CultureInfo.CurrentCulture);
            }
            return pBaseUnit.Format(pLength / pBaseUnit.PointsPerUnit, pPrecision, true);
        }

        #region IUserSettings

        // The unit lists are fixed, so there is nothing of the manager's own to keep beside the
        // measurement settings MeasurementManager writes.
        public void LoadUserSettings(XElement pXmlNode)
        {
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
        }

        #endregion
    }
}

/*
 * Connects the layout model to the annotation property provider. Its string properties read
 * provider layout values in points and convert them to the current units through UnitsManager.
 * Their setters go the other way: they parse the text, convert units to points and write the
 * result to the provider. Load copies those converted values into the model. IsHidden shows either
 * line endpoints and length or box position and size, depending on the selection. IsDisabled greys
 * out the fields when there is no document or no selection, when commenting is not permitted, or
 * when the active annotation is locked or read-only.
 */
using PlatformCommon;
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;

using System.Collections.Generic;
using System.Reflection;
using Mirilix.PDF.Annotations;

namespace Platform.Common.Dock.Properties
{
    public class LayoutPropertiesViewModel : PanelViewModel, ILayoutPropertiesViewModel
    {
        /// <summary>
        /// Source of both the selection and the layout values in points.
        /// </summary>
        private IAnnotationPropertyProvider m_oProvider;
        /// <summary>
        /// True only while Load runs; the Rotation setter checks it.
        /// </summary>
        bool _loading;
        private UnitsManager _unitsManager;

        public LayoutPropertiesViewModel(IAnnotationPropertyProvider pProvider, UnitsManager pUnitsManager)
        {
            _unitsManager = pUnitsManager;
            Model = new LayoutPropertiesModel();
            m_oProvider = pProvider;
        }

        /// <summary>
        /// Uses an as-cast, so it yields null if Model is not an ILayoutPropertiesModel.
        /// </summary>
        public ILayoutPropertiesModel ThisModel
        {
            get { return Model as ILayoutPropertiesModel; }
        }

        #region ViewModel methods

        public override void Update()
        {

        }

        public override bool IsHidden(PropertyInfo pProperty)
        {
            // True only when exactly one annotation is selected and the active annotation is an
            // AnnotationLine. With two lines selected it is false, so X, Y, Width and Height show
            // and the endpoints are hidden.
            bool single = m_oProvider.ActiveAnnotations.Count == 1 && m_oProvider.ActiveAnnotation is AnnotationLine;

            bool hyperLink = false;

            // Every selected annotation is checked; a single hyperlink anywhere in the selection
            // sets the flag.
            foreach (Annotation link in m_oProvider.ActiveAnnotations )
                hyperLink |= link is AnnotationHyperlink;

            switch (pProperty.Name)
            {
                case "X2":
                case "Y2":
                case "X1":
                case "Y1":
                case "Length":
                    // Endpoints and length appear only for a single selected line.
                    return !single;

                case "Width":
                case "Height":
                case "X":
                case "Y":
                    // The bounding-box fields are the opposite set; they are hidden exactly when
                    // the endpoints are shown.
                    return single;

                case "Rotation":
                    // Equivalent to hyperLink || single: rotation is hidden for a single line, or
                    // for any selection that contains a hyperlink.
                    return hyperLink == true ? true : single;

            }

            // Any property name not listed above is never hidden.
            return false;
        }

        #endregion

        #region PropertyBag methods


        public override void Load()
        {
            try
            {
                _loading = true;

                // Values are read only when a document context exists and its selection is not
                // empty; otherwise every field is cleared.
                if(m_oProvider.ActiveDocumentContext != null && m_oProvider.ActiveDocumentContext.ActiveAnnotations.Count != 0)
                {
                    // Each right-hand side is one of the converting getters below, so the model
                    // receives text in the current units.
                    ThisModel.Rotation = Rotation;
                    ThisModel.X = X;
                    ThisModel.Y = Y;
                    ThisModel.Height = Height;
                    ThisModel.Width = Width;
                    ThisModel.Length = Length;
                    ThisModel.X2 = X2;
                    ThisModel.Y2 = Y2;
                    ThisModel.X1 = X1;
                    ThisModel.Y1 = Y1;
                }
                else
                {
                    // Zero rotation and empty strings clear the panel when there is no selection.
                    ThisModel.Rotation = 0;
                    ThisModel.X = string.Empty;
                    ThisModel.Y = string.Empty;
                    ThisModel.Height = string.Empty;
                    ThisModel.Width = string.Empty;
                    ThisModel.Length = string.Empty;
                    ThisModel.X2 = string.Empty;
                    ThisModel.Y2 = string.Empty;
                    ThisModel.X1 = string.Empty;
                    ThisModel.Y1 = string.Empty;
                }   
            }
            finally
            {
                // Done in finally so that an exception in a getter cannot leave _loading set,
                // which would make the Rotation setter ignore all later edits.
                _loading = false;
            }
        }

        public override bool IsDisabled(PropertyInfo pInfo)
        {
            var activeContext = m_oProvider.ActiveDocumentContext;

            if (activeContext != null)
            {
                // A context with nothing selected disables every field.
                if (activeContext.ActiveAnnotations.Count == 0)
                {
                    return true;
                }

                // Fields are also disabled when the document's security flags forbid commenting,
                // or when the active annotation is locked or read-only.
                return !activeContext.Document.DocSecurityFlags.CanComment || m_oProvider.ActiveAnnotation.Locked || m_oProvider.ActiveAnnotation.ReadOnly;
            }

            // With no active document context, every field is disabled.
            return true;
        }

        public string X
        {
            // A null provider value is treated as 0 before conversion, so the panel shows the
            // converted zero.
            get { return _unitsManager.ConvertPointsToUnits(m_oProvider.LayoutLocationX.GetValueOrDefault()).ToString(); }
            set
            {
                float result;
                // Null or empty text is ignored, and so is text that TryParseExpression rejects;
                // in both cases the provider keeps its old value.
                if (!string.IsNullOrEmpty(value))
                {
                    if (TryParseExpression(value, out result))
                        m_oProvider.LayoutLocationX = _unitsManager.ConvertUnitsToPoints(result);
                }
            }
        }

        public string Y
        {
            get { return _unitsManager.ConvertPointsToUnits(m_oProvider.LayoutLocationY.GetValueOrDefault()).ToString(); }
            set
            {
                float result;
                if (!string.IsNullOrEmpty(value))
                {
                    if (TryParseExpression(value, out result))
                        m_oProvider.LayoutLocationY = _unitsManager.ConvertUnitsToPoints(result);
                }
            }
        }

        public string X2
        {
            get { return _unitsManager.ConvertPointsToUnits(m_oProvider.LayoutLocationX2).ToString(); }
            set
            {
                float result;
                if (!string.IsNullOrEmpty(value))
                {
                    if (TryParseExpression(value, out result))
                        m_oProvider.LayoutLocationX2 = _unitsManager.ConvertUnitsToPoints(result);
                }
            }
        }

        public string Y2
        {
            get { return _unitsManager.ConvertPointsToUnits(m_oProvider.LayoutLocationY2).ToString(); }
            set
            {
                float result;
                if (!string.IsNullOrEmpty(value))
                {
                    if (TryParseExpression(value, out result))
                        m_oProvider.LayoutLocationY2 = _unitsManager.ConvertUnitsToPoints(result);
                }
            }
        }

        public string X1
        {
            get { return _unitsManager.ConvertPointsToUnits(m_oProvider.LayoutLocationX1).ToString(); }
            set
            {
                float result;
                if (!string.IsNullOrEmpty(value))
                {
                    if (TryParseExpression(value, out result))
                        m_oProvider.LayoutLocationX1 = _unitsManager.ConvertUnitsToPoints(result);
                }
            }
        }

        public string Y1
        {
            get { return _unitsManager.ConvertPointsToUnits(m_oProvider.LayoutLocationY1).ToString(); }
            set
            {
                float result;
                if (!string.IsNullOrEmpty(value))
                {
                    if (TryParseExpression(value, out result))
                        m_oProvider.LayoutLocationY1 = _unitsManager.ConvertUnitsToPoints(result);
                }
            }
        }

        public string Width
        {
            get { return _unitsManager.ConvertPointsToUnits(m_oProvider.LayoutSizeWidth.GetValueOrDefault()).ToString(); }
            set
            {
                float result;
                if (!string.IsNullOrEmpty(value))
                {
                    if (TryParseExpression(value, out result))
                        m_oProvider.LayoutSizeWidth = _unitsManager.ConvertUnitsToPoints(result);
                }
            }
        }

        public string Height
        {
            get { return _unitsManager.ConvertPointsToUnits(m_oProvider.LayoutSizeHeight.GetValueOrDefault()).ToString(); }
            set
            {
                float result;
                if (!string.IsNullOrEmpty(value))
                {
                    if (TryParseExpression(value, out result))
                        m_oProvider.LayoutSizeHeight = _unitsManager.ConvertUnitsToPoints(result);
                }
            }
        }

        public string Length
        {
            get { return _unitsManager.ConvertPointsToUnits(m_oProvider.LayoutLength).ToString(); }
            set
            {
                float result;
                if (!string.IsNullOrEmpty(value))
                {
                    if (TryParseExpression(value, out result))
                        m_oProvider.LayoutLength = _unitsManager.ConvertUnitsToPoints(result);
                }
            }
        }

        public float Rotation
        {
            get
            {
                // A null provider rotation shows as 0.
                return m_oProvider.Rotation.GetValueOrDefault();
            }
            set
            {
                // Rotation is passed through without unit conversion. It is not written while Load
                // is filling the model.
                if (!_loading) m_oProvider.Rotation = value;
            }
        }

        #endregion
    }
}

/*
 * Keeps a measurements panel view in step with the application-wide measurement manager and writes
 * the user's edits back to it. The constructor subscribes to scale, viewport, document-context,
 * page, interaction-mode and annotation events, and `UnsubscribeFromEvents` detaches each of them.
 * Each incoming event runs refresh helpers such as `HandleScaleChanged`, `RefreshDepth`,
 * `UpdateForSelectedAnnotation` and the totals recalculation, which push scale, depth, subject and
 * label state into the view. Callbacks from the view parse the text fields, convert between units
 * and store the results in the manager. The view's unit text is the shared state that the
 * `Selected*Unit` lookups read, so callers write the view before they ask the manager to apply a
 * scale.
 */
using System;
using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.PDF.Measurement;
using Mirilix.Apple.Resources;
using PlatformCommon.Input;
using PlatformCommon.Input.Measurement;
using Mirilix.Framework.Views;
using Mirilix.Core.Graphics;
using System.Reflection;
using Mirilix.Framework.Util;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Application;
using Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Remote;
using ValviDor.Model.PDF.Core;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.Measurements;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{
    public class MeasurementsPanelPresenter
    {
        private IMeasurementsView m_oView;
		/// <summary>
		/// Depth unit that the view's depth text is currently expressed in. `DepthUnitItemSelected`
		/// uses it as the "from" side of a conversion and is the only place that updates it after
		/// construction.
		/// </summary>
		private MeasureUnit m_oPreviousDepthUnit;

	    /// <summary>
	    /// This event aggregator unsubscribes by token rather than by delegate, so the token from
	    /// `Subscribe` is kept for `UnsubscribeFromEvents`.
	    /// </summary>
	    private BBEventToken _documentContextSwitchToken;
   
		public MeasurementsPanelPresenter( IMeasurementsView pView )
		{
            m_oView = pView;
			m_oPreviousDepthUnit = MeasureUnitManager.DefaultDepthUnit;
            
			MeasurementManager.OnScaleChanged += HandleScaleChanged;
			MeasurementManager.ViewPortsCleared += MeasurementManager_ViewPortsCleared;
            
            _documentContextSwitchToken = PDFFactory.Worker.GetEvents().GetEvent<DocumentContextSwitch>().Subscribe(HandleDocumentContextSwitch);
			Mirilix.Core.Application.EventsCore.Dispatcher.OnDocumentContextPageSwitch += HandlePageSwitch;
			AApplicationBase.Core.InputManagerInterface.OnBeforeInteractionModeSwitch += HandleBeforeInteractionModeSwitch;
            AApplicationBase.Core.InputManagerInterface.OnAfterInteractionModeSwitch += HandleInteractionModeSwitch;
            
            Redline.Core.Documents.OnAnnotationUpdate += HandleOnAnnotationUpdate;
			Mirilix.Core.Application.EventsCore.Dispatcher.OnAnnotationsSwitch += HandleAnnotationsSwitch;

		    // The totals view model wraps the manager's own totals model and contexts.
		    // `RecalculateMeasureTotalsForSelectedMeasurements` later commits into those same
		    // objects and drives this view model's clear and reset commands.
		    MeasurementTotalsViewModel = new MeasurementTotalsViewModel(MeasurementManager.MeasurementTotalsModel,
		        MeasurementManager.CurrentSelectedMeasurementsContext,
		        MeasurementManager.CurrentMeasurementContext);
		}

        /// <summary>
        /// Mirrors each subscription made in the constructor. Until it is called, the publishers
        /// keep calling this presenter's handlers against the view.
        /// </summary>
        public void UnsubscribeFromEvents()
        {
            MeasurementManager.OnScaleChanged -= HandleScaleChanged;
            MeasurementManager.ViewPortsCleared -= MeasurementManager_ViewPortsCleared;

            PDFFactory.Worker.GetEvents().GetEvent<DocumentContextSwitch>().Unsubscribe(_documentContextSwitchToken);
            Mirilix.Core.Application.EventsCore.Dispatcher.OnDocumentContextPageSwitch -= HandlePageSwitch;
            AApplicationBase.Core.InputManagerInterface.OnBeforeInteractionModeSwitch -= HandleBeforeInteractionModeSwitch;
            AApplicationBase.Core.InputManagerInterface.OnAfterInteractionModeSwitch -= HandleInteractionModeSwitch;

            Redline.Core.Documents.OnAnnotationUpdate -= HandleOnAnnotationUpdate;
            Mirilix.Core.Application.EventsCore.Dispatcher.OnAnnotationsSwitch -= HandleAnnotationsSwitch;
        }

        public static bool ReadOnly
        {
            get
			{
				// With no open document the answer depends only on whether the application runs as
				// a reader.
				Mirilix.PDF.IDocument activeDocument = AApplicationBase.Core.ActiveDocument;
				if ( activeDocument == null )
				{
					return AApplicationBase.Core.IsReader;
				}
				Mirilix.PDF.Security.DocSecurityFlags flags = activeDocument.DocSecurityFlags;
                // The document is read-only unless editing is allowed, or commenting is allowed
                // while remote saving is not. For example, CanEdit=false, CanComment=true and
                // CanSaveRemote=false gives false, while the same flags with CanSaveRemote=true
                // give true.
                return !( ( !flags.CanSaveRemote && flags.CanComment ) || flags.CanEdit );
            }
        }

        public static bool IsStudio
        {
            get 
			{ 
				return AApplicationBase.Core.ActiveDocument != null && //Activedocument can be null
				       AApplicationBase.Core.ActiveDocument.RemoteDocument is StudioRemoteDocument; 
			}
        }

		/// <summary>
		/// Runs the work on the main thread because it writes to the view.
		/// </summary>
		void HandleOnAnnotationUpdate( Annotation pAnnotation )
		{
			MainThreadInvoker.ExecuteOnMainThread(() =>
				{
					// Updates to temp annotations, and updates raised while a batch is queueing,
					// are ignored. Batched edits such as `EditSubjectOrLabel` refresh the controls
					// themselves when they finish.
					if ( this.AnnotationIsTemp( pAnnotation ) || Redline.Core.BatchAnnotationManager.AnyQueueing )
					{
						return;
					}

					RefreshDepth();
					// The false argument leaves out temp annotations, so the totals only count
					// measurements stored in the document.
					List<AnnotationMarkup> selectedMeasurements = GetSelectedMeasurements(false);
					RecalculateMeasureTotalsForSelectedMeasurements( selectedMeasurements );
				}, false);
        }

        /// <summary>
        /// A null page scale means the page stores no scale of its own, so the manager's current
        /// editable scale is shown. Otherwise the stored page scale is shown.
        /// </summary>
        void HandleScaleChanged()
        {
            if ( MeasurementManager.PageScale == null )
            {
                RefreshControlsCurrentScale();
            }
            else
            {
                RefreshControlsPageScale();
            }
        }

        public void HandleDocumentContextSwitch( DocumentContextSwitchEventArgs e )
        {
            // Hidden first because only `RefreshControlsPageScale` shows the Y scale again, and
            // only when the page scale defines all four Y parts.
            m_oView.YScaleHidden = true;
            RefreshMeasurementTools();
            HandlePageSwitch( e.DocumentContext );
        }

		public void HandlePageSwitch( IDocumentContextCore pDocumentContext )
		{
            // Must come first: the scale refresh sets the enabled flags that the AND steps below
            // can only clear when there is no document context.
            HandleScaleChanged();
            RefreshDepth();

            // enable or disable based on current state
            m_oView.StoreScaleInPageEnabled = m_oView.StoreScaleInPageEnabled && pDocumentContext != null;
            m_oView.RecalculateEnabled = m_oView.RecalculateEnabled && pDocumentContext != null;
		    m_oView.CalibrateEnabled = m_oView.CalibrateEnabled && pDocumentContext != null;
		    m_oView.SnapOrthogonal = MeasurementManager.SnapOrthogonal;
            m_oView.MakeAnnotationEnabled = !ReadOnly;
			m_oView.MakeAnnotation = MeasurementManager.MakeAnnotation;
			// `pDocumentContext` is checked for null before `Document` is read, because `&&` stops
			// at the first false term.
			m_oView.ClearViewportsEnabled = pDocumentContext != null && pDocumentContext.Document.DocCatalog != null && !ReadOnly && !IsStudio && MeasurementManager.HasViewports;
		}

        void HandleBeforeInteractionModeSwitch( string pKey1, string pKey2 )
        {
            // Tool selection is cleared before the mode changes. `HandleInteractionModeSwitch`
            // selects the tool again afterwards.
            m_oView.ClearToolSelection();
        }

        void HandleInteractionModeSwitch( string pStr )
        {
            RefreshDepth();
            RefreshMeasurementToolsSelection();

            // Temp annotations are included here, so a measurement still being drawn makes
            // `UpdateForSelectedAnnotation` show the manager's default subject and label.
            List<AnnotationMarkup> selectedMeasurements = GetSelectedMeasurements(true);
            UpdateForSelectedAnnotation(selectedMeasurements);
        }

        void HandleAnnotationsSwitch( List<Annotation> pAnnotations )
        {
            RefreshAnnotationControls();
            List<AnnotationMarkup> selectedMeasurements = GetSelectedMeasurements(false);
            RecalculateMeasureTotalsForSelectedMeasurements(selectedMeasurements);
        }

	    void RecalculateMeasureTotalsForSelectedMeasurements( List<AnnotationMarkup> pSelectedMeasurements )
	    {
	        // The calculator builds totals from the given markups and commits them into the
	        // manager's shared totals model and selected-measurements context.
	        var totalsUpdater = new PDFMeasurementMarkupTotalsCalculator( pSelectedMeasurements );
	        totalsUpdater.CommitToTotalsModelAndSelectedMeasurementsContext( MeasurementManager.MeasurementTotalsModel,
	            MeasurementManager.CurrentSelectedMeasurementsContext );	    
	       
	
            // With nothing selected, the view model's current values are also cleared and its
            // totals reset, so the panel shows no figures left over from an earlier selection.
            if( pSelectedMeasurements.Count == 0 )
	        {
	            MeasurementTotalsViewModel.ClearCurrentsCommand.Execute(null);
	            MeasurementTotalsViewModel.ResetTotalsCommand.Execute(null);
	        }
	    }

	    void RefreshAnnotationControls()
	    {
	        // Uses the default argument, which includes temp annotations.
	        List<AnnotationMarkup> selectedMeasurements = GetSelectedMeasurements();
            UpdateForSelectedAnnotation(selectedMeasurements);

            RefreshDepth();
	    }

        void RefreshControlsCurrentScale()
        {
            // Current-scale mode: the page holds no scale, so every field can be edited and only
            // the store-in-page toggle depends on permissions.
            m_oView.StoreScaleInPage = false;

            m_oView.BaseScale = MeasurementManager.CurrentBaseScale;
            string valueString = string.Empty;
            // The target may be shown as a feet-and-inches string. The manager keeps its own
            // decimal value.
            m_oView.TargetScale = FormatTargetScaleForView( MeasurementManager.CurrentTargetScale, MeasurementManager.CurrentTargetUnit, out valueString);
            m_oView.BaseUnits = MeasurementManager.CurrentBaseUnit.ToString();
            m_oView.TargetUnits = MeasurementManager.CurrentTargetUnit.ToString();
            // `SelectedTargetUnit` reads `m_oView.TargetUnits`, so the target unit must be written
            // to the view before the precision list is built.
            m_oView.SetPrecisionItems( MeasurementManager.GetPrecisionItems( this.SelectedTargetUnit ) );
            m_oView.Precision = MeasurementManager.CurrentTargetUnit.Precision.ToString();

            m_oView.StoreScaleInPageEnabled = !ReadOnly && !IsStudio;
            m_oView.BaseScaleEnabled = true;
            m_oView.TargetScaleEnabled = true;
            m_oView.BaseUnitsEnabled = true;
            m_oView.TargetUnitsEnabled = true;
            m_oView.PrecisionEnabled = true;
            m_oView.RecalculateEnabled = true;
            m_oView.CalibrateEnabled = true;
        }

        void RefreshControlsPageScale()
        {
            Scale scale = MeasurementManager.PageScale;

            string result;
            // Tries to render the page's target scale in feet and inches. When that fails, the raw
            // target scale is shown.
            bool foundInchesAndFeet = AApplicationBase.Core.MeasurementManager.MeasureUnitManager.TryFormatFeetAndInches(
                (float)Convert.ToDouble( scale.TargetScale ),
                scale.TargetUnits, out result );

            m_oView.StoreScaleInPage = true;

            m_oView.BaseScale = scale.BaseScale;
            m_oView.TargetScale =  foundInchesAndFeet ? result : scale.TargetScale;
            m_oView.BaseUnits = scale.BaseUnits.ToString();
            m_oView.TargetUnits = scale.TargetUnits.ToString();

            // The Y line appears only when all four Y components are present. A partly defined Y
            // scale is hidden.
            if ( scale.YBaseScale != null && scale.YBaseUnits != null && scale.YTargetScale != null && scale.YTargetUnits != null )
            {
                m_oView.YScale = "Y Scale : " + scale.YBaseScale + " " + scale.YBaseUnits + " = " + scale.YTargetScale + " " + scale.YTargetUnits;
                m_oView.YScaleHidden = false;
            }
            else
            {
                m_oView.YScaleHidden = true;
            }

            // As in current-scale mode, this must follow the `TargetUnits` assignment because it
            // reads the unit back from the view.
            m_oView.SetPrecisionItems(MeasurementManager.GetPrecisionItems(this.SelectedTargetUnit));
            // When the page's target unit has no precision, the view keeps whatever precision it
            // showed before.
            if ( scale.TargetUnits.Precision != null )
            {
                m_oView.Precision = scale.TargetUnits.Precision.ToString();
            }

            // A stored page scale can be edited only in a writable, non-Studio document.
            // Recalculate is disabled in page-scale mode in every case.
            bool enable = !(ReadOnly || IsStudio);
            m_oView.StoreScaleInPageEnabled = enable;
            m_oView.BaseScaleEnabled = enable;
            m_oView.TargetScaleEnabled = enable;
            m_oView.BaseUnitsEnabled = enable;
            m_oView.TargetUnitsEnabled = enable;
            m_oView.PrecisionEnabled = enable;
            m_oView.RecalculateEnabled = false;
            m_oView.CalibrateEnabled = enable;
        }

		public void RefreshMeasurementTools()
		{
			if ( AApplicationBase.Core.ActiveDocument == null )
			{
                m_oView.RefreshMeasurementTools( false, false );
			}
			else
			{
				bool canComment = AApplicationBase.Core.ActiveDocument.DocSecurityFlags.CanComment;
				// True when commenting is allowed, or when annotation creation is already off.
				// With CanComment=false and MakeAnnotation=true, the user cannot switch it off.
				bool userCanTurnOffMakeAnnotation = canComment || !AApplicationBase.Core.MeasurementManager.MakeAnnotation;
				m_oView.RefreshMeasurementTools( userCanTurnOffMakeAnnotation, canComment );
			}
		}

		public void RefreshMeasurementToolsSelection()
        {
            m_oView.RefreshMeasurementToolsSelection();
        }

		/// <summary>
		/// Rescales a numeric string as value × new conversion ÷ old conversion. For example, "2"
		/// with conversions 12 (new) and 1 (old) gives "24". Text that does not parse returns "0".
		/// </summary>
		private string ConvertScaleFromUnits( string pScale, MeasureUnit pNewUnit, MeasureUnit pOldUnit )
		{
			float originalValue;
			float convertedValue = 0;

		    if ( Measure.TryParseNumber( pScale, out originalValue, true ) )
            {
				convertedValue = originalValue * pNewUnit.FirstMeasureUnit.Conversion / pOldUnit.FirstMeasureUnit.Conversion;
            }

			return convertedValue.ToString();
		}

        public void BaseUnitsItemSelected( MeasureUnit pUnit )
        {
            // The old unit is the manager's base unit, not the view's, so the conversion starts
            // from the unit the manager last applied.
            var convertedValue = ConvertScaleFromUnits( m_oView.BaseScale, pUnit, AApplicationBase.Core.MeasurementManager.BaseUnit );

            // The view is written before `DoScaleEdited`, because that method reads
            // `m_oView.BaseScale` and `SelectedBaseUnit` back from the view.
            m_oView.BaseUnits = pUnit.ToString();
            m_oView.BaseScale = convertedValue;

			DoScaleEdited( () =>
				{
					AApplicationBase.Core.MeasurementManager.CurrentBaseUnit = pUnit;
					MeasurementManager.CurrentBaseScale = convertedValue;
				}, SelectedTargetUnit.Precision );
        }

        public void TargetUnitItemSelected( MeasureUnit pUnit )
        {
			// The converted decimal value goes to the manager. The view may show the
			// feet-and-inches form of the same number.
			string convertedValue = ConvertScaleFromUnits( m_oView.TargetScale, pUnit, AApplicationBase.Core.MeasurementManager.TargetUnit );
			string result = convertedValue;
			bool foundInchesAndFeet = AApplicationBase.Core.MeasurementManager.MeasureUnitManager.TryFormatFeetAndInches(
				(float)Convert.ToDouble( convertedValue ),
				pUnit, out result );
			m_oView.TargetScale = foundInchesAndFeet ? result : convertedValue;
			m_oView.TargetUnits = pUnit.ToString();

            DoScaleEdited( () => 
				{
					AApplicationBase.Core.MeasurementManager.CurrentTargetUnit = pUnit;
					MeasurementManager.CurrentTargetScale = convertedValue;
				}, SelectedTargetUnit.Precision );

            // update measure item for that unit
            m_oView.SetPrecisionItems( MeasurementManager.GetPrecisionItems(pUnit));
            m_oView.Precision = pUnit.Precision.ToString();
        }

        public void PrecisionItemSelected( APrecision pPrecision )
        {
            m_oView.Precision = pPrecision.ToString();
            // The lambda changes the precision on the manager's current target unit. The same
            // precision is also passed on for the edit.
            DoScaleEdited( () => { MeasurementManager.CurrentTargetUnit.Precision = pPrecision; }, pPrecision );
        }

		/// <summary>
		/// Forwards the view's current scale text and selected units along with the setter. Every
		/// caller therefore updates the view fields before calling.
		/// </summary>
		public void DoScaleEdited( Action pSetCurrentScaleItem, APrecision pPrecision )
		{
		    MeasurementManager.DoScaleEdited(pSetCurrentScaleItem, pPrecision, SelectedBaseUnit, SelectedTargetUnit, m_oView.BaseScale, m_oView.TargetScale);
		}

        public void StoreScaleInPageValueChanged()
        {
            if ( m_oView.StoreScaleInPage )
            {
                // Turning the toggle on writes the scale shown in the view into the page. Turning
                // it off deletes the stored page scale.
                MeasurementManager.StoreScaleInPage( SelectedBaseUnit, SelectedTargetUnit, m_oView.BaseScale, m_oView.TargetScale, SelectedTargetUnit.Precision );
            }
            else
            {
                MeasurementManager.DeleteScaleInPage();
            }
            // Reading the scale again switches the controls between page-scale and current-scale
            // mode to match what was just stored or deleted.
            HandleScaleChanged();
        }

        public void SnapOrthogonalValueChanged()
        {
            MeasurementManager.SnapOrthogonal = m_oView.SnapOrthogonal;
        }

        public void MakeAnnotationValueChanged()
        {
            MeasurementManager.MakeAnnotation = m_oView.MakeAnnotation;
        }

        public void ClearViewports()
        {
            MeasurementManager.ClearViewports(false);
        }

        //Event from MeasurementManager that lets us know that the viewport state changed
        void MeasurementManager_ViewPortsCleared(object sender, EventArgs e)
        {
            // Same permission and viewport checks as in `HandlePageSwitch`, but reading the active
            // document context from the application.
            m_oView.ClearViewportsEnabled = !ReadOnly && !IsStudio && AApplicationBase.Core.ActiveDocumentContext != null && MeasurementManager.HasViewports;
        }

        public void BaseScaleEdited( string pNewValue, string pOldValue )
        {
            // Text that does not parse puts the previous value back into the view. Text that
            // parses becomes the manager's current base scale.
            ScaleEdited( pNewValue, () =>
                {
                    MeasurementManager.CurrentBaseScale = pNewValue;
                }, () => 
                {
                    m_oView.BaseScale = pOldValue;
                } );
        }

		/// <summary>
		/// Returns the feet-and-inches text when the unit allows it, otherwise the parsed decimal.
		/// `pDecimalResult` always gets the plain decimal, or "0" when parsing fails, in which case
		/// the return value is empty.
		/// </summary>
		public string FormatTargetScaleForView(string pInputScale, MeasureUnit pScaleUnit, out string pDecimalResult)
		{
		    string resultString = string.Empty;
            pDecimalResult = "0";

            float valueTotal;
		    if ( Measure.TryParseNumber( pInputScale, out valueTotal, true ) )
		    {
                pDecimalResult = valueTotal.ToString();
                if (AApplicationBase.Core.MeasurementManager.MeasureUnitManager.TryFormatFeetAndInches(valueTotal, pScaleUnit, out resultString))
			    {
				    return resultString;
                }
                else
                {
                    return valueTotal.ToString();
                }
            }

		    return resultString;
        }

        public void TargetScaleEdited( string pNewValue, string pOldValue )
        {
			string decimalValue = string.Empty;
			// The view shows the formatted text at once. If validation then fails, the failure
			// action restores `pOldValue` over it.
			m_oView.TargetScale = this.FormatTargetScaleForView(pNewValue, this.SelectedTargetUnit, out decimalValue);

			ScaleEdited( pNewValue, () =>
					{
						// The manager gets the decimal form, so a feet-and-inches display is never
						// stored as the scale.
						MeasurementManager.CurrentTargetScale = decimalValue;
					}, () =>
					{
						m_oView.TargetScale = pOldValue;
					} );
        }

        public void DepthEdited( string pNewValue, string pOldValue )
        {
            float parsedValue;
            if ( Measure.TryParseNumber( pNewValue, out parsedValue, true ) )
            {
                // Store the depth in selected annotations if one or more are selected. 
                if (!MeasurementManager.StoreDepth(parsedValue, SelectedDepthUnit))
                {
                    // False from `StoreDepth` means no annotation took the depth, so it becomes
                    // the manager's default depth.
                    MeasurementManager.Depth = parsedValue;
                }
            }
            else
            {
                // Unparsable depth text is reverted to the previous value.
                m_oView.Depth = pOldValue;
            }
        }

        public void DepthUnitItemSelected( MeasureUnit pUnit )
        {
            // The unit label changes even when the depth text does not parse. In that case
            // `m_oPreviousDepthUnit` keeps the old unit.
            m_oView.DepthUnits = pUnit.ToString();
            float value;
            // Validate m_oView.Depth
            if ( Measure.TryParseNumber( m_oView.Depth, out value, true ) )
            {
                 // For example, depth 3 with conversion 1 for the previous unit and 12 for the new
                 // one becomes 36.
                 value *= pUnit.FirstMeasureUnit.Conversion / m_oPreviousDepthUnit.FirstMeasureUnit.Conversion;
                 m_oView.Depth = value.ToString();
                 m_oPreviousDepthUnit = pUnit;
                 m_oView.DepthUnits = pUnit.ToString();

                 // Store the depth in selected annotations if one or more are selected. 
                 if ( !MeasurementManager.StoreDepth( value, pUnit ) )
                 {
                     MeasurementManager.DepthUnit = pUnit;
                     MeasurementManager.Depth = value;
                 }
            }
        }

        void ScaleEdited( string pNewValue, Action pSetScale, Action pValidationFail )
        {
            if ( ValidateTextField( pNewValue, pValidationFail ) )
            {
                // The current target unit's precision is passed along for every scale text edit.
                DoScaleEdited( pSetScale, SelectedTargetUnit.Precision );
            }
        }

        /// <summary>
        /// Returns true when the text parses as a number. Otherwise it runs `pInvalidAction` and
        /// returns false.
        /// </summary>
        static bool ValidateTextField( string pNewValue, Action pInvalidAction )
        {
            float parsedValue;
            if ( Measure.TryParseNumber( pNewValue, out parsedValue, true ) )
                return true;
            pInvalidAction();
            return false;
        }
        
        public void Recalculate()
        {
            // Does nothing when no document context is active. Otherwise the active page is
            // recalculated against a fresh temp measure from the manager.
            if( AApplicationBase.Core.ActiveDocumentContext != null ) 
                MeasurementManager.Recalculate( AApplicationBase.Core.ActiveDocumentContext.ActivePage, MeasurementManager.CreateTempMeasure(), true );
        }

        public void Calibrate()
        {
            // Switches the input manager to the interaction keyed "MeasureCalibrate".
            AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction("MeasureCalibrate");
        }

        public void RefreshDepth()
        {
            // Starts from the manager's defaults. Selected annotations and an active count
            // interaction may overwrite these values below.
            m_oView.Depth = MeasurementManager.Depth.ToString();
            m_oView.DepthUnits = MeasurementManager.DepthUnit.ToString();

            IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
            var annotations = context == null ? null : context.ActiveAnnotations;
            // A non-empty in-group selection replaces the context's active annotations.
            if ( context != null && !context.SelectedInGroupAnnotations.IsEmpty )
            {
                annotations = context.SelectedInGroupAnnotations.ToAnnotList();
            }

            // `annotateNone` stays true only if every markup in the set can be commented on and is
            // neither read-only nor locked. An empty set leaves it true.
            bool annotateNone = true;
            bool annotationDepthable = false;

            if ( annotations != null )
            {
                if ( annotations.Count > 0 )
                {
                    // Depth applies to the annotations only when there is at least one and every
                    // markup supports depth with zero rise/drop and zero slope.
                    annotationDepthable = true;
                }

                foreach ( var annotation in annotations )
                {
                    var measure = annotation as AnnotationMarkup;
                    if ( measure != null )
                    {
                        // `context` cannot be null here, because `annotations` is non-null only
                        // when a context exists.
                        annotateNone &= context.Document.DocSecurityFlags.CanComment && !measure.ReadOnly && !measure.Locked;
                        annotationDepthable &= measure.SupportsDepth && measure.RiseDrop == 0.0f && measure.Slope == 0.0f;
                        if ( measure.SupportsDepth )
                        {
                            // Markups are handled in order, so the last markup decides the
                            // displayed depth. A markup without depth support blanks the depth
                            // field.
                            m_oView.Depth = measure.Depth.ToString();
                            if ( measure.DepthUnit != null )
                            {
                                // Only the first entry of the annotation's depth unit list is
                                // shown.
                                m_oView.DepthUnits = measure.DepthUnit[0].Units;
                            }
                        }
                        else
                        {
                            m_oView.Depth = string.Empty;
                        }
                    }
                }
            }

            AInteractionBase currentInteraction = AApplicationBase.Core.InputManagerInterface.CurrentInteraction;

            // Volume, area and perimeter tools always allow depth entry, whatever the selection.
            bool measureTypePQSOrCount = currentInteraction.Key == "MeasureVolume"
                || currentInteraction.Key == "MeasureArea"
                || currentInteraction.Key == "MeasurePerimeter";

            if( currentInteraction.Key == "MeasureCount" )
            {
                // if we are in the middle of a R/C measurement lock it down
                AnnotationMeasureCount count = ( currentInteraction as MeasureCount ).ResumeCount;
                // A count tool with nothing to resume allows depth entry. A count being resumed
                // shows that count's depth instead.
                if ( count == null )
                {
                    measureTypePQSOrCount = true;
                }
                else
                {
                    m_oView.Depth = count.Depth.ToString();
                    m_oView.DepthUnits = MeasurementManager.PreviousDepthUnit.ToString();
                }
            }

            // Depth can be edited only when the annotations permit it and either the current tool
            // accepts depth or the selection is depthable. The units control follows the same
            // state.
            m_oView.DepthEnabled = annotateNone && ( measureTypePQSOrCount || annotationDepthable );
            m_oView.DepthUnitsEnabled = m_oView.DepthEnabled;
        }

		/// <summary>
		/// Filters the property provider's active annotations down to measurement markups, dropping
		/// temp ones when `pIncludeTempAnnotations` is false.
		/// </summary>
		List<AnnotationMarkup> GetSelectedMeasurements( bool pIncludeTempAnnotations = true )
		{
		    var selectedMeasurements = new List<AnnotationMarkup>();
            foreach ( Annotation a in AApplicationBase.Core.AnnotationPropertyProvider.ActiveAnnotations )
            {
                if ( this.AnnotationIsMeasurementMarkup( a ) )
                {
                    if ( !pIncludeTempAnnotations && AnnotationIsTemp(a) )
                    {
                        continue;
                    }

                    selectedMeasurements.Add( a as AnnotationMarkup );
                }
            }
		    return selectedMeasurements;
		}

        bool AnnotationIsTemp( Annotation pAnnotation )
        {
            // Temp status comes from the document that owns the annotation.
            return pAnnotation.Document.IsTemp;
        }

        bool AnnotationIsMeasurementMarkup( Annotation pAnnotation )
        {
            AnnotationMarkup markup;
            // True only for an `AnnotationMarkup` whose `IsMeasure` flag is set.
            if ( ( markup = pAnnotation as AnnotationMarkup ) != null && markup.IsMeasure )
            {
                return true;
            }
            return false;
        }

        bool AnnotationIsSelected( Annotation pAnnotation )
        {
            // Membership test against the same active-annotation list that
            // `GetSelectedMeasurements` reads.
            return AApplicationBase.Core.AnnotationPropertyProvider.ActiveAnnotations.Contains( pAnnotation );
        }

		public void SubjectEdited( string pSubject )
		{
			EditSubjectOrLabel( Resources.StrEditSubject,
				( AnnotationMarkup measure ) => 
					{
						// The annotation is changed only when the subject differs. `Edit` runs
						// before the change and `Rebuild` after it.
						if ( measure.Subject != pSubject )
						{
							measure.Edit();
							measure.Subject = pSubject;
							measure.Rebuild();
						}
					},
				() => 
					{
						MeasurementManager.Subject = pSubject;
					} );
		}

		void EditSubjectOrLabel( string pUndoText, Action<AnnotationMarkup> pUpdateValue, Action pStoreValue )
		{
			// With no active document context the method returns before anything is edited or
			// stored.
			List<AnnotationMarkup> selectedMeasurements = GetSelectedMeasurements();
		    IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
			if ( context == null )
			{
				return;
			}

			bool isOnlyTemp = true;

			if ( selectedMeasurements.Count > 0 )
			{
				// All subject or label edits are grouped in one batch under `pUndoText`. The
				// `finally` ends the batch even if an update throws.
				Redline.Core.BatchAnnotationManager.Begin( context.Document, pUndoText );
				try
				{
					foreach ( AnnotationMarkup measure in selectedMeasurements )
					{
						if ( measure.Document.IsTemp ) // Don't Edit and Rebuild the temp
						{
							// The loop stops at the first temp markup. For [real, temp] only the
							// real one is edited. For [temp, real] nothing is edited and
							// `isOnlyTemp` stays true.
							break;
						}

						isOnlyTemp = false;
						pUpdateValue( measure );
					}
				}
				finally
				{
					Redline.Core.BatchAnnotationManager.End( context.Document );
				}
			}

			// When no stored markup was edited, including when none are selected, the value
			// becomes the manager's default for new measurements.
			if ( isOnlyTemp )
			{
				pStoreValue();
			}

			this.RefreshAnnotationControls();
		}

		public void LabelEdited( string pLabel )
		{
			this.EditSubjectOrLabel( Resources.StrEditLabel,
				( AnnotationMarkup measure ) =>
					{
						if ( measure.Label != pLabel )
						{
							measure.Edit();
							measure.Label = pLabel;
							// Labels also need the measure text formatted again before the
							// rebuild, so the new label shows up in the displayed text.
							measure.ReformatMeasure( false );
							measure.Rebuild();
						}
					},
				() =>
					{
						MeasurementManager.Label = pLabel;
					});
		}

		void UpdateForSelectedAnnotation( List<AnnotationMarkup> pAnnotations )
		{
			string subject = null;
			string label = null;
			string measureRatio = null;
			// An empty selection returns at once and leaves the view's subject, label and scale
			// text unchanged.
			if ( pAnnotations.Count > 0 )
			{
				foreach( AnnotationMarkup m in pAnnotations )
				{
					// Once a temp markup is met, the manager's defaults are shown and the scale
					// field is not touched.
					if ( m.Document.IsTemp )
					{
						m_oView.Subject = MeasurementManager.Subject;
						m_oView.Label = MeasurementManager.Label;

						return;
					}

					if ( m.IsMeasure )
					{
						if ( subject == null )
						{
							subject = m.Subject == null ? string.Empty : m.Subject;
						}
                                                
						// A value that differs between markups becomes empty. For example,
						// subjects "A" and "A" show "A", while "A" and "B" show an empty field.
						// Label and display ratio follow the same rule.
						if ( subject != m.Subject )
						{
							subject = string.Empty;
						}
						if ( label == null )
						{
							label = m.Label == null ? string.Empty : m.Label;
						}
						if ( label != m.Label )
						{
							label = string.Empty;
						}
						if ( m.Measure != null )
						{
							if ( measureRatio == null )
							{
								measureRatio = m.Measure.DisplayRatio == null ? string.Empty : m.Measure.DisplayRatio;
							}
							if ( measureRatio != m.Measure.DisplayRatio )
							{
								measureRatio = string.Empty;
							}
						}
					}
				}
			}
			else
			{
				return;
			}

			m_oView.Subject = subject == null ? string.Empty : subject;
			m_oView.Label = label == null ? string.Empty : label;
			m_oView.AnnotationScale = measureRatio == null ? string.Empty : measureRatio;
		}

        static PlatformCommon.Input.Measurement.MeasurementManager MeasurementManager
        {
            // Looked up through the application on every access, so these shortcuts always reach
            // the current manager.
            get { return AApplicationBase.Core.MeasurementManager; }
        }

        static PlatformCommon.Input.Measurement.MeasureUnitManager MeasureUnitManager
        {
            get { return MeasurementManager.MeasureUnitManager; }
        }

        public MeasureUnit SelectedBaseUnit
        {
            get 
            { 
				// The selected unit is found by matching each unit's `ToString()` against the
				// view's text. If nothing matches, the result is null.
				return MeasureUnitManager.MeasureUnitsBase.Find( unit => unit.ToString() == m_oView.BaseUnits );
            }
        }

        public MeasureUnit SelectedTargetUnit
        {
            get 
            {
				return MeasureUnitManager.MeasureUnitsTarget.Find( unit => unit.ToString() == m_oView.TargetUnits );
            }
        }

        public MeasureUnit SelectedDepthUnit
        {
            get
            { 
				// The depth unit is looked up in the target unit list, again by matching the
				// view's text.
				return MeasureUnitManager.MeasureUnitsTarget.Find( unit => unit.ToString() == m_oView.DepthUnits );
            }
        }

        public MeasureUnit[] BaseUnitItems { get { return MeasureUnitManager.MeasureUnitsBase.ToArray(); } }
        public MeasureUnit[] TargetUnitItems { get { return MeasureUnitManager.MeasureUnitsTarget.ToArray(); } }
        public APrecision[] PrecisionItems { get { return MeasurementManager.GetPrecisionItems( MeasurementManager.CurrentTargetUnit ); } }
        public MeasureUnit[] DepthUnitItems { get { return MeasureUnitManager.MeasureUnitsDepth.ToArray(); } }
        /// <summary>
        /// Set once in the constructor.
        /// </summary>
        public IMeasurementTotalsViewModel MeasurementTotalsViewModel { get; private set; }
    }
}

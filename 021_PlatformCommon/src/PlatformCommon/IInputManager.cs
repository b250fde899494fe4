/*
 * Central input contract for the document view. Interactions are registered by string key with a
 * loader, chosen with SetCurrentInteraction or its checked variant, and returned to the default
 * mode with SetDefaultInteraction. The contract also reports modifier keys, mouse and PDF
 * positions and sticky modes, paints the current interaction, and raises events before and after a
 * mode switch. Each Create method builds the platform policy for one interaction type, most taking
 * the interaction they serve.
 */
using System;
using Mirilix.Framework;
using Mirilix.Framework.Views;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.CaptureSets;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Views;
using Platform.Common;
using Mirilix.Core.Graphics;
using Mirilix.Apple.PDF;
using PlatformCommon.Input.Snapshot;

namespace PlatformCommon
{
	public interface IInputManager
	{
		void SetCurrentInteraction (String pKey);
		/// <summary>
		/// Returns a boolean where SetCurrentInteraction returns nothing.
		/// </summary>
		bool SetCurrentInteractionChecked (String pKey);
		void SetDocumentCursor (ICursor pCursor);
		Annotation CurrentInputAnnotation { get; set; }
		IInteraction CurrentInteractionInterface { get; }
		void SetDefaultInteraction ();
		/// <summary>
		/// This overload lets the caller choose whether the view refreshes; the other overload
		/// takes no flag.
		/// </summary>
		void SetDefaultInteraction (bool pDoViewRefresh);
		String DefaultInteractionMode { get; }
		bool IsDefaultInteractionMode { get; }
		void DeselectAllText ();
		AInteractionBase GetInteraction (String pKey);
		AInteractionBase CurrentInteraction { get; }
		/// <summary>
		/// Registers a loader callback for the key rather than an interaction instance.
		/// </summary>
		void RegisterInteraction (String pKey, AInputManager.HandlerStringRetInteractionMode pLoader);
		bool CTRLDown { get; }
		bool SHIFTDown { get; }
		bool ALTDown { get; }
		bool MouseWheelZoom { get; }
		BBPoint CurrentMousePosition { get; }
		BBPointF CurrentPDFPoint { get; }
		void SimulateMouseMove();
		bool StickyInteractionMode { get; }
		/// <summary>
		/// Only the temporary sticky flag is settable; StickyInteractionMode is read-only.
		/// </summary>
		bool TempStickyInteractionMode { get; set;}
		void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics);
		void InputDown (BBPointF pPoint);
		/// <summary>
		/// The before-switch event passes two strings and the after-switch event passes one.
		/// </summary>
		event Mirilix.PDF.HandlerStringString OnBeforeInteractionModeSwitch;
		event Mirilix.PDF.HandlerString OnAfterInteractionModeSwitch;
		IAInteractionPolicy CreateAInteractionPolicy (AInteractionBase pInteraction);
		IEditMarkupPolicy CreateEditMarkupPolicy(EditMarkupBase pInteraction);
		IEditImagePolicy CreateEditImagePolicy(EditImageBase pInteraction);
		IAEditRichTextPolicy CreateAEditRichTextPolicy (AEditRichText pInteraction);
		IAddInkPolicy CreateAddInkPolicy(AddInkTablet pInteraction);
		IAddFileAttachmentPolicy CreateAddFileAttachmentPolicy (AddFileAttachment pInteraction);
		ISelectLassoPolicy CreateSelectLassoPolicy (SelectLasso pInteraction);
		IAddBBImagePolicy CreateAddImagePolicy (AddBBImage pInteraction);
		ISelectSnapshotPolicy CreateSelectSnapshotPolicy (SelectSnapshot pInteraction);
		IReviewTextPolicy CreateReviewTextPolicy (ReviewText pInteraction);
		IMeasureCalibratePolicy CreateMeasureCalibratePolicy ();
		IAddLinkPolicy CreateAddLinkPolicy();
		IEditDropDownPolicy CreateEditComboBoxPolicy(EditDropdownBase pInteraction);
		IEditDropDownPolicy CreateEditListBoxPolicy(EditDropdownBase pInteraction);
		IProgressDialogPolicy CreateProgressDialogPolicy();
	}
}

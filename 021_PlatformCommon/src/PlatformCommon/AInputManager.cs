/*
 * Keeps track of which interaction mode drives a document view and switches between modes,
 * building each mode on first use from a loader registered under its key. A switch runs a security
 * check, raises events and resets or initializes the modes involved. Document-context, save,
 * paint, mouse and modifier-key notifications are passed to whichever interaction is current.
 * While dragging near or past the canvas edge, the view auto-pans, and a 20 ms timer replays the
 * last mouse event on the main thread so panning continues while the pointer is still. Arrow and
 * page keys either nudge the selected annotations, grouped in one batch until the key is released,
 * or scroll the view. Subclasses supply the mouse position, the cursor and the platform policy
 * objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Core.Application;
using Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Framework.View.Input;
using Mirilix.Core.Graphics;
using Mirilix.DIContainer;
using Mirilix.Framework;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Util;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.APIWrapper.com.mirilix.api;
using Mirilix.PDF.APIWrapper.Controls;
using Mirilix.PDF.APIWrapper.Dialogs;
using Mirilix.PDF.Asio.CAD.Model.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Geometry;
using Mirilix.PDF.Interactions;
using Mirilix.PDF.OCG;
using Mirilix.PDF.PDFGraphics.Dialogs;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Util;
using Mirilix.PDF.Security;
using Mirilix.PDF.Util;
using PlatformCommon.Input;
using PlatformCommon.Input.Snapshot;

namespace PlatformCommon
{
	public abstract class AInputManager : IInputManager, ValviDor.Model.Core.Interfaces.ApplicationModels.Interactions.IInteractionManager
	{
		/// <summary>
		/// Called with the key it was registered under. GetInteraction and SetCurrentInteraction
		/// cache its result in InteractionMap, so each loader runs at most once per key.
		/// </summary>
		public delegate AInteractionBase HandlerStringRetInteractionMode(string pKey);

		/// <summary>
		/// Interactions the menus switch to by name: each value's name is the key the interaction
		/// is registered under.
		/// </summary>
		public enum InputManagerModes
		{
			AddArc,
			AddArrow,
			AddBBImage,
			AddCallout,
			AddCircle,
			AddCloud,
			AddCloudPlus,
			AddFileAttachment,
			AddFreeText,
			AddInk,
			AddInkHighlight,
			AddLeaderLine,
			AddLine,
			AddLink,
			AddPolyLine,
			AddPolygon,
			AddRectangle,
			AddSquiggly,
			AddStamp,
			AddStrikeOut,
			AddText,
			AddTypewriter,
			AddUnderline,
			CutContent,
			EraseContent,
			GetPrintWindow,
			MeasureArea,
			MeasureAreaCutout,
			MeasureCount,
			MeasureLength,
			MeasurePerimeter,
			MeasureRadius,
			MeasureVolume,
			ReviewText,
			SelectRectangle,
			SelectText,
			ZoomRectangle
		}

		public event HandlerStringString OnBeforeInteractionModeSwitch;

		public event HandlerString OnAfterInteractionModeSwitch;

		public event Handler OnBeforeInteractionModeInit;

		public event Handler OnTextDeselected;

		/// <summary>
		/// Width, in screen units, of the band along each canvas edge where auto-pan begins. It
		/// also caps the distance of a single pan step.
		/// </summary>
		private const int AUTO_PAN_DMZ = 25;

		private bool m_bCtrlDown;

		private bool m_bAltDown;

		private bool m_bShiftDown;

		/// <summary>
		/// Holds the last event passed to ProcessAutoPan. The timer replays it so panning goes on
		/// while the mouse does not move.
		/// </summary>
		private BBMouseEventArgs m_oCachedAutoPanArgs;

		public abstract BBPoint CurrentMousePosition { get; }

		public abstract void InputDown(BBPointF pPoint);

		/// <summary>
		/// Factories keyed by interaction key. RegisterInteraction refuses to add a key twice.
		/// </summary>
		protected Dictionary<string, HandlerStringRetInteractionMode> InteractionLoaders { get; set; }

		/// <summary>
		/// Interactions already built. PanZoom is put here directly by the constructor, so it needs
		/// no loader.
		/// </summary>
		protected Dictionary<string, AInteractionBase> InteractionMap { get; set; }

		public AInteractionBase CurrentInteraction { get; protected set; }

		protected AInteractionBase PanZoomInteraction { get; set; }

		public BBPointF CurrentPDFPoint { get; protected set; }

		public Annotation CurrentInputAnnotation { get; set; }

		public bool TempStickyInteractionMode { get; set; }

		public string DefaultInteractionMode { get; protected set; }

		public BBPointF ShiftDownPoint { get; protected set; }

		public IInteraction CurrentInteractionInterface => CurrentInteraction;

		public string CurrentInteractionKey => CurrentInteraction?.Key;

		public bool IsDefaultInteractionMode => CurrentInteraction.Key == DefaultInteractionMode;

		/// <summary>
		/// Starts in PanZoom, which is also the default mode. The auto-pan timer stays disabled
		/// until ProcessAutoPan turns it on.
		/// </summary>
		public AInputManager()
		{
			CurrentPDFPoint = BBPointF.Empty;
			InteractionLoaders = new Dictionary<string, HandlerStringRetInteractionMode>();
			InteractionMap = new Dictionary<string, AInteractionBase>();
			PanZoomInteraction = new PanZoomInteraction("PanZoom");
			InteractionMap[PanZoomInteraction.Key] = PanZoomInteraction;
			CurrentInteraction = PanZoomInteraction;
			DefaultInteractionMode = "PanZoom";
			
			// AUTO PAN timer
			m_oAutoPanTimer = new System.Timers.Timer();
			m_oAutoPanTimer.Enabled = false;
			// Each tick performs one pan step, so the view moves up to about fifty steps a second.
			m_oAutoPanTimer.Interval = 20;
			// System.Timers.Timer raises Elapsed on a thread-pool thread when no synchronizing
			// object is set, which is why the tick handler marshals its work to the main thread.
			m_oAutoPanTimer.Elapsed += m_oAutoPanTimer_Tick;
			
			// This subscription asks for the context-switch event to be delivered on the UI
			// thread.
			PDFFactory.Worker.GetEvents().GetEvent<DocumentContextSwitch>().Subscribe(m_oRedline_OnDocumentContextSwitch, null, EventThreadType.UI);
			
#pragma warning disable 612, 618
			Dispatcher.OnDocumentContextPageSwitch += m_oRedline_OnDocumentContextPageSwitch;
			Dispatcher.OnBeforeDocumentContextPageSwitch += m_oRedline_OnBeforeDocumentContextPageSwitch;
			Dispatcher.OnBeforeDocumentContextSwitch += m_oRedline_OnBeforeDocumentContextSwitch;
            Dispatcher.OnAnnotationsSwitch += m_oRedline_OnAnnotationsSwitch;
#pragma warning restore 612, 618
            Redline.Core.Documents.OnDocSave += new HandlerDocument(Documents_OnDocSave);
		}

		#region Document context event handlers

		private void m_oRedline_OnDocumentContextSwitch(DocumentContextSwitchEventArgs e)
		{
			IDocumentContextCore docContext = e.DocumentContext;
			CurrentInteraction.OnDocumentContextSwitch(docContext);
		}

		private void m_oRedline_OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
		{
			CurrentInteraction.OnDocumentContextPageSwitch(pDocumentContext);
			string currentInteractionKey = CurrentInteraction.Key;
			// Forwarding happens first, so the interaction sees the page switch before it is
			// replaced. Calibration is dropped in favour of the default mode when the new page's
			// document forbids commenting.
			if (currentInteractionKey == "MeasureCalibrate" && !pDocumentContext.Document.DocSecurityFlags.CanComment)
			{
				SetDefaultInteraction();
			}
		}

		private void m_oRedline_OnBeforeDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
		{
			CurrentInteraction.OnBeforeDocumentContextPageSwitch(pDocumentContext);
		}

		private void m_oRedline_OnBeforeDocumentContextSwitch(IDocumentContextCore pOldDocumentContext, IDocumentContextCore pNewDocumentContext)
		{
			CurrentInteraction.OnBeforeDocumentContextSwitch(pOldDocumentContext, pNewDocumentContext);
		}

        private void m_oRedline_OnAnnotationsSwitch(List<Annotation> pAnnotation)
		{
			CurrentInteraction.OnAnnotationSwitch(pAnnotation);
		}

		private void Documents_OnDocSave(Document pDocument)
		{
			CurrentInteraction.OnDocSave(pDocument);
		}
		#endregion

		#region Interaction Management

		/// <summary>
		/// Returns the cached interaction, or builds and caches one through its loader. An unknown
		/// key yields null. A null returned by a loader is cached as well, so later calls find it
		/// in the map and do not call the loader again.
		/// </summary>
		public AInteractionBase GetInteraction(string pKey)
		{
			AInteractionBase interaction = null;
			if (!InteractionMap.TryGetValue(pKey, out interaction) && InteractionLoaders.TryGetValue(pKey, out var handlerStringRetInteractionMode))
			{
				interaction = handlerStringRetInteractionMode(pKey);
				InteractionMap[pKey] = interaction;
			}
			return interaction;
		}

		/// <summary>
		/// An unknown key falls back to PanZoom. A mode that fails the security check leaves
		/// everything unchanged. Requesting the current mode again still raises the events and
		/// refreshes the display, but it does not re-run Reset or Init.
		/// </summary>
		public void SetCurrentInteraction(string pKey)
		{
			try
			{
				// Auto-pan stops on every attempt, even one the security check later rejects. It
				// only restarts through a later ProcessAutoPan.
				m_oAutoPanTimer.Enabled = false;
				AInteractionBase oldInteraction = CurrentInteraction;
				AInteractionBase newInteraction = PanZoomInteraction;
				// When the key is not in the map, TryGetValue sets the out value to null, which
				// overwrites the PanZoom preset. The null check below is what actually restores
				// the PanZoom fallback.
				if (!InteractionMap.TryGetValue(pKey, out newInteraction) && InteractionLoaders.TryGetValue(pKey, out var handlerStringRetInteractionMode))
				{
					newInteraction = handlerStringRetInteractionMode(pKey);
					InteractionMap[pKey] = newInteraction;
				}
				Document docObj = AApplicationBase.Core.ActiveDocumentContext?.Document;
				// With no active document, the new mode is checked against SECURITY_FLAGS_NONE.
				DocSecurityFlags docSecFlags = DocSecurityFlags.SECURITY_FLAGS_NONE;
				if (docObj != null)
				{
					docSecFlags = docObj.DocSecurityFlags;
				}
				if (newInteraction == null)
				{
					newInteraction = PanZoomInteraction;
				}
				if (!newInteraction.ValidateSecurity(docSecFlags))
				{
					return;
				}
				// Reference comparison, taken before CurrentInteraction is replaced.
				bool interactionSwitched = (newInteraction != CurrentInteraction);
				if (this.OnBeforeInteractionModeSwitch != null)
				{
					// Receives the old mode's key and the requested key. After a fallback to
					// PanZoom, the requested key differs from the key of the interaction actually
					// installed.
					this.OnBeforeInteractionModeSwitch(CurrentInteraction.Key, pKey);
				}
				
				// The outgoing mode learns its successor before any state changes.
				CurrentInteraction.InteractionModeSwitch(newInteraction);
				bool mustSetSmoothScrollTimerNullOncePagesDrawn = CurrentInteraction.DrawViewportsInDrawBuffer;
				if (interactionSwitched)
				{
					// A real switch clears temporary stickiness, so StickyInteractionMode reverts
					// to the preference.
					TempStickyInteractionMode = false;
					// Runs while the old interaction is still current.
					DecideDefaultInteractionMode(pKey);
					CurrentInteraction = newInteraction;
					if (oldInteraction != null)
					{
						// The old mode is reset only after the new one is installed.
						oldInteraction.Reset();
					}
					if (CurrentInteraction != null)
					{
						if (this.OnBeforeInteractionModeInit != null)
						{
							this.OnBeforeInteractionModeInit();
						}
						CurrentInteraction.Init();
						// The cursor changes only when neither the old nor the new mode asks to
						// skip it.
						if (!CurrentInteraction.SkipSetCursor && !oldInteraction.SkipSetCursor)
						{
							SetDocumentCursor(CurrentInteraction.Cursor);
						}
					}
				}
				// Receives the requested key, not the key of the installed mode.
				Redline.Core.Container.ProcessInteractionModeSwitch(pKey);
				if (this.OnAfterInteractionModeSwitch != null)
				{
					this.OnAfterInteractionModeSwitch(pKey);
				}
				CurrentInteraction.AfterInteractionSwitch();
				AApplicationBase.Core.RefreshDisplay();
				if (DocumentCanvas != null)
				{
					DocumentCanvas.RefreshFromInteraction();
				}
                // The outgoing mode's final callback runs last, after the display and canvas
                // refresh.
                oldInteraction.AfterInteractionChange();
            }
			catch (Exception e)
			{
				// Any failure during the switch falls back to the default mode. If the default
				// mode itself throws, no further fallback is tried.
				PDFUtil.Report.Err(e);
				if (pKey != DefaultInteractionMode)
				{
					SetDefaultInteraction();
				}
			}
		}

		/// <summary>
		/// Does nothing in the base class; platform subclasses apply the cursor.
		/// </summary>
		public virtual void SetDocumentCursor(ICursor pCursor)
		{
		}

		/// <summary>
		/// The base class remembers only Select and PanZoom, so SetDefaultInteraction returns to
		/// whichever of the two was entered last. For example, after switching to Select and then
		/// to AddLine, the default mode is Select.
		/// </summary>
		public virtual void DecideDefaultInteractionMode(string pKey)
		{
			if (pKey == "Select" || pKey == "PanZoom")
			{
				StoreDefaultInteractionMode(pKey);
			}
		}

		/// <summary>
		/// Returns false without doing anything when the key is already current. Otherwise it
		/// returns true, even if the switch was then rejected or fell back to PanZoom.
		/// </summary>
		public bool SetCurrentInteractionChecked(string pKey)
		{
			if (pKey == CurrentInteraction.Key)
			{
				return false;
			}
			SetCurrentInteraction(pKey);
			return true;
		}

		public void SetDefaultInteraction()
		{
			SetDefaultInteraction(pDoViewRefresh: true);
		}

		public bool SetDefaultInteractionAndClearInputFlags()
		{
			SetDefaultInteraction(pDoViewRefresh: true);
			return true;
		}

		/// <summary>
		/// Goes through SetCurrentInteraction, so the security check, events and error fallback
		/// apply to the default mode too.
		/// </summary>
		public void SetDefaultInteraction(bool pDoViewRefresh)
		{
			SetCurrentInteraction(DefaultInteractionMode);
		}

		private void StoreDefaultInteractionMode(string pDefaultMode)
		{
			DefaultInteractionMode = pDefaultMode;
		}

		/// <summary>
		/// True while the temporary flag is set; otherwise the Reuse preference decides. The flag
		/// is cleared by every real mode switch.
		/// </summary>
		public bool StickyInteractionMode
		{
			get
			{
				if (!TempStickyInteractionMode) {
					return APreferences.Keg.Reuse;
				}
				return true;
			}
		}

		public void DoTextDeselected()
		{
			if (this.OnTextDeselected != null)
			{
				this.OnTextDeselected();
			}
		}
		#endregion

		/// <summary>
		/// The art-box helper paints on any canvas whose context has one, and is told whether the
		/// current mode adds annotations. The current interaction paints only on the active
		/// document's canvas.
		/// </summary>
		public void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			ArtBoxEditHelper artBoxHelper;
			if (pDocumentCanvas == null)
			{
				artBoxHelper = null;
			}
			else
			{
				IDocumentContextCore documentContext = pDocumentCanvas.DocumentContext;
				artBoxHelper = ((documentContext != null) ? documentContext.ArtBoxHelper : null);
			}
			if (artBoxHelper != null)
			{
				pDocumentCanvas.DocumentContext.ArtBoxHelper.ProcessPaint(pDocumentCanvas, pGraphics, CurrentInteraction is IAddAnnotation);
			}
			if (pDocumentCanvas == DocumentCanvas)
			{
				CurrentInteraction.StartPaint(pDocumentCanvas, pGraphics);
			}
		}

		/// <summary>
		/// Does nothing without an active document or when the document forbids copying.
		/// </summary>
		public void SelectAllText()
		{
			IDocumentContext activeDocumentContext = AApplicationBase.Core.ActiveDocumentContext;
			if (activeDocumentContext != null)
			{
				if (activeDocumentContext.Document.DocSecurityFlags.CanCopy)
				{
					CurrentInteraction.SelectAllText();
				}
			}
		}

		/// <summary>
		/// Checks only the loaders. A loader registered under "PanZoom" would never run, because
		/// the map entry seeded by the constructor is found first.
		/// </summary>
		public void RegisterInteraction(string pKey, HandlerStringRetInteractionMode pLoader)
		{
			if (InteractionLoaders.ContainsKey(pKey))
			{
				throw new Exception("Key already registered");
			}
			InteractionLoaders[pKey] = pLoader;
		}

		/// <summary>
		/// Checks only the loaders, so it returns false for PanZoom.
		/// </summary>
		public bool ContainsInteraction(string key)
		{
			if (InteractionLoaders.ContainsKey(key))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// OnTextDeselected is raised only when there is an active document.
		/// </summary>
		public void DeselectAllText()
		{
			IDocumentContext activeDocumentContext = AApplicationBase.Core.ActiveDocumentContext;
			if (activeDocumentContext != null)
			{
				CurrentInteraction.DeselectAllText(true);
				DoTextDeselected();
			}
		}

		#region Navigation Key, Mouse Wheel and Mouse Move Support

		/// <summary>
		/// True whenever the current mode asks for wheel zoom or no document is open. Otherwise a
		/// per-layout preference decides: 0 means false, 1 means true, and any other value or
		/// unlisted layout leaves true. Ctrl then inverts the result. For example, a continuous
		/// layout with the preference at 0 and Ctrl held gives true.
		/// </summary>
		public bool MouseWheelZoom
		{
			get
			{
				if (CurrentInteraction.MouseWheelZoom || AApplicationBase.Core.ActiveDocumentContext == null)
				{
					return true;
				}
				bool state = true;
				switch (AApplicationBase.Core.ActiveDocumentContext.PageLayout)
				{
				case PageLayoutEnum.SINGLE_PAGE:
				case PageLayoutEnum.TWO_PAGE_LEFT:
				case PageLayoutEnum.TWO_PAGE_RIGHT:
					switch (APreferences.Keg.MouseWheelZoomSingle)
					{
					case 0:
						state = false;
						break;
					case 1:
						state = true;
						break;
					}
					break;
				case PageLayoutEnum.SINGLE_PAGE_CONTINUOUS:
				case PageLayoutEnum.TWO_PAGE_LEFT_CONTINUOUS:
				case PageLayoutEnum.TWO_PAGE_RIGHT_CONTINUOUS:
					switch (APreferences.Keg.MouseWheelZoomContinuous)
					{
					case 0:
						state = false;
						break;
					case 1:
						state = true;
						break;
					}
					break;
				}
				if (CTRLDown)
				{
					state = !state;
				}
				return state;
			}
		}

        private System.Timers.Timer m_oAutoPanTimer;
		
        /// <summary>
        /// Clears CurrentPDFPoint and replays a no-button move at the current pointer position.
        /// This makes the trigger processing and the interaction run again without real mouse
        /// input.
        /// </summary>
        public void SimulateMouseMove()
		{
            CurrentPDFPoint = BBPointF.Empty;
			MouseMoved(new BBMouseEventArgs(BBMouseButtons.None, 1, CurrentMousePosition.X, CurrentMousePosition.Y, 0));
		}

		/// <summary>
		/// While space is held, only the default cursor is set and CurrentPDFPoint is left as it
		/// is. Otherwise the screen point is converted to PDF space and run through the active
		/// page's annotation triggers, and the annotation returned is handed to the interaction.
		/// Exceptions are reported and swallowed.
		/// </summary>
		public void MouseMoved(BBMouseEventArgs e)
		{
			try
			{
				IDocumentContext activeDocumentContext = AApplicationBase.Core.ActiveDocumentContext;
				if (SpacebarDown)
				{
					SetDocumentCursor(CurrentInteraction.DefaultCursor);
				}
				else if (activeDocumentContext != null)
				{
					BBPointF screenVal = activeDocumentContext.DocumentCanvas.ScreenToPDF(e.Location);
				    CurrentPDFPoint = screenVal;
					Page aPage = activeDocumentContext.ActivePage;
					var triggerItem = new TriggerItem(screenVal, TriggerItem.TriggerItemEnu.CurrentMousePosChanged, e, pIsCalibrationInput: false);
					Annotation annotation = aPage.Annotations.ProcessTrigger(triggerItem, activeDocumentContext.Rotation, activeDocumentContext.Scale, activeDocumentContext.Scale, Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, activeDocumentContext.SelectedInGroupAnnotations.ToAnnotList());
					CurrentInteraction.MouseMove(e, annotation);
					// Only the MouseMove auto-pan type is handled from here.
					if (CurrentInteraction.AutoPan == AInteractionBase.AutoPanTypeEnu.MouseMove)
					{
						ProcessAutoPan(DocumentCanvas, e);
					}
				}
			}
			catch (Exception e2)
			{
				PDFUtil.Report.Err(e2);
			}
		}

		#region Keyboard Event Procesing

		public bool SpacebarDown { get; set; }

		public virtual bool CTRLDown
		{
			get
			{
				return m_bCtrlDown;
			}
			// The interaction is notified only on an actual change, so repeated key-down reports
			// do not call it again.
			protected set
			{
				bool oldState = m_bCtrlDown;
				m_bCtrlDown = value;
				if (oldState != m_bCtrlDown)
				{
					CurrentInteraction.OnCTRLChange();
				}
			}
		}

		public virtual bool SHIFTDown
		{
			get
			{
				return m_bShiftDown;
			}
			protected set
			{
				bool oldState = m_bShiftDown;
				m_bShiftDown = value;
				if (oldState != m_bShiftDown)
				{
					CurrentInteraction.OnSHIFTChange();
				}
			}
		}

		public virtual bool ALTDown
		{
			get
			{
				return m_bAltDown;
			}
			protected set
			{
				bool oldState = m_bAltDown;
				m_bAltDown = value;
				if (oldState != m_bAltDown)
				{
					CurrentInteraction.OnALTChange();
					// Besides notifying the interaction, an Alt change also refreshes the canvas.
					DocumentCanvas?.RefreshFromInteraction();
				}
			}
		}

		public enum KeyPanDirectionEnu
		{
			Up,
			Down,
			Left,
			Right,
			PageDown,
			PageUp,
			None
		}

        internal delegate void MoveRelativeHandler(float pX, float pY);
		
        public BBPointF PastePDFLocation { get; set; }

		/// <summary>
		/// Null when no document is active or when its canvas is not an IDocumentCanvas.
		/// </summary>
		public IDocumentCanvas DocumentCanvas
		{
			get
			{
				if (AApplicationBase.Core.ActiveDocumentContext == null)
				{
					return null;
				}
				return AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas;
			}
		}

		public IAInteractionPolicy CreateAInteractionPolicy(AInteractionBase pInteraction)
		{
			return (Redline.Factory as IPlatformCommonFactory).CreateAInteractionPolicy(pInteraction);
		}

		public abstract IEditMarkupPolicy CreateEditMarkupPolicy(EditMarkupBase pInteraction);

		public abstract IEditImagePolicy CreateEditImagePolicy(EditImageBase pInteraction);

		public abstract IAEditRichTextPolicy CreateAEditRichTextPolicy(AEditRichText pInteraction);

		public abstract IAddInkPolicy CreateAddInkPolicy(AddInkTablet pInteraction);

		public abstract ISelectLassoPolicy CreateSelectLassoPolicy(SelectLasso pInteraction);

		public abstract IAddBBImagePolicy CreateAddImagePolicy(AddBBImage pInteraction);

		public abstract IAddFileAttachmentPolicy CreateAddFileAttachmentPolicy(AddFileAttachment pInteraction);

		public abstract ISelectSnapshotPolicy CreateSelectSnapshotPolicy(SelectSnapshot pInteraction);

		public abstract IReviewTextPolicy CreateReviewTextPolicy(ReviewText pInteraction);

		public abstract IMeasureCalibratePolicy CreateMeasureCalibratePolicy();

		public abstract IAddLinkPolicy CreateAddLinkPolicy();

		public abstract IEditDropDownPolicy CreateEditComboBoxPolicy(EditDropdownBase pInteraction);

		public abstract IEditDropDownPolicy CreateEditListBoxPolicy(EditDropdownBase pInteraction);

		public abstract IProgressDialogPolicy CreateProgressDialogPolicy();
		
		/// <summary>
		/// Filtered markup remains visible unless the dim-fraction preference is zero. Hidden
		/// markup is never visible.
		/// </summary>
		public bool IsMarkupVisible(AnnotationMarkup pMarkup)
		{
			if (pMarkup.Filtered && BBMath.Equals(APreferences.Keg.MarkupDimFraction, 0f))
			{
				return false;
			}
			if (pMarkup.Hidden)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Runs the container's select-all first. Then it selects only markup on the active page
		/// that is not filtered and is either top-level, with no InReplyTo, or grouped, so plain
		/// replies and non-markup annotations are left out.
		/// </summary>
		public void SelectAll()
		{
			Redline.Core.Container.ProcessSelectAll();
			IDocumentContext activeDocumentContext = AApplicationBase.Core.ActiveDocumentContext;
			if (activeDocumentContext != null)
			{
				IReadOnlyList<Annotation> annotations = activeDocumentContext.ActivePage.Annotations;
				List<Annotation> wantedAnns = new List<Annotation>();
				foreach (Annotation curAnn in annotations)
				{
					AnnotationMarkup markup;
					if ((markup = curAnn as AnnotationMarkup) == null)
					{
						continue;
					}
					if (markup.Filtered)
					{
						continue;
					}
					if (markup.InReplyTo == null || markup.IsGrouped)
					{
						wantedAnns.Add(curAnn);
					}
				}
				activeDocumentContext.SelectAnnotations(wantedAnns);
				activeDocumentContext.DocumentCanvas.Repaint();
			}
		}

		/// <summary>
		/// Elapsed fires on a worker thread, so the step runs on the main thread. Panning comes
		/// first, then the same cached event is replayed as a move so the interaction sees the
		/// pointer at its new PDF position.
		/// </summary>
		private void m_oAutoPanTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
		{
			MainThreadInvoker.ExecuteOnMainThread(delegate
			{
				if (DocumentCanvas != null)
				{
					ProcessAutoPan(DocumentCanvas, m_oCachedAutoPanArgs);
					MouseMoved(m_oCachedAutoPanArgs);	
				}
			});
		}

		/// <summary>
		/// Caches the event for the timer. Only the MouseMove and MouseMoveDown types can pan. Any
		/// path that does not end in an actual move disables the timer.
		/// </summary>
		protected void ProcessAutoPan(IDocumentCanvas pDocumentCanvas, BBMouseEventArgs e)
		{
			float dx;
			float dy;
			float panDMZHeight;
			AInteractionBase interaction = CurrentInteraction;
			m_oCachedAutoPanArgs = e;
			
			bool autoPan = false;
			switch (interaction.AutoPan)
			{
				case AInteractionBase.AutoPanTypeEnu.MouseMove:
				case AInteractionBase.AutoPanTypeEnu.MouseMoveDown:
					autoPan = true;
					break;
			}
			
			if ( autoPan )
			{
				BBPointF screenPoint = e.Location;
				BBPointF pdfPoint = pDocumentCanvas.ScreenToPDF(screenPoint);
				IDocumentContextCore docContext = pDocumentCanvas.DocumentContext;
				Page aPage = docContext.ActivePage;
				
				// Page size in screen units, used to tell whether the page still extends past a
				// canvas edge.
				float dsWidth = docContext.ActivePageWidth * docContext.Scale * Mirilix.Framework.Redline.BaseScaleX;
				float dsHeight = docContext.ActivePageHeight * docContext.Scale * Mirilix.Framework.Redline.BaseScaleY;
				
				// A pointer inside the crop box qualifies. Outside it, panning happens only when
				// the pointer is beyond a canvas edge and the page still reaches past that side;
				// the 5-unit margin allows for this.
				autoPan = aPage.CropBox.Contains(pdfPoint);
				if (!autoPan)
				{
					if (screenPoint.X < 0f && docContext.ScreenOffset.X < 5f)
					{
						autoPan = true;
					}
					else if (screenPoint.X > pDocumentCanvas.Size.Width && docContext.ScreenOffset.X + dsWidth > pDocumentCanvas.Size.Width - 5)
					{
						autoPan = true;
					}
					else if (screenPoint.Y < 0f && docContext.ScreenOffset.Y < 5f)
					{
						autoPan = true;
					}
					else if (screenPoint.Y > pDocumentCanvas.Size.Height && docContext.ScreenOffset.Y + dsHeight > pDocumentCanvas.Size.Height - 5)
					{
						autoPan = true;
					}
				}
				if (autoPan)
				{
					dx = (dy = 0f);
					float dsPageWidth = pDocumentCanvas.Size.Width;
					panDMZHeight = pDocumentCanvas.Size.Height;
					if (screenPoint.X < AUTO_PAN_DMZ)
					{
						// Near the left and top edges the step is half the depth into the band,
						// capped at 25. For example, x=5 gives dx=10, and x=-100 gives 62.5, which
						// is capped to 25.
						dx = Math.Min((AUTO_PAN_DMZ - screenPoint.X) / 2, AUTO_PAN_DMZ);
						if (screenPoint.Y < AUTO_PAN_DMZ)
						{
							dy = Math.Min((AUTO_PAN_DMZ - screenPoint.Y) / 2, AUTO_PAN_DMZ);
						}
						else if (screenPoint.Y > panDMZHeight - AUTO_PAN_DMZ)
						{
							dy = 0f - Math.Min((screenPoint.Y - (panDMZHeight - AUTO_PAN_DMZ)) / 2, AUTO_PAN_DMZ);
						}
					}
					else if (screenPoint.X > dsPageWidth - AUTO_PAN_DMZ)
					{
						// At the right edge the depth is not halved. For example, on an 800-wide
						// canvas, x=790 gives dx=-(790-775)=-15.
						dx = 0f - Math.Min(screenPoint.X - (dsPageWidth - AUTO_PAN_DMZ), AUTO_PAN_DMZ);
						if (screenPoint.Y < AUTO_PAN_DMZ)
						{
							dy = Math.Min((AUTO_PAN_DMZ - screenPoint.Y) / 2, AUTO_PAN_DMZ);
						}
						else if (screenPoint.Y > panDMZHeight - AUTO_PAN_DMZ)
						{
							dy = 0f - Math.Min((screenPoint.Y - (panDMZHeight - AUTO_PAN_DMZ)) / 2, AUTO_PAN_DMZ);
						}
					}
					else if (screenPoint.Y < AUTO_PAN_DMZ)
					{
						dx = 0f;
						dy = Math.Min((AUTO_PAN_DMZ - screenPoint.Y) / 2, AUTO_PAN_DMZ);
					}
					else if (screenPoint.Y > panDMZHeight - AUTO_PAN_DMZ)
					{
						dx = 0f;
						dy = 0f - Math.Min((screenPoint.Y - (panDMZHeight - AUTO_PAN_DMZ)) / 2, AUTO_PAN_DMZ);
					}
					if (dx != 0f || dy != 0f)
					{
						if (dx != 0f)
						{
							// Clamps the step so the page's left edge stops at offset 5 and its
							// right edge at the canvas width minus 5. For example, offset 0 with
							// dx 10 is cut to dx 5.
							if (docContext.ScreenOffset.X + dx > 5f)
							{
								dx = 5f - docContext.ScreenOffset.X;
							}
							else if (docContext.ScreenOffset.X + dx + dsWidth < dsPageWidth - 5)
							{
								dx = dsPageWidth - 5 - (docContext.ScreenOffset.X + dsWidth);
							}
						}
						if (dy != 0f)
						{
							if (docContext.ScreenOffset.Y + dy > 5f)
							{
								dy = 5f - docContext.ScreenOffset.Y;
							}
							else if (docContext.ScreenOffset.Y + dy + dsHeight < panDMZHeight - 5)
							{
								dy = panDMZHeight - 5 - (docContext.ScreenOffset.Y + dsHeight);
							}
						}
						// The timer is enabled only when the clamped step still moves the view;
						// this path returns early to skip the disable below.
						if (!BBMath.Equals(dx, 0f) || !BBMath.Equals(dy, 0f))
						{
							docContext.MoveRelative(dx, dy);
							pDocumentCanvas.RefreshFromInteraction();
							if (!m_oAutoPanTimer.Enabled)
							{
								m_oAutoPanTimer.Enabled = true;
							}
							return;
						}
					}
				}
			}
			m_oAutoPanTimer.Enabled = false;
		}

		/// <summary>
		/// Direction of the arrow or page key currently held. None means no key is held.
		/// </summary>
		private KeyPanDirectionEnu m_eKeyPanDirection;

		/// <summary>
		/// Document whose move batch is open. It is set on the first nudge and cleared when the
		/// direction returns to None.
		/// </summary>
		private Document m_oMoveMarkupBatchBeginDocument;

		/// <summary>
		/// Every non-None call, including key repeats, runs one pan or nudge. None closes the move
		/// batch, so all nudges during one key hold end up in a single batch.
		/// </summary>
		public void SetKeyPanDirection(KeyPanDirectionEnu pKeyPanDirection)
		{
			bool shouldProcess = m_eKeyPanDirection == KeyPanDirectionEnu.None;
			m_eKeyPanDirection = pKeyPanDirection;
			switch (m_eKeyPanDirection)
			{
			case KeyPanDirectionEnu.Down:
			case KeyPanDirectionEnu.Left:
			case KeyPanDirectionEnu.Right:
			case KeyPanDirectionEnu.PageDown:
			case KeyPanDirectionEnu.PageUp:
			case KeyPanDirectionEnu.Up:
				ProcessKeyPanning();
				break;
			case KeyPanDirectionEnu.None:
				if (m_oMoveMarkupBatchBeginDocument != null)
				{
					Redline.Core.BatchAnnotationManager.End(m_oMoveMarkupBatchBeginDocument);
					m_oMoveMarkupBatchBeginDocument = null;
				}
				break;
			}
		}

		/// <summary>
		/// Annotations are nudged when the document allows commenting, at least one is active and
		/// none is locked or read-only. Otherwise the view scrolls.
		/// </summary>
		private void ProcessKeyPanning()
		{
			IDocumentContext dc = AApplicationBase.Core.ActiveDocumentContext;
			if (dc == null)
			{
				return;
			}
			IDocumentCanvas documentCanvas = dc.DocumentCanvas as IDocumentCanvas;
			bool annsAreMoveable = false;
			List<Annotation> annots = dc.ActiveAnnotations;
			if (dc.Document.DocSecurityFlags.CanComment) {
				annsAreMoveable = annots.Count > 0;
				foreach (Annotation curAnn in annots)
				{
					if (curAnn.Locked || curAnn.ReadOnly)
					{
						annsAreMoveable = false;
						break;
					}
				}
			}
			if (annsAreMoveable)
			{
				float num;
				// With snap on, a press moves a quarter of the grid spacing, or the full spacing
				// with Shift. For example, a 20-point grid gives 5 or 20. Without snap, a press
				// moves 1 point, or 4.5 with Shift.
				if (APreferences.Keg.SnapToGrid)
				{
					float stepSize = AApplicationBase.Core.UnitsManager.GridSpacingInPoints;
					num = stepSize / 4;
					if (SHIFTDown)
					{
						num = stepSize;
					}
				}
				else
				{
					num = 1;
					if (SHIFTDown)
					{
						num = 4.5f;
					}
				}
				bool multiSelect = annots.Count > 1;
				float annXOffset = 0f;
				float annYOffset = 0f;
				// PageUp and PageDown leave both offsets at zero here, so selected annotations do
				// not move, although the canvas still refreshes.
				switch (m_eKeyPanDirection)
				{
				case KeyPanDirectionEnu.Up:
					// PDF y grows upward, so Up is a positive y offset.
					annYOffset = num;
					break;
				case KeyPanDirectionEnu.Down:
					annYOffset = 0f - num;
					break;
				case KeyPanDirectionEnu.Left:
					annXOffset = 0f - num;
					break;
				case KeyPanDirectionEnu.Right:
					annXOffset = num;
					break;
				case KeyPanDirectionEnu.None:
					return;
				}
				int num2 = annots.Count;
				if (num2 > 0)
				{
					Page aPage = annots[0].Page;
					// The first annotation's page rotation applies to all of them, remapping the
					// offset so the key direction matches the screen. For example, at 90 degrees
					// Up (0, n) becomes (-n, 0).
					switch (aPage.Rotate % 360)
					{
					case 90:
					{
						float fTemp = annXOffset;
						annXOffset = 0f - annYOffset;
						annYOffset = fTemp;
						break;
					}
					case 180:
							annXOffset = 0f - annXOffset;
							annYOffset = 0f - annYOffset;
						break;
					case 270:
					{
						float fTemp = annXOffset;
						annXOffset = annYOffset;
						annYOffset = 0f - fTemp;
						break;
					}
					}
					Document doc = annots[0].Document;
					// The batch is opened on the main thread on the first nudge only. Later nudges
					// reuse it until SetKeyPanDirection(None) ends it.
					MainThreadInvoker.ExecuteOnMainThread(delegate
					{
						if (m_oMoveMarkupBatchBeginDocument == null)
						{
							m_oMoveMarkupBatchBeginDocument = doc;
							Redline.Core.BatchAnnotationManager.Begin(m_oMoveMarkupBatchBeginDocument, Mirilix.Apple.Resources.Resources.StrMoveMarkups);
						}
						foreach (Annotation ann in annots)
						{
							BBRectangleF annRect = dc.GetAnnotationRect(ann);
							// Each annotation moves from its current rectangle origin by the same
							// offset. The multi-selection flag is passed along.
							ann.MoveTo(new BBPointF(annRect.X + annXOffset, annRect.Y + annYOffset), multiSelect, true);
						}
					});
				}
				MainThreadInvoker.ExecuteOnMainThread(delegate
				{
					documentCanvas.Refresh();
				});
				return;
			}
			// Arrow keys scroll by 10 units, and page keys by one canvas height. The signs follow
			// MoveRelative, so Up and Left pass positive values.
			float width = 0f;
			float height = 0f;
			switch (m_eKeyPanDirection)
			{
			case KeyPanDirectionEnu.Up:
				width = 0f;
				height = 10f;
				break;
			case KeyPanDirectionEnu.Down:
				width = 0f;
				height = -10f;
				break;
			case KeyPanDirectionEnu.PageUp:
				width = 0f;
				height = DocumentCanvas.Size.Height;
				break;
			case KeyPanDirectionEnu.PageDown:
				width = 0f;
				height = -DocumentCanvas.Size.Height;
				break;
			case KeyPanDirectionEnu.Left:
				width = 10f;
				height = 0f;
				break;
			case KeyPanDirectionEnu.Right:
				width = -10f;
				height = 0f;
				break;
			case KeyPanDirectionEnu.None:
				return;
			}
			if (width != 0f || height != 0f)
			{
				MainThreadInvoker.ExecuteOnMainThread(delegate
				{
					dc.MoveRelative(width, height);
					documentCanvas.Refresh();
				});
			}
		}
		#endregion
		#endregion
	}
}

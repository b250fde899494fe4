/*
 * Turns AppKit mouse, key, scroll and pinch events into document-canvas coordinates and passes
 * them to the current interaction from AInputManager, doing annotation hit-testing, selection,
 * focus and context-menu choice along the way. Most mouse handlers do nothing unless an active
 * document context exists. FlagsChanged refreshes CTRLDown, SHIFTDown and ALTDown before each
 * mouse down and up. SpacebarDown, set by KeyDown and cleared by KeyUp, turns left-button presses
 * and drags into middle-button (pan) calls. Pinch magnification is summed and later applied on the
 * main thread by a one-shot timer. The Create...Policy overrides supply the Mac policy objects
 * that interactions use.
 */
using System;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Util;
using PlatformCommon;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Views;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Menu;
using Mirilix.PDF;
using System.Timers;
using AppKit;
using Mirilix.Framework.Util;
using Mirilix.PDF.Dependencies.PDFControls;
using Mirilix.Apple.PDF;
using Mirilix.Core.Framework.DocumentView;
using Mac.Common.Windows.View;
using Mirilix.Core.Application;
using Mac.Common.Windows;
using Mac.Common.Application;


namespace Mac.Common
{
	public class InputManagerMac : AInputManager
	{
		/// <summary>
		/// One-shot timer that groups a burst of pinch events into one Zoom call. It also serves as
		/// the lock object shared by Pinch and HandlePinchElapsed, because Elapsed runs on a
		/// thread-pool thread.
		/// </summary>
		private Timer _pinchTimer;
		/// <summary>
		/// Most recent pinch event; only its location is used as the zoom centre.
		/// </summary>
		private NSEvent _pinchEvent;
		/// <summary>
		/// Sum of Magnification over all pinch events since the last applied zoom.
		/// </summary>
		private nfloat _pinchMagnification;
		private AMarkupButtonManager _buttonManager;

		public InputManagerMac()
			: base()
		{
			// Interval 50 ms with AutoReset false, so after it fires the timer stays off until the
			// next Pinch enables it again.
			_pinchTimer = new Timer();
			_pinchTimer.Elapsed += HandlePinchElapsed;
			_pinchTimer.Interval = 50;
			_pinchTimer.AutoReset = false;
		}

		/// <summary>
		/// Null when the base DocumentCanvas is not the Mac DocumentCanvas type.
		/// </summary>
		public DocumentCanvas ActiveDocumentCanvas
		{
			get
			{
				return DocumentCanvas as DocumentCanvas;
			}
		}

		public void FlagsChanged(NSEvent pEvent)
		{
			FlagsChanged(pEvent.ModifierFlags);
		}

		/// <summary>
		/// Each flag is true only when its bit is set in the mask. For example, a mask with Shift
		/// and Control bits gives CTRLDown and SHIFTDown true and ALTDown false. With no active
		/// document, all three keep their previous values.
		/// </summary>
		public void FlagsChanged(NSEventModifierMask pMask)
		{
			if (AApplicationBase.Core.ActiveDocumentContext != null)
			{
				CTRLDown = (((Int64)NSEventModifierMask.ControlKeyMask) & ((Int64)pMask)) == (Int64)NSEventModifierMask.ControlKeyMask;
				SHIFTDown = (((Int64)NSEventModifierMask.ShiftKeyMask) & ((Int64)pMask)) == (Int64)NSEventModifierMask.ShiftKeyMask;
				ALTDown = (((Int64)NSEventModifierMask.AlternateKeyMask) & ((Int64)pMask)) == (Int64)NSEventModifierMask.AlternateKeyMask;
			}
		}

		/// <summary>
		/// Returns the interaction's MouseWheel result, or false when no document is open.
		/// HasPreciseScrollingDeltas tells the interaction whether DeltaY is a fine-grained delta
		/// rather than a line count.
		/// </summary>
		public Boolean ScrollWheel(NSEvent theEvent)
		{
			Boolean retVal = false;
			if (AApplicationBase.Core.ActiveDocumentContext != null)
			{
				BBPointF pPoint = GetDocCanvasPoint(theEvent);

				float delta = (float)theEvent.DeltaY;

				retVal = CurrentInteraction.MouseWheel(pPoint, delta, theEvent.HasPreciseScrollingDeltas);
			}
			return retVal;
		}

		/// <summary>
		/// Magnifications add up until the timer fires. For example, events of 0.02, 0.03 and 0.01
		/// give one Zoom of 0.06 at the last event's location.
		/// </summary>
		public void Pinch(NSEvent theEvent)
		{
			lock (_pinchTimer)
			{
				_pinchEvent = theEvent;
				_pinchMagnification += theEvent.Magnification;

				_pinchTimer.Enabled = true;
			}
		}

		/// <summary>
		/// The work is marshalled to the main thread because it reads the canvas view and drives
		/// the interaction. The sum resets only when a document is active, so magnification
		/// gathered with no document carries over into the next zoom.
		/// </summary>
		private void HandlePinchElapsed(object sender, ElapsedEventArgs e)
		{
			MainThreadInvoker.ExecuteOnMainThread(delegate
			{
				lock (_pinchTimer)
				{
					if (AApplicationBase.Core.ActiveDocumentContext != null)
					{
						BBPointF pPoint = GetDocCanvasPoint(_pinchEvent);

						CurrentInteraction.Zoom(pPoint, (float)_pinchMagnification);
						_pinchMagnification = 0;
					}
				}
			}, false);
		}

		public void MouseEntered(DocumentCanvas pDocumentCanvas)
		{
			CurrentInteraction.MouseEntered(pDocumentCanvas);
		}

		public void MouseExited(DocumentCanvas pDocumentCanvas)
		{
			CurrentInteraction.MouseExited(pDocumentCanvas);
		}

		/// <summary>
		/// While space is held, moves are not forwarded at all. Otherwise the markup button manager
		/// gets the first chance. If it handles the move, the cursor is set to the default and the
		/// interaction is not told about the move.
		/// </summary>
		public void MouseMoved(NSEvent theEvent)
		{

			if (AApplicationBase.Core.ActiveDocumentContext != null)
			{
				IDocumentContext dc = AApplicationBase.Core.ActiveDocumentContext;

				BBPointF point = GetDocCanvasPoint(theEvent);

				BBMouseEventArgs pArgs = new BBMouseEventArgs(BBMouseButtons.None, (Int32)theEvent.ClickCount,
					(Int32)point.X, (Int32)point.Y, 0);

				if (dc != null && !SpacebarDown && CurrentInteraction.AllowAnnotationSelection && Mac.Common.Application.AApplicationMac.Core.PlatformFactory.GetMarkupButtonManager().ProcessMouseMove(dc, pArgs.Location))
				{
					DocumentCanvas.SetDocumentCursor(CurrentInteraction.GetCursor(CursorEnum.Default));
				}
				else if (!SpacebarDown)
				{
					MouseMoved(pArgs);
				}
			}
		}

		public void MouseUp(NSEvent theEvent)
		{
			// Modifiers are refreshed first so the SHIFTDown, CTRLDown and ALTDown values used by
			// the release logic match this event.
			FlagsChanged(theEvent);

			IDocumentContext dc = AApplicationBase.Core.ActiveDocumentContext;

			if (dc != null)
			{
				BBPointF point = GetDocCanvasPoint(theEvent);

				MouseUp(point, (Int32)theEvent.ClickCount);
			}
		}

		/// <summary>
		/// Order on release: markup button press, release trigger on the page's annotations, the
		/// interaction's MouseUpLeft, then shift-click multi-select, then a refresh. With space
		/// held, the release instead ends a middle-button pan. Exceptions are reported and not
		/// rethrown.
		/// </summary>
		public void MouseUp(BBPointF pPoint, Int32 pClickCount)
		{
			try
			{
				IDocumentContext dc = AApplicationBase.Core.ActiveDocumentContext;

				if (dc != null)
				{
					BBMouseEventArgs pArgs = new BBMouseEventArgs(BBMouseButtons.Left, pClickCount,
						(Int32)pPoint.X, (Int32)pPoint.Y, 0);

					if (SpacebarDown)
					{
						CurrentInteraction.MouseUpMiddle(pArgs, null);
					}
					else
					{
						BBPointF pdfPoint = DocumentCanvas.ScreenToPDF(pArgs.Location);
						Mirilix.PDF.Actions.TriggerItem trigger = new Mirilix.PDF.Actions.TriggerItem(pdfPoint, Mirilix.PDF.Actions.TriggerItem.TriggerItemEnu.Release, pArgs, false);

						Mirilix.PDF.Annotations.Annotation annot = null;
						IDocumentContext context = (IDocumentContext)DocumentCanvas.DocumentContext;
						Mirilix.PDF.Page page = context.ActivePage;
						if (CurrentInteraction.AllowAnnotationSelection)
						{
							AApplicationMac.Core.PlatformFactory.GetMarkupButtonManager().ButtonPressed(dc, page, pPoint);
						}
						if (CurrentInteraction.AllowAnnotationTriggers)
						{
							// Trigger scales here are the document scale times the base scales, so
							// hit areas follow zoom and display scale.
							page.Annotations.ProcessTrigger(trigger, dc.Rotation, dc.Scale * Mirilix.Framework.Redline.BaseScaleX, (dc.Scale * Mirilix.Framework.Redline.BaseScaleY), Mirilix.Framework.Redline.BaseScaleX, Mirilix.Framework.Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, dc.SelectedInGroupAnnotations.ToAnnotList());
						}

						// Captured before MouseUpLeft so that SkipProcessMultiSelect is read from
						// the interaction that got the release, even if CurrentInteraction changes
						// during the call.
						var interaction = CurrentInteraction;
						CurrentInteraction.MouseUpLeft(pArgs, this.CurrentInputAnnotation);

						// Multi-select applies only when the release is within
						// ControlPointSelectionRadius of ShiftDownPoint on both axes, meaning a
						// click and not a drag. For example, with radius 5 and a press at
						// (100,100), a release at (103,98) qualifies but one at (110,100) does
						// not.
						if (SHIFTDown)
						{
							if (Math.Abs(pArgs.Location.X - ShiftDownPoint.X) < Mirilix.Framework.Redline.Core.Container.ControlPointSelectionRadius)
							{
								if (Math.Abs(pArgs.Location.Y - ShiftDownPoint.Y) < Mirilix.Framework.Redline.Core.Container.ControlPointSelectionRadius)
								{
									// When selection is allowed, the trigger is processed again to
									// get the annotation. Otherwise a plain hit-test at the PDF
									// point is used.
									if (CurrentInteraction.AllowAnnotationSelection)
									{
										pdfPoint = DocumentCanvas.ScreenToPDF(pArgs.Location);
										annot = page.Annotations.ProcessTrigger(trigger, dc.Rotation, dc.Scale * Mirilix.Framework.Redline.BaseScaleX, (dc.Scale * Mirilix.Framework.Redline.BaseScaleY), Mirilix.Framework.Redline.BaseScaleX, Mirilix.Framework.Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, dc.SelectedInGroupAnnotations.ToAnnotList());
									}
									else
									{
										annot = page.Annotations.OverAnnotation(pdfPoint, dc.Rotation, dc.Scale, Mirilix.Framework.Redline.BaseScaleX);
									}

									if (annot != null && !interaction.SkipProcessMultiSelect)
									{
										dc.ProcessMultiSelectAnnotation(annot);
									}
								}
							}
						}

						DocumentCanvas.Refresh();
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		public void MiddleMouseUp(NSEvent theEvent)
		{
			if (AApplicationBase.Core.ActiveDocumentContext != null)
			{
				BBPointF point = GetDocCanvasPoint(theEvent);

				BBMouseEventArgs pArgs = new BBMouseEventArgs(BBMouseButtons.Middle, (Int32)theEvent.ClickCount,
					(Int32)point.X, (Int32)point.Y, 0);

				CurrentInteraction.MouseUpMiddle(pArgs, null);
			}
		}

		/// <summary>
		/// GetPageFromScreenPoint gives the page and PDF point under the cursor. When no page is
		/// found, the active page is used, while pdfPoint keeps the value returned by that lookup.
		/// </summary>
		public void MouseDown(BBMouseEventArgs e)
		{
			IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
			if (context == null)
			{
				return;
			}

			try
			{
				IDocumentCanvas dcanvas = DocumentCanvas;

				if (dcanvas == null)
				{
					return;
				}

				BBPointF pScreenPoint = e.Location;
				Mirilix.PDF.Page pPage;
				BBPointF pdfPoint;
				context.GetPageFromScreenPoint(pScreenPoint, out pPage, out pdfPoint);
				this.CurrentPDFPoint = pdfPoint;

				if (pPage == null)
				{
					pPage = context.ActivePage;

				}

				// Space held makes a left press start a middle-button pan.
				if (SpacebarDown)
				{
					CurrentInteraction.MouseDownMiddle(e, null);
				}
				else
				{
					if (pPage != null && context != null && CurrentInteraction.AllowAnnotationSelection)
					{
						// The Description trigger returns the annotation under the point, which
						// becomes CurrentInputAnnotation for later drag and release handling.
						TriggerItem triggerItem = new TriggerItem(pdfPoint, TriggerItem.TriggerItemEnu.Description, e, false);
						Mirilix.PDF.Annotations.Annotation annot = pPage.Annotations.ProcessTrigger(triggerItem, context.Rotation, context.Scale, context.Scale, Mirilix.Framework.Redline.BaseScaleX, Mirilix.Framework.Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, context.SelectedInGroupAnnotations.ToAnnotList());
						this.CurrentInputAnnotation = annot;

						if (this.CurrentInputAnnotation != null)
						{
							// With shift, the press point is stored for the click-versus-drag test
							// in MouseUp, and the active annotation is left unchanged.
							if (this.SHIFTDown)
							{
								this.ShiftDownPoint = e.Location;
							}
							else if (this.CurrentInputAnnotation.AllowSimpleSelection)
							{
								context.ActiveAnnotation = this.CurrentInputAnnotation;
							}

							if (this.CurrentInputAnnotation.CanFocus)
							{
								context.SetFocusedAnnotation(this.CurrentInputAnnotation, true);
							}
						}
						else
						{
							// A plain click on empty space clears the active annotation, while a
							// shift click keeps it. Focus is cleared in both cases.
							if (!SHIFTDown)
							{
								context.ActiveAnnotation = null;
							}
							context.ClearFocusedAnnotation();
						}
						// PageClick runs before MouseDownLeft, so the interaction sees the page
						// state after the click.
						dcanvas.PageClick(pScreenPoint);
						CurrentInteraction.MouseDownLeft(e, this.CurrentInputAnnotation);
					}
					else
					{
						// CurrentInputAnnotation is not reset on this path, so a shift press keeps
						// the annotation from the previous press.
						dcanvas.PageClick(pScreenPoint);
						CurrentInteraction.MouseDownLeft(e, null);
						if (this.CurrentInputAnnotation != null && SHIFTDown)
						{
							this.ShiftDownPoint = e.Location;
						}
					}

					DocumentCanvas.Refresh();
				}
			}
			catch (Exception exc)
			{
				PDFUtil.Report.Err(exc);
			}
		}

		public void MouseDown(NSEvent theEvent)
		{
			// Modifiers are refreshed before converting, as in MouseUp.
			FlagsChanged(theEvent);

			IDocumentContext dc = AApplicationBase.Core.ActiveDocumentContext;

			if (dc != null)
			{
				BBPointF point = GetDocCanvasPoint(theEvent);

				BBMouseEventArgs pArgs = new BBMouseEventArgs(BBMouseButtons.Left, (Int32)theEvent.ClickCount,
					(Int32)point.X, (Int32)point.Y, 0);

				MouseDown(pArgs);
			}
		}

		public void MiddleMouseDown(NSEvent theEvent)
		{
			if (AApplicationBase.Core.ActiveDocumentContext != null)
			{
				BBPointF point = GetDocCanvasPoint(theEvent);

				BBMouseEventArgs pArgs = new BBMouseEventArgs(BBMouseButtons.Middle, (Int32)theEvent.ClickCount,
					(Int32)point.X, (Int32)point.Y, 0);

				DocumentCanvas.PageClick(point);
				CurrentInteraction.MouseDownMiddle(pArgs, null);
			}
		}

		/// <summary>
		/// Releasing any key clears SpacebarDown, but OnSpaceUp is sent only if space was down. So
		/// releasing another key while holding space also ends the pan state.
		/// </summary>
		public void KeyUp(NSEvent theEvent)
		{
			Boolean spaceWasDown = SpacebarDown;
			SpacebarDown = false;
			if (spaceWasDown)
			{
				this.CurrentInteraction.OnSpaceUp();
			}
		}

		public void KeyDown(NSEvent theEvent)
		{
			// OnSpaceDown is called for every space KeyDown event received.
			if (theEvent.KeyCode == (UInt16)MacKeyCodes.Space)
			{
				SpacebarDown = true;
				CurrentInteraction.OnSpaceDown();
			}

			// Escape goes on to the checks below after cancelling, so the interaction still
			// receives the key.
			if (theEvent.KeyCode == (UInt16)MacKeyCodes.Escape)
			{
				AApplicationMac.Core.InputManager.CancelOperation();
			}

			// Tab Key
			if (theEvent.KeyCode == (UInt16)MacKeyCodes.Tab)
			{
				// With a document open, Tab cycles annotations, backwards with shift, and returns
				// so the key is neither given to the interaction nor treated as a shortcut.
				PlatformCommon.DocumentContext dc = AApplicationMac.Core.ActiveDocumentContext as PlatformCommon.DocumentContext;
				if (dc != null)
				{
					if ((((Int64)NSEventModifierMask.ShiftKeyMask) & ((Int64)theEvent.ModifierFlags)) == (Int64)NSEventModifierMask.ShiftKeyMask)
					{
						dc.PreviousAnnotation();
						AApplicationBase.Core.RefreshDocumentDisplay();
					}
					else
					{
						dc.NextAnnotation();
						AApplicationBase.Core.RefreshDocumentDisplay();
					}
					return;
				}
			}

			// Keys the interaction does not handle become keyboard shortcuts for the feature
			// manager.
			if (!CurrentInteraction.KeyDown((int)theEvent.KeyCode))
			{
				int modifierFlags = (int)AApplicationMac.Core.GetModifierFlags(theEvent.ModifierFlags);
				String characters = theEvent.CharactersIgnoringModifiers;

				// Having shift down can modify the characters we get in the event; re-create the event as if shift was not pressed
				if (((Int64)NSEventModifierMask.ShiftKeyMask & modifierFlags) == (Int64)NSEventModifierMask.ShiftKeyMask)
				{
					var source = new CoreGraphics.CGEventSource(CoreGraphics.CGEventSourceStateID.HidSystem);
					var cgEvent = new CoreGraphics.CGEvent(source, theEvent.KeyCode, true);
					var newEvent = AppKit.NSEvent.EventWithCGEvent(cgEvent.Handle);
					characters = newEvent.CharactersIgnoringModifiers;
				}
				// The shift flag stays in modifierFlags, so the shortcut is shift plus the
				// unshifted character. For example, Shift+1 on a US layout yields "1" with shift,
				// not "!".
				KeyboardShortcut shortCut = new KeyboardShortcut(modifierFlags, characters);
				AApplicationMac.Core.FeatureManager.PerformKeyboardShortcut(shortCut);
			}
		}

		public void MouseDragged(NSEvent theEvent)
		{

			if (AApplicationBase.Core.ActiveDocumentContext != null)
			{

				BBPointF point = GetDocCanvasPoint(theEvent);

				// With space held, a drag is handled as a middle-button pan drag.
				if (SpacebarDown)
				{
					MiddleMouseDrag(theEvent);
				}
				else
				{

					Drag(point, (Int32)theEvent.ClickCount);
				}
			}
		}

		public void MiddleMouseDrag(NSEvent theEvent)
		{

			if (AApplicationBase.Core.ActiveDocumentContext != null)
			{

				BBPointF point = GetDocCanvasPoint(theEvent);

				BBMouseEventArgs pArgs = new BBMouseEventArgs(BBMouseButtons.Left, (Int32)theEvent.ClickCount,
					(Int32)point.X, (Int32)point.Y, 0);

				CurrentInteraction.MouseDragMiddle(pArgs, this.CurrentInputAnnotation);
				// Auto-pan is checked after the interaction has processed the drag point.
				AutoPanIfNecessary(pArgs);
			}
		}

		/// <summary>
		/// Hides the base Drag. Each drag point becomes a left-button event for the interaction,
		/// followed by an auto-pan check.
		/// </summary>
		public new void Drag(BBPointF pPoint, Int32 pClickCount)
		{

			BBMouseEventArgs pArgs = new BBMouseEventArgs(BBMouseButtons.Left, pClickCount,
				(Int32)pPoint.X, (Int32)pPoint.Y, 0);

			CurrentInteraction.MouseDragged(pArgs, this.CurrentInputAnnotation);
			AutoPanIfNecessary(pArgs);
		}

		public void AutoPanIfNecessary(BBMouseEventArgs e)
		{
			// Auto-pan runs during drags for both mouse-move modes (button held or not).
			if (CurrentInteraction.AutoPan == AInteractionBase.AutoPanTypeEnu.MouseMoveDown || CurrentInteraction.AutoPan == AInteractionBase.AutoPanTypeEnu.MouseMove)
			{
				ProcessAutoPan(ActiveDocumentCanvas, e);
			}
		}

		/// <summary>
		/// An interaction with InterceptEscape keeps escape to itself, and nothing is cleared.
		/// Otherwise the annotation selection and text selection are cleared and the default
		/// interaction is restored.
		/// </summary>
		public void CancelOperation()
		{
			IDocumentContext context = AApplicationMac.Core.ActiveDocumentContext;
			if (context == null)
			{
				return;
			}
			AInteractionBase interaction = CurrentInteraction;
			if (interaction.InterceptEscape)
			{
				return;
			}
			Boolean makeDefault = (context != null && context.ActiveAnnotation == null)
				&& (DefaultInteractionMode == interaction.Key);

			if (context != null)
			{
				context.SelectAnnotations(null);
			}

			interaction.DeselectAllText(false);

			SetDefaultInteraction();
		}

		/// <summary>
		/// Returns null with no document or canvas. The annotation under the point is selected and
		/// focused as in MouseDown before a menu is chosen.
		/// </summary>
		public NSMenu MenuForEvent(NSEvent theEvent)
		{
			IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
			if (context == null)
			{
				return null;
			}

			IDocumentCanvas dcanvas = DocumentCanvas;

			if (dcanvas == null)
			{
				return null;
			}

			BBPointF pScreenPoint = GetDocCanvasPoint(theEvent);
			Mirilix.PDF.Page pPage;
			BBPointF point;

			context.GetPageFromScreenPoint(pScreenPoint, out pPage, out point);
			this.CurrentPDFPoint = point;

			if (pPage == null)
			{
				pPage = context.ActivePage;
			}
			try
			{
				Annotation annot = null;

				if (pPage != null && context != null)
				{
					annot = pPage.Annotations.OverAnnotation(point, context.Rotation, context.Scale, Mirilix.Framework.Redline.BaseScaleX);

					// A hyperlink under the point switches to the AddLink interaction first, so
					// the selection check below uses that interaction.
					if (annot is AnnotationHyperlink)
					{
						SetCurrentInteraction("AddLink");
					}

					if (CurrentInteraction.AllowAnnotationSelection)
					{
						BBMouseButtons buttons = (BBMouseButtons.Right);
						BBMouseEventArgs pArgs = new BBMouseEventArgs(buttons, (Int32)theEvent.ClickCount,
							(Int32)pScreenPoint.X, (Int32)pScreenPoint.Y, 0);

						TriggerItem triggerItem = new TriggerItem(point, TriggerItem.TriggerItemEnu.Description, pArgs, false);
						annot = pPage.Annotations.ProcessTrigger(triggerItem, context.Rotation, context.Scale, context.Scale, Mirilix.Framework.Redline.BaseScaleX, Mirilix.Framework.Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, context.SelectedInGroupAnnotations.ToAnnotList());
					}
					else
					{
						// When the interaction disallows selection, the hit-tested annotation
						// becomes active directly.
						context.ActiveAnnotation = annot;
					}
					DocumentCanvas.Refresh();

					this.CurrentInputAnnotation = annot;

					if (this.CurrentInputAnnotation != null)
					{
						if (this.CurrentInputAnnotation.AllowSimpleSelection)
						{
							context.ActiveAnnotation = this.CurrentInputAnnotation;
						}

						if (this.CurrentInputAnnotation.CanFocus)
						{
							context.SetFocusedAnnotation(this.CurrentInputAnnotation, true);
						}
					}
					else
					{
						context.ActiveAnnotation = null;
						context.ClearFocusedAnnotation();
					}
				}

				//menu will pop in this order
				Boolean hasTextSelection = AApplicationMac.Core.TextManager.IsTextSelected();
				Boolean popTextMenu = ((CurrentInteraction is SelectText) && ((SelectText)CurrentInteraction).SupportTextContextMenu);

				// Priority: the text menu when text is selected and the SelectText interaction
				// supports it, then the annotation menu, then the page menu after the default
				// interaction is restored. Any exception also falls back to the page menu.
				if (hasTextSelection && popTextMenu)
				{
					return GetTextMenu();
				}
				else if (annot != null)
				{
					return GetAnnotationMenu(annot);
				}
				else
				{

					this.SetDefaultInteraction();

					return GetPageMenu();
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);

				this.SetDefaultInteraction();

				return GetPageMenu();
			}
		}

		public override void SetDocumentCursor(Mirilix.Framework.View.Input.ICursor pCursor)
		{
			AApplicationMac.Core.DocumentViewManager.SetDocumentCursor(pCursor);
		}

		private NSMenu GetAnnotationMenu(Annotation pAnnotation)
		{
			IMenuWindow window = AApplicationMac.Core.MenuManager.CreateAnnotationContextMenu();
			return (window as NativeMenu).Menu;
		}

		private NSMenu GetPageMenu()
		{
			IMenuWindow window = AApplicationMac.Core.MenuManager.CreatePageContextMenu();
			return (window as NativeMenu).Menu;
		}

		private NSMenu GetTextMenu()
		{
			IMenuWindow window = AApplicationMac.Core.MenuManager.CreateTextContextMenu();
			return (window as NativeMenu).Menu;
		}

		/// <summary>
		/// LocationInWindow is in window coordinates. Passing null as the source view converts from
		/// the window into the canvas view's coordinate space.
		/// </summary>
		private BBPointF GetDocCanvasPoint(NSEvent theEvent)
		{
			var canvas = ActiveDocumentCanvas;
			return canvas.DocumentCanvasView.ConvertPointFromView(theEvent.LocationInWindow, null).ToBBPointF();
		}

		/// <summary>
		/// The screen mouse location is converted to window base coordinates, then into the canvas
		/// view, and rounded to an integer point.
		/// </summary>
		public override BBPoint CurrentMousePosition
		{
			get
			{
				var currentPoint = NSEvent.CurrentMouseLocation;
				var normalPoint = ActiveDocumentCanvas.DocumentCanvasView.Window.ConvertScreenToBase(currentPoint);
				return BBPoint.Round(ActiveDocumentCanvas.DocumentCanvasView.ConvertPointFromView(normalPoint, null).ToBBPointF());
			}
		}

		/// <summary>
		/// Only these three keys become the default mode. Any other key is ignored and the previous
		/// default is kept.
		/// </summary>
		public override void DecideDefaultInteractionMode(string pKey)
		{
			if (pKey == "Select" || pKey == "PanZoom" || pKey == "SelectRectangle")
			{
				DefaultInteractionMode = pKey;
			}
		}

		/// <summary>
		/// Synthesises a single left-button click (click count 1) at the point and runs the full
		/// MouseDown path.
		/// </summary>
		public override void InputDown(BBPointF pPoint)
		{
			BBMouseEventArgs pArgs = new BBMouseEventArgs(BBMouseButtons.Left, 1,
				(Int32)pPoint.X, (Int32)pPoint.Y, 0);

			MouseDown(pArgs);
		}

		/// <summary>
		/// Each factory returns the Mac policy for its interaction. Some pass the interaction to
		/// the policy and some do not.
		/// </summary>
		public override PlatformCommon.IEditImagePolicy CreateEditImagePolicy(EditImageBase pInteraction)
		{
			return new EditImagePolicyMac(pInteraction);
		}

		public override PlatformCommon.IAEditRichTextPolicy CreateAEditRichTextPolicy(AEditRichText pInteraction)
		{
			return new AEditRichTextPolicyMac(pInteraction);
		}

		public override PlatformCommon.IAddInkPolicy CreateAddInkPolicy(AddInkTablet pInteraction)
		{
			return new AddInkPolicyMac(pInteraction);
		}

		public override PlatformCommon.IAddFileAttachmentPolicy CreateAddFileAttachmentPolicy(AddFileAttachment pInteraction)
		{
			return new AddFileAttachmentPolicyMac(pInteraction);
		}

		public override PlatformCommon.ISelectLassoPolicy CreateSelectLassoPolicy(SelectLasso pInteraction)
		{
			return new SelectLassoPolicyMac();
		}

		public override PlatformCommon.IAddBBImagePolicy CreateAddImagePolicy(AddBBImage pInteraction)
		{
			return new AddImagePolicyMac(pInteraction);
		}

		public override PlatformCommon.ISelectSnapshotPolicy CreateSelectSnapshotPolicy(PlatformCommon.Input.Snapshot.SelectSnapshot pInteraction)
		{
			return new SelectSnapshotPolicyMac(pInteraction);
		}

		public override PlatformCommon.IReviewTextPolicy CreateReviewTextPolicy(ReviewText pInteraction)
		{
			return new ReviewTextPolicyMac();
		}

		public override PlatformCommon.IMeasureCalibratePolicy CreateMeasureCalibratePolicy()
		{
			return new MeasureCalibratePolicyMac();
		}

		public override PlatformCommon.IAddLinkPolicy CreateAddLinkPolicy()
		{
			return new AddLinkPolicyMac();
		}

		public override IEditDropDownPolicy CreateEditComboBoxPolicy(EditDropdownBase pInteraction)
		{
			return new EditComboBoxPolicyMac(pInteraction);
		}

		public override IEditDropDownPolicy CreateEditListBoxPolicy(EditDropdownBase pInteraction)
		{
			return new EditListBoxPolicyMac(pInteraction);
		}

		public override IEditMarkupPolicy CreateEditMarkupPolicy(EditMarkupBase pInteraction)
		{
			return new EditMarkupPolicyMac();
		}

		public override IProgressDialogPolicy CreateProgressDialogPolicy()
		{
			return new ProgressDialogPolicyMac();
		}
	}
}

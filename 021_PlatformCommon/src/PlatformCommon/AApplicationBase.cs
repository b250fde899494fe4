/*
 * Serves as the shared application core behind the platform front ends. A lazily created static
 * instance holds the managers for units, measurements, text, clipboard, undo, defaults and the
 * markup list, tracks the active document context, and relays page, orientation and refresh events
 * to subscribers. Static Initialize asks the platform factory for the concrete subclass, then runs
 * its ApplicationInitialize and then AfterApplicationInitialize, which creates the remaining
 * managers and registers the named input interactions. Mouse handlers give an art box helper first
 * refusal, then map clicked annotations to named edit interactions and choose cursors. Other
 * routines build text markups and carets from selected text, attach camera photos, flatten or
 * unflatten markups inside document transactions, move or delete pages, draw geospatial viewports
 * and forward alerts to the Alerter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.DIContainer;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core;
using ValviDor.Model.PDF.Core.Models;
using PlatformCommon.Input.Snapshot;
using Mirilix.Framework;
using SelleTro.Bundle;
using SelleTro.Logging;
using SelleTro.Message;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Get;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts;
using Mirilix.PDF.Fonts.Cache;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.OptionalContent;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.Util;
using Mirilix.Framework.Util;
using Mirilix.Apple.PDF;
using Mirilix.Core.Application;
using EventsCore = Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.View.Input;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Fonts;
using Mirilix.Foundation.Core.DockTabs;
using Mirilix.Foundation.Core.FileAccess;
using Mirilix.Foundation.Core.Features;
using Mirilix.Framework.Doc.Interface;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Support.Undo;
using Mirilix.PDF;
using Mirilix.PDF.Adapter;
using Mirilix.PDF.Actions.Remote;
using Mirilix.PDF.Fonts.TextData.SearchResult;
using Mirilix.PDF.Forms;
using Mirilix.PDF.Sequences;
using PlatformCommon;
using PlatformCommon.ToolChest;
using System.IO;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using PlatformCommon.Support.Search;
using PlatformCommon.Input.Measurement;
using PlatformCommon.Support.Undo;
using Mirilix.PDF.Annotations;
using PlatformCommon.Support;
using PlatformCommon.JavaScript;
using Mirilix.PDF.Fonts.FontData;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace PlatformCommon
{
	/// <summary>
	/// Base for the application object reached through the static Core. A subclass supplies the
	/// platform pieces through the abstract members, and must have ToolChest assigned and
	/// StudioViewModel and InputManagerInterface available before AfterApplicationInitialize runs,
	/// because that method subscribes to events on all three.
	/// </summary>
	public abstract class AApplicationBase : IRedlineContainer
	{
		#region "Defines"

		/// <summary>
		/// Each instance event here is raised by a matching method of this class that first checks
		/// for subscribers, so raising one with nobody attached does nothing.
		/// </summary>
		public event HandlerOnBeforeOrientationChange OnBeforeOrientationChange;
		public event HandlerOnAfterOrientationChange OnAfterOrientationChange;
		public event HandlerOnPagesChange			OnPagesChange;
		public event Handler						OnRefreshDisplay;
		public event HandlerAnnotation				OnGroupAnnotationSelected;
		public event Handler                        OnPageLabelChanged;
		/// <summary>
		/// Being static, this can be subscribed to before any instance exists. It is raised first
		/// thing in AfterApplicationInitialize, before TextManager, ClipboardManager and
		/// PageRenderer are created there.
		/// </summary>
		public static event Handler					OnApplicationInitialize;
		public event EventHandler<EventArgs>                GetPointsCancelled;
		/// <summary>
		/// Raised once, at the end of RegisterInteractions, after the built-in interaction names
		/// have all been registered with the input manager.
		/// </summary>
		public static event Handler OnAfterInteractionsRegistered;
		#endregion

		#region "Properties"

		/// <summary>
		/// Created in the constructor. MeasurementManager and DefaultsManager stay null until
		/// OnInitialize, and TextManager and ClipboardManager until AfterApplicationInitialize, so
		/// reading those properties earlier returns null; the lazy properties below create their
		/// objects on first read instead.
		/// </summary>
		private UnitsManager m_oUnitsManager;
		private MeasurementManager m_oMeasurementManager;
		private TextManager m_oTextManager;
		private DefaultsManager m_oDefaultsManager;
		private MarkupList m_oMarkupList;
		private ClipboardManager m_oClipboardManager;
		private IBBPasteboard m_oPasteboard;
		private UndoManager m_oUndoManager;
		private IAnnotationPropertyProvider m_oAnnotationPropertyProvider;
		private IFileAccessViewModel m_oFileAccessViewModel;
		private ActiveAnnotationsStateProvider m_oActiveAnnotationStateProvider;
		
		private JavaScriptManager m_oJavaScriptManager;

        private IPageRenderer m_oPageRenderer;

        /// <summary>
        /// Holds the objects behind the measurement totals. It is filled in the constructor, so
        /// OnInitialize and RegisterInteractions can resolve from it whenever a subclass calls
        /// them.
        /// </summary>
        protected IDIContainer m_oMeasureTotalsDIContainer;

		/// <summary>
		/// Checked by ApplyFlattenMarkups before each page and again when closing the transaction;
		/// it also decides that method's return value.
		/// </summary>
		private bool UserCancel;

		/// <summary>
		/// Every alert method near the end of the class forwards to this object, so it must be
		/// assigned before any of them, or the document error handler set up in
		/// AfterApplicationInitialize, is called.
		/// </summary>
		public IAlerter Alerter { get; set; }

		public IFileAccessViewModel FileAccessViewModel {
			get
			{
				return m_oFileAccessViewModel;
			}
		}

		public MeasurementManager MeasurementManager {
			get
			{
				return m_oMeasurementManager;
			}
		}

		/// <summary>
		/// Created on first read, but AfterApplicationInitialize assigns a new UndoManager to the
		/// same field, so an instance read through this property before then is not the one
		/// returned afterwards.
		/// </summary>
		public UndoManager Undo {
			get
			{
				if (m_oUndoManager == null)
				{
					m_oUndoManager = new UndoManager ();
				}
				return m_oUndoManager;
			}
		}

		/// <summary>
		/// Created on first read with the subclass's IgnoreSavedColumnWidthForSpecialCases value.
		/// OnInitialize fills the same field only when it is null, so whichever runs first creates
		/// the single list that both share.
		/// </summary>
		public MarkupList MarkupList {
			get
			{
				if (m_oMarkupList == null)
				{
                    m_oMarkupList = new MarkupList (IgnoreSavedColumnWidthForSpecialCases);
				}
				return m_oMarkupList;
			}
		}

		public IBBPasteboard Pasteboard {
			get
			{
                // The cast result is not checked, so the factory must implement
                // IPlatformCommonFactory when the field is still null. The pasteboard is cached
                // after the first read and the factory is not asked again.
                IPlatformCommonFactory platformFactory = Redline.Factory as IPlatformCommonFactory;
			    this.m_oPasteboard = this.m_oPasteboard ?? platformFactory.GetPasteboard();
				return m_oPasteboard;
			}
		}

		/// <summary>
		/// The provider comes from the factory on first read and is kept for all later reads.
		/// </summary>
		public IAnnotationPropertyProvider AnnotationPropertyProvider {
			get
			{
				if (m_oAnnotationPropertyProvider == null)
				{
					m_oAnnotationPropertyProvider = Redline.Factory.GetAnnotationPropertyProvider();
				}
				return m_oAnnotationPropertyProvider;
			}
		}

		public ActiveAnnotationsStateProvider ActiveAnnotationsStateProvider
		{
			get
			{
				if (m_oActiveAnnotationStateProvider == null)
					m_oActiveAnnotationStateProvider = new ActiveAnnotationsStateProvider ();

				return m_oActiveAnnotationStateProvider;
			}
		}

		public ISyncingModel SyncingModel { get; set; }

		public ToolChest.ToolChest ToolChest { get; set; }

		public abstract StudioViewModel StudioViewModel { get; }
		public abstract IInputManager InputManagerInterface { get; }

		/// <summary>
		/// The input manager as the view models see it: what sets and tells the current interaction.
		/// </summary>
		public ValviDor.Model.Core.Interfaces.ApplicationModels.Interactions.IInteractionManager InteractionManager => InputManagerInterface as ValviDor.Model.Core.Interfaces.ApplicationModels.Interactions.IInteractionManager;

		public virtual IDialogShowAgainManager ShowAgainManager
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Assigned in OnInitialize; null until then.
		/// </summary>
		public MarkupListPreferenceManager MarkupPreferenceManager { get; private set; }

		/// <summary>
		/// Null until OnInitialize runs. ProcessInteractionModeSwitch reads it to get the default
		/// annotation for an interaction name.
		/// </summary>
		public DefaultsManager DefaultsManager
		{
			get
			{
				return m_oDefaultsManager;
			}
		}

		private IDocumentContext m_oActiveDocumentContext;
		/// <summary>
		/// The setter mirrors both the context and its Document into RevuContextModel, so code
		/// reading the active document from either place sees the same value; assigning null clears
		/// both.
		/// </summary>
		public IDocumentContext ActiveDocumentContext {
			get { return m_oActiveDocumentContext; }
			set
			{
				m_oActiveDocumentContext = value;
				RevuContextModel.ActiveDocument = value == null ? null : value.Document;
				RevuContextModel.ActiveDocumentContext = value;
			}
		}

		/// <summary>
		/// Created with the instance and, being get-only, never replaced, so a reference taken to
		/// it stays valid across document switches.
		/// </summary>
		public ValviDor.Model.Core.RevuContextModel RevuContextModel { get; } = new ValviDor.Model.Core.RevuContextModel ();

		public TextManager TextManager
		{
			get
			{
				return m_oTextManager;
			}
		}

		public ClipboardManager ClipboardManager
		{
			get
			{
				return m_oClipboardManager;
			}
		}

        private static AApplicationBase s_oCore;
		/// <summary>
		/// On first read this runs Initialize. If the factory is not an IPlatformCommonFactory,
		/// s_oCore stays null, this returns null, and every later read tries Initialize again.
		/// </summary>
		public static AApplicationBase Core
		{
			get
			{
				if (s_oCore == null)
				{
					AApplicationBase.Initialize();
				}
				return s_oCore;
			}
		}

		/// <summary>
		/// Returns null when there is no active document context; otherwise that context's
		/// Document, which may itself be null.
		/// </summary>
		public Document ActiveDocument
		{
			get
			{
				IDocumentContext context = ActiveDocumentContext;
				if (context == null)
				{
					return null;
				}
				else
				{
					return context.Document;
				}
			}
		}

		#endregion

		/// <summary>
		/// The measurement container is filled here, before any subclass initialization, because
		/// OnInitialize and RegisterInteractions resolve their measurement objects from it.
		/// </summary>
		protected AApplicationBase ()
		{
			m_oUnitsManager = new UnitsManager ();

		    this.SyncingModel = new SyncingModel();

            this.m_oMeasureTotalsDIContainer = new DIContainerAutofac();
            this.AddMeasureTotalsDependencies();
		}

		#region "Public Routines"

		/// <summary>
		/// The order is fixed. s_oCore is assigned before ApplicationInitialize runs, so code
		/// reached from there that reads Core gets this instance instead of entering Initialize
		/// again. AfterApplicationInitialize then relies on what ApplicationInitialize set up, such
		/// as ToolChest.
		/// </summary>
		public static void Initialize ()
		{
			var platformFactory = Redline.Factory as IPlatformCommonFactory;
			if (platformFactory != null)
			{
				s_oCore = platformFactory.CreateApplication ();
				s_oCore.ApplicationInitialize ();
				s_oCore.AfterApplicationInitialize ();
			}
		}

		/// <summary>
		/// The event is raised through MainThreadInvoker, so handlers run on the main thread
		/// whichever thread calls this.
		/// </summary>
		public void DoDocumentContextPageSwitch (IDocumentContext pDocumentContext)
		{
			MainThreadInvoker.ExecuteOnMainThread (() =>
				Mirilix.Core.Application.EventsCore.Dispatcher.RaiseDocumentContextPageSwitch (pDocumentContext),
				false);
		}

		public void DoOnGroupAnnotationSelected (Annotation pAnnotation)
		{
			if (OnGroupAnnotationSelected == null)
			{
				return;
			}

			OnGroupAnnotationSelected (pAnnotation);
		}

		/// <summary>
		/// The active context is set before the event is raised, so handlers already see the new
		/// context through ActiveDocumentContext and RevuContextModel. A null context still raises
		/// the event and refreshes the display.
		/// </summary>
		public void DoDocumentContextSwitch(DocumentContext pDocumentContext)
		{
			ActiveDocumentContext = pDocumentContext;

			PDFFactory.Worker.GetEvents ().GetEvent<Mirilix.Core.Application.EventsCore.DocumentContextSwitch> ().Raise (pDocumentContext);

			if (pDocumentContext != null)
			{
				Document document = pDocumentContext.Document;
				if (document != null)
				{
					// The current interaction may not be allowed under the new document's security
					// flags; in that case the input manager falls back to its default interaction
					// before the display refresh.
					if (!InputManagerInterface.CurrentInteraction.ValidateSecurity(document.DocSecurityFlags))
					{
						InputManagerInterface.SetDefaultInteraction(false);
					}
				}
			}

			RefreshDisplay();
		}

		public void BeforeOrientationChange()
		{
			if (OnBeforeOrientationChange != null)
			{
				OnBeforeOrientationChange();
			}
		}

		public void AfterOrientationChange()
		{
			if (OnAfterOrientationChange != null)
			{
				OnAfterOrientationChange();
			}
		}

		/// <summary>
		/// The cast uses as, so a context that does not implement IDocumentContext reaches the
		/// OnPagesChange subscribers as null.
		/// </summary>
		public void PagesChanged(IDocumentContextCore pDocumentContext, int pPageIndex, bool pChangeActivePage) {
			PagesChanged(pDocumentContext as IDocumentContext, pPageIndex, pChangeActivePage);
		}

		public void PagesChanged(IDocumentContext pDocumentContext, int pPageIndex, bool pChangeActivePage)
		{
			if (OnPagesChange != null) {
				OnPagesChange(pDocumentContext, pPageIndex, pChangeActivePage);
			}
		}

		public virtual void RefreshDisplay()
		{
			if (OnRefreshDisplay != null)
			{
				OnRefreshDisplay();
			}
		}

        public void DoPageLabelChange()
        {
            if (this.OnPageLabelChanged != null)
            {
                this.OnPageLabelChanged();
            }
        }

		/// <summary>
		/// Does nothing here; subclasses override it.
		/// </summary>
		public virtual void RefreshFeatures()
		{
		}

		public UnitsManager UnitsManager {
			get {
				return m_oUnitsManager;
			}
		}

        /// <summary>
        /// Each shared instance is registered under both its interface and its concrete type.
        /// OnInitialize resolves IMeasurementContext while RegisterInteractions resolves
        /// PDFMeasurementContext, and both get the same object. The utility and interactor are
        /// registered as types, so the container builds them when they are resolved.
        /// </summary>
        private void AddMeasureTotalsDependencies()
        {
            var measurementContext = new PDFMeasurementContext(null);
            m_oMeasureTotalsDIContainer.RegisterInstance<IMeasurementContext>(measurementContext);
            m_oMeasureTotalsDIContainer.RegisterInstance<PDFMeasurementContext>(measurementContext);

            var selectedMeasurementsContext = new PDFSelectedMeasurementsContext();
            m_oMeasureTotalsDIContainer.RegisterInstance<ISelectedMeasurementsContext>(selectedMeasurementsContext);
            m_oMeasureTotalsDIContainer.RegisterInstance<PDFSelectedMeasurementsContext>(selectedMeasurementsContext);

            var measurementTotalsModel = new MeasurementTotalsModel();
            m_oMeasureTotalsDIContainer.RegisterInstance<MeasurementTotalsModel>(measurementTotalsModel);

            m_oMeasureTotalsDIContainer.RegisterType<IMeasurementUtility, PDFMeasurementUtility>();
            m_oMeasureTotalsDIContainer.RegisterType<ISetMeasurementInteractor, ValviDor.ViewModel.Core.Measurements.SetMeasurementsInteractor>();
        }

		public IPageRenderer PageRenderer {
			get {
				return m_oPageRenderer;
			}
		}

        /// <summary>
        /// Must run after ApplicationInitialize. It raises the static initialize event, hooks
        /// document errors, creates the JavaScript, text, clipboard and undo managers and the page
        /// renderer, then wires the tool chest and registers interactions. Calling it twice would
        /// add every handler twice.
        /// </summary>
        public void AfterApplicationInitialize()
		{
			if (OnApplicationInitialize != null)
			{
				OnApplicationInitialize ();
			}

			// Document errors are shown through s_oCore with an empty title and an "Ok" button, so
			// they go to whichever instance Core held when the error was raised.
			Redline.Core.Documents.OnDocError += (pDocument, pString) => {
                s_oCore.PresentAlertView(String.Empty, pString, "Ok");
			};

			m_oJavaScriptManager = new JavaScriptManager ();

			m_oTextManager = new TextManager();
			m_oClipboardManager = new ClipboardManager();
			m_oUndoManager = new UndoManager ();

		    // A direct cast, so a factory that is not IPlatformCommonFactory throws here instead
		    // of leaving the renderer null.
		    this.m_oPageRenderer = ((IPlatformCommonFactory)Redline.Factory).CreatePageRenderer();

            m_oFileAccessViewModel = Redline.Factory.FileAccessFactory.FileAccessViewModel;
            // ToolChest is dereferenced to build this handler, so the subclass must have assigned
            // it during ApplicationInitialize.
            InputManagerInterface.OnBeforeInteractionModeSwitch += this.ToolChest.Handler_OnBeforeInteractionModeSwitch;
            RegisterInteractions();

            // Permission changes in the studio session can change what the user may do, so they
            // trigger a display refresh.
            this.StudioViewModel.SessionViewModel.PropertyChanged += SessionViewModel_PropertyChanged;
		}

        private void SessionViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // nameof yields "MyPermissions"; changes to any other session property are
                // ignored.
                case nameof(this.StudioViewModel.SessionViewModel.MyPermissions):
                    RefreshDisplay();
                    break;
            }
        }

		/// <summary>
		/// While an art box helper exists and the current interaction is not adding an annotation,
		/// the helper gets the drag first. True means it consumed the move and the canvas was
		/// repainted; false leaves the drag to the caller.
		/// </summary>
		public bool ProcessInputDrag (BBMouseEventArgs e, Annotation pAnnotation)
		{
			IDocumentCanvasCore pDocumentCanvas = ActiveDocumentContext?.DocumentCanvas;
			var artBoxHelper = pDocumentCanvas?.DocumentContext?.ArtBoxHelper;
			if (artBoxHelper != null && !(InputManagerInterface.CurrentInteraction is IAddAnnotation))
			{
				if (pDocumentCanvas.DocumentContext.ArtBoxHelper.ProcessMouseMoveLeft(pDocumentCanvas, new BBPoint ((float)e.Location.X, (float)e.Location.Y)))
				{
					pDocumentCanvas.Repaint();
					return true;
				}
			}

			return false;
		}

		public bool ProcessInputUp (BBMouseEventArgs e, Annotation pAnnotation)
		{
			IDocumentContext pDocumentContext = ActiveDocumentContext;
			// If the canvas is not an IDocumentCanvas the cast gives null, the helper lookup gives
			// null, and the method returns false.
			var canvas = pDocumentContext?.DocumentCanvas as IDocumentCanvas;
			var artBoxHelper = canvas?.DocumentContext?.ArtBoxHelper;
			
			if (artBoxHelper != null && !(InputManagerInterface.CurrentInteraction is IAddAnnotation))
			{
				if (canvas.DocumentContext.ArtBoxHelper.ProcessMouseUpLeft(canvas, new BBPoint ((float)e.Location.X, (float)e.Location.Y)))
				{
					canvas.Repaint();
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The art box helper is asked first, as in the drag and up handlers, but no repaint
		/// happens here on a press. After that, one click on an annotation picks its edit
		/// interaction and two clicks go to ProcessTwoClicks; any other click count, or a null
		/// annotation, returns false.
		/// </summary>
		public bool ProcessInputDown (BBMouseEventArgs e, Annotation pAnnotation)
		{
			IDocumentContext pDocumentContext = ActiveDocumentContext;
            IDocumentCanvasCore pDocumentCanvas = pDocumentContext?.DocumentCanvas;
			var artBoxHelper = pDocumentCanvas?.DocumentContext?.ArtBoxHelper;


			if (artBoxHelper != null && !(InputManagerInterface.CurrentInteraction is IAddAnnotation))
			{
				if (pDocumentCanvas.DocumentContext.ArtBoxHelper.ProcessMouseDownLeft(pDocumentCanvas, new BBPointF((float)e.Location.X, (float)e.Location.Y)))
				{
					return true;
				}
			}

			if (pAnnotation != null)
			{
				switch (e.Clicks)
				{
					case 1:

						// This is an else-if chain: the first type test that matches wins, so a
						// type tested earlier takes precedence over a broader one tested later,
						// and an annotation that matches none keeps the current interaction.
						if (pAnnotation is AnnotationLine)
							InputManagerInterface.SetCurrentInteraction ("EditLine");
						else if (pAnnotation is AnnotationBBImage)
							InputManagerInterface.SetCurrentInteraction ("EditImage");
						else if (pAnnotation is AnnotationMeasureArea)
							InputManagerInterface.SetCurrentInteraction ("EditMeasureArea");
						else if (pAnnotation is AnnotationMeasureCount)
							InputManagerInterface.SetCurrentInteraction ("EditMeasureCount");
						else if (pAnnotation is AnnotationMeasureRadius)
							InputManagerInterface.SetCurrentInteraction ("EditMeasureRadius");
						else if (pAnnotation is AnnotationMeasurePerimeter)
							InputManagerInterface.SetCurrentInteraction ("EditMeasurePerimeter");
						else if (pAnnotation is AnnotationSquare)
							InputManagerInterface.SetCurrentInteraction ("EditRectangle");
						else if (pAnnotation is AnnotationArc)
							InputManagerInterface.SetCurrentInteraction ("EditArc");
						else if (pAnnotation is AnnotationCircle)
							InputManagerInterface.SetCurrentInteraction ("EditEllipse");
						else if (pAnnotation is AnnotationPolyBase)
						{
							// Inside the poly branch, only polygons whose PolygonType is Cloud get
							// the cloud editor; every other poly type uses EditPoly.
							if (pAnnotation is AnnotationPolygon && (pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud)
								InputManagerInterface.SetCurrentInteraction ("EditCloudPlus");
							else
								InputManagerInterface.SetCurrentInteraction ("EditPoly");
						}
						else if (pAnnotation is AnnotationInk)
							InputManagerInterface.SetCurrentInteraction ("EditInk");
						else if (pAnnotation is AnnotationFreeText)
                        {
                            // A free text that passes IsValidCloud9 is edited with the same cloud
                            // editor as cloud polygons; any other free text gets the text box
                            // editor.
                            if ((pAnnotation as AnnotationFreeText).IsValidCloud9())
							    InputManagerInterface.SetCurrentInteraction ("EditCloudPlus");
                            else
                                InputManagerInterface.SetCurrentInteraction("EditFreeTextBox");
                        }

						else if (pAnnotation is AnnotationRedact)
							InputManagerInterface.SetCurrentInteraction ("EditRedact");
						else if (pAnnotation is AnnotationBRXStamp)
							InputManagerInterface.SetCurrentInteraction ("EditStamp");
						else if (pAnnotation is AnnotationSound)
							InputManagerInterface.SetCurrentInteraction ("EditSound");
						else if (pAnnotation is AnnotationMarkup)
							InputManagerInterface.SetCurrentInteraction ("EditMarkup");
						else if (pAnnotation is AnnotationPopup)
							InputManagerInterface.SetCurrentInteraction ("EditPopupBox");

						// Only widgets make the single-click case return true. Any other
						// annotation returns false even if the chain above set an edit
						// interaction. For a fillable text field, a date format category selects
						// the date editor; otherwise the plain text editor is used.
						if(pAnnotation is AnnotationWidget) {
							AcroFormFieldText textField = (pAnnotation as AnnotationWidget).FormField as AcroFormFieldText;
							if(textField!=null && textField.CanFill) {
								if(textField.GetFormatCategory()==AcroFormField.FormatCategory.Date) {
									InputManagerInterface.SetCurrentInteractionChecked ("EditFormDateField");
								}
								else {
									InputManagerInterface.SetCurrentInteractionChecked ("EditTextFieldContent");
								}
							}

							AcroFormFieldChoiceComboBox comboBox = (pAnnotation as AnnotationWidget).FormField as AcroFormFieldChoiceComboBox;
							if(comboBox!=null && comboBox.CanFill) {
								InputManagerInterface.SetCurrentInteractionChecked ("EditComboBoxContent");
							}
							AcroFormFieldChoiceListBox listBox = (pAnnotation as AnnotationWidget).FormField as AcroFormFieldChoiceListBox;
							if(listBox!=null && listBox.CanFill) {
								InputManagerInterface.SetCurrentInteractionChecked ("EditListBoxContent");
							}

						}
						else return false;

						return true;

					case 2:

						return ProcessTwoClicks (pAnnotation);
				}
			}

			return false;
		}

		/// <summary>
		/// Popups are offered only for markups that are not file attachments, and only when the
		/// document allows commenting and the annotation is not read-only. Leader lines and free
		/// text switch to in-place text editing when unlocked and never show the popup, even when
		/// locked. True means a popup was shown.
		/// </summary>
		protected virtual bool ProcessTwoClicks (Annotation pAnnotation)
		{
			bool oCanShowPopup = (pAnnotation is AnnotationMarkup && !(pAnnotation is AnnotationFileAttachment));

			if (pAnnotation.Document.DocSecurityFlags.CanComment && !pAnnotation.ReadOnly)
			{
				if (pAnnotation is AnnotationLine && ((AnnotationLine)pAnnotation).LineType == AnnotationLine.LineTypeEnum.LeaderLine)
				{
					if (!pAnnotation.Locked)
						InputManagerInterface.SetCurrentInteraction ("EditLeaderLineText");
					oCanShowPopup = false;
				}
				else if (pAnnotation is AnnotationFreeText)
				{
					if (!pAnnotation.Locked)
						InputManagerInterface.SetCurrentInteraction ("EditFreeTextContent");
					oCanShowPopup = false;
				}
			}
			else
			{
				oCanShowPopup = false;
			}

			if (oCanShowPopup)
			{
				this.ShowPopup (pAnnotation as AnnotationMarkup, true);
				return true;
			}

			return false;
		}

        /// <summary>
        /// Does nothing here; platforms override it to show the annotation's popup.
        /// </summary>
        public virtual void ShowPopup(AnnotationMarkup pAnnotation, bool pDoubleClicked)
        {
        }

        /// <summary>
        /// The art box helper gets hover first and, when it claims the point, the move cursor is
        /// shown and true is returned. Otherwise, for a selectable markup under the pointer, the
        /// cursor is chosen from a hit control point or from the markup itself. That path always
        /// returns false.
        /// </summary>
        public bool ProcessMouseMove(IDocumentCanvas pDocumentCanvas, BBMouseEventArgs e, Annotation pAnnotation)
        {
            var currentInteraction = this.InputManagerInterface.CurrentInteraction;
            if (pDocumentCanvas?.DocumentContext?.ArtBoxHelper != null && !(currentInteraction is IAddAnnotation))
            {
                if (pDocumentCanvas.DocumentContext.ArtBoxHelper.ProcessMouseMove(pDocumentCanvas, new BBPoint((float) e.Location.X, (float) e.Location.Y)))
                {
                    pDocumentCanvas.SetDocumentCursor(currentInteraction.GetCursor(CursorEnum.MovePointAll));
                    return true;
                }
            }

            if (currentInteraction.AllowAnnotationSelection && pAnnotation is AnnotationMarkup)
            {
                BBPointF pdfPoint = pDocumentCanvas.ScreenToPDF(e.Location);
                AnnotationMarkup annotation = pAnnotation as AnnotationMarkup;

                ControlPoint controlPoint = currentInteraction.TryGetControlPoint(pAnnotation, e.Location);
                // The control point cursor is used only when the document allows commenting;
                // otherwise the general markup selection cursor is shown.
                if (controlPoint != null && annotation.Document.DocSecurityFlags.CanComment)
                {
                    ICursor cursor = GetControlPointCursor (controlPoint);
                    pDocumentCanvas.SetDocumentCursor (cursor);
                }
                else
                {
                    BBPointF point = new BBPointF ((float)e.Location.X, (float)e.Location.Y);
                    pDocumentCanvas.SetDocumentCursor (GetCursorMarkupSelect (annotation, point));
                }
            }

            return false;
        }

	    /// <summary>
	    /// Starts from the generic markup image, so a chat type not listed in the switch keeps it.
	    /// Unlike GetPendingImage, nothing here catches failures from loading a file or from
	    /// GetMarkupImageForChat.
	    /// </summary>
	    public IBBImage GetImageForChat(StudioSessionChat pSessionChat)
	    {
		    APlatformAdapter platformAdapter = Mirilix.PDF.Adapter.Adapters.PlatformAdapter;
			var asAdapter = platformAdapter.GraphicsAdapter;
			IBBImage newImage = asAdapter.FromFile("Images/MarkupList/markup.png");
			
		    switch (pSessionChat.Type) {
				case ChatType.StudioAttendee:
					newImage = asAdapter.FromFile(platformAdapter.StudioIconsFolderPath + platformAdapter.StudioAttendeeIcon);
					break;
				case ChatType.Pdf:
					newImage = asAdapter.FromFile(platformAdapter.IconsFolderPath + platformAdapter.PdfIcon);
					break;
				case ChatType.Chat:
					newImage = asAdapter.FromFile(platformAdapter.StudioIconsFolderPath + platformAdapter.ChatIcon);
					break;
				case ChatType.Notification:
					newImage = asAdapter.FromFile(platformAdapter.StudioIconsFolderPath + platformAdapter.NotificationIcon);
					break;
				case ChatType.Markup:
					newImage = GetMarkupImageForChat(pSessionChat.IconType);
					break;
				case ChatType.SendReceipt:
					newImage = asAdapter.FromFile(Mirilix.Apple.Resources.Resources.StudioSessions);
					break;
			    case ChatType.LoadMoreChats:
				    newImage = asAdapter.FromFile(platformAdapter.LoadMoreChatsIcon);
				    break;
			}
		    return newImage;
	    }

	    /// <summary>
	    /// Same mapping as GetImageForChat for the shared item types, but any failure while loading
	    /// falls back to the generic markup image instead of propagating.
	    /// </summary>
	    public IBBImage GetPendingImage(DisplayablePendingItem.ItemType pType, string pMarkupType)
	    {
		    APlatformAdapter platformAdapter = Mirilix.PDF.Adapter.Adapters.PlatformAdapter;
			var asAdapter = platformAdapter.GraphicsAdapter;
			IBBImage newImage = asAdapter.FromFile("Images/MarkupList/markup.png");
			
		    try
		    {
		    switch (pType) {
					case DisplayablePendingItem.ItemType.StudioAttendee:
						newImage = asAdapter.FromFile(platformAdapter.StudioIconsFolderPath + platformAdapter.StudioAttendeeIcon);
						break;
					case DisplayablePendingItem.ItemType.Pdf:
						newImage = asAdapter.FromFile(platformAdapter.IconsFolderPath + platformAdapter.PdfIcon);
						break;
					case DisplayablePendingItem.ItemType.Chat:
						newImage = asAdapter.FromFile(platformAdapter.StudioIconsFolderPath + platformAdapter.ChatIcon);
						break;
					case DisplayablePendingItem.ItemType.Notification:
						newImage = asAdapter.FromFile(platformAdapter.StudioIconsFolderPath + platformAdapter.NotificationIcon);
						break;
					case DisplayablePendingItem.ItemType.Markup:
						newImage = GetMarkupImageForChat(pMarkupType);
						break;
				}
		    }
			catch
		    {
				newImage = asAdapter.FromFile("Images/MarkupList/markup.png");
		    }
			
		    return newImage;
	    }

	    /// <summary>
	    /// Special names are tested first: "Status", "MultipleMarkups" and "Group" (these two share
	    /// the group icon), and "Cloud9". A null or empty name gives the gray delete icon. Any
	    /// other string is parsed as an AnnotationTypeEnu name.
	    /// </summary>
	    public IBBImage GetMarkupImageForChat(string pMarkupType)
	    {
		    APlatformAdapter platformAdapter = Mirilix.PDF.Adapter.Adapters.PlatformAdapter;
			var asAdapter = platformAdapter.GraphicsAdapter;
			IBBImage newImage = asAdapter.FromFile("Images/MarkupList/markup.png");
			
		    try
		    {
			    if (pMarkupType == "Status")
			    {
			    	newImage = asAdapter.FromFile(platformAdapter.StudioIconsFolderPath + platformAdapter.StatusIcon);
			    }
			    else if (pMarkupType == "MultipleMarkups")
			    {
				    newImage = asAdapter.FromFile(platformAdapter.MarkupIconsFolderPath + platformAdapter.GroupMarkupIcon);
			    }
			    else if (pMarkupType == "Group")
			    {
				    newImage = asAdapter.FromFile(platformAdapter.MarkupIconsFolderPath + platformAdapter.GroupMarkupIcon);
			    }
			    else if (pMarkupType == "Cloud9")
			    {
				    newImage = AnnotationImages.GetImage(AnnotationTypeEnu.Cloud9, false);
			    }
			    else if (String.IsNullOrEmpty(pMarkupType))
			    {
				    newImage = asAdapter.FromFile(platformAdapter.StudioIconsFolderPath + platformAdapter.DeleteGrayIcon);
			    }
			    else
			    {
				    // Enum.Parse here is case-sensitive, so "Underline" gives
				    // AnnotationTypeEnu.Underline while "underline", or a name that is not in the
				    // enum, throws and lands in the catch below, which returns the gray delete
				    // icon.
				    AnnotationTypeEnu type = (AnnotationTypeEnu)Enum.Parse(typeof(AnnotationTypeEnu), pMarkupType);
				    newImage = AnnotationImages.GetImage(type, false);
			    }
		    }
		    catch
		    {
			    newImage = asAdapter.FromFile(platformAdapter.StudioIconsFolderPath + platformAdapter.DeleteGrayIcon);
		    }
		    return newImage;
	    }

	    /// <summary>
	    /// Checks run in a fixed order and the first match wins: on an ungrouped poly, subtracting
	    /// a point with Shift, then converting a point with Ctrl; on free text, adding and then
	    /// removing a leader with Shift. Only after those does the control point's own cursor type
	    /// decide.
	    /// </summary>
	    public ICursor GetControlPointCursor (ControlPoint pControlPoint)
		{
			AnnotationPolyBase polyBase = pControlPoint.Annotation as AnnotationPolyBase;
			if (polyBase != null && !polyBase.IsGrouped)
			{
				// ActiveDocumentContext is assumed to be set here; the canvas is passed to
				// EditPolyBase as ADocumentCanvas, or null if it is another canvas type.
				ADocumentCanvas ADocCanvas = ActiveDocumentContext.DocumentCanvas as ADocumentCanvas;
				if (EditPolyBase.CanSubtractPoint (ADocCanvas, pControlPoint, InputManagerInterface.SHIFTDown, false))
					return InputManagerInterface.CurrentInteraction.GetCursor (CursorEnum.PointSubtract);

				if (EditPolyBase.CanConvertPoint (pControlPoint, InputManagerInterface.CTRLDown, false))
					return InputManagerInterface.CurrentInteraction.GetCursor (CursorEnum.PointConvert);
			}

			AnnotationFreeText freeText = pControlPoint.Annotation as AnnotationFreeText;
			if (freeText != null)
			{
				if (EditFreeTextBoxBase.CanAddLeader (pControlPoint, InputManagerInterface.SHIFTDown))
					return InputManagerInterface.CurrentInteraction.GetCursor (CursorEnum.PointAdd);

				if (EditFreeTextBoxBase.CanSubtractLeader (pControlPoint, InputManagerInterface.SHIFTDown))
					return InputManagerInterface.CurrentInteraction.GetCursor (CursorEnum.PointSubtract);
			}

			// The default label shares the All branch, so any cursor type not listed shows the
			// move-in-all-directions cursor.
			switch (pControlPoint.CursorType)
			{
				case ControlPoint.CursorTypeEnum.All:
				default:
					return InputManagerInterface.CurrentInteraction.GetCursor (CursorEnum.MovePointAll);

				case ControlPoint.CursorTypeEnum.LeftRight:
					return InputManagerInterface.CurrentInteraction.GetCursor (CursorEnum.MovePointLeftRight);

				case ControlPoint.CursorTypeEnum.UpDown:
					return InputManagerInterface.CurrentInteraction.GetCursor (CursorEnum.MovePointUpDown);

				case ControlPoint.CursorTypeEnum.Rotation:
					return InputManagerInterface.CurrentInteraction.GetCursor (CursorEnum.MovePointRotation);
			}
		}

		/// <summary>
		/// Switches to the "GetPoints" interaction and configures it with the point count, document
		/// switching flag and the other document's points and rotation. The result arrives later
		/// through GetPointsCompletion, which calls pCompletion; a cancel raises GetPointsCancelled
		/// instead.
		/// </summary>
		public void GetPoints (int pPointCount, bool pAllowDocumentSwitching, System.Collections.Generic.List<BBPointF> pOtherDocsPoints, int pOtherDocRotation, bool pIsDestDoc, System.Action<BBPointF[]> pCompletion) 
		{
			try
			{
				InputManagerInterface.SetCurrentInteraction ("GetPoints");
				GetPDFPoints getPointsInteraction = InputManagerInterface.CurrentInteraction as GetPDFPoints;
				// If the input manager's "GetPoints" entry does not give a GetPDFPoints, nothing
				// is wired and pCompletion is never called.
				if(getPointsInteraction == null)
					return;
				getPointsInteraction.Cancelled += GetPointsCancelledEventHandler;

				getPointsInteraction.PointCount = pPointCount;
				getPointsInteraction.AllowDocumentSwitching = pAllowDocumentSwitching;
				getPointsInteraction.OldPoints = pOtherDocsPoints;
				getPointsInteraction.OldRotation = pOtherDocRotation;
				// The lambda captures this interaction and the caller's arguments, so the
				// completion uses them even if the current interaction changes in between.
				getPointsInteraction.SetCompletion(() => GetPointsCompletion(getPointsInteraction, pIsDestDoc, pCompletion));
			}
   			finally {
			}
        }

		/// <summary>
		/// Returns without calling pCompletion or restoring the default interaction when the active
		/// context is not a DocumentContext. Otherwise it takes the acquired points, rescales them
		/// for a destination document, detaches the cancel handler, restores the default
		/// interaction, refreshes, and only then hands the points over.
		/// </summary>
		public void GetPointsCompletion(AInteractionBase pInteraction, bool pIsDestDoc, Action<BBPointF[]> pCompletion) 
		{
			var pDocumentContext = ActiveDocumentContext as DocumentContext;
			if (pDocumentContext == null)
				return;
			var pPage = pDocumentContext.ActivePage;
			BBPointF[] retPnts = (pInteraction as GetPDFPoints).AcquirePoints();
			// Points are divided by the page's UserUnit only for the destination document. For
			// example, UserUnit 2 gives scale 0.5, so an acquired point (100, 40) is returned as
			// (50, 20). A UserUnit of exactly 1 or a null page leaves the points as acquired.
			if (pIsDestDoc && pPage != null && pPage.UserUnit != 1.0f) 
			{
				float scale = 1 / pDocumentContext.ActivePage.UserUnit;
				for (var i = 0; i < retPnts.Length; i++)
					retPnts[i] = new BBPointF(retPnts[i].X * scale, retPnts[i].Y * scale);
			}
			(InputManagerInterface.CurrentInteraction as GetPDFPoints).Cancelled -= GetPointsCancelledEventHandler;
			// The cancel handler is detached before this call because afterwards
			// CurrentInteraction is no longer the GetPDFPoints instance.
			InputManagerInterface.SetDefaultInteraction();
			
			Core.RefreshDisplay();
			
			pCompletion(retPnts);
		}

		/// <summary>
		/// Detaches itself from the sender first, so one interaction raises GetPointsCancelled at
		/// most once through this handler, then raises it with EventArgs.Empty.
		/// </summary>
		protected virtual void GetPointsCancelledEventHandler(object sender, EventArgs e)
		{
			(sender as GetPDFPoints).Cancelled -= GetPointsCancelledEventHandler;
			DoGetPointsCancelled(EventArgs.Empty);
		}

		protected virtual void DoGetPointsCancelled(EventArgs e) 
		{
			if(GetPointsCancelled == null) return;
			GetPointsCancelled(this,e);
		}

		/// <summary>
		/// With Shift held, a measurement or line with a text region can show the move cursor over
		/// its label. Each cast is tested in turn and a later match overwrites textRegion. Next, an
		/// ungrouped poly, or a grouped one with a Cloud9Friend, shows the add-point cursor where a
		/// point can be inserted. Otherwise the plain selection cursor is used.
		/// </summary>
		public ICursor GetCursorMarkupSelect (AnnotationMarkup pAnnMarkup, BBPointF pScreenPoint)
		{
            IHitTester textRegion = null;

			AnnotationMeasurePolylength measurePolylength = pAnnMarkup as AnnotationMeasurePolylength;
			if(measurePolylength!=null && InputManagerInterface.SHIFTDown && measurePolylength.TextRegion!=null)
                textRegion = measurePolylength.TextRegion;

			AnnotationMeasureArea measurePolygon = pAnnMarkup as AnnotationMeasureArea;
			if(measurePolygon!=null && InputManagerInterface.SHIFTDown && measurePolygon.TextRegion!=null)
                textRegion = measurePolygon.TextRegion;

			AnnotationLine measureLine = pAnnMarkup as AnnotationLine;
			if(measureLine!=null && InputManagerInterface.SHIFTDown && measureLine.TextRegion!=null)
                textRegion = measureLine.TextRegion;

			AnnotationMeasurePerimeter measurePerimeter = pAnnMarkup as AnnotationMeasurePerimeter;
			if(measurePerimeter!=null && InputManagerInterface.SHIFTDown && measurePerimeter.TextRegion!=null)
                textRegion = measurePerimeter.TextRegion;

			AnnotationMeasureCount measureCount = pAnnMarkup as AnnotationMeasureCount;
			if(measureCount!=null && InputManagerInterface.SHIFTDown && measureCount.TextRegion!=null)
                textRegion = measureCount.TextRegion;

            // pScreenPoint is converted to PDF space before the hit test, so the caller passes
            // screen coordinates.
            if (textRegion != null && textRegion.HitTest(this.ActiveDocumentContext.DocumentCanvas.ScreenToPDF(pScreenPoint)))
                return InputManagerInterface.CurrentInteraction.GetCursor(CursorEnum.MovePointAll);

			AnnotationPolyBase polyBase = pAnnMarkup as AnnotationPolyBase;
			if (polyBase != null)
			{
				if (!polyBase.IsGrouped || polyBase.Cloud9Friend != null)
				{
					ADocumentCanvas ADocCanvas = ActiveDocumentContext.DocumentCanvas as ADocumentCanvas;
					if (EditPolyBase.CanInsertPoint (ADocCanvas, polyBase, pScreenPoint, InputManagerInterface.SHIFTDown, false))
						return InputManagerInterface.CurrentInteraction.GetCursor (CursorEnum.PointAdd);
				}
			}

			return InputManagerInterface.CurrentInteraction.GetCursor (CursorEnum.MarkupSelect);
		}

		/// <summary>
		/// Maps interaction names to factories; the names are the strings passed to
		/// SetCurrentInteraction elsewhere in this class. Factories run when an interaction is
		/// created, not here, so values read inside a lambda are read at that time.
		/// </summary>
		public virtual void RegisterInteractions()
		{
            // Resolved once and captured by the lambdas below, so every measurement and poly
            // interaction created later shares this interactor and measurement context.
            var setMeasurementsInteractor = m_oMeasureTotalsDIContainer.Resolve<ISetMeasurementInteractor>();
		    var measurementContext = m_oMeasureTotalsDIContainer.Resolve<PDFMeasurementContext>();

			InputManagerInterface.RegisterInteraction("EditMarkup", (pKey) => new EditMarkupBase(pKey));
			InputManagerInterface.RegisterInteraction("EditRectangle", (pKey) => new EditRectangleBase(pKey));
			InputManagerInterface.RegisterInteraction("EditEllipse", (pKey) => new EditEllipseBase(pKey));
			InputManagerInterface.RegisterInteraction("EditInk", (pKey) => new EditInkBase(pKey));
			InputManagerInterface.RegisterInteraction("EditImage", (pKey) => new EditImageBase(pKey));
			InputManagerInterface.RegisterInteraction("EditLine", (pKey) => new EditLineBase(pKey));
			InputManagerInterface.RegisterInteraction("EditArc", (pKey) => new EditArcBase(pKey));
			InputManagerInterface.RegisterInteraction("EditFreeTextBox", (pKey) => new EditFreeTextBoxBase(pKey));
			InputManagerInterface.RegisterInteraction("EditStamp", pKey => new EditStampBase(pKey));
			InputManagerInterface.RegisterInteraction("EditPoly", (pKey) => new EditPolyBase(pKey, setMeasurementsInteractor));
			InputManagerInterface.RegisterInteraction("EditCloudPlus", (pKey) => new EditCloudPlus(pKey, setMeasurementsInteractor));
            InputManagerInterface.RegisterInteraction("EditMeasureCount", pKey => new EditMeasureCount(pKey, setMeasurementsInteractor));
            InputManagerInterface.RegisterInteraction("EditMeasureArea", pKey => new EditMeasureArea(pKey, setMeasurementsInteractor));
            InputManagerInterface.RegisterInteraction("EditMeasurePerimeter", pKey => new EditMeasurePerimeter(pKey, setMeasurementsInteractor));
            InputManagerInterface.RegisterInteraction("EditMeasureRadius", pKey => new EditMeasureRadius(pKey, setMeasurementsInteractor));
            InputManagerInterface.RegisterInteraction ("EditFreeTextContent", (pKey) => new EditFreeTextRichTextContent (pKey));
			InputManagerInterface.RegisterInteraction ("EditLeaderLineText", (pKey) => new EditLeaderLineRichTextContent (pKey));
			InputManagerInterface.RegisterInteraction ("EditTextFieldContent", (pKey) => new EditFormTextFieldRichTextContent (pKey));

			InputManagerInterface.RegisterInteraction("ZoomRectangle", pKey => new ZoomRectangle(pKey));

			InputManagerInterface.RegisterInteraction("AddCircle", pKey => new AddCircle(pKey));
			InputManagerInterface.RegisterInteraction("AddRectangle", pKey => new AddRectangle(pKey));
			InputManagerInterface.RegisterInteraction("AddPolygon", pKey => new AddPoly(pKey, PolyTypeEnum.Polygon));
			InputManagerInterface.RegisterInteraction("AddPolyLine", pKey => new AddPoly(pKey, PolyTypeEnum.Line));
			InputManagerInterface.RegisterInteraction("AddCloud", pKey => new AddPoly(pKey, PolyTypeEnum.Cloud));
			InputManagerInterface.RegisterInteraction("AddCloudPlus", pKey => new AddCloudPlus(pKey));
			InputManagerInterface.RegisterInteraction("AddArc", pKey => new AddArc(pKey));
			InputManagerInterface.RegisterInteraction("AddLine", pKey => new AddLine(pKey, AnnotationLine.LineTypeEnum.Line));
			InputManagerInterface.RegisterInteraction("AddArrow", pKey => new AddLine(pKey, AnnotationLine.LineTypeEnum.Arrow));
			InputManagerInterface.RegisterInteraction("AddLeaderLine", pKey => new AddLine(pKey, AnnotationLine.LineTypeEnum.LeaderLine));
			InputManagerInterface.RegisterInteraction("AddFreeText", pKey => new AddFreeText(pKey, AnnotationFreeText.FreeTextTypeEnu.FreeText));
			InputManagerInterface.RegisterInteraction("AddCallout", pKey => new AddFreeText(pKey, AnnotationFreeText.FreeTextTypeEnu.Callout));
			InputManagerInterface.RegisterInteraction("AddTypewriter", pKey => new AddFreeText(pKey, AnnotationFreeText.FreeTextTypeEnu.Typewriter));
			InputManagerInterface.RegisterInteraction ("AddInk", pKey => new AddInkTablet(pKey, false));
			InputManagerInterface.RegisterInteraction("AddSignature", pKey => ((IPlatformCommonFactory)Redline.Factory).CreateAddSignature(pKey));
			InputManagerInterface.RegisterInteraction("AddFileAttachment", pKey => ((IPlatformCommonFactory)Redline.Factory).CreateAddFileAttachment(pKey));
			InputManagerInterface.RegisterInteraction("AddInkHighlight", pKey => new AddInkTablet(pKey, true));
		
			InputManagerInterface.RegisterInteraction ("MeasureArea", pKey => new MeasureArea (pKey, false, measurementContext, setMeasurementsInteractor));
            InputManagerInterface.RegisterInteraction("MeasureVolume", pKey => new MeasureArea(pKey, true, measurementContext, setMeasurementsInteractor));
            InputManagerInterface.RegisterInteraction("MeasureLength", pKey => new MeasureLength(pKey, measurementContext, setMeasurementsInteractor));
            InputManagerInterface.RegisterInteraction("MeasurePerimeter", pKey => new MeasurePerimeter(pKey, measurementContext, setMeasurementsInteractor));
            InputManagerInterface.RegisterInteraction("MeasureCount", pKey => new MeasureCount(pKey, measurementContext, setMeasurementsInteractor));
            InputManagerInterface.RegisterInteraction("MeasureRadius", pKey => new MeasureRadius(pKey, measurementContext, setMeasurementsInteractor));
			// ActiveDocumentContext is read inside the lambda, so each new cutout interaction gets
			// the context active at the moment it is created, not the one active during
			// registration.
			InputManagerInterface.RegisterInteraction ("MeasureAreaCutout", pKey => new MeasureAreaCutout (pKey, ActiveDocumentContext,Redline.Core.BatchAnnotationManager,ApplePreferences.Keg, PDFFactory.Worker.GetEvents().GetEvent<EventsCore.DocumentContextSwitch>()));

			InputManagerInterface.RegisterInteraction ("SelectLasso", (pKey) => new SelectLasso (pKey));
			InputManagerInterface.RegisterInteraction("AddText", pKey => new AddNote(pKey));
			InputManagerInterface.RegisterInteraction("AddBBImage", pKey => new AddBBImage(pKey));
			InputManagerInterface.RegisterInteraction("MyToolChest", pKey => new AddMyToolChest(pKey));

			InputManagerInterface.RegisterInteraction("SelectSnapshot", pKey => new SelectSnapshot(pKey));
			InputManagerInterface.RegisterInteraction("SelectRectangle", pKey => new SelectRectangle(pKey));
			InputManagerInterface.RegisterInteraction("AddUnderline", pKey => new AddTextMarkup(pKey, AnnotationTypeEnu.Underline));
			InputManagerInterface.RegisterInteraction("AddSquiggly", pKey => new AddTextMarkup(pKey, AnnotationTypeEnu.Squiggly));
			InputManagerInterface.RegisterInteraction("AddStrikeOut", pKey => new AddTextMarkup(pKey, AnnotationTypeEnu.StrikeOut));
			InputManagerInterface.RegisterInteraction("ReviewText", pKey => new ReviewText(pKey));
			InputManagerInterface.RegisterInteraction("MeasureCalibrate", pKey => new MeasureCalibrate(pKey));
			InputManagerInterface.RegisterInteraction ("SelectText", pKey => new SelectText (pKey));
			// Erase and cut share one class; the boolean chooses cut. RefreshDocumentDisplay is
			// passed as a delegate, so the subclass's override is the one called.
			InputManagerInterface.RegisterInteraction ("EraseContent", pKey => new EraseContent (pKey, false, this.InputManagerInterface, this.Pasteboard, Redline.Core.Documents, this.ActiveDocumentContext, this.RefreshDocumentDisplay, PDFFactory.Worker.GetEvents()));
			InputManagerInterface.RegisterInteraction("CutContent", pKey => new EraseContent (pKey, true, this.InputManagerInterface, this.Pasteboard, Redline.Core.Documents, this.ActiveDocumentContext, this.RefreshDocumentDisplay, PDFFactory.Worker.GetEvents ()));
			InputManagerInterface.RegisterInteraction ("AddLink", pKey => new AddLink (pKey));
			InputManagerInterface.RegisterInteraction ("EditLink", pKey => new EditLink (pKey));
			InputManagerInterface.RegisterInteraction ("GetRectangle", pKey => new GetPDFRectangle (pKey));
			InputManagerInterface.RegisterInteraction ("GetPoints", pKey => new GetPDFPoints (pKey));
			InputManagerInterface.RegisterInteraction ("EditComboBoxContent", (pKey) => new EditFormComboBoxFieldContent (pKey));
			InputManagerInterface.RegisterInteraction ("EditListBoxContent", (pKey) => new EditFormListBoxContent (pKey));
			InputManagerInterface.RegisterInteraction ("AddLeader", pKey => new AddLeader (pKey));
			InputManagerInterface.RegisterInteraction ("AddStamp", pKey => new AddStamp (pKey));
            if (OnAfterInteractionsRegistered != null)
                OnAfterInteractionsRegistered();
		}

		/// <summary>
		/// Returns null when there is no active context; otherwise it builds a text markup of the
		/// given type over the active page's selected text, styled from pTempAnnotation or from
		/// defaults, or returns null if nothing is selected. With pRefresh it also deselects text
		/// through the current interaction, and a SelectText interaction always has its selection
		/// start cleared.
		/// </summary>
		public AnnotationTextMarkup BuildTextMarkupFromSelectedText (AnnotationTypeEnu pAnnotationType, AnnotationMarkup pTempAnnotation, bool pCopySelectedText, bool pRefresh)
		{
			IDocumentContext context = ActiveDocumentContext;
			if (context == null)
			{
				return null;
			}

			Page pPage = context.ActivePage;
			PDFTextData pTextData = pPage.TextData;

			String pSelectedText = null;
			if (pCopySelectedText)
			{
				pSelectedText = TextManager.SelectedText;
				if (pSelectedText != null)
				{
					// Windows line breaks become a single carriage return, so "a\r\nb" is stored
					// as "a\rb" in Contents.
					pSelectedText = pSelectedText.Replace("\r\n", "\r");
				}
			}

			if (pRefresh)
				pTextData.ClearTextSelectedFlag();

			AnnotationTextMarkup pNewAnnotation = null;
			System.Collections.Generic.List<PDFTextSelectionMetric> sels = pTextData.GetSelectedTextMetrics();
			// With no selected text metrics no annotation is added, but the deselection and
			// selection start clearing below still run.
			if (sels.Count > 0)
			{
				pNewAnnotation = pPage.Annotations.Add (pAnnotationType) as AnnotationTextMarkup;

				if (pTempAnnotation != null)
				{
					// Only an annotation of exactly the same runtime type has all its data copied;
					// any other template contributes just its color, opacity and subject.
					if (pTempAnnotation.GetType () == pNewAnnotation.GetType ())
					{
						pNewAnnotation.SetData (pTempAnnotation.GetData (false), false, false);
					}
					else
					{
						pNewAnnotation.Color = pTempAnnotation.Color;
						pNewAnnotation.Opacity = pTempAnnotation.Opacity;
						pNewAnnotation.Subject = pTempAnnotation.Subject;
					}
				}
				else
				{
					pNewAnnotation.Color = pNewAnnotation.DefaultTextColor;
					pNewAnnotation.SetSubject ();
				}

				// Each selection metric, usually one per selected run, adds one quad point to the
				// new annotation.
				foreach (PDFTextSelectionMetric sel in sels)
					pNewAnnotation.AddQuadPoint (sel.StartPoint, sel.EndPoint, sel.Ascent, sel.Descent);

				if (!string.IsNullOrEmpty (pSelectedText))
				{
					pNewAnnotation.Contents = pSelectedText;
				}

				pNewAnnotation.Rebuild ();
			}

			if (pRefresh)
			{
				InputManagerInterface.CurrentInteraction.DeselectAllText (false, true);
			}

			SelectText oSelectText = InputManagerInterface.CurrentInteraction as SelectText;
			if (oSelectText != null)
			{
				oSelectText.SelectionStartNodeClear ();
			}
			return pNewAnnotation;
		}

		/// <summary>
		/// Leaves an add-annotation mode for the default interaction; other interactions are left
		/// in place.
		/// </summary>
		public void ProcessSelectAll ()
		{
			if (InputManagerInterface.CurrentInteraction is IAddAnnotation)
				InputManagerInterface.SetDefaultInteraction ();
		}

		/// <summary>
		/// Refreshes measurements only when pDocument is the active one. The active context must
		/// not be null here.
		/// </summary>
		public void RefreshDocument (Document pDocument, bool pClearSearchResults)
		{
			IDocumentContext context = ActiveDocumentContext;
			if (pDocument == context.Document)
			{
				MeasurementManager.RefreshPage (context.ActivePage);
			}
		}

		#endregion

		#region "Protected Routines"

		/// <summary>
		/// Must run after the constructor, since it resolves the measurement objects from the
		/// container filled there. The MeasurementManager is built from the same shared instances
		/// that RegisterInteractions passes to the measurement tools.
		/// </summary>
		public virtual void OnInitialize ()
		{
			m_oDefaultsManager = new DefaultsManager ();

            MarkupPreferenceManager = new MarkupListPreferenceManager();
            // The markups list follows the documents from the start: it fills when one becomes active.
            m_oMarkupList = m_oMarkupList ?? new MarkupList (IgnoreSavedColumnWidthForSpecialCases);

            var measurementContext = m_oMeasureTotalsDIContainer.Resolve<IMeasurementContext>();
            var selectedMeasurementsContext = m_oMeasureTotalsDIContainer.Resolve<ISelectedMeasurementsContext>();
            var measurementTotalsModel = m_oMeasureTotalsDIContainer.Resolve<MeasurementTotalsModel>();
            var setMeasurementsInteractor = m_oMeasureTotalsDIContainer.Resolve<ISetMeasurementInteractor>();

            m_oMeasurementManager = new MeasurementManager(new DefaultRegionInfo(), measurementContext,
                selectedMeasurementsContext, measurementTotalsModel, setMeasurementsInteractor);
		}

		public void ActivateDocument (Document pDocument)
		{
			ActivateDocument (pDocument, false);
		}

		/// <summary>
		/// In an add-annotation mode, the temporary annotation comes from the active tool chest
		/// item in properties mode, or else from the defaults for this interaction name; it is then
		/// rebuilt and any active annotation is cleared. Modes that do not support temporary
		/// annotations clear the list.
		/// </summary>
		public void ProcessInteractionModeSwitch(string pInteraction)
		{
			IAddAnnotation annotationInteraction = InputManagerInterface.CurrentInteraction as IAddAnnotation;
			if (annotationInteraction != null)
			{
				ToolChest.ToolChest oToolChest = ToolChest;
				if (oToolChest.IsPropertiesMode)
				{
					ToolChestItem item = oToolChest.ActiveItem;
					if (item != null)
					{
						// With properties mode on but no active item, TempAnnotation keeps its
						// previous value before BuildTempAnnotation runs.
						Redline.Core.TempAnnotation = item.PrimaryAnnotation;
					}
				}
				else
				{
					Redline.Core.TempAnnotation = DefaultsManager.GetDefaultAnnotation (pInteraction);
				}

				annotationInteraction.BuildTempAnnotation ();
				IDocumentContext docContext = ActiveDocumentContext;
				if (docContext != null) {
					docContext.ActiveAnnotation = null;
					InputManagerInterface.CurrentInputAnnotation = null;
				}
			}
			else if (!InputManagerInterface.CurrentInteraction.SupportsTempAnnotations)
			{
				Redline.Core.TempAnnotations.Clear ();
			}
		}

		public string RenamePhoto (AnnotationMarkup pAnnMarkup)
		{
			//Photos can't exist with the same name as another file attachment in the markup.

			string photoName = pAnnMarkup.Subject;
			var vNum = 0;
            var vNameFormat = pAnnMarkup.Subject + " - {0}";
		    // Names are compared without extensions and case-sensitively. For subject "Photo" with
		    // attachments "Photo.jpg" and "Photo - 0.png", "Photo" collides and becomes "Photo -
		    // 0", which also collides and becomes "Photo - 1"; that name is returned.
		    while (
		    	pAnnMarkup.Attachments.Any(
		    		fileAttachment =>
		    			Path.GetFileNameWithoutExtension(fileAttachment.FileName) ==
		    			Path.GetFileNameWithoutExtension(photoName)))
		    {
		        photoName = String.Format (vNameFormat, vNum);
		        vNum++;
		    }

			//We are deleting all temp jpegs that have our new filename (These exist from previous camera attempts)
			var oAllStackDirs = Directory.GetDirectories (pAnnMarkup.Document.GetTempFolder (true).DirectoryPath);

			foreach (var sPotentialPath in oAllStackDirs)
			{
				// A name containing a slash or backslash is never used to build a path, so
				// deletion only targets a file named directly inside each temp subfolder.
				if (photoName.IndexOfAny (new [] { '/', '\\' }) < 0 && File.Exists (sPotentialPath + "/" + photoName + ".jpg"))
				{
					//We delete if already there.
					PDFUtil.Report.MsgSilent ("Temp File " + sPotentialPath + "/" + photoName + ".jpg" + " is being deleted.");
					File.Delete (sPotentialPath + "/" + photoName + ".jpg");
				}
			}
			return photoName;
		}

		/// <summary>
		/// OnSelected is subscribed before the camera is shown, and the suggested photo name comes
		/// from RenamePhoto, which also clears stale temp files with that name.
		/// </summary>
		public void AttachMediaFromCameraToMarkup (IDocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, Action pOnSuccess, Action pOnClose)
		{
			ICameraPolicy oCamera = (Redline.Factory as IPlatformCommonFactory).GetCamera(new BBRectangleF(0, 0, 0, 0));
			oCamera.OnSelected += (pFileName) =>
			{
				PDFUtil.Report.MsgSilent ("This is the filenam: " + pFileName);
				AttachMediaFromFileToMarkup(pDocumentContext, pAnnMarkup, pOnSuccess, pOnClose, pFileName);
			};
			var photoName = RenamePhoto (pAnnMarkup);
			oCamera.ShowCamera (photoName);
		}

		public void PresentCaptureViewer (IDocumentCanvasCore pDocumentCanvas, AnnotationMarkup pAnnMarkup)
		{
			var oPlatformFactory = Redline.Factory as IPlatformCommonFactory;
			oPlatformFactory.PresentViewer (pDocumentCanvas, pAnnMarkup);
		}

		/// <summary>
		/// Attaches the file inside a batch named "Capture", then deletes the source file, ignoring
		/// delete errors. The batch is ended and pOnSuccess runs from a finally block, so both
		/// happen whether or not the attach steps complete; pOnClose always runs last.
		/// </summary>
		public void AttachMediaFromFileToMarkup (IDocumentContext pDocumentContext,AnnotationMarkup pAnnMarkup, Action pOnSuccess, Action pOnClose, string pFileName)
		{
			try
			{
				try
				{
					PDFUtil.Report.MsgSilent ("File name: " + pFileName);
					Redline.Core.BatchAnnotationManager.Begin (pDocumentContext.Document, "Capture");
					pAnnMarkup.Edit ();
					var bDeleteFile = true;

					var path = pFileName;

					pAnnMarkup.AddAttachment (path);

					try
					{
						if (bDeleteFile)
							File.Delete (path);
					}
					catch
					{ }

					pAnnMarkup.Rebuild ();
				}
				finally
				{
					Redline.Core.BatchAnnotationManager.End (pDocumentContext.Document);

					if (pOnSuccess != null)
					{
						pOnSuccess ();
					}
				}
			}
			finally
			{
				if (pOnClose != null)
				{
					pOnClose ();
				}
			}
		}

		/// <summary>
		/// Selects every markup and turns on every flatten category listed here, including groups,
		/// form fields and Cloud9, for flattening a whole document.
		/// </summary>
		public FlattenMarkupOptions GetMeltMarkupOptions (Document pDoc)
		{
			FlattenMarkupOptions oMeltMarkupOptions = new FlattenMarkupOptions (pDoc.Documents, true);
			oMeltMarkupOptions.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.All;
			oMeltMarkupOptions.FlattenCircle = true;
			oMeltMarkupOptions.FlattenFileAttachment = true;
			oMeltMarkupOptions.FlattenFlag = true;
			oMeltMarkupOptions.FlattenFreeText = true;
			oMeltMarkupOptions.FlattenBBImage = true;
			oMeltMarkupOptions.FlattenInk = true;
			oMeltMarkupOptions.FlattenLine = true;
			oMeltMarkupOptions.FlattenMeasureArea = true;
			oMeltMarkupOptions.FlattenPolygon = true;
			oMeltMarkupOptions.FlattenPolyLine = true;
			oMeltMarkupOptions.FlattenSquare = true;
			oMeltMarkupOptions.FlattenTextNote = true;
			oMeltMarkupOptions.FlattenGroups = true;
			oMeltMarkupOptions.FlattenTextStamp = true;
			oMeltMarkupOptions.FlattenSnapshot = true;
			oMeltMarkupOptions.FlattenTextMarkup = true;
			oMeltMarkupOptions.FlattenCloud9 = true;
			oMeltMarkupOptions.FlattenFormFields = true;
			return oMeltMarkupOptions;
		}

		/// <summary>
		/// Collects the index of every page and flattens or unflattens all of them with the full
		/// option set.
		/// </summary>
		public bool ApplyFlattenMarkups (Document pDoc, bool pFlatten = true)
		{
			List<int> oPages = new List<int> ();
			foreach (var page in pDoc.DocCatalog.Pages)
				oPages.Add (page.Index);
			return ApplyFlattenMarkups (pDoc, oPages, pFlatten);
		}

		/// <summary>
		/// Uses the full option set with progress id -1, no layer creation and no popup properties.
		/// </summary>
		public bool ApplyFlattenMarkups (Document pDoc, List<int> pPages, bool pFlatten = true)
		{
			var oMeltMarkupOptions = GetMeltMarkupOptions (pDoc);
			return ApplyFlattenMarkups (pDoc, pPages, -1, oMeltMarkupOptions, pFlatten, false, false, null, false);
		}

		/// <summary>
		/// For selected markups the page list is replaced by the pages holding the active
		/// annotations. When flattening, pages are widened so every markup tied to the same
		/// sequence is flattened too. All pages are then processed inside one transaction, and the
		/// markup list is rebuilt afterwards. Any exception shows an error alert on the main thread
		/// and returns false.
		/// </summary>
		public bool ApplyFlattenMarkups (Document pDoc, List<int> pages, int pProgressID, FlattenMarkupOptions pMeltMarkupOptions, bool pFlattening, bool pCreateLayer, bool pShowPropertiesInPopup = false, System.Collections.Generic.Dictionary<string, FlattenMarkupPopupPropertiyItem> pProperties = null, bool pIncludePopupLayerOption = false)
		{
			//Actuall process flatten/unflatten documen
			try
			{
				if (pDoc == null)
					return false;
				var oPageToForceProcess = new HashSet<int> ();
				// A document with no context leaves SelectedAnnots null and the page list empty.
				if (pFlattening && pMeltMarkupOptions.MarkupSet == FlattenMarkupOptions.MarkupSetEnum.SelectedMarkups)
				{
					// if flatten selected markups, collect to-be-flatten pages and force to load those pages
					// ProcessPages function requires to load all annotations
					pMeltMarkupOptions.SelectedAnnots = null;
					DocumentContext dctx = FindDocumentContext (pDoc);
					if (dctx != null)
					{
						pMeltMarkupOptions.SelectedAnnots = dctx.ActiveAnnotations;
						foreach (var ann in dctx.ActiveAnnotations)
							if (!oPageToForceProcess.Contains (ann.Page.Index))
								oPageToForceProcess.Add (ann.Page.Index);
					}
					// Distinct pages in ascending order: active annotations on pages 4, 1 and 4
					// give [1, 4].
					pages = new List<int> (oPageToForceProcess);
					pages.Sort ();
				}

				// Only markups the options would flatten contribute their sequence instance ids; a
				// HashSet keeps each id once.
				if (pFlattening)
				{
					// if markup sequence has link to form field, also need flatten this form field.
					// if this form radio button will be generated in flatten page, there will be
					// 2 fields exists with same name but different color!
					var oFFToBeFlatten = new HashSet<string> ();
					for (int i = 0; i < pages.Count; i++)
					{
						var oPage = pDoc.DocCatalog.Pages [pages [i]];
						oPage.Annotations.Load (false, true);
						foreach (var oAnn in oPage.Annotations)
						{
							if (pMeltMarkupOptions.CheckAnnotation (oAnn, null))
							{
								AnnotationMarkup oAM = oAnn as AnnotationMarkup;
								if (oAM != null)
								{
									BSISequenceItem oSequenceItem = oAM.Sequence;
									if (oSequenceItem != null && !oFFToBeFlatten.Contains (oSequenceItem.InstanceID))
									{
										oFFToBeFlatten.Add (oSequenceItem.InstanceID);
									}
								}
							}
						}
					}

					// if any sequence link exists, also flatten the markups(freetext) and form fields connected to sequence
					if (oFFToBeFlatten.Count > 0)
					{
						// add all sequence linked markups to on flatten page, but not the field :(
						oPageToForceProcess = new HashSet<int> (pages);
						// Every page of the document is scanned, and a page is added when any of
						// its markups belongs to a collected sequence, so the final list can
						// include pages beyond those requested.
						pMeltMarkupOptions.Sequences = oFFToBeFlatten;
						foreach (var oPage in pDoc.DocCatalog.Pages)
						{
							bool bExist = false;
							foreach (var oAnn in oPage.Annotations)
							{
								AnnotationFreeText oFT = oAnn as AnnotationFreeText;
								AnnotationMarkup oAM = oAnn as AnnotationMarkup;
								if (oAM != null)
								{
									BSISequenceItem oSequenceItem = oAM.Sequence;
									if (oSequenceItem != null && oFFToBeFlatten.Contains(oSequenceItem.InstanceID))
									{
										bExist = true;
										break;
									}
								}
							}
							if (bExist)
							{
								if (!oPageToForceProcess.Contains (oPage.Index))
								{
									oPageToForceProcess.Add (oPage.Index);
								}
							}
						}

						pages = new List<int> (oPageToForceProcess);
						pages.Sort ();
					}
				}

				string sProcessName = pFlattening ? Mirilix.Apple.Resources.Resources.FlattenMarkups : Mirilix.Apple.Resources.Resources.StrUnflattenMarkups;
				// One transaction covers all pages, so the whole flatten or unflatten is recorded
				// under a single name.
				var oTransaction = pDoc.TransactionStart (sProcessName, DocTransRebuildEnum.All, null);
				try
				{
					for (int i = 0; i < pages.Count; i++)
					{
						if (!this.UserCancel)
						{
							if (pFlattening)
							{
								pDoc.DocCatalog.Pages [pages [i]].FlattenMarkups (pMeltMarkupOptions, true, pProgressID, pCreateLayer, null, new FlattenMarkupPopup (pShowPropertiesInPopup, pProperties, pIncludePopupLayerOption, null));
							}
							else
							{
								// After unflattening, the page's annotations are reloaded so the
								// restored markups appear in its collection.
								pDoc.DocCatalog.Pages [pages [i]].UnFlattenMarkups (pProgressID, true, null);
								pDoc.DocCatalog.Pages [pages [i]].Annotations.Load (false, true);
							}
						}
					}
				}
				finally
				{
					// The transaction is ended and the markup list rebuilt only when UserCancel is
					// not set.
					if (!this.UserCancel)
					{
						pDoc.TransactionEnd ();
						this.MarkupList.RebuildMarkupList ();
					}
				}
				return !this.UserCancel;
			}
			catch (Exception e)
			{
				MainThreadInvoker.ExecuteOnMainThread (() => this.ShowErrorAlert ("Flatten Error", e.Message), false);
				return false;
			}
		}

		/// <summary>
		/// Needs an active context, a SelectText interaction and a cursor character; otherwise it
		/// returns null. It adds a caret at the text cursor and, when text is selected, groups it
		/// with a strike-out over the selection and marks the caret as a replacement.
		/// </summary>
		public AnnotationMarkup InsertOrReplaceText (bool pWrapInTransaction, bool pDoViewRefresh)
		{
			IDocumentContext context = ActiveDocumentContext;
			if (context == null)
			{
				return null;
			}
			SelectText oInteraction = InputManagerInterface.CurrentInteraction as SelectText;
			if (oInteraction == null)
				return null;

			Page pPage = context.ActivePage;
			PDFTextData pTextData = pPage.TextData;
			bool pTextSelected = this.TextManager.IsTextSelected ();

			PDFTextChar pCursorNode = oInteraction.CursorNode;
			PDFTextChar pSelectionStartNode = oInteraction.SelectionStartNode;
			bool pPhantomCursor = oInteraction.PhantomCursor;
			bool pPhantomSelectionStart = oInteraction.PhantomSelectionStart;

			if (pCursorNode == null)
				return null;

			if (pTextSelected)
			{
				pTextData.ClearTextSelectedFlag ();
				// With a selection, CompareOrder of the selection start against the cursor decides
				// the anchor. After moves the anchor to the selection-start character with its own
				// phantom flag; Before keeps the cursor character but sets the phantom flag; any
				// other result leaves both unchanged.
				switch (pTextData.CompareOrder (pSelectionStartNode, pCursorNode))
				{
					case PDFTextData.CharacterOrderEnum.After:
						pCursorNode = oInteraction.SelectionStartNode;
						pPhantomCursor = pPhantomSelectionStart;
						break;
					case PDFTextData.CharacterOrderEnum.Before:
						pPhantomCursor = true;
						break;
				}
			}

			// GetCursor returns the two end points of the cursor line: the caret is anchored at
			// the second point and its height is the distance between them.
			BBPointF[] ptbcf = pCursorNode.GetCursor (pPhantomCursor);
			BBPointF pAnchorPoint = ptbcf [1];
			float pHeight = GraphicUtil.LineLength (ptbcf [0], ptbcf [1]);

			AnnotationCaret pNewAnnotation;
			try
			{
				// With pWrapInTransaction, the caret and any strike-out are created, grouped and
				// rebuilt inside one batch, which the finally block ends even on failure.
				if (pWrapInTransaction)
					Redline.Core.BatchAnnotationManager.Begin (pPage.Document, "Review Text");

				pNewAnnotation = pPage.Annotations.Add (AnnotationTypeEnu.Caret) as AnnotationCaret;
				pNewAnnotation.Color = pNewAnnotation.DefaultTextColor;
				pNewAnnotation.SetCaret (pAnchorPoint, pHeight);
				pNewAnnotation.Rebuild ();

				if (pTextSelected)
				{
					// create a markup on selected text, later group together and
					// make caret be parent of strikeout, so that resume sequence on streikout will
					// move sequence to caret
					var oStrikeOutAnno = this.BuildTextMarkupFromSelectedText (
						                     AnnotationTypeEnu.StrikeOut, pNewAnnotation, false, false) as AnnotationStrikeOut;
					// The caret serves as the strike-out's template; being a different type, only
					// its color, opacity and subject are copied. pRefresh is false, so selection
					// flags stay as they are until the DeselectAllText call below.
					var oNewGroupAnns = new List <Annotation> ();
					oNewGroupAnns.Add (pNewAnnotation);
					// BuildTextMarkupFromSelectedText returns null when no selection metrics
					// remain, in which case the caret is grouped on its own.
					if (oStrikeOutAnno != null)
						oNewGroupAnns.Add (oStrikeOutAnno);
					Annotation.GroupAnnotations (oNewGroupAnns);

					pNewAnnotation.Edit ();
					pNewAnnotation.SetReplacement ();
					pNewAnnotation.Rebuild ();

					// force a refresh
					oInteraction.DeselectAllText (false, true);
					oInteraction.SelectionStartNodeClear ();
				}
			}
			finally
			{
				if (pWrapInTransaction)
					Redline.Core.BatchAnnotationManager.End (pPage.Document);
			}

			return pNewAnnotation;
		}

		/// <summary>
		/// Draws for the active document context; the overload below can target a different view.
		/// </summary>
		public void DrawViewports (Page pPage, APDFGraphics g)
		{
			DrawViewports (pPage, g, ActiveDocumentContext);
		}

		/// <summary>
		/// As above, for a view showing the given document context rather than the active one.
		/// </summary>
		public void DrawViewports (Page pPage, APDFGraphics g, IDocumentContext pDocumentContext)
		{
			// The graphics state is pushed before and popped after drawing, so clipping and
			// transforms set while painting viewports do not leak into later drawing.
			g.PushGS (GSCloneEnum.All);

		    var oCurrentInteraction = this.InputManagerInterface.CurrentInteraction;
			AnnotationMarkup oActiveAnnotation = pDocumentContext.ActiveAnnotation as AnnotationMarkup;
		    // Viewports are drawn only when the current interaction asks for them in the draw
		    // buffer, or when the active annotation is a measurement.
		    if (oCurrentInteraction.DrawViewportsInDrawBuffer || (oActiveAnnotation != null && oActiveAnnotation.IsMeasure))
	    	{
		        foreach (ViewPort v in pPage.ViewPorts)
		        {
					// Only geospatial viewports are painted; every other measure type is skipped.
					if(v.Measure.MeasureType!= Measure.MeasureTypeEnu.Geospatial)
						continue;
					PaintViewPort (g, v, pDocumentContext);
		        }
		    }

			g.PopGS ();
		}

		/// <summary>
		/// Fills the viewport's screen rectangle with the light selection color, then writes the
		/// viewport name and, one line lower, the measure's display ratio, both clipped to the
		/// rectangle.
		/// </summary>
		private void PaintViewPort(APDFGraphics pGraphics, ViewPort pViewPort, IDocumentContext pDocumentContext)
		{
			// PDF corners are converted to screen space, so the rectangle follows the current zoom
			// and scroll.
			BBPointF botLeft = pDocumentContext.DocumentCanvas.PDFToScreen(pViewPort.LowerLeftCorner);
			BBPointF topRight = pDocumentContext.DocumentCanvas.PDFToScreen(pViewPort.UpperRightCorner);
			using (var path = new PDFGraphicsPathCG())
			{
				path.AddLine(botLeft.X, botLeft.Y, topRight.X, botLeft.Y);
				path.AddLine(topRight.X, botLeft.Y, topRight.X, topRight.Y);
				path.AddLine(topRight.X, topRight.Y, botLeft.X, topRight.Y);
				path.AddLine(botLeft.X, topRight.Y, botLeft.X, botLeft.Y);

				IPDFBrush brush = pGraphics.CreateBrush(GraphicUtil.SELECT_COLOR_LIGHT);
				pGraphics.FillPath(brush, path);
				pGraphics.PushGS (GSCloneEnum.All);
				
				// Clipping inside a pushed state keeps the text within the viewport, and the
				// matching PopGS below drops the clip and transforms together.
				pGraphics.ClipPathIntersect(path);
				Mirilix.PDF.Fonts.Cache.FontItem.AFontItem font = PDFFactory.Worker.GetFontCache().Helvetica;
				AFont afont = font.Font;
				int fontSize = 12;

				BBRectangleF bounds = path.GetBounds();
				// The text origin sits 8 units right of the left edge and 8 plus the font size
				// below the top: for bounds at (100, 50) the first line starts at (108, 70).
				float xOffset = bounds.X + 8;
				float yOffset = bounds.Y + fontSize + 8;

				using (IPDFBrush brush1 = pGraphics.CreateBrush(BBColor.FromArgb(128, BBColor.Black)))
				{
					BBMatrix saveTransform = pGraphics.Transform;
					pGraphics.TranslateTransform(xOffset, yOffset);
					// After scaling by the font size, one unit equals one line height of 12 screen
					// units.
					pGraphics.ScaleTransform(fontSize, fontSize);

					string text = pViewPort.Name;
					if (!string.IsNullOrEmpty(text))
					{
						FontRenderer.DrawString(pGraphics, afont, brush1, text, fontSize);
					}

					pGraphics.TranslateTransform(0, 1.15f);
					text = pViewPort.Measure.DisplayRatio;
					if (!string.IsNullOrEmpty(text))
					{
						FontRenderer.DrawString(pGraphics, afont, brush1, text, fontSize);
					}
				}
				pGraphics.PopGS();

			}
		}

		/// <summary>
		/// Acts only when the result's document is the active one. Each result type first moves to
		/// the result's page and clears text selection, then either selects the matched characters
		/// and jumps to their bounds, makes a found annotation active, or focuses a found form
		/// widget, and finally refreshes the canvas.
		/// </summary>
		public virtual void SelectSearchResult(SearchResultModel pSearchResultModel)
		{
			var pSearchResult = pSearchResultModel.SearchResult;
			Document docToSearch = pSearchResult.Page.Document;
			IDocumentContext searchContext = ActiveDocumentContext;
			if (searchContext == null || searchContext.Document != docToSearch)
				return;
			if (pSearchResult.Page.Document == searchContext.Document)
			{
				if (pSearchResult is PDFTextResult)
				{
					searchContext.SetPage(pSearchResult.Page.Index, false);
					InputManagerInterface.DeselectAllText();
					if (pSearchResult is PDFTextResult)
					{
						PDFTextResult oTextResult = (PDFTextResult)pSearchResult;
						foreach (PDFTextChar pChar in oTextResult.Match)
						{
							pChar.Selected = true;
						}
					}

					searchContext.JumpToRectangle(pSearchResult.Page, pSearchResult.GetBounds(), false, true);
					(searchContext.DocumentCanvas as IDocumentCanvas).RefreshDisplay();
				}
				else if (pSearchResult is PDFAnnotationResult)
				{
					searchContext.SetPage(pSearchResult.Page.Index, false);
					InputManagerInterface.DeselectAllText();

					Annotation annotation = (pSearchResult as PDFAnnotationResult).Annotation;
					searchContext.JumpToMarkup(annotation);
					searchContext.ActiveAnnotation = annotation;

					(searchContext.DocumentCanvas as IDocumentCanvas).RefreshDisplay();
				}
				else if (pSearchResult is PDFFormFieldResult)
				{
					searchContext.SetPage(pSearchResult.Page.Index, false);
					InputManagerInterface.DeselectAllText();

					AnnotationWidget widget = (pSearchResult as PDFFormFieldResult).Widget;
					searchContext.JumpToMarkup (widget);
					searchContext.SetFocusedAnnotation (widget, false);

					(searchContext.DocumentCanvas as IDocumentCanvas).RefreshDisplay();
				}
			}
		}

		/// <summary>
		/// Uses only the first active annotation. A grouped child is replaced by its group parent,
		/// since the sequence is looked up on the parent, and the tool chest resumes that sequence
		/// when one exists.
		/// </summary>
		public void ResumeSequence ()
		{
			IDocumentContext oDocumentContext = ActiveDocumentContext;
			if (oDocumentContext == null)
				return;

			var oAnnotations = oDocumentContext.ActiveAnnotations;
			if (oAnnotations.Count == 0)
				return;

			var oAnnotation = oAnnotations [0] as AnnotationMarkup;
			if (oAnnotation == null)
				return;
			if (oAnnotation.IsGroupedChild)
				oAnnotation = oAnnotation.GroupParent as AnnotationMarkup;

			BSISequenceItem oSequenceItem = oAnnotation.Sequence;
			if (oSequenceItem != null)
			{
				this.ToolChest.SequenceResume (oSequenceItem ,oAnnotation);
			}
		}

		/// <summary>
		/// Uses the same child-to-parent step as ResumeSequence, so the answer matches what
		/// ResumeSequence would find for that annotation.
		/// </summary>
		public bool CanResumeSequence (Annotation pAnn)
		{
			var oAnnotation = pAnn as AnnotationMarkup;
			if (oAnnotation == null)
				return false;

			if (oAnnotation.IsGroupedChild)
				oAnnotation = oAnnotation.GroupParent as AnnotationMarkup;

			BSISequenceItem oSequenceItem = oAnnotation.Sequence;
			return oSequenceItem != null;
		}

		/// <summary>
		/// Errors from the delete are reported and the transaction is still ended. Page change
		/// subscribers are then told the active page index with the flag to change the active page.
		/// </summary>
		public void DeletePages(IDocumentContext pContext, List<int> pPages)
		{
			var pTransaction = pContext.Document.TransactionStart(Mirilix.Apple.Resources.Resources.StrDeletePages, DocTransRebuildEnum.All, null);
			try {
				pContext.Document.DocCatalog.Pages.Delete(pPages, false, false, true);
			} catch (Exception e) {
				PDFUtil.Report.Err(e);
			} finally {
				pContext.Document.TransactionEnd();
			}

			PagesChanged (pContext, pContext.ActivePageIndex, true);
		}

		/// <summary>
		/// Returns false when no document is active. The transaction is committed only when Move
		/// reports a change and is cancelled otherwise, but page change subscribers are notified in
		/// both cases. With pMoveOutlines the rebuild also covers outlines.
		/// </summary>
		public bool DocumentMovePages(int pToLocation, List<int> pSelectedPages, bool pMoveOutlines, bool pRefreshDisplay)
		{
			Document pDocument = ActiveDocument;
			if (pDocument == null)
			{
				return false;
			}

			DocTransRebuildEnum pEnum = DocTransRebuildEnum.All;
			if (pMoveOutlines)
			{
				pEnum |= DocTransRebuildEnum.Outlines;
			}

			bool bChanged = false;
			DocumentTransaction pTransaction = pDocument.TransactionStart(Mirilix.Apple.Resources.Resources.StrReorderPages, pEnum, null);
			try
			{
					bChanged = pDocument.DocCatalog.Pages.Move(pToLocation, pSelectedPages, pMoveOutlines);
			}
			finally
			{
				if (bChanged)
				{
					pDocument.TransactionEnd();
				}
				else
				{
					pDocument.TransactionCancel(false);
				}
			}

			PagesChanged(ActiveDocumentContext, ActiveDocumentContext.ActivePageIndex, true);

			if (pRefreshDisplay)
			{
				RefreshDisplay();
			}

			return bChanged;
		}

		/// <summary>
		/// These three progress and search hooks do nothing here; subclasses override them.
		/// </summary>
		public virtual void SetProgress(IDocumentContext pContext, ProgressModeEnu pProgressMode, int pProgress)
		{
		}
		public virtual void ResetProgress(IDocumentContext pDocumentContext)
		{
		}
		public virtual void UpdateSearchResultsPages(List<Page> pages)
		{
		}

		/// <summary>
		/// These alert methods forward straight to Alerter, which must already be assigned.
		/// </summary>
		public void PresentAlertViewYesNo(string pTitle, string pMessage, Action pCompletionAction)
		{
			Alerter.PresentAlertViewYesNo(pTitle, pMessage, pCompletionAction);
		}

		public void PresentAlertViewYesNoWithSuppression(string pTitle, string pMessage, Action pCompletionAction)
		{
			Alerter.PresentAlertViewYesNoWithSuppression(pTitle, pMessage, pCompletionAction);
		}

		public void ShowErrorAlert(string pTitle, string pMessage)
		{
			Alerter.ShowErrorAlert(pTitle, pMessage);
		}

		public void PresentAlertView(string pTitle, string pMessage, string pOkButtonTitle)
		{
			Alerter.PresentAlertView(pTitle, pMessage, pOkButtonTitle);
		}

		public void PresentConfirmationAlert(string pMessage,Action pYesAction)
		{
			Alerter.PresentConfirmationAlert(pMessage, pYesAction);
		}

		public bool PresentConfirmationAlert(string pMessage)
		{
			return Alerter.PresentConfirmationAlert(pMessage);
		}

		/// <summary>
		/// False here, so vector snapshots are off unless a subclass returns true.
		/// </summary>
		public virtual bool SupportsVectorSnapshot()
		{
			return false;
		}

		#endregion

		#region "Virtual Functions"

		/// <summary>
		/// Platform hooks each subclass must provide; several are used above, such as
		/// FindDocumentContext when flattening selected markups and RefreshDocumentDisplay passed
		/// to the erase interactions.
		/// </summary>
		public abstract void DoAnnotationPrimarySwitch (Annotation pAnnotation);
		public abstract void DoAnnotationsSwitch (List<Annotation> pAnnotations);

		public abstract PageLayoutEnum GetDefaultPageMode (Document pDocument);
		public abstract void RefreshDocumentDisplay ();

		public abstract void DrawString (APDFGraphics pGraphics, string pText, IBBFont pFont, BBRectangleF pRect, BBColor pColor);

		public abstract Mirilix.Framework.ICoreClassFactory GetFactory ();

		public abstract void DoDestination (Destination pDestination);

		public abstract void LaunchURL (string pURL);

        public abstract void RegisterTools();

		public abstract IDockTabs RegisterDockTabs();

		public abstract void ApplicationInitialize ();

		public abstract void ActivateDocument (Document pDocument, bool pFocus);

		public abstract void OpenCloudDocument (ACloudStorageDocument pCloudDocument, string fileName, string pTargetPath, ActionGoToR pActionGoToR, Action pCompletionAction = null);

		/// <summary>
		/// A fixed placeholder value unless a subclass overrides it.
		/// </summary>
		public virtual string SerialNumber {
			get
			{
				return "XXX-XXXX";
			}
		}

        /// <summary>
        /// Read when the markup list is first created, so an override must return its value before
        /// MarkupList or OnInitialize first runs.
        /// </summary>
        public virtual bool IgnoreSavedColumnWidthForSpecialCases
        {
            get
            {
                return false;
            }
        }

		public abstract void CheckInMarkupMode(Action pConfirmAction);
		public abstract void RecoverDocuments();

		public abstract void LoadCloudStorageServices ();

		public abstract HashSet<string> ValidExtensions();

		public abstract bool IsValidFileExtension(string pExt, HashSet<string> pExtensions);

		public abstract bool IsValidFileExtension(string pExt);

		public virtual void Email(List<string> pTo, List<string> pCC, List<string> pBCC, string pSubject, string pMsg, string pAttachment)
		{
		}

		public abstract void StartSpinner();

		public abstract void StopSpinner();

		public abstract void NextView ();

		public abstract void PreviousView ();

		public abstract void GetUserSelectedImage(BBRectangleF pPDFRect, HandlerString pCompletionAction);

		public abstract bool IsReader { get; }

		public abstract String Title { get; }

		public abstract String LogFileName { get; }

		public abstract String UserName { get; }

		public abstract IUndoManager UndoManager { get; }

		public abstract ApplicationType ApplicationType { get; }

		public abstract IFeatureManager FeatureManager { get; }

		public abstract String UserAgent { get; }

		public abstract CloudStorageAccessInfo CloudApiInfo { get; }

		public abstract IBundleManager BundleManager {  get; }

		public abstract ILogger Logger { get; }

		public abstract IMessenger Messenger { get; }
		
		/// <summary>
		/// Sizes in the platform's units, used by interactions for drawing, hit-testing and
		/// rotating control points.
		/// </summary>
		public abstract int ControlPointDisplayRadius { get; }

		public abstract int ControlPointSelectionRadius { get; }

		public abstract int ControlPointRotationStemLength { get; }

		public abstract int ClickBuffer { get; }

		public abstract void PresentToolSetImportedAlert();

		public abstract DocumentContext FindDocumentContext (Document pDocument);

		public abstract void RebuildBookmarksOutline (Mirilix.PDF.Outlines.Outline pOutline);

		public abstract bool DefaultSnapOrthogonal { get; }

		#endregion
	}
}

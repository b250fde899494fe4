/*
 * Builds the Mac preferences view model by creating seven preference entities and registering each
 * under a display name. For each entity the constructor follows one chain: entity, then its view
 * model, then the model behind it, then a box model that holds the editable values. Each box value
 * is then linked to the matching view model property through Binder.Bind, with this instance
 * passed as the first argument. The document view model is also kept in a property, and the
 * ViewModel property exposes this same instance to satisfy IView.
 */
using PlatformCommon.Preferences;
using Mirilix.PDF.User.Preferences;
using VeldaTix;
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common.Preferences
{
	public class PreferencesViewModelMac : PreferencesViewModel, IView<PreferencesViewModel>
	{
		#region Constructors

		/// <summary>
		/// All wiring happens here, one block per entity. Each block ends in an AddEntity call
		/// whose string names that entity. Every cast in the chain uses as, so a type that does not
		/// match gives null, and the next member access then throws NullReferenceException before
		/// that entity is registered.
		/// </summary>
		public PreferencesViewModelMac() : base()
		{
			#region Bindings

			// The snapshot box holds two flags, vector snapshots and markups in snapshots. Each
			// flag gets its own Bind call to the view model property with the same name.
			var snapshotEntity = new SnapshotPreferencesEntity();
			var snapshotViewModel = snapshotEntity.ViewModel as SnapshotPreferencesViewModel;
			// ThisModel comes from the generic base PreferencesPanelViewModel<T> and is typed as the
			// model interface, so it is cast on to the concrete model.
			var snapshotModel = snapshotViewModel.ThisModel as SnapshotPreferencesModel;
			var snapshotBox = snapshotModel.Box as SnapshotPreferencesBoxModel;

			// The type arguments are, in order: the owner, the source holding the value, the view
			// model, and the value type. Here the value type is bool.
			VeldaTix.Binder.Bind<PreferencesViewModelMac, SnapshotPreferencesBoxModel, SnapshotPreferencesViewModel, bool>(this, snapshotBox, snapshotViewModel, (SnapshotPreferencesBoxModel m) => m.TakeVectorSnapshots, (SnapshotPreferencesViewModel vm) => vm.TakeVectorSnapshots, null, null);

			VeldaTix.Binder.Bind<PreferencesViewModelMac, SnapshotPreferencesBoxModel, SnapshotPreferencesViewModel, bool>(this, snapshotBox, snapshotViewModel, (SnapshotPreferencesBoxModel m) => m.IncludeMarkupsInSnapshots, (SnapshotPreferencesViewModel vm) => vm.IncludeMarkupsInSnapshots, null, null);
			AddEntity("Snapshot", snapshotEntity);

			var fileAccessEntity = new FileAccessPreferencesEntity();
			var fileAccessViewModel = fileAccessEntity.ViewModel as FileAccessPreferencesViewModel;
			var fileAccessModel = fileAccessViewModel.ThisModel as FileAccessPreferencesModel;
			var fileAccessBox = fileAccessModel.Box as FileAccessPreferencesBoxModel;

			// The recent-files count is the only int value here that is bound straight from a box
			// property and not from a drop-down list.
			VeldaTix.Binder.Bind<PreferencesViewModelMac, FileAccessPreferencesBoxModel, FileAccessPreferencesViewModel, int>(this, fileAccessBox, fileAccessViewModel, (FileAccessPreferencesBoxModel m) => m.ItemsInRecentFiles, (FileAccessPreferencesViewModel vm) => vm.ItemsInRecentFiles, null, null);
			AddEntity("File Access", fileAccessEntity);

			// General and document use Mac-specific entity classes. The other entities use shared
			// classes.
			var generalEntity = new GeneralPreferencesEntityMac();
			var generalViewModel = generalEntity.ViewModel as GeneralPreferencesViewModel;
			var generalModel = generalViewModel.ThisModel as GeneralPreferencesModel;
			var generalBox = generalModel.Box as GeneralPreferencesBoxModel;

			VeldaTix.Binder.Bind<PreferencesViewModelMac, GeneralPreferencesBoxModel, GeneralPreferencesViewModel, bool>(this, generalBox, generalViewModel, (GeneralPreferencesBoxModel m) => m.SetAsDefaultPDFViewer, (GeneralPreferencesViewModel vm) => vm.SetAsDefaultPDFViewer, null, null);
			AddEntity("General", generalEntity);

			var documentEntity = new DocumentPreferencesEntityMac();
			// The cast result is stored in DocumentViewModel rather than a local, so code outside
			// the constructor can reach the document view model after setup.
			DocumentViewModel = documentEntity.ViewModel as DocumentPreferencesViewModel;
			var documentModel = DocumentViewModel.ThisModel as DocumentPreferencesModel;
			var documentBox = documentModel.Box as DocumentPreferencesBoxModel;

			// Drop-down lists are bound through their SelectedIndex, so the view model gets a
			// position rather than the item text. For example, choosing the third entry in the
			// page layout list sets PageLayout to 2. Single and continuous display follow the same
			// rule.
			VeldaTix.Binder.Bind<PreferencesViewModelMac, Mirilix.Tabs.Properties.IDropDownList, DocumentPreferencesViewModel, int>(this, documentBox.PageLayout, DocumentViewModel, l => (l).SelectedIndex, vm => vm.PageLayout, null, null);
			VeldaTix.Binder.Bind<PreferencesViewModelMac, Mirilix.Tabs.Properties.IDropDownList, DocumentPreferencesViewModel, int>(this, documentBox.SingleDisplay, DocumentViewModel, l => (l).SelectedIndex, vm => vm.SingleDisplay, null, null);
			VeldaTix.Binder.Bind<PreferencesViewModelMac, Mirilix.Tabs.Properties.IDropDownList, DocumentPreferencesViewModel, int>(this, documentBox.ContinuousDisplay, DocumentViewModel, l => (l).SelectedIndex, vm => vm.ContinuousDisplay, null, null);
			AddEntity("Document", documentEntity);

			var unitsEntity = new UnitsPreferencesEntity();
			var unitsVM = unitsEntity.ViewModel as UnitsPreferencesViewModel;
			var unitsModel = unitsVM.ThisModel as UnitsPreferencesModel;
			var unitsBox = unitsModel.UnitsBox as UnitsBoxModel;

			VeldaTix.Binder.Bind<PreferencesViewModelMac, Mirilix.Tabs.Properties.IDropDownList, UnitsPreferencesViewModel, int>(this, unitsBox.Units, unitsVM, m => m.SelectedIndex, vm => vm.SelectedUnits, null, null);
			AddEntity("Units", unitsEntity);

			var navigationEntity = new NavigationPreferencesEntity();
			var navigationViewModel = navigationEntity.ViewModel as NavigationPreferencesViewModel;
			var navigationModel = navigationViewModel.ThisModel as NavigationPreferencesModel;
			// The navigation model exposes its box through MouseWheel rather than Box. Sensitivity
			// is bound as an int and the zoom reversal as a bool.
			var mouseWheelBox = navigationModel.MouseWheel as NavigationPreferencesMouseWheelBoxModel;

			VeldaTix.Binder.Bind<PreferencesViewModelMac, NavigationPreferencesMouseWheelBoxModel, NavigationPreferencesViewModel, int>(this, mouseWheelBox, navigationViewModel, m => m.Sensitivity, vm => vm.Sensitivity, null, null);
			VeldaTix.Binder.Bind<PreferencesViewModelMac, NavigationPreferencesMouseWheelBoxModel, NavigationPreferencesViewModel, bool>(this, mouseWheelBox, navigationViewModel, (NavigationPreferencesMouseWheelBoxModel m) => m.ReverseMouseWheelWhenZooming, (NavigationPreferencesViewModel vm) => vm.ReverseMouseWheelWhenZooming, null, null);
			AddEntity("Navigation", navigationEntity);

			var cameraEntity = new CameraPreferencesEntity();
			var cameraVM = cameraEntity.ViewModel as CameraPreferencesViewModel;
			var cameraModel = cameraVM.ThisModel as CameraPreferencesModel;
			var cameraBox = cameraModel.CameraBox as CameraBoxModel;

			VeldaTix.Binder.Bind<PreferencesViewModelMac, Mirilix.Tabs.Properties.IDropDownList, CameraPreferencesViewModel, int>(this, cameraBox.PhotoResolution, cameraVM, m => m.SelectedIndex, vm => vm.PhotoResolution, null, null);
			VeldaTix.Binder.Bind<PreferencesViewModelMac, Mirilix.Tabs.Properties.IDropDownList, CameraPreferencesViewModel, int>(this, cameraBox.VideoResolution, cameraVM, m => m.SelectedIndex, vm => vm.VideoResolution, null, null);

			// The camera entity draws on two boxes, CameraBox and ImageFromFileBox. All three
			// resolution indexes end up on the one camera view model before the entity is
			// registered.
			var imageFromFileBox = cameraModel.ImageFromFileBox as ImageFromFileBoxModel;
			VeldaTix.Binder.Bind<PreferencesViewModelMac, Mirilix.Tabs.Properties.IDropDownList, CameraPreferencesViewModel, int>(this, imageFromFileBox.ImageResolution, cameraVM, m => m.SelectedIndex, vm => vm.ImageResolution, null, null);
			AddEntity("Camera", cameraEntity);

			#endregion
		}

		#endregion

		#region Properties

		/// <summary>
		/// Set once in the constructor and read-only from outside the class.
		/// </summary>
		public DocumentPreferencesViewModel DocumentViewModel { get; private set; }

		/// <summary>
		/// The getter always returns this instance, and the setter discards any value assigned to
		/// it. The view and its view model therefore stay the same object.
		/// </summary>
		public PreferencesViewModel ViewModel { get => this; set {  } }

		#endregion
	}

}

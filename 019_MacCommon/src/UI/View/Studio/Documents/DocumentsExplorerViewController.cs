/*
 * Builds the documents explorer screen. In ViewDidLoad it adds the action menu, layouts switcher
 * and layouts action menu as child controllers, then lays them out in a 35-point strip next to a
 * search field, above the content view. It also binds the controller and its view to the data
 * context and applies the color theme. The two overrides pick a controller for each explorer
 * state, one for the thumbnail layout and one for the details layout. Loading, Error, CombineFiles
 * and any other state yield null.
 */
using AppKit;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio.Documents
{
	/// <summary>
	/// Register exposes the class to the Objective-C runtime under this name, so a nib or
	/// storyboard can create it by that name.
	/// </summary>
	[Register("DocumentsExplorerViewController")]
	public class DocumentsExplorerViewController : ExplorerViewController
	{
		public DocumentsExplorerViewController() : base()
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			// Adding the child controllers before their views are placed lets them take part in
			// this controller's view lifecycle.
			AddChildViewController(ActionMenuController);
			AddChildViewController(LayoutsController);
			AddChildViewController(LayoutsActionMenuController);

			// Height of the top strip. The menus and layouts switcher are this tall, the search
			// field is centered in it, and the content view starts 5 points below it.
			var offset = 35f;

			var actionMenu = ActionMenuController.View;
			var layouts = LayoutsController.View;
			// Autoresizing masks are turned off for every placed view so only the constraints
			// below position them; generated mask constraints would conflict with them.
			ContentView.TranslatesAutoresizingMaskIntoConstraints = false;
			SearchField.TranslatesAutoresizingMaskIntoConstraints = false;
			actionMenu.TranslatesAutoresizingMaskIntoConstraints = false;
			layouts.TranslatesAutoresizingMaskIntoConstraints = false;

			var layoutsMenu = LayoutsActionMenuController.View;
			layoutsMenu.TranslatesAutoresizingMaskIntoConstraints = false;

			View.AddSubview(ContentView);
			View.AddSubview(SearchField);
			View.AddSubview(actionMenu);
			View.AddSubview(layouts);
			View.AddSubview(layoutsMenu);

			var views = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { actionMenu, SearchField, layoutsMenu, layouts, ContentView }, new NSString[] { new NSString("ActionMenu"), new NSString("Search"), new NSString("LayoutsMenu"), new NSString("Layouts"), new NSString("Content") });
			// Left to right: a 5-point margin, the 250-point search field, a standard gap, the
			// action menu taking the remaining width, a standard gap, the 35-point layouts menu
			// flush against the 70-point layouts switcher, then a 5-point margin.
			var constraintsHorizontal = NSLayoutConstraint.FromVisualFormat("|-5-[Search(250)]-[ActionMenu]-[LayoutsMenu(==35)][Layouts(==70)]-5-|", 0, null, views);
			// Without a V: prefix this format is horizontal too, so it pins the content view to
			// the left and right edges.
			var constraintsVertical = NSLayoutConstraint.FromVisualFormat("|[Content]|", 0, null, views);
			View.AddConstraints(constraintsHorizontal);
			View.AddConstraints(constraintsVertical);

			View.AddConstraint(NSLayoutConstraint.Create(actionMenu, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, offset));
			View.AddConstraint(NSLayoutConstraint.Create(actionMenu, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0));

			View.AddConstraint(NSLayoutConstraint.Create(SearchField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, 22));
			// Centering the 22-point field at offset / 2 = 17.5 places it in the middle of the
			// 35-point strip.
			View.AddConstraint(NSLayoutConstraint.Create(SearchField, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, offset / 2));

			View.AddConstraint(NSLayoutConstraint.Create(layoutsMenu, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, offset));
			View.AddConstraint(NSLayoutConstraint.Create(layoutsMenu, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0));

			View.AddConstraint(NSLayoutConstraint.Create(layouts, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, offset));
			View.AddConstraint(NSLayoutConstraint.Create(layouts, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0));

			// Content starts 35 + 5 = 40 points from the top and runs to the bottom edge.
			View.AddConstraint(NSLayoutConstraint.Create(ContentView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, offset + 5));
			View.AddConstraint(NSLayoutConstraint.Create(ContentView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1, 0));

			// One-way bindings feed the details flag and explorer state from the data context, and
			// give the view its command for dropped files.
			SetBinding(this, "IsDetailsLayout", "ShowDetails", null, BindingMode.OneWay);
			SetBinding(this, "State", "State", null, BindingMode.OneWay);
			SetBinding(View, "DropFilesCommand", "DropFilesCommand", null, BindingMode.OneWay);
			// The theme is reloaded on every shared color theme change and applied once now;
			// UpdateContentView runs last, after the bindings and theme are in place.
			DefaultColors.Singleton.ColorThemeChanged += (s, e) => LoadTheme();
			LoadTheme();
			UpdateContentView();
		}

		/// <summary>
		/// Thumbnail layout: Results gets ThumbnailsController, while Empty and NoResults get their
		/// placeholder controllers.
		/// </summary>
		protected override NSViewController GetThumbnailsController(ExplorerState state)
		{
			switch (state)
			{
				case ExplorerState.Loading:
					return null;
				case ExplorerState.Error:
					return null;
				case ExplorerState.Results:
					return ThumbnailsController;
				case ExplorerState.Empty:
					return EmptyController;
				case ExplorerState.NoResults:
					return NoResultsController;
				case ExplorerState.CombineFiles:
					return null;

				default:
					return null;
			}
		}

		/// <summary>
		/// Same mapping as the thumbnail layout, except that Results gets DetailsController.
		/// </summary>
		protected override NSViewController GetDetailsController(ExplorerState state)
		{
			switch (state)
			{
				case ExplorerState.Loading:
					return null;
				case ExplorerState.Error:
					return null;
				case ExplorerState.Results:
					return DetailsController;
				case ExplorerState.Empty:
					return EmptyController;
				case ExplorerState.NoResults:
					return NoResultsController;
				case ExplorerState.CombineFiles:
					return null;

				default:
					return null;
			}
		}
	}
}

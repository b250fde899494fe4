using System.Collections.Generic;
using System.ComponentModel;
using AppKit;
using ElriLio.UIControls;
using Foundation;

namespace Mac.Common
{
	public class HeaderViewWithButtons : BBViewLayerBacked
	{
		/// <summary>
		/// Static fields are computed once, when the type is first used, so they keep the orange of
		/// the theme that is active at that moment.
		/// </summary>
		protected static NSColor OrangeHover = DefaultColors.Singleton.ColorTheme.Orange.ColorWithAlphaComponent(.2f);
		protected static NSColor OrangeSelected = DefaultColors.Singleton.ColorTheme.Orange.ColorWithAlphaComponent(.5f);
		protected static NSColor OrangeHoverSelected = DefaultColors.Singleton.ColorTheme.Orange.ColorWithAlphaComponent(.7f);

		private string _titleString;
		private BBStyledTextLabel _title;
		private INotifyPropertyChanged _viewModel;
		protected INotifyPropertyChanged ViewModel { get { return _viewModel;}}

		/// <summary>
		/// This is painted on the back of whatever makes the header
		/// </summary>
		public HeaderViewWithButtons (INotifyPropertyChanged pViewModel, string pTitle)
		{
			// A null title becomes an empty label text.
			_titleString = pTitle ?? "";
			_viewModel = pViewModel;
			// The view model is dereferenced here, so a null view model throws in the constructor.
			_viewModel.PropertyChanged += ViewModelOnPropertyChanged;
			DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;
			
			BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
			
			// Runs inside the base constructor, so overrides of GetButtons and the padding
			// properties execute before any subclass constructor body and cannot rely on fields
			// that body sets.
			SetupButtons ();
		}

		private void OnColorThemeChanged (object sender, System.EventArgs e)
		{
			BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
		}

		protected virtual List<NSView> GetButtons ()
		{
			return new List<NSView> ();
		}
		
		protected virtual string PaddingLeft {get {return "-2-";}}
		protected virtual string PaddingRight {get {return "-4-";}}
		
		protected string StringValue
		{
			// Title creates the label on first access, so this getter never sees null.
			get { return Title?.StringValue;}
			set 
			{
				Title.StringValue = value;
				Title.NeedsDisplay = true;
			}
		}
		/// <summary>
		/// Created lazily on first access, added as a subview and centered vertically. SetupButtons
		/// touches it first during construction, so it already exists afterwards.
		/// </summary>
		public BBStyledTextLabel Title 
		{
			get 
			{
				if (_title == null)
				{
					_title = new BBStyledTextLabel (_titleString){TranslatesAutoresizingMaskIntoConstraints = false};
					_title.Cell.UsesSingleLineMode = true;
					_title.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
					AddSubview (_title);
					AddConstraint (NSLayoutConstraint.Create (_title, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0));
				}
				return _title;
			}
		}

		private void SetupButtons ()
		{
			var views = new List<NSView> ();
			var nameList = new List<NSString> ();
			string viewName = "title";

			views.Add (Title);
			nameList.Add (new NSString (viewName));
			
			// With two buttons and the default padding, the format becomes
			// "|-2-[title][view0][view1]-4-|".
			var visualFormatString = new System.Text.StringBuilder (string.Format("|{0}[{1}]", PaddingLeft, viewName));

			var buttons = GetButtons ();
			int i = 0;
			foreach (var button in buttons) 
			{
				button.TranslatesAutoresizingMaskIntoConstraints = false;
				AddSubview (button);

				var buttonHeight = NSLayoutConstraint.Create (button, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0);
				// The button width equals the header's height, which together with the height
				// constraint makes every button a square as tall as the header.
				var buttonWidth = NSLayoutConstraint.Create (button, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0);
				AddConstraints (new [] {buttonHeight, buttonWidth});
				
				// The generated names view0, view1 and so on must stay unique, because they key
				// the views dictionary that the format string refers to.
				viewName = "view" + i++;
				views.Add (button);
				nameList.Add (new NSString(viewName));

				visualFormatString.Append (string.Format ("[{0}]", viewName));
			}
            
			//finish the visual format string with the right padding
			visualFormatString.Append (string.Format ("{0}|", PaddingRight));

			var nsDict = NSMutableDictionary.FromObjectsAndKeys (views.ToArray (), nameList.ToArray ());
			var dynamicConstraints = NSLayoutConstraint.FromVisualFormat (visualFormatString.ToString (), 0, null, nsDict);
			AddConstraints (dynamicConstraints);
		}

		protected virtual void ViewModelOnPropertyChanged (string pPropName){}
		/// <summary>
		/// Passes only the property name to the virtual overload, so subclasses never see the
		/// sender.
		/// </summary>
		void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ViewModelOnPropertyChanged (e.PropertyName);
		}

		protected override void Dispose(bool disposing)
		{
			_viewModel.PropertyChanged -= ViewModelOnPropertyChanged;
			DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;
			base.Dispose(disposing);
		}
	}
}

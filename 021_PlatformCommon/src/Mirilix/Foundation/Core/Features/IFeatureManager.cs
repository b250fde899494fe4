using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.PDF.Framework.User;

namespace Mirilix.Foundation.Core.Features
{
	/// <summary>
	/// Manages the state of the features. A feature is generally a desktop level abstraction of a user interaction
	/// with the PDF, for example, a tool to select text, or a way to show a ruler. The feature manager also handles
	/// the keyboard shortcuts for the features.
	/// </summary>
	public interface IFeatureManager : IEnumerable<AFeature>
	{
		/// <summary>
		/// Registers the feature to the Key. 
		/// </summary>
		/// <param name='pKey'>
		/// The key representing the feature.
		/// </param>
		/// <param name='pFeature'>
		/// The feature instance.
		/// </param>
		void Register(string pKey, AFeature pFeature);
		
		/// <summary>
		/// Registers the group without a 32x32 icon.
		/// </summary>
		/// <param name='pKey'>
		/// Key for the group.
		/// </param>
		/// <param name='pDisplayString'>
		/// The display string for the category.
		/// </param>
		/// <param name='pFeatures'>
		/// The features keys to align under the category.
		/// </param>
		void RegisterGroupWithoutIcon(string pKey, string pDisplayString, params string[] pFeatures);
		
		/// <summary>
		/// Registers the group with a 32x32 icon.
		/// </summary>
		/// <param name='pKey'>
		/// Key for the group.
		/// </param>
		/// <param name='pDisplayString'>
		/// The display string for the category.
		/// </param>
		/// <param name='pIcon'>
		/// The path of the 32x32 icon.
		/// </param>
		/// <param name='pFeatures'>
		/// The features keys to align under the category.
		/// </param>
		void RegisterGroupWithIcon(string pKey, string pDisplayString, string pIcon, params string[] pFeatures);

		/// <summary>
		/// Registers the group with a 32x32 icon.
		/// </summary>
		/// <param name='pKey'>
		/// Key for the group.
		/// </param>
		/// <param name='pDisplayString'>
		/// The display string for the category.
		/// </param>
		/// <param name='pIcon'>
		/// The lighter path of the 32x32 icon.
		/// </param>
		/// <param name='pIconDark'>
		/// The darker path of the 32x32 icon.
		/// </param>
		/// <param name='pFeatures'>
		/// The features keys to align under the category.
		/// </param>
		void RegisterGroup(string pKey, string pDisplayString, string pIcon, string pIconDark, params string[] pFeatures);

		/// <summary>
		/// Gets the group with the key.
		/// </summary>
		/// <param name='pKey'>
		/// KEy for the Group.
		/// </param>
		IFeatureGroup GetGroup(string pKey);
		
		/// <summary>
		/// Gets the <see cref="Mirilix.Foundation.AFeature"/> with the specified Key.
		/// </summary>
		/// <param name='pKey'>
		/// Key.
		/// </param>
		AFeature this[string pKey] { get; }

		/// <summary>
		/// Gets the feature with the key.
		/// </summary>
		/// <param name='pKey'>
		/// The key of the feature.
		/// </param>
		/// <param name='pFeature'>
		/// Out <see cref="Mirilix.Foundation.AFeature"/> found with the corresponding key.
		/// </param>
		bool TryGetValue(string pKey, out AFeature pFeature);
		
		/// <summary>
		/// Lets the Feature Manager preform the keyboard shortcut
		/// </summary>
		/// <returns>
		/// True if a feature selected and performed the shortcut, False otherwise.
		/// </returns>
		/// <param name='pShortcut'>
		/// The Keyboard shortcut.
		/// </param>
		bool PerformKeyboardShortcut(IKeyboardShortCut pShortcut);
		
		/// <summary>
		/// Gets the keyboard shortcut of the feature
		/// </summary>
		/// <returns>
		/// The Keyboard shortcut.
		/// </returns>
		/// <param name='pFeature'>
		/// The Feature that has the Keyboard Shortcut.
		/// </param>
		IKeyboardShortCut GetShortCut(string pFeature);
		
		/// <summary>
		/// Loads the keyboard short cuts from Base Keyboard Preferences Use Keyboard preference file to overwrite default.
		/// </summary>
		void LoadKeyboardShortCuts();
	}
}

// Stand-in for Apple's Foundation (Xamarin.Mac): NSLocale.
using System.Globalization;
using System.Linq;

namespace Foundation
{
	/// <summary>A locale over .NET's culture of the same name.</summary>
	public class NSLocale : NSObject
	{
		public NSLocale(string identifier)
		{
			Culture = string.IsNullOrEmpty(identifier) ? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(identifier.Replace('_', '-'));
		}

		internal CultureInfo Culture { get; }

		public static NSLocale CurrentLocale => new NSLocale(CultureInfo.CurrentCulture.Name);

		/// <summary>The user's languages, most preferred first (the UI culture, then its parent language).</summary>
		public static string[] PreferredLanguages
		{
			get
			{
				// The invariant culture (a C locale) names no language: English then, as a system without a choice has.
				var ui = CultureInfo.CurrentUICulture;
				return new[] { ui.Name, ui.TwoLetterISOLanguageName }.Where(n => !string.IsNullOrEmpty(n) && !ui.Equals(CultureInfo.InvariantCulture)).Distinct().DefaultIfEmpty("en").ToArray();
			}
		}

		public string Identifier => Culture.Name.Replace('-', '_');

		public string LanguageCode => Culture.TwoLetterISOLanguageName;

		public string CountryCode => Culture.Name.Contains('-') ? Culture.Name.Substring(Culture.Name.IndexOf('-') + 1) : null;
	}
}

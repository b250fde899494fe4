/*
 * Expands "&[Name]" shortcodes in stamp text into date, time, user and file values, and then into
 * caller-supplied custom fields. The custom fields and the user override are static, so they are
 * shared by all callers and must be set before Translate runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.ServiceModel;

namespace SelleTro.Stamp
{
	public class DynamicTextTranslator
	{
		#region Private Members

		/// <summary>
		/// Holds the caller's dictionary itself, so later changes to it show up in Translate.
		/// </summary>
		private static Dictionary<string, string> CUSTOM_FIELDS;

		private static string USER_OVERRIDE;

		#endregion

		#region Public API

		public static void SetCustomFields(Dictionary<string, string> pCustomFields)

		{

			CUSTOM_FIELDS = pCustomFields;

		}

		public static void ClearCustomFields()
		{
			CUSTOM_FIELDS = null;
		}

		public static void SetUserOverride(string pUser)

		{

			USER_OVERRIDE = pUser;

		}

		public static void ClearUserOverride()

		{

			USER_OVERRIDE = null;

		}

		public static string Translate(string pUnformatted, string pFileName, string pPathName)
		{
			string user;
			// A null or empty override falls back to the account name of the process.
			if (!string.IsNullOrEmpty(USER_OVERRIDE))
				user = USER_OVERRIDE;
			else
				user = Environment.UserName;

			// The time is read once, so every shortcode and every pass use the same instant.
			DateTime now = DateTime.Now;

			string result = pUnformatted;
			string oldResult = string.Empty;
			//Loop through translating converted shortcodes as well
			for (int loop = 0; (oldResult != result && loop < 10); )
			{
				loop++;
				oldResult = result;


				// en-US keeps MM/dd/yyyy, and any other culture uses its own short date pattern.
				string dateFormat = "MM/dd/yyyy";

				var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				if (currentCulture.Name != "en-US")
					dateFormat = currentCulture.DateTimeFormat.ShortDatePattern;

				result = result.Replace("&[Date]", now.ToString(dateFormat));
				result = result.Replace("&[Time]", now.ToLongTimeString());
				// Replace is case-sensitive: "&[mm]" is the month number, while "&[MM]" further
				// down gives minutes and "&[SS]" gives seconds.
				result = result.Replace("&[mm]", now.ToString("MM"));
				result = result.Replace("&[mmm]", now.ToString("MMM"));
				result = result.Replace("&[mmmm]", now.ToString("MMMM"));
				result = result.Replace("&[dd]", now.ToString("dd"));
				result = result.Replace("&[yy]", now.ToString("yy"));
				result = result.Replace("&[yyyy]", now.ToString("yyyy"));
				result = result.Replace("&[HH]", now.ToString("HH"));
				result = result.Replace("&[MM]", now.ToString("mm"));
				result = result.Replace("&[SS]", now.ToString("ss"));
				result = result.Replace("&[User]", user);
				result = result.Replace("&[File]", pFileName);
				// The name without an extension comes from pPathName, not from pFileName.
				result = result.Replace("&[FileNoExt]", System.IO.Path.GetFileNameWithoutExtension(pPathName));
				result = result.Replace("&[Path]", pPathName);
			}
			// Custom fields are replaced once, after the loop, so shortcodes inside their values
			// are not expanded. A field named "Date" never matches, because "&[Date]" is already
			// gone; a field "Client" replaces "&[Client]".
			if (CUSTOM_FIELDS != null)
			{
				foreach (string field in CUSTOM_FIELDS.Keys)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append("&[");
					sb.Append(field);
					sb.Append("]");
					string target = sb.ToString();
					result = result.Replace(target, CUSTOM_FIELDS[field]);
				}
			}
			return result;
		}

		#endregion
	}
}

/*
 * Resolves the review database location by joining the preference folder from the factory's
 * preference descriptor with a fixed relative path; the factory is queried again on every read.
 */
using System.IO;
using Mirilix.PDF.Framework.User;
using SelleTro.Redline;

namespace Mac.Common
{
	public class MacFileAccessDatabaseDescriptor : IDatabaseDescriptor
	{
		#region Constructors

		public MacFileAccessDatabaseDescriptor() : base()
		{
			//NOP
		}

		#endregion

		#region IDatabaseDescriptor

		public string Location
		{
			get
			{
				var preferenceDescriptor = Mirilix.Framework.Redline.Factory.GetPreferenceDescriptor();

				return Path.Combine(preferenceDescriptor.PreferenceLocation, @"Mirilix Software/Redline/RevuDatabase");
			}
		}

		#endregion
	}
}

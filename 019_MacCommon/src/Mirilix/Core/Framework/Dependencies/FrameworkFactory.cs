using System;

namespace Mirilix.Core.Framework.Dependencies
{
	/// <summary>
	/// Holds the platform's framework factory, registered at start with Create; until then Worker
	/// is null.
	/// </summary>
	public static class FrameworkFactory
	{
		private static IFrameworkFactory s_oWorker;

		public static IFrameworkFactory Worker
		{
			get { return s_oWorker; }
		}

		public static void Create(IFrameworkFactory pWorker)
		{
			s_oWorker = pWorker;
		}
	}
}

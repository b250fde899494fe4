using System;

namespace Mirilix.Core.Framework
{
	/// <summary>
	/// The framework's shared state: the framework core whose command manager commands use when
	/// they are given none, and the base scale of the display (1 until the platform sets it).
	/// </summary>
	public abstract class AFramework : IFramework
	{
		private static IFramework s_oCore;
		private static readonly object s_oLock = new object();

		public static float BaseScaleX = 1;
		public static float BaseScaleY = 1;

		private ICommandManager m_oCommandManager;

		protected AFramework(ICommandManager pCommandManager)
		{
			m_oCommandManager = pCommandManager;
		}

		/// <summary>
		/// Created on first use, with a command manager of its own.
		/// </summary>
		public static IFramework Core
		{
			get
			{
				lock (s_oLock)
				{
					if (s_oCore == null)
					{
						s_oCore = new Framework(new FrameworkCommandManager());
					}
					return s_oCore;
				}
			}
		}

		public ICommandManager CommandManager
		{
			get { return m_oCommandManager; }
		}

		private class Framework : AFramework
		{
			public Framework(ICommandManager pCommandManager) : base(pCommandManager)
			{
			}
		}

		/// <summary>
		/// The framework's own command manager; commands subscribe to it for re-query notices.
		/// </summary>
		private class FrameworkCommandManager : ICommandManager
		{
			public event EventHandler RequerySuggested;
		}
	}
}

// Stand-in for Apple's Foundation (Xamarin.Mac): NSFilePresenter and NSFileCoordinator.
using System.Collections.Generic;

namespace Foundation
{
	public class NSFilePresenter : NSObject
	{
		[Export("presentedItemURL")]
		public virtual NSUrl PresentedItemURL { get; }

		[Export("presentedItemOperationQueue")]
		public virtual NSOperationQueue PesentedItemOperationQueue { get; }

		[Export("presentedItemDidChange")]
		public virtual void PresentedItemChanged() { }
	}

	/// <summary>Keeps the registered file presenters; NotifyChanged tells those presenting a path that it changed
	/// (there is no file-system watcher feeding it here).</summary>
	public class NSFileCoordinator : NSObject
	{
		static readonly List<NSFilePresenter> s_presenters = new List<NSFilePresenter>();

		public static void AddFilePresenter(NSFilePresenter filePresenter)
		{
			lock (s_presenters)
				s_presenters.Add(filePresenter);
		}

		public static void RemoveFilePresenter(NSFilePresenter filePresenter)
		{
			lock (s_presenters)
				s_presenters.Remove(filePresenter);
		}

		public static NSFilePresenter[] FilePresenters
		{
			get
			{
				lock (s_presenters)
					return s_presenters.ToArray();
			}
		}

		public static void NotifyChanged(string path)
		{
			foreach (var p in FilePresenters)
			{
				if (p.PresentedItemURL?.Path != path)
					continue;
				var queue = p.PesentedItemOperationQueue;
				if (queue == null)
					p.PresentedItemChanged();
				else
					queue.AddOperation(p.PresentedItemChanged);
			}
		}
	}
}

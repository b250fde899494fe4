/*
 * Supplies Xamarin.Forms platform services on macOS; the binding helpers assign the singleton to
 * Device.PlatformServices. Only main-thread dispatch, assembly listing, the platform name and the
 * theme are implemented; the remaining members throw NotSupportedException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Foundation;
using AppKit;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Mac
{
	internal class MacPlatformServices : IPlatformServices
	{
		private static MacPlatformServices _singleton;

		public static MacPlatformServices Singleton
		{
			get
			{
				if (_singleton is null)
					_singleton = new MacPlatformServices();

				return _singleton;
			}
		}

		public bool IsInvokeRequired
		{
			// Any thread other than the main thread needs its work marshalled.
			get { return !NSThread.IsMain; }
		}

		public void BeginInvokeOnMainThread(Action action)
		{
			// On the main thread the action runs synchronously and has finished before this method
			// returns.
			if (!IsInvokeRequired)
			{
				action();
				return;
			}

			// From other threads the action is queued on the main run loop and this method returns
			// without waiting for it.
			NSRunLoop.Main.BeginInvokeOnMainThread(new Action(action));
		}

		public Ticker CreateTicker()
		{
			throw new NotSupportedException();
		}

		public Assembly[] GetAssemblies()
		{
			// Xamarin.Forms 5 looks up its dependency services (the dispatcher) in these whenever a
			// bound source property changes.
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		public string GetMD5Hash(string input)
		{
			throw new NotSupportedException();
		}

		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			throw new NotSupportedException();
		}

		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			throw new NotSupportedException();
		}

		public IIsolatedStorageFile GetUserStoreForApplication()
		{
			throw new NotSupportedException();
		}

		public void OpenUriAction(Uri uri)
		{
			throw new NotSupportedException();
		}

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			throw new NotSupportedException();
		}

		public string RuntimePlatform
		{
			// Reports macOS as the runtime platform.
			get { return Device.macOS; }
		}

		public OSAppTheme RequestedTheme
		{
			// No theme is detected; Unspecified is always returned.
			get { return OSAppTheme.Unspecified; }
		}

		public string GetHash(string input)
		{
			throw new NotSupportedException();
		}

		public Color GetNamedColor(string name)
		{
			throw new NotSupportedException();
		}

		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			throw new NotSupportedException();
		}

		public void QuitApplication()
		{
			throw new NotSupportedException();
		}
	}
}

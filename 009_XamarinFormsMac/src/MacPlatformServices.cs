/*
 * Supplies Xamarin.Forms with main-thread dispatch for the Mac through one lazily created
 * MacPlatformServices instance. The extension classes' static constructors and the table source
 * constructor assign this instance to Device.PlatformServices. Work for the main thread runs
 * inline when the caller is already on it, and is otherwise queued on the main run loop.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.Threading;
using System.Reflection;
using AppKit;

using nint = System.Int32;
using nfloat = System.Single;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace Xamarin.Forms.Mac
{
	class MacPlatformServices : IPlatformServices
    {
        private static MacPlatformServices _singleton;

        public MacPlatformServices ()
        {
        }

        /// <summary>
        /// Created on first access and returned on every later access.
        /// </summary>
        public static MacPlatformServices Singleton => _singleton ?? (_singleton = new MacPlatformServices ());

		/// <summary>
		/// NSThread.IsMain is true only on the main thread, so an invoke is needed only from other
		/// threads.
		/// </summary>
		public bool IsInvokeRequired => !NSThread.IsMain;

        public void BeginInvokeOnMainThread(Action action)
        {
			// On the main thread the action runs synchronously before the method returns. From any
			// other thread it runs later, and the caller does not wait for it.
			if (!IsInvokeRequired)
				action();
			else
				NSRunLoop.Main.BeginInvokeOnMainThread(new Action(action));
		}

        public Xamarin.Forms.Internals.Ticker CreateTicker()
        {
            throw new NotImplementedException();
        }

        public Assembly[] GetAssemblies()
        {
            throw new NotImplementedException();
        }
        
        public string GetMD5Hash(string input)
        {
            throw new NotImplementedException();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            throw new NotImplementedException();
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotImplementedException();
        }

        public void OpenUriAction(Uri uri)
        {
            throw new NotImplementedException();
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            throw new NotImplementedException();
        }
    }
}

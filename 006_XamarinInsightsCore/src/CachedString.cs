/*
 * Keeps a string backed by a disk image under a given id. Normally only a hash of the value is
 * stored and used to skip unchanged updates; with DoNotHash, the value itself is stored and
 * restored at construction. Update changes the in-memory value and then either writes at once or
 * schedules one delayed write, after which FlushedToDisk fires. Reads and writes of the state
 * happen under one lock.
 */
using System;
using Xamarin.InsightsCore.States;
namespace Xamarin.InsightsCore
{
	class CachedString
	{
		string hash;
		string cache;
		readonly string id;
		object lockObj = new object ();
		volatile bool flushQueued;
		public readonly bool DoNotHash;

		public CachedString (string id, bool doNotHash = false)
		{
			cache = "";
			DoNotHash = doNotHash;
			lock (lockObj)
			{
				try
				{
					if(DoNotHash)
						cache = IOWriter.ReadDiskImage (id);
					else
						hash = IOWriter.ReadDiskImage (id);
				}
				catch(System.IO.FileNotFoundException) {
					hash = "";
					cache = "";
				}catch (System.IO.IOException)
				{
					hash = "";
					cache = "";
					Device.PlatformServices.DeleteFile (id);
				}catch(Exception e) 
				{
					Device.PlatformServices.LogWarning (string.Format ("Unexpected exception when reading disk image ({0}): {1}", id, e.Message));
					hash = "";
					cache = "";
					Device.platformServices.DeleteFile (id);
				}
			}
			flushQueued = false;
			this.id = id;
		}

		public override string ToString ()
		{
			return cache;
		}

		public bool Update(string data, bool sync = false)
		{
			lock (lockObj) {
				if (!DoNotHash) {

					// Compares by hash, so the hash loaded from disk makes the first Update after
					// a restart return false for an unchanged value.
					var newHash = ComputeHash (data);
					if (string.Compare (newHash, hash, StringComparison.CurrentCulture) == 0)
						return false;
					hash = newHash;
				}

				cache = data;
				if (sync)
					FlushToDisk (false);
				else
					QueueFlush ();
			}
			return true;
		}

		void QueueFlush()
		{
			// Updates during the one-second wait only change the value; the single pending flush
			// writes whatever is current when it runs.
			if (flushQueued)
				return;
			flushQueued = true;
			Utilities.Delay (1000).ContinueWith (task => {
				FlushToDisk(true);
				flushQueued = false;
			});
		}

		void FlushToDisk(bool fireEvent) 
		{
			lock (lockObj) {
				IOWriter.WriteDiskImage (id, DoNotHash ? cache : hash, CompressionMode.Uncompressed);

				if(fireEvent && FlushedToDisk != null)
					FlushedToDisk(this);
			}
		}

		public delegate void SavedEventHandler(object sender);

		public event SavedEventHandler FlushedToDisk;

		static string ComputeHash(string data)
		{
			return Device.PlatformServices.GenerateHash (data);
		}

	}
}

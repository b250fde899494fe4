/*
 * Keeps an in-memory queue of ApiBlob entries for one journal file, whose name is built from a
 * timestamp, an API key and a random key. Enqueue, Dequeue and Clear take queueLock, mark the
 * cached size estimate dirty and record a change. Close uses that change flag to either write the
 * queue to disk or delete its file. Writing serialises a timestamp-sorted copy of the queue and
 * then raises SavedJournal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
    internal sealed class Journal: Queue<ApiBlob>
    {
        public event SavedEventHandler SavedJournal;
        public string JournalName;
        private readonly object queueLock = new object();
        private bool changeSinceLastWrite = false;
        internal int lastJournalSaveTime;
        internal int lastUpdateTime;
        public int Timestamp;
        volatile bool dirty = true;
        internal int approximateJournalSizeCache = 0;

        public Journal()
            : this("notvalidapikey")
        {
        }
        public Journal(string apikey)
            : this(apikey, JournalNameFormat, Utilities.GetUnixTimestamp(), GenerateRandomString())
        {
        }

        /// <summary>
        /// journalName is a format string where {0} receives the timestamp, {1} the API key and {2}
        /// the unique key. A new journal starts out marked as changed, so Close acts on it even if
        /// nothing is enqueued.
        /// </summary>
        public Journal(string apikey, string journalName, int timestamp, string uniqueKey)
        {
            JournalName = string.Format(journalName, timestamp, apikey, uniqueKey);
            Timestamp = timestamp;
            lastJournalSaveTime = Utilities.GetUnixTimestamp();
            lastUpdateTime = Utilities.GetUnixTimestamp();
            changeSinceLastWrite = true;
        }

        internal void SetJournalName(int timestamp, string apiKey,string uniqueKey = null)
        {
            // Unlike the constructor, this always uses JournalNameFormat and leaves Timestamp
            // unchanged.
            if (uniqueKey == null) uniqueKey = GenerateRandomString();

            this.JournalName = string.Format(JournalNameFormat, timestamp, apiKey, uniqueKey);
        }

        public string JsonRepresentation
        {
            get
            {
                ApiBlob[] blobsCopy;
                lock (queueLock)
                {
                    blobsCopy = this.ToArray();
                }

                // The copy is taken under the lock and sorted outside it. Blobs are ordered by
                // Timestamp, and equal timestamps fall back to InTimestampOrder, so two blobs at
                // time 100 with orders 2 and 1 are serialised as 1 then 2.
                Array.Sort(blobsCopy, (a, b) =>
                    {
                        if (a.Timestamp == b.Timestamp)
                        {
                            return a.InTimestampOrder < b.InTimestampOrder ? -1 : 1;
                        }
                        else
                        {
                            return a.Timestamp < b.Timestamp ? -1 : 1;
                        }
                    }
                 );

                return Xamarin.InsightsCore.States.TinyJson.Serialize(blobsCopy);
            }
        }

        public int ApproximateJournalSizeInBytes
        {
            get
            {
                // The estimate is recomputed only after a change has set dirty; otherwise the
                // cached value is returned. Each crash counts 5120 bytes, each crashblob 524288
                // and any other endpoint 1024, so two events and one crash give 7168.
                if (dirty)
                {
                    lock (queueLock)
                    {
                        int approximateJournalSize = 0;
                        foreach (var blob in this)
                        {
                            switch (blob.Endpoint)
                            {
                                case "crash":
                                    approximateJournalSize += 5120;
                                    break;

                                case "crashblob":
                                    approximateJournalSize += 524288;
                                    break;

                                default:
                                    approximateJournalSize += 1024;
                                    break;
                            }
                        }

                        approximateJournalSizeCache = approximateJournalSize;
                        dirty = false;
                    };
                }

                return approximateJournalSizeCache;
            }
        }

        public delegate void SavedEventHandler(object sender);
        void OnSavedJournal()
        {
            if (SavedJournal != null)
            {
                SavedJournal(this);
            }
        }

        /// <summary>
        /// Yields the 32 hex digits of a new Guid without hyphens, which fits the
        /// letters-and-digits unique-key group that JournalFilenameMangler parses.
        /// </summary>
        internal static string GenerateRandomString()
        {
            return Guid.NewGuid().ToString().Replace("-", string.Empty);
        }

        internal void WriteToDisk()
        {
            // Compression follows platform support, and WriteDiskImage then adds .gz; DeleteFile
            // uses the same test, so it removes the name that was written.
            IOWriter.WriteDiskImage(JournalName, JsonRepresentation, Device.PlatformServices.IsCompressedStreamSupported() ? CompressionMode.Compress : CompressionMode.Uncompressed);

            // IOExceptions are handled inside WriteDiskImage, so the save time and the
            // SavedJournal event follow even when the file was not written.
            lastJournalSaveTime = Utilities.GetUnixTimestamp();
            OnSavedJournal();
        }

        internal void DeleteFile()
        {
            Device.PlatformServices.DeleteFile(Device.PlatformServices.IsCompressedStreamSupported() ? JournalName + ".gz" : JournalName);
        }

        /// <summary>
        /// This hides the base Queue method, so only calls made through a Journal reference take
        /// queueLock and update the dirty and change flags.
        /// </summary>
        internal void Enqueue(ApiBlob blob)
        {
            lock (queueLock)
            {
                base.Enqueue(blob);
                dirty = true;
            }
            lastUpdateTime = Utilities.GetUnixTimestamp();
            changeSinceLastWrite = true;
        }

        internal ApiBlob Dequeue()
        {
            ApiBlob returnValue;
            lock (queueLock)
            {
                returnValue = base.Dequeue();
                dirty = true;
            }
            lastUpdateTime = Utilities.GetUnixTimestamp();
            changeSinceLastWrite = true;
            return returnValue;
        }
        public new void Clear()
        {
            lock (queueLock)
            {
                base.Clear();
                dirty = true;
            }
            lastUpdateTime = Utilities.GetUnixTimestamp();
            changeSinceLastWrite = true;
        }

        public void Close()
        {
            lock (queueLock)
            {
                // A changed but empty journal has its file deleted rather than written, so no
                // empty journal is left on disk.
                if (changeSinceLastWrite)
                {
                    if (this.Any())
                    {
                        Device.PlatformServices.LogDebug("journal not empty, writing to: " + JournalName);
                        WriteToDisk();
                        lastJournalSaveTime = Utilities.GetUnixTimestamp();
                    }
                    else
                    {
                        DeleteFile();
                    }
                }
                else
                {
                    Device.PlatformServices.LogDebug("No chance since last write, moving on.");
                }
            }
        }

        internal const string JournalNameFormat = "XamarinInsightsJournalv2-{0}-{1}-{2}.json";

    }

    /// <summary>
    /// Built from the file name that failed to match; construction logs it and Message reports it.
    /// </summary>
    internal class JournalFilenameIsNotValid: Exception
    {
        readonly string filename;
        public JournalFilenameIsNotValid(string filename)
        {
            this.filename = filename;
            Device.PlatformServices.LogDebug("Journal filename is not valid: "+filename);
        }

        public override string Message
        {
            get
            {
                return "Could not match against filename: " + filename;
            }
        }
    }
}

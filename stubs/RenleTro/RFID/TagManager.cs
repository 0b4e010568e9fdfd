// Stand-in for the maker's RenleTro.ElnoNo.RFID library (Impinj LLRP reader driver): the filter of repeated tag reads.
using Timer = System.Threading.Timer;

namespace RenleTro.ElnoNo.RFID
{
    /// <summary>
    /// Tells a tag's first read from its repeats: a tag is read anew once it has not been seen for the rescan-reset time.
    /// </summary>
    public class TagManager
    {
        /// <summary>What a read is.</summary>
        public enum TagStatus { NEWREAD, REREAD }

        #region Private data

        private readonly Dictionary<string, DateTime> mLastSeen = new Dictionary<string, DateTime>();
        private readonly int mRescanResetMs;
        private readonly int mScanTimeMs;
        private Timer mPurgeTimer;

        #endregion

        /// <summary>
        /// A tag manager. instance: the manager's number (unused here); rescanResetMs: how long a tag must go unseen
        /// to be read anew; scanTimeMs: how often tags gone that long are forgotten; halfScanMs: unused here.
        /// </summary>
        public TagManager(int instance, int rescanResetMs, int scanTimeMs, int halfScanMs)
        {
            mRescanResetMs = rescanResetMs;
            mScanTimeMs = Math.Max(scanTimeMs, 1000);
        }

        /// <summary>Starts forgetting old tags every scan time.</summary>
        public void Start()
        {
            mPurgeTimer ??= new Timer(_ => Purge(), null, mScanTimeMs, mScanTimeMs);
        }

        /// <summary>Stops, and forgets every tag.</summary>
        public void Shutdown()
        {
            mPurgeTimer?.Dispose();
            mPurgeTimer = null;
            lock (mLastSeen)
            {
                mLastSeen.Clear();
            }
        }

        /// <summary>Records a read of the tag; NEWREAD unless it was seen within the rescan-reset time.</summary>
        public TagStatus AddTag(string epcHex)
        {
            DateTime now = DateTime.Now;
            lock (mLastSeen)
            {
                bool seen = mLastSeen.TryGetValue(epcHex, out DateTime last) && (now - last).TotalMilliseconds < mRescanResetMs;
                mLastSeen[epcHex] = now;
                return seen ? TagStatus.REREAD : TagStatus.NEWREAD;
            }
        }

        private void Purge()
        {
            DateTime now = DateTime.Now;
            lock (mLastSeen)
            {
                foreach (string epc in mLastSeen.Where(t => (now - t.Value).TotalMilliseconds >= mRescanResetMs).Select(t => t.Key).ToList())
                    mLastSeen.Remove(epc);
            }
        }
    }
}

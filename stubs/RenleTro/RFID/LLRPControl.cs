// Stand-in for the maker's RenleTro.ElnoNo.RFID library (Impinj LLRP reader driver): the reader control.
// Here the reader is a TCP peer on address:5084 sending one line per tag read: "EPC-hex [antenna [rssi]]".
using System.Collections;
using System.Globalization;
using RenleTro.Logger;
using RenleTro.Utility;

namespace RenleTro.ElnoNo.RFID
{
    /// <summary>
    /// Connects to the reader, and while reading is enabled reports each tag read on an enabled antenna.
    /// </summary>
    public class LLRPControl : TcpDevice
    {
        #region Types

        /// <summary>The reader's activity.</summary>
        public enum CtrlState { Idle, Scanning, Error }

        /// <summary>Why reading is enabled.</summary>
        public enum CtrlEventId { StartRead, SwitchFilter }

        /// <summary>
        /// One tag read.
        /// </summary>
        public class TagActivity
        {
            public TagActivity(EPCTag epc, int antenna, double rssi)
            {
                EPCTag = epc;
                Antenna = antenna;
                RSSI = rssi;
            }

            /// <summary>The tag's EPC.</summary>
            public EPCTag EPCTag { get; }

            /// <summary>The antenna port that read it.</summary>
            public int Antenna { get; }

            /// <summary>The signal strength, dBm (0 when not reported).</summary>
            public double RSSI { get; }

            /// <summary>The tag's TID as hex; this reader reports none, so empty.</summary>
            public string SerializedTIDString() => "";
        }

        #endregion

        #region Private data

        private readonly Hashtable mAntennas = new Hashtable();
        private volatile bool mReading;

        #endregion

        /// <summary>A reader at address, port 5084.</summary>
        public LLRPControl(string address) : base(address, 5084)
        {
        }

        #region Events

        /// <summary>Raised when the reader connects or disconnects.</summary>
        public event Action<bool> ConnectionStatusChanged;

        /// <summary>Raised when the reader starts (Scanning) or stops (Idle) reading.</summary>
        public event Action<LLRPControl, CtrlState> StatusChange;

        /// <summary>Raised with an ArrayList of TagActivity for tags read on enabled antennas.</summary>
        public event Action<object, ArrayList> TagsObserved;

        #endregion

        #region Public methods

        /// <summary>Sets the radio settings (logged: the stand-in reader has no radio).</summary>
        public void SetRFIDConfig(RFIDMode.RFIDModeIdentifier mode, RFIDMode.RFIDSession session, RFIDMode.RFIDSearchMode searchMode)
        {
            AppLogger.LogMsg(LogLevel.Debug, "LLRPControl {0}: mode {1}, {2}, {3}", Address, mode, session, searchMode);
        }

        /// <summary>Disables every antenna.</summary>
        public void ClearAntennaConfiguration()
        {
            lock (mAntennas)
            {
                mAntennas.Clear();
            }
        }

        /// <summary>Enables or disables an antenna port with its transmit power and receive sensitivity.</summary>
        public void SetAntennaConfiguration(int port, bool enabled, double txPower_dBm, int rxSens_dBm)
        {
            lock (mAntennas)
            {
                if (enabled)
                    mAntennas[port] = txPower_dBm;
                else
                    mAntennas.Remove(port);
            }
        }

        /// <summary>The enabled antennas: port -> transmit power (dBm).</summary>
        public Hashtable GetAntennaList()
        {
            lock (mAntennas)
            {
                return (Hashtable)mAntennas.Clone();
            }
        }

        /// <summary>Starts reporting tag reads.</summary>
        public void EnableRead(CtrlEventId eventId)
        {
            mReading = true;
            StatusChange?.Invoke(this, CtrlState.Scanning);
        }

        /// <summary>Stops reporting tag reads.</summary>
        public void DisableRead()
        {
            mReading = false;
            StatusChange?.Invoke(this, CtrlState.Idle);
        }

        #endregion

        #region TcpDevice

        protected override void OnConnectionChanged(bool isConnected)
        {
            ConnectionStatusChanged?.Invoke(isConnected);
        }

        /// <summary>One tag read: "EPC-hex [antenna [rssi]]", antenna 1 and RSSI 0 when not given.</summary>
        protected override void OnLine(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (!mReading || words.Length == 0)
                return;

            int antenna = 1;
            double rssi = 0;
            if (!words[0].All(Uri.IsHexDigit) || (words.Length > 1 && !int.TryParse(words[1], out antenna))
                || (words.Length > 2 && !double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out rssi)))
            {
                AppLogger.LogMsg(LogLevel.Warning, "LLRPControl {0}: not a tag read: {1}", Address, line);
                return;
            }

            lock (mAntennas)
            {
                if (!mAntennas.ContainsKey(antenna))
                    return;
            }
            TagsObserved?.Invoke(this, new ArrayList { new TagActivity(new EPCTag(words[0]), antenna, rssi) });
        }

        #endregion
    }
}

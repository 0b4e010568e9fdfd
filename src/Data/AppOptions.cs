/*
 * Holds the station's settings. Program binds the "AppOptions" configuration section to this class
 * through the options pattern, matching keys to properties by name, so any key the section omits
 * keeps the default shown here.
 */
namespace ElnoNo.ShippingMgr.Data
{
    /// <summary>
    /// The "AppOptions" section of appsettings.json: the station's settings.
    /// </summary>
    public class AppOptions
    {
        #region Security

        /// <summary>SHA-256 hex of the settings password.</summary>
        public string InstalledResourceCode { get; set; } = "";

        /// <summary>SHA-256 hex of the mark-complete password.</summary>
        public string InstalledResourceCode2 { get; set; } = "";

        #endregion

        #region General

        public string CoreEndPointName { get; set; } = "";
        /// <summary>
        /// Defaults to 0 when absent, like every other number here, and the flags default to false.
        /// </summary>
        public int PlantNumber { get; set; }
        /// <summary>
        /// Binding fails on a value that doesn't parse as a date; an absent one leaves
        /// DateTime.MinValue, as with MinimumCutoffDate.
        /// </summary>
        public DateTime LoadDate { get; set; }

        /// <summary>Seconds between automatic pulls from the Core.</summary>
        public int RefreshTimer { get; set; }
        public bool EnableFinishedOrderPull { get; set; }
        public bool EnableMinimumCutoffDate { get; set; }
        public DateTime MinimumCutoffDate { get; set; }
        public bool VerboseLoggingEnabled { get; set; }

        #endregion

        #region Components

        /// <summary>
        /// Empty unless configured; nothing in this class checks the address form.
        /// </summary>
        public string IOIPAddress { get; set; } = "";
        public int IOPort { get; set; }
        public bool EnableIO { get; set; }
        public string PrinterRFIDIPAddress { get; set; } = "";
        public string PrinterRunnerIPAddress { get; set; } = "";

        #endregion

        #region RFID reader

        public string ImpinjReaderAddress { get; set; } = "";
        public bool Ant1Enabled { get; set; }
        public bool Ant2Enabled { get; set; }
        public bool Ant3Enabled { get; set; }
        public bool Ant4Enabled { get; set; }
        /// <summary>
        /// Doubles, so fractional values can be set, unlike the whole-number sensitivities below.
        /// </summary>
        public double Ant1TxPower_dBm { get; set; }
        public double Ant2TxPower_dBm { get; set; }
        public double Ant3TxPower_dBm { get; set; }
        public double Ant4TxPower_dBm { get; set; }
        public int Ant1RxSens_dBm { get; set; }
        public int Ant2RxSens_dBm { get; set; }
        public int Ant3RxSens_dBm { get; set; }
        public int Ant4RxSens_dBm { get; set; }

        /// <summary>Seconds before the same tag counts as a new read.</summary>
        public int RescanResetTmr { get; set; }

        /// <summary>Seconds of one scan.</summary>
        public int RFIDScanTime { get; set; }
        /// <summary>
        /// Free text: binding accepts any string, so nothing here limits these to known modes.
        /// </summary>
        public string RFIDReaderMode { get; set; } = "";
        public string RFIDSearchMode { get; set; } = "";
        public string RFIDSession { get; set; } = "";

        #endregion
    }
}

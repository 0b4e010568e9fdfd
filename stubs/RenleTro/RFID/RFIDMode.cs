// Stand-in for the maker's RenleTro.ElnoNo.RFID library (Impinj LLRP reader driver): the reader's radio settings.
namespace RenleTro.ElnoNo.RFID
{
    /// <summary>
    /// The reader mode, search mode and session the reader is set up with.
    /// </summary>
    public class RFIDMode
    {
        /// <summary>The reader's RF modes.</summary>
        public enum RFIDModeIdentifier
        {
            MaxThroughput, HybridMode, DenseReader_M4, DenseReader_M8, MaxMiller,
            AutoSetDenseReader, AutoSetStaticDenseReader, AutoSetStaticReaderFast, AutoSetStaticReaderDRM
        }

        /// <summary>How the reader targets the tags' inventoried flags.</summary>
        public enum RFIDSearchMode { Reader_Selected, Single_Target, Dual_Target, Single_Target_With_Suppression }

        /// <summary>The Gen2 session of the inventory.</summary>
        public enum RFIDSession { Session0, Session1, Session2, Session3 }

        /// <summary>The RF mode.</summary>
        public RFIDModeIdentifier ReaderMode { get; set; } = RFIDModeIdentifier.AutoSetDenseReader;

        /// <summary>The search mode.</summary>
        public RFIDSearchMode SearchMode { get; set; } = RFIDSearchMode.Single_Target;

        /// <summary>The session.</summary>
        public RFIDSession Session { get; set; } = RFIDSession.Session1;
    }
}

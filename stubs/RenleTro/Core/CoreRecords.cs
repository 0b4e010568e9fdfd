// Stand-in for the maker's RenleTro.ElnoNo.Core library: the records the CabineTRACK Core server and its client exchange.
using System.Text.Json.Serialization;
using RenleTro.ElnoNo.RFID;

namespace RenleTro.ElnoNo.Core
{
    #region Orders and items

    /// <summary>
    /// One item of an order at the Core: a tagged item ("RFID"), an accessory ("ACCESSORY") or a loose part ("PART").
    /// </summary>
    public class AssetMaster
    {
        public int PlantNbr { get; set; }
        public string PriorityOrderNbr { get; set; }
        public string OrderNbr { get; set; }
        /// <summary>The tag's EPC as 24 hex digits; "" for accessories and loose parts.</summary>
        public string RFIDEPC { get; set; }
        public string PartSKU { get; set; }
        public string Description { get; set; }
        public string LoadNbr { get; set; }
        /// <summary>The stop on the truck's route, e.g. "Stop 2".</summary>
        public string StopInfo { get; set; }
        public DateTime ShipDate_Planned { get; set; }
        /// <summary>"" or null when not loaded; "AUTO" (tag read) or "MANUAL" (marked complete) when loaded.</summary>
        public string LoadStatus { get; set; }
        public DateTime? LoadDate { get; set; }
        /// <summary>"RFID", "ACCESSORY" or "PART".</summary>
        public string AssetType { get; set; }
    }

    /// <summary>
    /// One order at the Core; a priority order is made of one or more orders.
    /// </summary>
    public class OrderMaster
    {
        public string OrderNbr { get; set; }
        public string PriorityOrderNbr { get; set; }
        public int PlantNbr { get; set; }
        public string CustomerName { get; set; }
        public string ShipToName { get; set; }
        public string CarrierName { get; set; }
        public string Trailer { get; set; }
        public double TotalVolume { get; set; }
    }

    #endregion

    #region Observations

    /// <summary>
    /// A tag read or a label print reported to the Core.
    /// </summary>
    public class Observation
    {
        /// <summary>What was observed.</summary>
        public enum ObservationType { RFIDRead, PrintEncodeLabel, PrintLabelOnly }

        [JsonConstructor]
        private Observation() { }

        /// <summary>An observation of the EPC given as text.</summary>
        public Observation(DateTime time, string epc, string tid, int antenna, int rssi, string station, string source, ObservationType type, string antennaName)
        {
            ObservationTime = time;
            EPCData = epc;
            TID = tid;
            Antenna = antenna;
            RSSI = rssi;
            Station = station;
            Source = source;
            Type = type;
            AntennaName = antennaName;
        }

        /// <summary>An observation of a tag as the reader reported it.</summary>
        public Observation(DateTime time, EPCTag epc, string tid, int antenna, int rssi, string station, string source, ObservationType type, string antennaName)
            : this(time, epc?.GetHexString(), tid, antenna, rssi, station, source, type, antennaName) { }

        public DateTime ObservationTime { get; set; }
        public string EPCData { get; set; }
        public string TID { get; set; }
        public int Antenna { get; set; }
        public int RSSI { get; set; }
        public string Station { get; set; }
        public string Source { get; set; }
        public ObservationType Type { get; set; }
        public string AntennaName { get; set; }
    }

    #endregion

    #region Answers

    /// <summary>
    /// The Core's answer to a request.
    /// </summary>
    public class CoreResponse
    {
        public bool IsError { get; set; }
        public string ErrMsg { get; set; }
    }

    /// <summary>
    /// Result codes of the Core.
    /// </summary>
    public enum ErrorCode { Success, Op_Not_Allowed }

    /// <summary>
    /// The Core's answer to a station's sign-in.
    /// </summary>
    public class CoreAuthResponse
    {
        public CoreAuthResponse(ErrorCode code, string message)
        {
            Code = code;
            ErrMsg = message;
        }

        public ErrorCode Code { get; }
        /// <summary>True unless the sign-in succeeded.</summary>
        public bool IsError => Code != ErrorCode.Success;
        public string ErrMsg { get; set; }
    }

    #endregion
}

// Stand-in for the maker's RenleTro.Zebra.BarcodeEngine library (Zebra scanner SDK): here the scanner is the
// program's standard input, each line "DATA" or "TYPE DATA" (TYPE a BarcodeDataType name) being one scan.
using RenleTro.Logger;

namespace RenleTro.Zebra.BarcodeEngine
{
    /// <summary>The symbologies a scan can be.</summary>
    public enum BarcodeDataType
    {
        BARCODE_UPCA, BARCODE_UPCE, BARCODE_UPCE1, BARCODE_EAN13,
        BARCODE_CODE128, BARCODE_GS1_128, BARCODE_COMPOSITE_C, BARCODE_CODE39
    }

#pragma warning disable CS8981 // the maker's type name is lower case
    /// <summary>
    /// A connected scanner.
    /// </summary>
    public class scanner
    {
        internal scanner(string name)
        {
            Name = name;
        }

        /// <summary>The scanner's name.</summary>
        public string Name { get; }

        public override string ToString() => Name;
    }
#pragma warning restore CS8981

    /// <summary>
    /// One scan.
    /// </summary>
    public class BarcodeScanData
    {
        private readonly string mData;
        private readonly BarcodeDataType mType;

        public BarcodeScanData(BarcodeDataType type, string data)
        {
            mType = type;
            mData = data;
        }

        /// <summary>The scanned text.</summary>
        public string BarcodeData() => mData;

        /// <summary>The symbology.</summary>
        public BarcodeDataType BarcodeType() => mType;
    }

    /// <summary>
    /// Reports the scanner and its scans. Every open engine (one per page) gets every scan.
    /// </summary>
    public class BarcodeEngine
    {
        public delegate void ScannerConnectionChangeDelegate(scanner Scanner, bool IsConnected);
        public delegate void BarcodeReadDelegate(scanner Scanner, BarcodeScanData BarcodeData);

        #region Private data

        private static readonly scanner sStdinScanner = new scanner("Standard input");
        private static readonly List<BarcodeEngine> sOpenEngines = new List<BarcodeEngine>();
        private static Thread sReader;

        #endregion

        /// <summary>Raised when a scanner connects or disconnects.</summary>
        public event ScannerConnectionChangeDelegate ScannerConnectionChange;

        /// <summary>Raised for each scan.</summary>
        public event BarcodeReadDelegate BarcodeRead;

        /// <summary>1 while open (the standard input scanner), else 0.</summary>
        public int NumberOfConnectedScanners => IsOpen ? 1 : 0;

        /// <summary>The connected scanners.</summary>
        public List<scanner> ConnectedScanners => IsOpen ? new List<scanner> { sStdinScanner } : new List<scanner>();

        private bool IsOpen
        {
            get { lock (sOpenEngines) return sOpenEngines.Contains(this); }
        }

        #region Public methods

        /// <summary>Opens the engine: it gets the scans from now on.</summary>
        public void Open()
        {
            lock (sOpenEngines)
            {
                if (!sOpenEngines.Contains(this))
                    sOpenEngines.Add(this);
                if (sReader == null)
                {
                    sReader = new Thread(ReadStandardInput) { IsBackground = true, Name = "BarcodeEngine" };
                    sReader.Start();
                }
            }
            ScannerConnectionChange?.Invoke(sStdinScanner, true);
        }

        /// <summary>Closes the engine: it gets no more scans.</summary>
        public void Close()
        {
            lock (sOpenEngines)
            {
                sOpenEngines.Remove(this);
            }
        }

        /// <summary>The real engine draws the scan-to-connect barcode; nothing to pair here.</summary>
        public void UpdateScanToConnectImage()
        {
        }

        #endregion

        #region Standard input

        private static void ReadStandardInput()
        {
            try
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    BarcodeScanData scan = Parse(line.Trim());
                    if (scan == null)
                        continue;
                    BarcodeEngine[] engines;
                    lock (sOpenEngines)
                    {
                        engines = sOpenEngines.ToArray();
                    }
                    foreach (BarcodeEngine engine in engines)
                    {
                        try
                        {
                            engine.BarcodeRead?.Invoke(sStdinScanner, scan);
                        }
                        catch (Exception ex)
                        {
                            AppLogger.LogMsg(LogLevel.Error, "Exception in BarcodeEngine.BarcodeRead handler: {0}", ex.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.LogMsg(LogLevel.Warning, "BarcodeEngine: standard input closed: {0}", ex.Message);
            }
        }

        /// <summary>"DATA" (Code 128) or "TYPE DATA"; null for an empty line.</summary>
        private static BarcodeScanData Parse(string line)
        {
            if (line == "")
                return null;
            string[] words = line.Split(' ', 2, StringSplitOptions.TrimEntries);
            string typeName = Enum.GetNames<BarcodeDataType>().FirstOrDefault(n => n.Equals(words[0], StringComparison.OrdinalIgnoreCase));
            if (typeName == null || words.Length < 2)
                return new BarcodeScanData(BarcodeDataType.BARCODE_CODE128, line);
            return new BarcodeScanData(Enum.Parse<BarcodeDataType>(typeName), words[1]);
        }

        #endregion
    }
}

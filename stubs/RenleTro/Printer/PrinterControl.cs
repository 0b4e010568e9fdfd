// Stand-in for the maker's RenleTro.ElnoNo.Printer library (Zebra RFID printer driver): raw ZPL to ip:9100.
using RenleTro.Utility;

namespace RenleTro.ElnoNo.Printer
{
    /// <summary>
    /// Where a Zebra printer is met.
    /// </summary>
    public class ZebraConfig
    {
        /// <param name="ipAddress">The printer's address (port 9100).</param>
        /// <param name="usb">True for a USB printer; not available here: the printer is always met by TCP.</param>
        public ZebraConfig(string ipAddress, bool usb)
        {
            IPAddress = ipAddress;
            UseUSB = usb;
        }

        /// <summary>The printer's address.</summary>
        public string IPAddress { get; }

        /// <summary>Whether USB was asked for (unused: TCP always).</summary>
        public bool UseUSB { get; }
    }

    /// <summary>
    /// The RFID label printer: connects to ip:9100 and sends it labels as raw ZPL.
    /// </summary>
    public class PrinterControl : TcpDevice
    {
        /// <summary>The printer's activity (here Idle or Printing; it has no GPIO or RFID feedback).</summary>
        public enum CtrlState { Idle, Printing, WaitingForGpio, WaitingForRFID, Error }

        public PrinterControl(ZebraConfig config) : base(config.IPAddress, 9100)
        {
        }

        #region Events

        /// <summary>Raised when the printer connects or disconnects.</summary>
        public event Action<PrinterControl, bool> ConnectionStatusChanged;

        /// <summary>Raised when the printer's activity changes.</summary>
        public event Action<PrinterControl, CtrlState> StateChange;

        /// <summary>Raised after a label: true once sent, false when it could not be sent.</summary>
        public event Action<object, bool> LabelPrinted;

        #endregion

        /// <summary>
        /// Sends a label (closed with ^XZ if it is not) in the background, then raises LabelPrinted.
        /// </summary>
        public void SendLabelFormat(string zpl)
        {
            Task.Run(() =>
            {
                StateChange?.Invoke(this, CtrlState.Printing);
                bool sent = SendText(PrinterLabel.Close(zpl));
                StateChange?.Invoke(this, CtrlState.Idle);
                LabelPrinted?.Invoke(this, sent);
            });
        }

        protected override void OnConnectionChanged(bool isConnected)
        {
            ConnectionStatusChanged?.Invoke(this, isConnected);
        }
    }
}

// Stand-in for the maker's RenleTro.ElnoNo.Printer library (runner label printer driver): raw ZPL to ip:9100.
using RenleTro.Logger;
using RenleTro.Utility;
using Timer = System.Threading.Timer;

namespace RenleTro.ElnoNo.Printer
{
    /// <summary>
    /// The runner label printer: connects to ip:9100 and sends it labels as raw ZPL.
    /// </summary>
    public class RunnerPrinterControl : TcpDevice
    {
        /// <summary>Checks the connection every 5 s while started (logs when the printer is not connected).</summary>
        public Timer runnerPrintPingTimer;

        public RunnerPrinterControl(string ipAddress) : base(ipAddress, 9100)
        {
        }

        #region Events

        /// <summary>Raised when the printer connects or disconnects.</summary>
        public event Action<object, bool> ConnectionStatusChanged;

        /// <summary>Raised after a label: true once sent, false when it could not be sent.</summary>
        public event Action<object, bool> LabelPrinted;

        #endregion

        #region Public methods

        /// <summary>Starts connecting, and the ping timer.</summary>
        public override void Start()
        {
            base.Start();
            runnerPrintPingTimer ??= new Timer(_ =>
            {
                if (!IsConnected)
                    AppLogger.LogMsg(LogLevel.Debug, "RunnerPrinterControl {0}: not connected", Address);
            }, null, 5000, 5000);
        }

        /// <summary>Stops the ping timer and the connection.</summary>
        public override void Shutdown()
        {
            runnerPrintPingTimer?.Dispose();
            base.Shutdown();
        }

        /// <summary>Sends a label (closed with ^XZ if it is not), raises LabelPrinted, and returns whether it was sent.</summary>
        public Task<bool> PrintRunnerLabel(string zpl)
        {
            return Task.Run(() =>
            {
                bool sent = SendText(PrinterLabel.Close(zpl));
                LabelPrinted?.Invoke(this, sent);
                return sent;
            });
        }

        /// <summary>
        /// The real driver tells the Core a runner label was printed; here the request is only logged.
        /// </summary>
        public void SendCoreCallRequest(bool isSentToPrinter)
        {
            AppLogger.LogMsg(LogLevel.Debug, "RunnerPrinterControl {0}: Core call request, label sent: {1}", Address, isSentToPrinter);
        }

        #endregion

        protected override void OnConnectionChanged(bool isConnected)
        {
            ConnectionStatusChanged?.Invoke(this, isConnected);
        }
    }
}

// Stand-in for the stack-light IO board driver (G400 IO): here the board is a TCP peer at ip:port
// that gets one text line per output change, e.g. "SLGreen 1".
using RenleTro.Logger;
using RenleTro.Utility;

namespace ElnoNo.ShippingMgr.Data
{
    /// <summary>
    /// The stack light and its outputs: green, amber, red, audible alarm, system ready and pass/fail.
    /// </summary>
    public class G400_IO : TcpDevice
    {
        public G400_IO(string ipAddress, int port) : base(ipAddress, port)
        {
        }

        /// <summary>Raised when the board connects or disconnects.</summary>
        public event Action<object, bool> ConnectionStatusChanged;

        #region Outputs

        /// <summary>Sets the system-ready output.</summary>
        public void SetSystemReadyState(bool on) => SetOutput("SystemReady", on);

        /// <summary>Sets the green light.</summary>
        public void SetSLGreen(bool on) => SetOutput("SLGreen", on);

        /// <summary>Sets the amber light.</summary>
        public void SetSLAmber(bool on) => SetOutput("SLAmber", on);

        /// <summary>Sets the red light.</summary>
        public void SetSLRed(bool on) => SetOutput("SLRed", on);

        /// <summary>Sets the audible alarm.</summary>
        public void SetAudibleState(bool on) => SetOutput("Audible", on);

        /// <summary>Sets the pass/fail output.</summary>
        public void Process_PassFail(bool pass) => SetOutput("PassFail", pass);

        #endregion

        protected override void OnConnectionChanged(bool isConnected)
        {
            ConnectionStatusChanged?.Invoke(this, isConnected);
        }

        private void SetOutput(string name, bool on)
        {
            if (!SendText(name + (on ? " 1" : " 0") + "\n"))
                AppLogger.LogMsg(LogLevel.Debug, "G400_IO {0}: {1} not sent (not connected)", Address, name);
        }
    }
}

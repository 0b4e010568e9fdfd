// Stand-in helper shared by the stand-ins for the maker's device drivers (reader, printers, IO board):
// a TCP client that connects in the background, reconnects while running, and reads the device's lines.
using System.Net.Sockets;
using System.Text;
using RenleTro.Logger;

namespace RenleTro.Utility
{
    /// <summary>
    /// A device met over TCP. Once started, a background thread connects to host:port, reports the
    /// connection as it comes and goes, hands each line received to OnLine, and retries every 2 s.
    /// </summary>
    public abstract class TcpDevice
    {
        #region Private data

        private const int RetryMs = 2000;
        private const int ConnectTimeoutMs = 3000;

        private readonly string mHost;
        private readonly int mPort;
        private readonly object mLock = new object();
        private TcpClient mClient;
        private Thread mThread;
        private volatile bool mRunning;
        private bool? mConnected;

        #endregion

        protected TcpDevice(string host, int port)
        {
            mHost = host;
            mPort = port;
        }

        #region Public members

        /// <summary>The device's host:port.</summary>
        public string Address => mHost + ":" + mPort;

        /// <summary>True while the background thread runs.</summary>
        public bool IsRunning => mThread != null && mThread.IsAlive;

        /// <summary>True while the device is connected.</summary>
        public bool IsConnected => mConnected == true;

        /// <summary>Starts connecting in the background.</summary>
        public virtual void Start()
        {
            if (mRunning)
                return;
            mRunning = true;
            mThread = new Thread(Run) { IsBackground = true, Name = GetType().Name };
            mThread.Start();
        }

        /// <summary>Closes the connection and stops the background thread.</summary>
        public virtual void Shutdown()
        {
            mRunning = false;
            lock (mLock)
            {
                mClient?.Dispose();
            }
        }

        /// <summary>Shuts down and waits up to ms milliseconds for the thread to end.</summary>
        public void ShutdownWithWait(int ms)
        {
            Shutdown();
            WaitForShutdown(ms);
        }

        /// <summary>Waits up to ms milliseconds for the thread to end; true once it has.</summary>
        public bool WaitForShutdown(int ms)
        {
            Thread thread = mThread;
            if (thread == null || thread == Thread.CurrentThread)
                return !mRunning;
            return thread.Join(ms);
        }

        #endregion

        #region For the devices

        /// <summary>Raises the device's connection event.</summary>
        protected abstract void OnConnectionChanged(bool isConnected);

        /// <summary>Handles one line received from the device.</summary>
        protected virtual void OnLine(string line)
        {
        }

        /// <summary>Sends text to the device; false when it is not connected or the send failed.</summary>
        protected bool SendText(string text)
        {
            lock (mLock)
            {
                try
                {
                    if (mClient == null || !IsConnected)
                        return false;
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    mClient.GetStream().Write(data, 0, data.Length);
                    return true;
                }
                catch (Exception ex)
                {
                    AppLogger.LogMsg(LogLevel.Error, "{0} {1}: send failed: {2}", GetType().Name, Address, ex.Message);
                    mClient?.Dispose();     // the thread sees the connection drop and reconnects
                    return false;
                }
            }
        }

        #endregion

        #region Background thread

        private void Run()
        {
            while (mRunning)
            {
                TcpClient client = new TcpClient { SendTimeout = 5000 };
                string reason = "closed";
                try
                {
                    if (!client.ConnectAsync(mHost, mPort).Wait(ConnectTimeoutMs))
                        throw new TimeoutException("connect timed out");
                    lock (mLock)
                    {
                        mClient = client;
                    }
                    if (mRunning)
                        SetConnected(true, "");

                    using StreamReader reader = new StreamReader(client.GetStream());
                    string line;
                    while (mRunning && (line = reader.ReadLine()) != null)
                    {
                        try
                        {
                            OnLine(line);
                        }
                        catch (Exception ex)
                        {
                            AppLogger.LogMsg(LogLevel.Error, "Exception in {0}.OnLine: {1}", GetType().Name, ex.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    reason = mRunning ? ex.GetBaseException().Message : "shut down";
                }

                lock (mLock)
                {
                    mClient = null;
                }
                client.Dispose();
                SetConnected(false, reason);

                for (int i = 0; i < RetryMs / 100 && mRunning; i++)
                    Thread.Sleep(100);
            }
        }

        private void SetConnected(bool isConnected, string reason)
        {
            if (mConnected == isConnected)
                return;
            mConnected = isConnected;
            AppLogger.LogMsg(isConnected || !mRunning ? LogLevel.Debug : LogLevel.Warning, "{0} {1}: {2}", GetType().Name, Address,
                isConnected ? "connected" : "not connected (" + reason + ")");
            try
            {
                OnConnectionChanged(isConnected);
            }
            catch (Exception ex)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in {0} connection handler: {1}", GetType().Name, ex.ToString());
            }
        }

        #endregion
    }
}

// Stand-in for the maker's RenleTro.CabineTrack.Client library: the station's client of the CabineTRACK Core server,
// talking HTTP (JSON) to the replacement server in stubs/CabineTrackCore.
using System.Net.Http.Json;
using RenleTro.ElnoNo.Core;

namespace RenleTro.CabineTrack.Client
{
    /// <summary>
    /// Signs the station in at the Core on http://{endPointName}:5080, watches the connection while running and makes the Core's calls.
    /// </summary>
    public class CoreClientControl
    {
        #region Events and state

        public delegate void ConnectionStatusChangedHandler(object sender, bool isConnected);
        public delegate void AuthenticationChangedHandler(object sender, CoreAuthResponse reply);

        /// <summary>Raised when the Core starts or stops answering.</summary>
        public event ConnectionStatusChangedHandler ConnectionStatusChanged;
        /// <summary>Raised after ConnectionStatusChanged with the sign-in's result.</summary>
        public event AuthenticationChangedHandler AuthenticationChanged;

        private const int PollMs = 2500;
        private readonly HttpClient mHttp;
        private readonly string mHardwareId;
        private readonly object mLock = new object();
        private Timer mTimer;

        /// <summary>True between Start and Shutdown.</summary>
        public bool IsRunning { get; private set; }
        /// <summary>True while the Core answers.</summary>
        public bool IsConnected { get; private set; }
        /// <summary>The name the Core gave the station at sign-in.</summary>
        public string StationName { get; private set; } = "";

        public CoreClientControl(string endPointName, string hardwareId)
        {
            mHardwareId = hardwareId ?? "";
            mHttp = new HttpClient { BaseAddress = new Uri($"http://{endPointName}:5080/"), Timeout = TimeSpan.FromSeconds(5) };
        }

        #endregion

        #region Start and shutdown

        /// <summary>Starts signing in and watching the Core in the background.</summary>
        public void Start()
        {
            lock (mLock)
            {
                if (IsRunning) return;
                IsRunning = true;
                mTimer = new Timer(_ => Poll(), null, 0, Timeout.Infinite);
            }
        }

        /// <summary>Stops watching the Core.</summary>
        public void Shutdown() => ShutdownWithWait(0);

        /// <summary>Stops watching the Core, waiting up to ms milliseconds for a check under way.</summary>
        public void ShutdownWithWait(int ms)
        {
            using var done = new ManualResetEvent(false);
            lock (mLock)
            {
                IsRunning = false;
                IsConnected = false;
                if (mTimer == null || !mTimer.Dispose(done)) return;
                mTimer = null;
            }
            done.WaitOne(ms);
        }

        /// <summary>Signs in while disconnected, checks the Core while connected, and reports changes.</summary>
        private void Poll()
        {
            bool ok = false;
            CoreAuthResponse reply = new CoreAuthResponse(ErrorCode.Op_Not_Allowed, "No Response from Core.");
            try
            {
                if (IsConnected)
                {
                    ok = mHttp.GetAsync("api/ping").Result.IsSuccessStatusCode;
                }
                else
                {
                    var resp = mHttp.PostAsJsonAsync("api/signin", new SignIn(mHardwareId, null)).Result;
                    if (resp.IsSuccessStatusCode)
                    {
                        StationName = resp.Content.ReadFromJsonAsync<SignIn>().Result.StationName;
                        reply = new CoreAuthResponse(ErrorCode.Success, "Station " + StationName + " signed in.");
                        ok = true;
                    }
                }
            }
            catch (Exception)
            {
                ok = false;
            }

            lock (mLock)
            {
                if (!IsRunning) return;
                bool changed = ok != IsConnected;
                IsConnected = ok;
                mTimer?.Change(PollMs, Timeout.Infinite);
                if (!changed) return;
            }
            try
            {
                Console.WriteLine("CoreClientControl: Core " + (ok ? "connected, station " + StationName : "disconnected"));
                ConnectionStatusChanged?.Invoke(this, ok);
                AuthenticationChanged?.Invoke(this, reply);
            }
            catch (Exception ex)
            {
                Console.WriteLine("CoreClientControl: exception in a handler: " + ex.Message);
            }
        }

        private record SignIn(string HardwareId, string StationName);

        #endregion

        #region Core calls

        /// <summary>Logs a tag read or label print at the Core; true when the Core accepted it.</summary>
        public bool LogScanObservation(Observation obs, ref CoreResponse response)
        {
            response = Post("api/observations", obs).Result;
            return response != null && !response.IsError;
        }

        /// <summary>All items of a plant; null when the Core has no answer.</summary>
        public Task<List<AssetMaster>> GetAssetsAsync(int plantNbr) => Get<List<AssetMaster>>($"api/plants/{plantNbr}/assets");

        /// <summary>One order by number; null when unknown or the Core has no answer.</summary>
        public Task<OrderMaster> GetOrderAsync(string orderNbr) => Get<OrderMaster>("api/orders/" + Uri.EscapeDataString(orderNbr ?? ""));

        /// <summary>Sets the load status and date of the item with the EPC; the Core's answer, null when it has none.</summary>
        public Task<CoreResponse> UpdateLoadStatusAsync(string epc, string status, DateTime date) =>
            Post("api/loadstatus", new { Epc = epc, Status = status, Date = date });

        /// <summary>Marks every item of the priority order not yet loaded as MANUAL; the Core's answer, null when it has none.</summary>
        public Task<CoreResponse> MarkCompleteAsync(string priorityOrderNbr) =>
            Post("api/orders/" + Uri.EscapeDataString(priorityOrderNbr ?? "") + "/complete", new { });

        private async Task<T> Get<T>(string url) where T : class
        {
            try
            {
                var resp = await mHttp.GetAsync(url).ConfigureAwait(false);
                return resp.IsSuccessStatusCode ? await resp.Content.ReadFromJsonAsync<T>().ConfigureAwait(false) : null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("CoreClientControl: GET " + url + " failed: " + ex.Message);
                return null;
            }
        }

        private async Task<CoreResponse> Post(string url, object body)
        {
            try
            {
                var resp = await mHttp.PostAsJsonAsync(url, body).ConfigureAwait(false);
                return resp.IsSuccessStatusCode ? await resp.Content.ReadFromJsonAsync<CoreResponse>().ConfigureAwait(false) : null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("CoreClientControl: POST " + url + " failed: " + ex.Message);
                return null;
            }
        }

        #endregion
    }
}

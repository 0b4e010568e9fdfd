using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Bunit;
using ElnoNo.ShippingMgr.Data;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElnoNo.ShippingMgr.Tests
{
    /// <summary>
    /// The CabineTRACK Core replacement (stubs/CabineTrackCore), started as its own process on 127.0.0.1:5080.
    /// </summary>
    public sealed class CoreServer : IDisposable
    {
        private readonly Process mProcess;
        private readonly StringBuilder mOutput = new StringBuilder();

        public CoreServer()
        {
            // The test binary sits in bin/<configuration>/<framework>/, so the name of its parent
            // folder is the configuration. For example, bin/Release/net10.0/ gives "Release", and
            // the Core's build of that same configuration is started.
            string configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent.Name;
            string folder = Path.Combine(TestPaths.Root, "stubs", "CabineTrackCore", "bin", configuration, "net10.0");
            mProcess = Process.Start(new ProcessStartInfo("dotnet", "CabineTrackCore.dll")
            {
                WorkingDirectory = folder,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                UseShellExecute = false
            });
            // Output lines arrive on a pool thread, so appends and reads of the log share one
            // lock.
            mProcess.OutputDataReceived += (sender, e) => { lock (mOutput) mOutput.AppendLine(e.Data); };
            mProcess.BeginOutputReadLine();

            using HttpClient client = new HttpClient();
            // The server is polled up to 100 times, with 100 ms between tries, for about 10 s plus
            // the request times. Polling stops early if the process exits, for example when the
            // port is already bound.
            for (int i = 0; i < 100 && !mProcess.HasExited; i++)
            {
                try
                {
                    // A failed connection surfaces from .Result as an AggregateException, which
                    // the catch below treats as "not up yet". HasExited is checked again so that a
                    // process that answered and then died counts as a failure.
                    if (client.GetAsync("http://127.0.0.1:5080/api/ping").Result.IsSuccessStatusCode && !mProcess.HasExited)
                        return;
                }
                catch (AggregateException) { }
                Thread.Sleep(100);
            }
            // A constructor that throws hands back no object to dispose, so the process is killed
            // here.
            Dispose();
            throw new InvalidOperationException("The Core replacement did not start (is 127.0.0.1:5080 in use?).");
        }

        /// <summary>What the server wrote to its log.</summary>
        public string Output
        {
            get { lock (mOutput) return mOutput.ToString(); }
        }

        public void Dispose()
        {
            // Passing true kills the whole process tree, not just the dotnet host.
            mProcess.Kill(true);
            mProcess.WaitForExit();
            mProcess.Dispose();
        }
    }

    /// <summary>
    /// A device's peer on this machine: accepts the program's connections, keeps what it sends, and can send it lines.
    /// </summary>
    public sealed class DeviceListener : IDisposable
    {
        private readonly TcpListener mListener;
        private readonly List<TcpClient> mClients = new List<TcpClient>();
        private readonly StringBuilder mReceived = new StringBuilder();

        public DeviceListener(string address, int port)
        {
            mListener = new TcpListener(IPAddress.Parse(address), port);
            // ReuseAddress lets each test bind the same fixed port again right after the previous
            // test's listener closed.
            mListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            mListener.Start();
            // The accept loop runs without being awaited. It ends when Stop makes
            // AcceptTcpClientAsync throw, and the catch swallows that exception.
            _ = AcceptAsync();
        }

        private async Task AcceptAsync()
        {
            try
            {
                while (true)
                {
                    TcpClient client = await mListener.AcceptTcpClientAsync();
                    lock (mClients) mClients.Add(client);
                    _ = ReadAsync(client);
                }
            }
            catch (Exception) { }
        }

        private async Task ReadAsync(TcpClient client)
        {
            byte[] buffer = new byte[4096];
            try
            {
                int count;
                // Chunks from every connection are appended to one buffer as they arrive, so
                // Received is the raw concatenated text. One line may span two chunks.
                while ((count = await client.GetStream().ReadAsync(buffer)) > 0)
                    lock (mReceived) mReceived.Append(Encoding.UTF8.GetString(buffer, 0, count));
            }
            catch (Exception) { }
            // A client is dropped from the list once its stream ends or fails, so IsConnected and
            // Send only count live connections.
            lock (mClients) mClients.Remove(client);
        }

        /// <summary>Whether the program is connected.</summary>
        public bool IsConnected
        {
            get { lock (mClients) return mClients.Count > 0; }
        }

        public string Received
        {
            get { lock (mReceived) return mReceived.ToString(); }
        }

        /// <summary>
        /// Each call writes the line, with "\n" appended, to every connected client. With no client
        /// connected, nothing is sent.
        /// </summary>
        public void Send(string line)
        {
            lock (mClients)
                foreach (TcpClient client in mClients)
                    client.GetStream().Write(Encoding.UTF8.GetBytes(line + "\n"));
        }

        public void Dispose()
        {
            mListener.Stop();
            lock (mClients)
                foreach (TcpClient client in mClients)
                    client.Dispose();
        }
    }

    /// <summary>
    /// Where the repository and the program's settings are.
    /// </summary>
    public static class TestPaths
    {
        public static string Root { get; } = FindRoot();

        /// <summary>The settings file the program reads: beside the executable, as the program's start moves there.</summary>
        public static string Settings { get; } = Path.Combine(AppContext.BaseDirectory, "appsettings.json");

        private static string FindRoot()
        {
            DirectoryInfo folder = new DirectoryInfo(AppContext.BaseDirectory);
            // The search climbs parent folders from the test binary until it finds the folder
            // holding the solution file.
            while (!File.Exists(Path.Combine(folder.FullName, "ElnoNo.ShippingMgr.slnx")))
                folder = folder.Parent;
            return folder.FullName;
        }

        public static JObject ReadSettings() => JObject.Parse(File.ReadAllText(Settings));

        /// <summary>Puts back the program's own settings, changed as the test asks.</summary>
        public static void ResetSettings(Action<JObject> change)
        {
            // The program's own settings under src are the base each time, so a change made by one
            // test does not carry into the next.
            JObject settings = JObject.Parse(File.ReadAllText(Path.Combine(Root, "src", "appsettings.json")));
            change?.Invoke(settings);
            File.WriteAllText(Settings, settings.ToString());
        }
    }

    /// <summary>
    /// The program's standard input, which the barcode scanner reads: a test types its scans here.
    /// </summary>
    public sealed class ScannerInput : TextReader
    {
        private readonly System.Collections.Concurrent.BlockingCollection<string> mLines = new System.Collections.Concurrent.BlockingCollection<string>();

        public static ScannerInput Keyboard { get; } = new ScannerInput();

        static ScannerInput()
        {
            // The static constructor runs on the first access to Keyboard. After that, anything
            // reading Console.In gets this reader.
            Console.SetIn(Keyboard);
        }

        public void Scan(string line) => mLines.Add(line);

        /// <summary>
        /// The call blocks until a test calls Scan, and each scanned line is returned once.
        /// </summary>
        public override string ReadLine() => mLines.Take();
    }

    /// <summary>
    /// A test of the page as Program.cs joins it: the program's services, bUnit's loose JS runtime, the shared holders
    /// emptied, the settings file put back, and the Core replacement and the devices' peers started as the test asks.
    /// </summary>
    public abstract class PageTest : IDisposable
    {
        protected readonly BunitContext Context = new BunitContext();
        protected CoreServer Core;
        protected readonly Dictionary<string, DeviceListener> Devices = new Dictionary<string, DeviceListener>();
        /// <summary>
        /// This is the upper limit for every wait on page state.
        /// </summary>
        protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        protected PageTest(string[] devices = null, bool startCore = true, Action<JObject> settings = null)
        {
            // Touching Keyboard replaces Console.In before the page starts reading scans.
            _ = ScannerInput.Keyboard;
            TestPaths.ResetSettings(settings);
            SharedAssetList.DBList = new List<RenleTro.ElnoNo.Core.AssetMaster>();
            SharedAssetList.AccessoryList = new List<RenleTro.ElnoNo.Core.AssetMaster>();
            SharedAssetList.PartList = new List<RenleTro.ElnoNo.Core.AssetMaster>();
            DroppedShippingItem.DroppedShipItems = new List<ShippingItem>();
            SharedShippingItem.MarkedShippingItems = false;
            SharedPassword.EnteredPassword = null;
            try
            {
                foreach (string name in devices ?? new string[0])
                    Devices[name] = name switch
                    {
                        "reader" => new DeviceListener("127.0.0.1", 5084),
                        "rfid" => new DeviceListener("127.0.0.2", 9100),
                        "runner" => new DeviceListener("127.0.0.3", 9100),
                        _ => new DeviceListener("127.0.0.1", 5090)
                    };
                if (startCore)
                    Core = new CoreServer();
            }
            catch
            {
                // If a listener or the Core fails to start, those already running are closed
                // before the exception is rethrown.
                Dispose();
                throw;
            }

            // The settings are read after ResetSettings, so the test's changes reach AppOptions.
            IConfiguration configuration = new ConfigurationBuilder().AddJsonFile(TestPaths.Settings).Build();
            Context.Services.Configure<AppOptions>(configuration.GetSection("AppOptions"));
            Context.Services.AddScoped<PlantOrderService>();
            // Loose mode answers unplanned JS calls with default results instead of failing the
            // render.
            Context.JSInterop.Mode = JSRuntimeMode.Loose;
        }

        /// <summary>Renders the page and waits for the Core's shipping list.</summary>
        protected IRenderedComponent<Pages.Index> RenderWithList()
        {
            IRenderedComponent<Pages.Index> page = Context.Render<Pages.Index>();
            // The page counts as ready once at least one order card appears.
            page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".shipping-card-order")), Wait);
            return page;
        }

        protected static List<string> CardOrders(IRenderedComponent<Pages.Index> page) =>
            page.FindAll(".shipping-card-order").Select(x => x.TextContent.Replace("Order #", "")).ToList();

        /// <summary>The card of a priority order.</summary>
        protected static AngleSharp.Dom.IElement Card(IRenderedComponent<Pages.Index> page, string order) =>
            page.FindAll(".shipping-card").First(x => x.QuerySelector(".shipping-card-order")?.TextContent == "Order #" + order);

        protected static AngleSharp.Dom.IElement Button(IRenderedComponent<Pages.Index> page, string text) =>
            page.FindAll("button").Last(x => x.TextContent.Trim() == text);

        /// <summary>Types a password in the open password window and presses OK.</summary>
        protected static void EnterPassword(IRenderedComponent<Pages.Index> page, string password)
        {
            page.WaitForElement(".entered-password input", Wait);
            page.Find(".entered-password input").Input(password);
            page.Find(".entered-password input").KeyUp(new KeyboardEventArgs());
            Button(page, "OK").Click();
        }

        /// <summary>The Core's items of a plant, as the Core holds them now.</summary>
        protected static List<RenleTro.ElnoNo.Core.AssetMaster> CoreAssets(int plant)
        {
            using HttpClient client = new HttpClient();
            return System.Net.Http.Json.HttpClientJsonExtensions.GetFromJsonAsync<List<RenleTro.ElnoNo.Core.AssetMaster>>(client, $"http://127.0.0.1:5080/api/plants/{plant}/assets").Result;
        }

        /// <summary>Marks a priority order complete at the Core, as another station would.</summary>
        protected static void CompleteAtTheCore(string order)
        {
            using HttpClient client = new HttpClient();
            // EnsureSuccessStatusCode makes the test fail if the Core does not accept the
            // completion.
            client.PostAsync($"http://127.0.0.1:5080/api/orders/{order}/complete", null).Result.EnsureSuccessStatusCode();
        }

        public void Dispose()
        {
            // The page shuts its devices and its Core connection down as it is disposed.
            Context.DisposeComponentsAsync().Wait();
            Context.Dispose();
            foreach (DeviceListener device in Devices.Values)
                device.Dispose();
            Core?.Dispose();
        }
    }
}

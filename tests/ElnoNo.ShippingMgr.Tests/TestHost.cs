using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Bunit;
using ElnoNo.ShippingMgr.Data;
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
            string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Parent.Name;
            string folder = Path.Combine(TestPaths.Root, "stubs", "CabineTrackCore", "bin", configuration, "net10.0");
            mProcess = Process.Start(new ProcessStartInfo("dotnet", "CabineTrackCore.dll")
            {
                WorkingDirectory = folder,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                UseShellExecute = false
            });
            mProcess.OutputDataReceived += (sender, e) => { lock (mOutput) mOutput.AppendLine(e.Data); };
            mProcess.BeginOutputReadLine();

            using HttpClient client = new HttpClient();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    if (client.GetAsync("http://127.0.0.1:5080/api/ping").Result.IsSuccessStatusCode)
                        return;
                }
                catch (AggregateException) { }
                Thread.Sleep(100);
            }
            throw new InvalidOperationException("The Core replacement did not start.");
        }

        /// <summary>What the server wrote to its log.</summary>
        public string Output
        {
            get { lock (mOutput) return mOutput.ToString(); }
        }

        public void Dispose()
        {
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
            mListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            mListener.Start();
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
                while ((count = await client.GetStream().ReadAsync(buffer)) > 0)
                    lock (mReceived) mReceived.Append(Encoding.UTF8.GetString(buffer, 0, count));
            }
            catch (Exception) { }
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
            while (!File.Exists(Path.Combine(folder.FullName, "ElnoNo.ShippingMgr.slnx")))
                folder = folder.Parent;
            return folder.FullName;
        }

        public static JObject ReadSettings() => JObject.Parse(File.ReadAllText(Settings));

        /// <summary>Puts back the program's own settings, changed as the test asks.</summary>
        public static void ResetSettings(Action<JObject> change)
        {
            JObject settings = JObject.Parse(File.ReadAllText(Path.Combine(Root, "src", "appsettings.json")));
            change?.Invoke(settings);
            File.WriteAllText(Settings, settings.ToString());
        }
    }

    /// <summary>
    /// A test of the page: the program's services as Program.cs registers them, bUnit's loose JS runtime,
    /// the shared holders emptied, and the settings file put back.
    /// </summary>
    public abstract class PageTest : BunitContext
    {
        protected PageTest(Action<JObject> settings = null)
        {
            TestPaths.ResetSettings(settings);
            SharedAssetList.DBList = new List<RenleTro.ElnoNo.Core.AssetMaster>();
            SharedAssetList.AccessoryList = new List<RenleTro.ElnoNo.Core.AssetMaster>();
            SharedAssetList.PartList = new List<RenleTro.ElnoNo.Core.AssetMaster>();
            DroppedShippingItem.DroppedShipItems = new List<ShippingItem>();
            SharedShippingItem.MarkedShippingItems = false;
            SharedPassword.EnteredPassword = null;

            IConfiguration configuration = new ConfigurationBuilder().AddJsonFile(TestPaths.Settings).Build();
            Services.Configure<AppOptions>(configuration.GetSection("AppOptions"));
            Services.AddScoped<PlantOrderService>();
            JSInterop.Mode = JSRuntimeMode.Loose;
        }

        protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);
    }
}

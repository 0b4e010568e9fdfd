/*
 * Starts the Index page and handles its popup-close and label-printed events. On initialization it
 * picks a file logger level and re-reads appsettings.json from the executable's folder. It then
 * writes today's midnight back into that file as LoadDate and copies the settings into appOptions.
 * After that it starts the I/O, RFID reader, both printers, the barcode engine, the tag manager
 * and the Core connection, in that order. Popup handlers clear or apply state held in
 * SharedShippingItem and SharedAssetList. Printer events report a printed label to the Core as an
 * observation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using ElnoNo.ShippingMgr.Data;
using DeviceId;
using RenleTro.ElnoNo.Core;
using RenleTro.ElnoNo.Printer;
using RenleTro.ElnoNo.RFID;
using RenleTro.Logger;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
using ILogger = RenleTro.Logger.ILogger;
using RenleTro.GS1;
using CabineTRACK.ElnoNo.TagStructure;
using System.Runtime.ExceptionServices;
using DevExpress.Blazor;

namespace ElnoNo.ShippingMgr.Pages
{
    public partial class Index : ComponentBase, IDisposable
    {
        protected override async Task OnInitializedAsync()
        {
            // This check uses the value appOptions already holds; the VerboseLoggingEnabled read
            // from the file further down does not change the logger added here.
            if (appOptions.Value.VerboseLoggingEnabled)
            {
                AppLogger.Add(new FileLogger(LogLevel.Debug));
            }
            else
            {
                AppLogger.Add(new FileLogger(LogLevel.Warning));
            }

            AppLogger.LogMsgUncond(LogLevel.Function, "CabinetTrack.Index.OnInitializedAsync");

            try
            {
                //Grab the current directory.
                string path = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                // Moving the working directory to the executable's folder makes SetBasePath and
                // the relative appsettings.json paths below point there, whatever folder the
                // process was launched from.
                Directory.SetCurrentDirectory(path);

                // With optional set to false, a missing appsettings.json throws here; the catch
                // below then logs it and none of the devices are started.
                var builder = new Microsoft.Extensions.Configuration.ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: false);
                IConfigurationRoot Configuration = builder.Build();

                // Keeps only today's local date at 00:00:00, so a start at 14:35 stores midnight
                // of the same day.
                DateTime date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);

                string strJson = System.IO.File.ReadAllText(Directory.GetCurrentDirectory() + "/appsettings.json");
                JObject jObject = JObject.Parse(strJson);
                // The "s" format gives yyyy-MM-ddTHH:mm:ss, and a literal Z is appended to this
                // local midnight value. A missing AppOptions section throws here.
                jObject["AppOptions"]["LoadDate"] = date.ToString("s") + "Z";

                // The file is rewritten on every initialization, re-serialized from the parsed
                // JObject, before any option is read from it.
                System.IO.File.WriteAllText(Directory.GetCurrentDirectory() + "/appsettings.json", jObject.ToString());

                // String settings use ToString on the token, so a missing key throws and aborts
                // the rest of startup. Settings read with Convert receive null for a missing key
                // and become 0, false or DateTime.MinValue instead.
                appOptions.Value.InstalledResourceCode = jObject["AppOptions"]["InstalledResourceCode"].ToString();
                appOptions.Value.InstalledResourceCode2 = jObject["AppOptions"]["InstalledResourceCode2"].ToString();
                appOptions.Value.CoreEndPointName = jObject["AppOptions"]["CoreEndPointName"].ToString();
                appOptions.Value.IOIPAddress = jObject["AppOptions"]["IOIPAddress"].ToString();
                appOptions.Value.PlantNumber = Convert.ToInt32(jObject["AppOptions"]["PlantNumber"]);
                appOptions.Value.PrinterRFIDIPAddress = jObject["AppOptions"]["PrinterRFIDIPAddress"].ToString();
                appOptions.Value.PrinterRunnerIPAddress = jObject["AppOptions"]["PrinterRunnerIPAddress"].ToString();
                // Uses the same midnight value that was just written to the file.
                appOptions.Value.LoadDate = date;

                appOptions.Value.RefreshTimer = Convert.ToInt32(jObject["AppOptions"]["RefreshTimer"]);
                appOptions.Value.EnableFinishedOrderPull = Convert.ToBoolean(jObject["AppOptions"]["EnableFinishedOrderPull"]);
                appOptions.Value.EnableMinimumCutoffDate = Convert.ToBoolean(jObject["AppOptions"]["EnableMinimumCutoffDate"]);
                appOptions.Value.MinimumCutoffDate = Convert.ToDateTime(jObject["AppOptions"]["MinimumCutoffDate"]);
                appOptions.Value.EnableIO = Convert.ToBoolean(jObject["AppOptions"]["EnableIO"]);

                //RFID as-done scanning
                appOptions.Value.ImpinjReaderAddress = jObject["AppOptions"]["ImpinjReaderAddress"].ToString();
                appOptions.Value.VerboseLoggingEnabled = Convert.ToBoolean(jObject["AppOptions"]["VerboseLoggingEnabled"]);

                appOptions.Value.Ant1Enabled = Convert.ToBoolean(jObject["AppOptions"]["Ant1Enabled"]);
                appOptions.Value.Ant2Enabled = Convert.ToBoolean(jObject["AppOptions"]["Ant2Enabled"]);
                appOptions.Value.Ant3Enabled = Convert.ToBoolean(jObject["AppOptions"]["Ant3Enabled"]);
                appOptions.Value.Ant4Enabled = Convert.ToBoolean(jObject["AppOptions"]["Ant4Enabled"]);

                appOptions.Value.Ant1TxPower_dBm = Convert.ToDouble(jObject["AppOptions"]["Ant1TxPower_dBm"]);
                appOptions.Value.Ant2TxPower_dBm = Convert.ToDouble(jObject["AppOptions"]["Ant2TxPower_dBm"]);
                appOptions.Value.Ant3TxPower_dBm = Convert.ToDouble(jObject["AppOptions"]["Ant3TxPower_dBm"]);
                appOptions.Value.Ant4TxPower_dBm = Convert.ToDouble(jObject["AppOptions"]["Ant4TxPower_dBm"]);

                appOptions.Value.Ant1RxSens_dBm = Convert.ToInt32(jObject["AppOptions"]["Ant1RxSens_dBm"]);
                appOptions.Value.Ant2RxSens_dBm = Convert.ToInt32(jObject["AppOptions"]["Ant2RxSens_dBm"]);
                appOptions.Value.Ant3RxSens_dBm = Convert.ToInt32(jObject["AppOptions"]["Ant3RxSens_dBm"]);
                appOptions.Value.Ant4RxSens_dBm = Convert.ToInt32(jObject["AppOptions"]["Ant4RxSens_dBm"]);

                // The plant number is kept as text, alongside the load date, for the page's own
                // use.
                PlantValue = appOptions.Value.PlantNumber.ToString();
                LoadDateValue = appOptions.Value.LoadDate;       
                // These calls run in sequence inside the try block, so if one throws, every later
                // step, including the tag manager and the Core connection, is skipped.
                Startup_IO_Control();
                StartupRFIDReader();
                StartupRFIDPrinter();
                StartupRunnerPrinter();
                UIUpdateBarcodeStatus();
                InitBarcodeEngine();

                // Starts with an empty observation list before the tag manager and the Core
                // connection come up.
                SharedShippingItem.Last30Observations = new List<Observation>();

                // RescanResetTmr and RFIDScanTime are not read from the file above, so they keep
                // their bound values. Seconds are turned into milliseconds. In the last argument
                // the integer division happens first, so a scan time of 5 gives 5 / 2 = 2, which
                // yields 2000 ms rather than 2500.
                mTagMgr = new TagManager(0, appOptions.Value.RescanResetTmr * 1000, appOptions.Value.RFIDScanTime * 1000, (appOptions.Value.RFIDScanTime / 2 * 1000));
                mTagMgr.Start();
                // The Core connection is started last, after the tag manager is running.
                StartupCoreControl();

            }
            catch (Exception err)
            {
                // The exception is only logged and not rethrown, so the page keeps running with
                // whatever had started before the failure.
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.OnInitializedAsync: {0}", err.Message + Environment.NewLine + err.ToString());
            }
        }

        #region Core station

        /// <summary>
        /// The station's hardware id, with which it signs in at the Core.
        /// </summary>
        private string GenerateHardwareID()
        {
            // The id combines machine name, OS version and user name, so it changes if any of the
            // three changes.
            return new DeviceIdBuilder().AddMachineName().AddOsVersion().AddUserName().ToString();
        }

        #endregion

        private async Task PopupOrderDetailsClosed()
        {
            try
            {
                SharedShippingItem.CurrentOrderDetails = null;
            }
            catch (Exception err)

            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.PopupOrderDetailsClosed: {0}", (err.Message + Environment.NewLine + err.ToString()));
            }
        }

        private async Task PopupTagOrdersClosed()
        {
            try
            {
                // Nothing happens unless items were marked. The flag is cleared before the loop,
                // so a later close does not repeat the update.
                if (SharedShippingItem.MarkedShippingItems)
                {
                    SharedShippingItem.MarkedShippingItems = false;
                    for (int i = 0; i < SharedAssetList.DBList.Count; i++)
                    {
                        var currentasset = SharedAssetList.DBList[i];

                        // Every asset whose PriorityOrderNbr matches the current order number is
                        // marked as manually loaded at the current time. With no matches, only the
                        // refresh below runs.
                        if (currentasset.PriorityOrderNbr == SharedShippingItem.CurrentShippingItem.OrderNumber)
                        {
                            currentasset.LoadStatus = "MANUAL";
                            currentasset.LoadDate = DateTime.Now;
                        }
                    }

                    RefreshNoDBPull();
                }

            }
            catch (Exception err)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.PopupTagOrdersClosed: {0}", err.Message + Environment.NewLine + err.ToString());
            }
        }

        /// <summary>
        /// This is an async void event handler, so the try block keeps any exception from escaping
        /// to the raiser. A false Status is ignored, and nothing is reported while the Core is
        /// absent or disconnected.
        /// </summary>
        private async void mPrinterRFIDCtrl_LabelPrinted(object? sender, bool Status)
        {
            try
            {

                if (Status)
                {
                    if (mCoreCtrl != null)
                    {
                        if (mCoreCtrl.IsConnected)
                        {
                            // A fixed dotted prefix is joined to the part's EPC before conversion.
                            // Any text up to the last dot in the result is then cut off, so only
                            // the final segment is sent.
                            Observation observation = new Observation(DateTime.Now, MELLELIOTag96.TryConvertTagHexTo_EPCEncoding("3107." + SharedShippingItem.PartToPrint.EPC), "", 1, 0, mCoreCtrl.StationName, "Printer", Observation.ObservationType.PrintEncodeLabel, "");
                            if (observation.EPCData.Contains('.'))

                            {
                                observation.EPCData = observation.EPCData.Substring(observation.EPCData.LastIndexOf('.') + 1);
                            }

                            CoreResponse? response = null;
                            // The Core's response is filled through the ref argument and is not
                            // examined here.
                            mCoreCtrl.LogScanObservation(observation, ref response);
                        }
                    }
                }
            }
            catch (Exception err)

            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.mPrinterRFIDCtrl_LabelPrinted: {0}", err.Message + Environment.NewLine + err.ToString());
            }
        }

        

        /// <summary>
        /// Works like the RFID printer handler, but reports the observation as PrintLabelOnly
        /// instead of PrintEncodeLabel.
        /// </summary>
        private async void mPrinterRunnerCtrl_LabelPrinted(object? sender, bool Status)
        {
            try
            {
                if (Status)
                {
                    if (mCoreCtrl != null)
                    {
                        if (mCoreCtrl.IsConnected)
                        {
                            Observation observation = new Observation(DateTime.Now, MELLELIOTag96.TryConvertTagHexTo_EPCEncoding("3107." + SharedShippingItem.PartToPrint.EPC), "", 1, 0, mCoreCtrl.StationName, "Printer", Observation.ObservationType.PrintLabelOnly, "");
                            if (observation.EPCData.Contains('.'))

                            {
                                observation.EPCData = observation.EPCData.Substring(observation.EPCData.LastIndexOf('.') + 1);
                            }

                            CoreResponse? response = null;
                            mCoreCtrl.LogScanObservation(observation, ref response);
                        }
                    }
                }
            }
            catch (Exception err)

            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.mPrinterRunnerCtrl_LabelPrinted: {0}", err.Message + Environment.NewLine + err.ToString());
            }
        }
    }
}

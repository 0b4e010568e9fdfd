/*
 * Settings and RFID reader lifecycle for the Index page. Each settings change is written two ways.
 * It is patched into appsettings.json through a JObject, and it is copied into the in-memory
 * appOptions.Value so later startup code reads the new values. The page then re-pulls from the
 * database, or the devices are restarted. The options window opens only after the entered
 * password's SHA-256 hash matches InstalledResourceCode. Opening it stops scanning and shuts down
 * IO, printers and reader; closing or cancelling it starts them again and resumes reading once
 * reader, core and shipping items are ready. The reader event handlers share mRFIDCtrl, mScanning,
 * didDisconnect and statusFlashTimer with these methods to drive status text, colors and
 * stack-light outputs.
 */
using DevExpress.Blazor;
using ElnoNo.ShippingMgr.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using RenleTro.CabineTrack.Client;
using RenleTro.GS1;
using RenleTro.Logger;
using RenleTro.ElnoNo.Printer;
using RenleTro.ElnoNo.RFID;
using static RenleTro.ElnoNo.RFID.LLRPControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenleTro.Utility;
using RenleTro.ElnoNo.Core;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElnoNo.ShippingMgr.Pages
{
    public partial class Index : ComponentBase, IDisposable
    {
        #region update functions
        ///<summary>
        ///Updates the load date in the front end gui, reconnects to the data base, and performs a pull with the new info.
        ///</summary>
        ///<param name="newDate">The new load date to use on the next pull.</param>
        protected async void UpdateLoadDate(DateTime newDate)
        {
            // Because this is async void, no caller can await it or see its exceptions, so every
            // failure is caught and logged here. Only AppOptions.LoadDate is replaced in the file;
            // all other keys are written back as they were read. The "s" format gives the sortable
            // yyyy-MM-ddTHH:mm:ss text with no zone, and "Z" is appended to that text without
            // converting the DateTime itself.
            try
            {
                //set new front end value
                LoadDateValue = newDate;
                //get the appsettings file again
                IConfigurationRoot configuration = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: false)
                .Build();
                //read the file's raw text and get a string
                var FileText = File.ReadAllText(Directory.GetCurrentDirectory() + "/appsettings.json");
                //make a new json object named AppSettingsObj
                JObject AppSettingsObj = JObject.Parse(FileText);
                //change the variables we need in AppSettingsObj
                AppSettingsObj["AppOptions"]["LoadDate"] = LoadDateValue.ToString("s")+"Z";
                //write the file to the appsettings file again
                File.WriteAllText(Directory.GetCurrentDirectory() + "/appsettings.json", AppSettingsObj.ToString());
                //change the appsetting value
                appOptions.Value.LoadDate = LoadDateValue;
                //refresh the front end values
                await RefreshDBPull();
            }
            catch (Exception e)
            {
                // The log entry carries the message and then the full ToString text, so the stack
                // trace is kept.
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.UpdateLoadDate: {0}", e.Message + Environment.NewLine + e.ToString());
            }
        }

        ///<summary>
        /// Updates the plant value in the front end gui, reconnects to the data base, and performs a pull with the new info.
        ///</summary>
        protected async void UpdatePlantNum(string newPlantNum)
        {
            // PlantValue is set before any conversion runs. For input "A1", Convert.ToInt32 throws
            // before WriteAllText, so the file, appOptions and the database view keep the old
            // plant while the front end shows "A1". A null string converts to 0 and is saved, and
            // then RefreshDBPull fails on ToUpper and logs the error.
            try
            {
                //set new front end value
                PlantValue = newPlantNum;
                //get the appsettings file again
                IConfigurationRoot configuration = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: false)
                .Build();
                //read the file's raw text and get a string
                var FileText = File.ReadAllText(Directory.GetCurrentDirectory() + "/appsettings.json");
                //make a new json object named AppSettingsObj
                JObject AppSettingsObj = JObject.Parse(FileText);
                //change the variables we need in AppSettingsObj
                AppSettingsObj["AppOptions"]["PlantNumber"] = Convert.ToInt32(newPlantNum);
                //write the file to the appsettings file again
                File.WriteAllText(Directory.GetCurrentDirectory() + "/appsettings.json", AppSettingsObj.ToString());
                //change the appsetting value
                appOptions.Value.PlantNumber = Convert.ToInt32(PlantValue);
                //refresh the front end values
                await RefreshDBPull();
            }
            catch (Exception e)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.UpdatePlantNum: {0}", e.Message + Environment.NewLine + e.ToString());
            }
        }
        
        ///<summary>
        ///Reconnects with the database and loads in the DB info into the front end.
        ///</summary>
        protected async Task RefreshDBPull()
        {
            // PlantValue is uppercased and stored back, so the front end shows the uppercase text.
            // A database pull happens only when the value parses as an int: "12" calls
            // GetDBInfo(12), while "abc" does nothing and logs nothing.
            try
            {
                //to uppercase
                PlantValue = PlantValue.ToUpper();

                //see if the user entered a number for the plant
                int PlantNumber;
                // int.TryParse allows surrounding whitespace and a sign, so " 7" pulls plant 7.
                if (int.TryParse(PlantValue, out PlantNumber))
                {
                    //do the database pull and load into front end vars
                    await GetDBInfo(PlantNumber);
                }
            }
            catch (Exception e)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.RefreshDBPull: {0}", e.Message + Environment.NewLine + e.ToString());
            }
        }
        #endregion

        #region Enter password functions
        ///<summary>
        ///Opens the enter password window.
        ///</summary>
        protected async Task OpenEnterPassword()
        {
            // The window is shown only when none of the listed windows or popups is flagged
            // visible, so it never opens on top of another dialog.
            try
            {
                //if any other windows or popups are open don't open this window
                if (!WindowLastTagReadVisible && !WindowTagOrdersVisible && !WindowOptionsVisible && !PopupPasswordWarningVisible && !PopupTagWarningVisible && !PopupLoadDropWarningVisible)
                {
                    // The window is anchored to popupTarget.
                    await windowEnterPasswordRef.ShowAtAsync(popupTarget);
                }
            }
            catch (Exception e)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.OpenEnterPassword: {0}", e.Message + Environment.NewLine + e.ToString());
            }
        }
        
        ///<summary>
        ///Closes the enter password window.
        ///</summary>
        protected async Task EnterPasswordClosed()
        {
            // The password window is closed first, and only then is the entered text checked. A
            // null EnteredPassword means nothing was entered, and the method simply ends.
            try
            {
                //close the window
                await windowEnterPasswordRef.CloseAsync();
                //if any other windows or popups are open don't open this window
                if (SharedPassword.EnteredPassword != null)
                {
                    // A match opens options only if no other dialog flag is set. On a match,
                    // devices are stopped before the window is shown; on a mismatch, only the
                    // warning popup appears and nothing is stopped.
                    if (!WindowLastTagReadVisible && !WindowTagOrdersVisible && !WindowEnterPasswordVisible && !PopupPasswordWarningVisible && !PopupTagWarningVisible && !PopupScanPrintVisible && !PopupLoadDropWarningVisible && !PopupLoadDropWarningVisible)
                    {
                        //encrypt the string in the shared variable
                        string PasswordEncrypted = Security.EncryptStringSHA256(SharedPassword.EnteredPassword);
                        //if hashes are a match open the options window
                        if (PasswordEncrypted == appOptions.Value.InstalledResourceCode)
                        {
                            //reader start stop
                            if (mRFIDCtrl != null && mRFIDCtrl.IsRunning && mScanning)
                            {
                                //kill ui flash timer
                                statusFlashTimer?.Dispose();
                                // Disposing the timer stops the flashing, and the activity color
                                // is left on steady limegreen.
                                mScanning = false;
                                ReaderActivityColor = "limegreen";
                            }
                            //shutdown the reader thread & IO
                            Shutdown_IO_Control();
                            // IO, both printers and the reader are all shut down while options are
                            // edited, so that PopupOptionsClosed or PopupOptionsCancelled can
                            // start them again from the current appOptions.
                            ShutdownRFIDPrinter();
                            ShutdownRunnerPrinter();
                            ShutdownReader();
                            //remember the current core endpoint so a change can be detected
                            PreviousCoreEndpointName = appOptions.Value.CoreEndPointName;

                            //load verbos logging and show the window
                            VerboseLogging = appOptions.Value.VerboseLoggingEnabled;
                            // VerboseLogging is seeded from the options so the window shows the
                            // saved setting; PopupOptionsClosed writes the bound field back.
                            await windowOptionsRef.ShowAtAsync(popupTarget);
                        } 
                        else
                        {
                            // On a hash mismatch, only the warning popup is shown.
                            await popupPasswordWarningRef.ShowAsync();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.EnterPasswordClosed: {0}", e.Message + Environment.NewLine + e.ToString());
            }
        }
        #endregion

        #region options functions
        ///<summary>
        ///Closes the options popup and reads & saves the info.
        ///</summary>
        protected async Task PopupOptionsClosed()
        {
            // Order matters here. The file is written and appOptions.Value is updated before any
            // Startup call, because the startup methods read appOptions.Value (StartupRFIDReader
            // reads the reader address and modes). Any exception stops the remaining steps, and
            // devices shut down on opening stay down until a later restart.
            try
            {
                //closes the options popup
                await windowOptionsRef.CloseAsync();

                //get the appsettings file again
                IConfigurationRoot configuration = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: false)
                .Build();

                //so we don't have a weird time issue for the date when we pick from the options window
                PopupOptions.LoadDate = new DateTime(PopupOptions.LoadDate.Year, PopupOptions.LoadDate.Month, PopupOptions.LoadDate.Day, 0, 0, 0);

                //set front end data
                LoadDateValue = PopupOptions.LoadDate;
                // PlantValue takes the window's plant text as entered; it is converted to an int
                // only when written below.
                PlantValue = PopupOptions.PlantNumber;

                //read the file's raw text and get a string
                var FileText = File.ReadAllText(Directory.GetCurrentDirectory() + "/appsettings.json");

                //make a new json object named AppSettingsObj
                JObject AppSettingsObj = JObject.Parse(FileText);

                //change the variables we need in AppSettingsObj
                AppSettingsObj["AppOptions"]["CoreEndPointName"] = PopupOptions.CoreEndpointName;
                // The address strings are stored exactly as typed, with no format check here.
                AppSettingsObj["AppOptions"]["IOIPAddress"] = PopupOptions.IOIPAddress;
                // A non-numeric plant makes Convert.ToInt32 throw at this point, before
                // WriteAllText. The file and appOptions then stay unchanged, although
                // LoadDateValue and PlantValue are already set.
                AppSettingsObj["AppOptions"]["PlantNumber"] = Convert.ToInt32(PopupOptions.PlantNumber);
                AppSettingsObj["AppOptions"]["PrinterRFIDIPAddress"] = PopupOptions.PrinterRFIDIPAddress;
                AppSettingsObj["AppOptions"]["PrinterRunnerIPAddress"] = PopupOptions.PrinterRunnerIPAddress;
                // LoadDate is already cut to midnight above, so the saved text always ends in
                // T00:00:00Z.
                AppSettingsObj["AppOptions"]["LoadDate"] = PopupOptions.LoadDate.ToString("s")+"Z";
                AppSettingsObj["AppOptions"]["RefreshTimer"] = Convert.ToInt32(PopupOptions.RefreshTimer);
                AppSettingsObj["AppOptions"]["EnableFinishedOrderPull"] = Convert.ToBoolean(PopupOptions.EnableFinishedOrderPull);
                AppSettingsObj["AppOptions"]["EnableMinimumCutoffDate"] = Convert.ToBoolean(PopupOptions.EnableMinimumCutoffDate);
                // The cutoff date is stored date-only as yyyy-MM-dd, unlike LoadDate.
                AppSettingsObj["AppOptions"]["MinimumCutoffDate"] = PopupOptions.MinimumCutoffDate.ToString("yyyy-MM-dd");
                AppSettingsObj["AppOptions"]["EnableIO"] = Convert.ToBoolean(PopupOptions.EnableIO);
                AppSettingsObj["AppOptions"]["ImpinjReaderAddress"] = PopupOptions.ReaderIPAddress;
                // Verbose logging comes from the page field bound to the window, not from
                // PopupOptions.
                AppSettingsObj["AppOptions"]["VerboseLoggingEnabled"] = VerboseLogging;

                // The four antenna switches are saved as booleans.
                AppSettingsObj["AppOptions"]["Ant1Enabled"] = Convert.ToBoolean(PopupOptions.Antenna1Enabled);
                AppSettingsObj["AppOptions"]["Ant2Enabled"] = Convert.ToBoolean(PopupOptions.Antenna2Enabled);
                AppSettingsObj["AppOptions"]["Ant3Enabled"] = Convert.ToBoolean(PopupOptions.Antenna3Enabled);
                AppSettingsObj["AppOptions"]["Ant4Enabled"] = Convert.ToBoolean(PopupOptions.Antenna4Enabled);

                // Transmit power is saved as a double per antenna, so a fractional value such as
                // 27.5 is kept.
                AppSettingsObj["AppOptions"]["Ant1TxPower_dBm"] = Convert.ToDouble(PopupOptions.Antenna1Power);
                AppSettingsObj["AppOptions"]["Ant2TxPower_dBm"] = Convert.ToDouble(PopupOptions.Antenna2Power);
                AppSettingsObj["AppOptions"]["Ant3TxPower_dBm"] = Convert.ToDouble(PopupOptions.Antenna3Power);
                AppSettingsObj["AppOptions"]["Ant4TxPower_dBm"] = Convert.ToDouble(PopupOptions.Antenna4Power);

                // Receive sensitivity is saved as an integer per antenna.
                AppSettingsObj["AppOptions"]["Ant1RxSens_dBm"] = Convert.ToInt32(PopupOptions.Antenna1Sens);
                AppSettingsObj["AppOptions"]["Ant2RxSens_dBm"] = Convert.ToInt32(PopupOptions.Antenna2Sens);
                AppSettingsObj["AppOptions"]["Ant3RxSens_dBm"] = Convert.ToInt32(PopupOptions.Antenna3Sens);
                AppSettingsObj["AppOptions"]["Ant4RxSens_dBm"] = Convert.ToInt32(PopupOptions.Antenna4Sens);

                //write the file to the appsettings file again
                File.WriteAllText(Directory.GetCurrentDirectory() + "/appsettings.json", AppSettingsObj.ToString());

                //change the data of the appsetting so the new values will be loaded properly
                appOptions.Value.CoreEndPointName = PopupOptions.CoreEndpointName;
                // These assignments mirror the file values in memory, so changes take effect
                // without reloading configuration.
                appOptions.Value.IOIPAddress = PopupOptions.IOIPAddress;
                appOptions.Value.PlantNumber = Convert.ToInt32(PopupOptions.PlantNumber);
                appOptions.Value.PrinterRFIDIPAddress = PopupOptions.PrinterRFIDIPAddress;
                appOptions.Value.PrinterRunnerIPAddress = PopupOptions.PrinterRunnerIPAddress;
                appOptions.Value.LoadDate = PopupOptions.LoadDate;
                appOptions.Value.RefreshTimer = Convert.ToInt32(PopupOptions.RefreshTimer);
                appOptions.Value.EnableFinishedOrderPull = Convert.ToBoolean(PopupOptions.EnableFinishedOrderPull);
                appOptions.Value.EnableMinimumCutoffDate = Convert.ToBoolean(PopupOptions.EnableMinimumCutoffDate);
                appOptions.Value.MinimumCutoffDate = PopupOptions.MinimumCutoffDate;
                appOptions.Value.EnableIO = Convert.ToBoolean(PopupOptions.EnableIO);
                appOptions.Value.ImpinjReaderAddress = PopupOptions.ReaderIPAddress;
                appOptions.Value.VerboseLoggingEnabled = VerboseLogging;

                // The enabled flags are assigned without conversion, unlike the file writes above.
                appOptions.Value.Ant1Enabled = PopupOptions.Antenna1Enabled;
                appOptions.Value.Ant2Enabled = PopupOptions.Antenna2Enabled;
                appOptions.Value.Ant3Enabled = PopupOptions.Antenna3Enabled;
                appOptions.Value.Ant4Enabled = PopupOptions.Antenna4Enabled;

                appOptions.Value.Ant1TxPower_dBm = Convert.ToDouble(PopupOptions.Antenna1Power);
                appOptions.Value.Ant2TxPower_dBm = Convert.ToDouble(PopupOptions.Antenna2Power);
                appOptions.Value.Ant3TxPower_dBm = Convert.ToDouble(PopupOptions.Antenna3Power);
                appOptions.Value.Ant4TxPower_dBm = Convert.ToDouble(PopupOptions.Antenna4Power);

                appOptions.Value.Ant1RxSens_dBm = Convert.ToInt32(PopupOptions.Antenna1Sens);
                appOptions.Value.Ant2RxSens_dBm = Convert.ToInt32(PopupOptions.Antenna2Sens);
                appOptions.Value.Ant3RxSens_dBm = Convert.ToInt32(PopupOptions.Antenna3Sens);
                appOptions.Value.Ant4RxSens_dBm = Convert.ToInt32(PopupOptions.Antenna4Sens);

                //restart the IO so it will config to the new IP the user inputted
                Startup_IO_Control();

                //if user changed endpoints shutdown core and restart it with new name
                if (PreviousCoreEndpointName != PopupOptions.CoreEndpointName)
                {
                    // The core is never shut down when the window opens. It is restarted only when
                    // the endpoint name differs from the one captured in EnterPasswordClosed.
                    ShutdownCore();
                    StartupCoreControl();
                }

                //restart the printers so it will config to the new IP the user inputted
                StartupRFIDPrinter();
                // Both printers start from the addresses just stored in appOptions.
                StartupRunnerPrinter();

                //restart the reader thread so it will config to the new IP the user inputted & restart reading
                StartupRFIDReader();
                // Scanning resumes only when all of these hold: not already scanning, shipping
                // items loaded, reader running and connected, core running, and at least one
                // antenna. mAntennas still holds the list from the last
                // SetReaderAntennaConfiguration call, since this method refreshes it only at its
                // end. If the reader is not yet connected, MRFIDCtrl_ConnectionStatusChanged
                // starts scanning when connection is reported.
                if (!mScanning && ShippingItems != null && mRFIDCtrl != null && mRFIDCtrl.IsRunning && mRFIDCtrl.IsConnected && mCoreCtrl != null && mCoreCtrl.IsRunning && mAntennas.Count > 0)
                {
                    // While scanning, the stack light shows amber with red off, and only when IO
                    // is enabled.
                    if (mIOCtrl != null && appOptions.Value.EnableIO)
                    {
                        mIOCtrl.SetSLAmber(true);
                        mIOCtrl.SetSLRed(false);
                    }
                    // Reading is enabled with the SwitchFilter event id.
                    mRFIDCtrl.EnableRead(CtrlEventId.SwitchFilter);
                    mScanning = true;
                    // With a due time of 0 and a period of 500, the first toggle runs at once.
                    // Each full limegreen-to-green-and-back cycle then takes 1000 ms.
                    statusFlashTimer = new Timer(async _ =>
                    {
                        // The timer callback runs off the render thread, so the re-render is
                        // routed through InvokeAsync.
                        await FlashColors();
                        await InvokeAsync(StateHasChanged);
                    }, null, 0, 500);
                }

                //remove old loggers and create the proper one with latest options
                AppLogger.Remove(new FileLogger(LogLevel.Debug));
                // Both file loggers are removed, then exactly one is added back: Debug level when
                // verbose logging is on, otherwise Warning.
                AppLogger.Remove(new FileLogger(LogLevel.Warning));
                if (appOptions.Value.VerboseLoggingEnabled)
                {
                    AppLogger.Add(new FileLogger(LogLevel.Debug));
                }
                else
                {
                    AppLogger.Add(new FileLogger(LogLevel.Warning));
                }

                //set the antennas based on user input
                SetReaderAntennaConfiguration();
            }
            catch (Exception e)
            {
                // Errors from any step above end up here, and the remaining steps are skipped.
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.PopupOptionsClosed: {0}", e.Message + Environment.NewLine + e.ToString());
            }
        }

        /// <summary>
        /// Cancelling writes nothing, changes no options, leaves the core and logger as they are,
        /// and restarts only the devices that were shut down when the window opened, using the
        /// unchanged appOptions.
        /// </summary>
        protected async Task PopupOptionsCancelled()
        {
            try
            {
                //closes the options popup
                await windowOptionsRef.CloseAsync();

                // IO and both printers are restarted with the settings they had before the window
                // opened.
                Startup_IO_Control();
                StartupRFIDPrinter();
                StartupRunnerPrinter();

                //restart the reader thread & restart reading
                StartupRFIDReader();
                // These are the same resume conditions as in PopupOptionsClosed, checked against
                // the antenna list from before SetReaderAntennaConfiguration runs below.
                if (!mScanning && ShippingItems != null && mRFIDCtrl != null && mRFIDCtrl.IsRunning && mRFIDCtrl.IsConnected && mCoreCtrl != null && mCoreCtrl.IsRunning && mAntennas.Count > 0)
                {
                    // While scanning, the stack light is amber with red off when IO is enabled.
                    if (mIOCtrl != null && appOptions.Value.EnableIO)
                    {
                        mIOCtrl.SetSLAmber(true);
                        mIOCtrl.SetSLRed(false);
                    }
                    // Read is enabled with SwitchFilter, and a new 500 ms flash timer is started.
                    mRFIDCtrl.EnableRead(CtrlEventId.SwitchFilter);
                    mScanning = true;
                    // The timer fires at once and then every 500 ms.
                    statusFlashTimer = new Timer(async _ =>
                    {
                        // FlashColors toggles the color, and InvokeAsync keeps the re-render on
                        // the component's dispatcher.
                        await FlashColors();
                        await InvokeAsync(StateHasChanged);
                    }, null, 0, 500);
                }

                //set the antennas based on user input
                SetReaderAntennaConfiguration();
            }
            catch (Exception e)
            {
                // The log entry carries the message and full exception text.
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.PopupOptionsClosed: {0}", e.Message + Environment.NewLine + e.ToString());
            }
        }
        #endregion

        #region ui functions
        ///<summary>
        ///Flashes the ui colors.
        ///</summary>
        protected async Task FlashColors()
        {
            // Errors are logged so a timer tick never throws.
            try
            {
                // Colors flip in two pairs, limegreen with green and red with palevioletred. Any
                // other value is left unchanged. For example, after ShutdownReader sets "red", a
                // running timer alternates red and palevioletred.
                switch (ReaderActivityColor)
                {
                    // Steady limegreen changes to green.
                    case "limegreen":
                        ReaderActivityColor = "green";
                        break;
                    // Green changes back to limegreen.
                    case "green":
                        ReaderActivityColor = "limegreen";
                        break;
                    // Red changes to palevioletred.
                    case "red":
                        ReaderActivityColor = "palevioletred";
                        break;
                    // Palevioletred changes back to red.
                    case "palevioletred":
                        ReaderActivityColor = "red";
                        break;
                }
                // A re-render is requested after every toggle.
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception e)
            {
                // The log entry carries the message and full exception text.
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.FlashColors: {0}", e.Message + Environment.NewLine + e.ToString());
            }
        }
        #endregion

        #region reader functions
        ///<summary>
        /// Creates the reader control object and starts its thread. It creates all the listeners to the LLRPControl object as well.
        ///</summary>
        private void StartupRFIDReader()
        {
            // A new control object replaces mRFIDCtrl on every call. Callers in this file call
            // ShutdownReader first, directly or when the options window opens.
            mRFIDCtrl = new LLRPControl(appOptions.Value.ImpinjReaderAddress);

            // The mode, search mode and session are collected here and applied together below.
            var readerModeOption = new RFIDMode();

            // Mode names map one-to-one onto enum values. An unknown or null setting falls to
            // AutoSetDenseReader, the same as "AutoSet".
            switch (appOptions.Value.RFIDReaderMode)
            {
                case "MaxThroughput":
                    readerModeOption.ReaderMode = RFIDMode.RFIDModeIdentifier.MaxThroughput;
                    break;
                case "HybridMode":
                    readerModeOption.ReaderMode = RFIDMode.RFIDModeIdentifier.HybridMode;
                    break;
                case "DenseReader_M4":
                    readerModeOption.ReaderMode = RFIDMode.RFIDModeIdentifier.DenseReader_M4;
                    break;
                case "DenseReader_M8":
                    readerModeOption.ReaderMode = RFIDMode.RFIDModeIdentifier.DenseReader_M8;
                    break;
                case "MaxMiller":
                    readerModeOption.ReaderMode = RFIDMode.RFIDModeIdentifier.MaxMiller;
                    break;
                case "AutoSet":
                    readerModeOption.ReaderMode = RFIDMode.RFIDModeIdentifier.AutoSetDenseReader;
                    break;
                case "AutoSet_Statid":
                    readerModeOption.ReaderMode = RFIDMode.RFIDModeIdentifier.AutoSetStaticDenseReader;
                    break;
                case "AutoSet_Static_Fast":
                    readerModeOption.ReaderMode = RFIDMode.RFIDModeIdentifier.AutoSetStaticReaderFast;
                    break;
                case "AutoSet_Static_DRM":
                    readerModeOption.ReaderMode = RFIDMode.RFIDModeIdentifier.AutoSetStaticReaderDRM;
                    break;
                default:
                    readerModeOption.ReaderMode = RFIDMode.RFIDModeIdentifier.AutoSetDenseReader;
                    break;
            }

            // An unrecognised search mode falls back to Single_Target.
            switch (appOptions.Value.RFIDSearchMode)
            {
                case "Reader_Selected":
                    readerModeOption.SearchMode = RFIDMode.RFIDSearchMode.Reader_Selected;
                    break;
                case "Single_Target":
                    readerModeOption.SearchMode = RFIDMode.RFIDSearchMode.Single_Target;
                    break;
                case "Dual_Target":
                    readerModeOption.SearchMode = RFIDMode.RFIDSearchMode.Dual_Target;
                    break;
                case "Single_Target_With_Suppression":
                    readerModeOption.SearchMode = RFIDMode.RFIDSearchMode.Single_Target_With_Suppression;
                    break;
                default:
                    readerModeOption.SearchMode = RFIDMode.RFIDSearchMode.Single_Target;
                    break;
            }

            // An unrecognised session falls back to Session1.
            switch (appOptions.Value.RFIDSession)
            {
                case "Session0":
                    readerModeOption.Session = RFIDMode.RFIDSession.Session0;
                    break;
                case "Session1":
                    readerModeOption.Session = RFIDMode.RFIDSession.Session1;
                    break;
                case "Session2":
                    readerModeOption.Session = RFIDMode.RFIDSession.Session2;
                    break;
                case "Session3":
                    readerModeOption.Session = RFIDMode.RFIDSession.Session3;
                    break;
                default:
                    readerModeOption.Session = RFIDMode.RFIDSession.Session1;
                    break;
            }
            // The configuration is applied before Start, so the reader thread begins with these
            // settings.
            mRFIDCtrl.SetRFIDConfig(readerModeOption.ReaderMode, readerModeOption.Session, readerModeOption.SearchMode);

            // The connection and status handlers are attached through the component's InvokeAsync,
            // and the returned tasks are not awaited. The tag handler is attached directly.
            InvokeAsync(() => { mRFIDCtrl.ConnectionStatusChanged += MRFIDCtrl_ConnectionStatusChanged; });
            InvokeAsync(() => { mRFIDCtrl.StatusChange += MRFIDCtrl_StateChange; });
            mRFIDCtrl.TagsObserved += MRFIDCtrl_RFIDTagsObserved;

            // Start runs the control's own thread; connection and state changes come back through
            // the handlers above.
            mRFIDCtrl.Start();
        }

        ///<summary>
        /// Shuts down the reader control object if it was not already and it removes all the listeners to the object.
        ///</summary>
        private void ShutdownReader()
        {
            // Handlers are detached first, so events raised while this instance shuts down no
            // longer reach the page's handlers.
            try
            {
                if (mRFIDCtrl != null)
                {
                    mRFIDCtrl.ConnectionStatusChanged -= MRFIDCtrl_ConnectionStatusChanged;
                    mRFIDCtrl.StatusChange -= MRFIDCtrl_StateChange;
                    mRFIDCtrl.TagsObserved -= MRFIDCtrl_RFIDTagsObserved;

                    // Shutdown is given a wait. After a further 500 ms sleep, a forced Shutdown is
                    // tried only if the control still reports running, so this call blocks its
                    // caller for that time.
                    mRFIDCtrl.ShutdownWithWait(2000);

                    Thread.Sleep(500);
                    if (mRFIDCtrl.IsRunning) { mRFIDCtrl.Shutdown(); }
                }

                // The offline status and red colors are set even when there was no control.
                ReaderStatus = "Offline";
                ReaderColor = "red";
                ReaderActivityStatus = "Stopped";
                ReaderActivityColor = "red";

                // Clearing the field makes the null checks in SetReaderAntennaConfiguration and
                // the handlers skip until StartupRFIDReader runs again.
                mRFIDCtrl = null;
            }
            catch (Exception e)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.ShutdownReader: {0}", e.Message + Environment.NewLine + e.ToString());
            }
        }

        /// <summary>
        /// Does nothing unless the reader is running, and in that case mAntennas keeps its previous
        /// list. Otherwise the configuration is cleared and ports 1 to 4 are set from appOptions in
        /// order. mAntennas is then refreshed from the control, and the resume checks elsewhere
        /// test its Count.
        /// </summary>
        private void SetReaderAntennaConfiguration()
        {
            if (mRFIDCtrl != null && mRFIDCtrl.IsRunning)
            {
                mRFIDCtrl.ClearAntennaConfiguration();
                mRFIDCtrl.SetAntennaConfiguration(1, appOptions.Value.Ant1Enabled, appOptions.Value.Ant1TxPower_dBm, appOptions.Value.Ant1RxSens_dBm);
                mRFIDCtrl.SetAntennaConfiguration(2, appOptions.Value.Ant2Enabled, appOptions.Value.Ant2TxPower_dBm, appOptions.Value.Ant2RxSens_dBm);
                mRFIDCtrl.SetAntennaConfiguration(3, appOptions.Value.Ant3Enabled, appOptions.Value.Ant3TxPower_dBm, appOptions.Value.Ant3RxSens_dBm);
                mRFIDCtrl.SetAntennaConfiguration(4, appOptions.Value.Ant4Enabled, appOptions.Value.Ant4TxPower_dBm, appOptions.Value.Ant4RxSens_dBm);
                mAntennas = mRFIDCtrl.GetAntennaList();
            }
        }

        ///<summary>
        /// Lets us know the reader has connected or disconnected.
        ///</summary>
        private async void MRFIDCtrl_ConnectionStatusChanged(bool IsConnected)
        {
            // Runs on every connect or disconnect report, and always ends with a re-render.
            try
            {
                mRFIDCtrl_isConnected = IsConnected;

                if (IsConnected)
                {
                    // After any disconnect, the next connect recreates the control from scratch,
                    // and the flag is cleared so a later connect does not repeat this.
                    if (didDisconnect)
                    {
                        ShutdownReader();
                        StartupRFIDReader();

                        didDisconnect = false;
                    }

                    ReaderStatus = "Connected";
                    ReaderColor = "limegreen";

                    // Scanning starts on connect only when the core is connected and shipping
                    // items are loaded. The flash timer, stack light and antennas are set up
                    // before EnableRead is called.
                    if (mCoreCtrl != null && mCoreCtrl.IsConnected && ShippingItems != null)
                    {
                        statusFlashTimer = new Timer(async _ =>
                        {
                            await FlashColors();
                            await InvokeAsync(StateHasChanged);
                        }, null, 0, 500);

                        if (mIOCtrl != null && appOptions.Value.EnableIO)
                        {
                            mIOCtrl.SetSLAmber(true);
                            mIOCtrl.SetSLRed(false);
                        }
                        SetReaderAntennaConfiguration();

                        mScanning = true;

                        mRFIDCtrl.EnableRead(CtrlEventId.SwitchFilter);
                    }
                    // ReaderConnectionStatusWasConnected is set here and cleared on the next
                    // disconnect.
                    ReaderConnectionStatusWasConnected = true;
                }
                else
                {
                    // A disconnect turns the light red and amber off, stops flashing and scanning,
                    // and marks didDisconnect for the reconnect path above.
                    if (mIOCtrl != null && appOptions.Value.EnableIO)
                    {
                        mIOCtrl.SetSLAmber(false);
                        mIOCtrl.SetSLRed(true);
                    }
                    statusFlashTimer?.Dispose();

                    mScanning = false;

                    ReaderStatus = "Disconnected";
                    ReaderColor = "red";

                    didDisconnect = true;
                    if (ReaderConnectionStatusWasConnected)
                    {
                        ReaderConnectionStatusWasConnected = false;
                    }
                }

                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.MRFIDCtrl_ConnectionStatusChanged: {0}", ex.Message + Environment.NewLine + ex.ToString());
            }
        }

        ///<summary>
        /// Lets us know when the reader has changed its state.
        ///</summary>
        private async void MRFIDCtrl_StateChange(LLRPControl mReaderCtrl, CtrlState RdrStatus)
        {
            // Records the reported state, and handles it only while a control exists.
            try
            {
                if (mRFIDCtrl != null)
                {
                    mRFIDCtrl_isConnected = mRFIDCtrl.IsConnected;
                    RFIDCtrlState = RdrStatus;

                    //change status messages
                    if (ReaderActivityStatus.Contains("Running"))
                    {
                        // Any activity text containing "Running" is relabelled "Scanning".
                        ReaderActivityStatus = "Scanning";
                    }
                    // Idle and Scanning show limegreen and Error shows red; other states leave the
                    // color unchanged.
                    if (mRFIDCtrl_isConnected)
                    {
                        switch (RFIDCtrlState)
                        {
                            case CtrlState.Idle:
                                ReaderActivityColor = "limegreen";
                                break;
                            case CtrlState.Error:
                                ReaderActivityColor = "red";
                                break;
                            case CtrlState.Scanning:
                                ReaderActivityColor = "limegreen";
                                break;
                        }
                    }
                    else
                    {
                        // Losing connection here stops scanning the same way a disconnect does,
                        // but it does not set didDisconnect.
                        if (mIOCtrl != null && appOptions.Value.EnableIO)
                        {
                            mIOCtrl.SetSLAmber(false);
                            mIOCtrl.SetSLRed(true);
                        }
                        statusFlashTimer?.Dispose();

                        mScanning = false;

                        ReaderActivityColor = "red";
                    }

                    // A re-render is requested after every state change.
                    await InvokeAsync(StateHasChanged);
                }
            }
            catch (Exception e)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.MRFIDCtrl_StateChange: {0}", e.Message + Environment.NewLine + e.ToString());
            }
        }

        #endregion
    }
}

/*
 * Connects the shipping page to a Core service, an RFID reader, a stack-light IO controller and
 * two label printers. It starts and stops their controllers, turns their events into on-screen
 * status text and colors, and feeds RFID tag reads into the order shipping status. The Core
 * connection and authentication handlers control scanning: after a successful authentication,
 * GetDBInfo loads shipping data, starts a periodic refresh timer and a status flash timer, and
 * enables the reader. When Core is lost, reading stops and the stack light turns red. The Core
 * controller is shared through PlantOrderService.mServiceCoreCtrl, and the printer controllers are
 * held on SharedPrintFunc. Handlers can run off the render thread, so UI updates go through
 * InvokeAsync(StateHasChanged).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
using Timer = System.Threading.Timer;
using RenleTro.ElnoNo.Core;
using RenleTro.ElnoNo.Printer;
using RenleTro.ElnoNo.RFID;
using RenleTro.CabineTrack.Client;
using RenleTro.Logger;
using ElnoNo.ShippingMgr.Data;

namespace ElnoNo.ShippingMgr.Pages
{
  public partial class Index
  {
    /// <summary>
    /// Handles a batch of reader tag activity. The batch is ignored unless it is non-empty, Core is
    /// authenticated, the reader is connected and a tag manager exists. Because the method is async
    /// void, the surrounding try/catch is the only place its exceptions are handled.
    /// </summary>
    private async  void MRFIDCtrl_RFIDTagsObserved(object sender, ArrayList TagActivity)
    {
      try
      {
        if (TagActivity.Count > 0 && (mCoreAuthenticated == true)&& (mRFIDCtrl_isConnected == true)&& (mTagMgr != null))
        {
          foreach (LLRPControl.TagActivity NewTag in TagActivity)
          {
            // The tag manager is keyed on the full hex EPC. Only a NEWREAD status goes on to the
            // order service; any other status skips this tag.
            TagManager.TagStatus retVal = mTagMgr.AddTag(NewTag.EPCTag.GetHexStringFull());
            if (retVal == TagManager.TagStatus.NEWREAD)
            {
              //Creates a new Observation
              Observation Obs = new Observation(DateTime.Now, NewTag.EPCTag, NewTag.SerializedTIDString(), NewTag.Antenna, (int)NewTag.RSSI, mCoreCtrl.StationName, "", Observation.ObservationType.RFIDRead, NewTag.Antenna.ToString());
              // Keeps only the text after the last dot, so an EPC string "X.Y.Z" becomes "Z". The
              // trimmed value is what the service receives and what the asset lookup below matches
              // against.
              if (Obs.EPCData.Contains("."))
              {
                Obs.EPCData = Obs.EPCData.Substring(Obs.EPCData.LastIndexOf(".") + 1);
              }

              //Determines if a order item can/shouldn't be shipped, and updates it's status in the DB accordingly.
              CoreResponse? response = await PlantOrderService.UpdateOrderLineScanStatusAsync(Obs, "AUTO", DateTime.Now);

              //Response is not null, and a valid value, as determined by the Core Webpage
              if (response != null && !response.IsError)
              {
                //Extra catch to reject os that aren't on the shipping list or we don't have the DB info for
                AssetMaster ThisMatch = SharedAssetList.DBList.Find(x => x.RFIDEPC.Contains(Obs.EPCData));

                // Find returns the first asset whose RFIDEPC contains the trimmed EPC text. A null
                // result means the service accepted the read but no asset in the local list
                // matched it.
                if (ThisMatch != null)
                {
                  // Mirrors the "AUTO" status sent to the service on the local asset, so the
                  // rebuilt list below shows the load without waiting for a database pull.
                  ThisMatch.LoadStatus = "AUTO";
                  ThisMatch.LoadDate = DateTime.Now;

                  // The time comes from the observation, formatted as 24-hour HH:mm:ss, so a read
                  // at 2:05:09 PM shows "14:05:09".
                  LastTagText = "Part: " + ThisMatch.PartSKU + "; From Order #: " + ThisMatch.PriorityOrderNbr + "; At: " + Obs.ObservationTime.ToString("HH:mm:ss");

                  //Green Stack light flashes when a tag scanned is accepted as loaded
                  if (mIOCtrl != null && appOptions.Value.EnableIO)
                  {
                    // Green turns on for each accepted read. Any earlier flash timer is disposed
                    // first, so a quick second read restarts the window instead of leaving two
                    // timers running.
                    mIOCtrl.SetSLGreen(true);
                    stackLightFlashTimer?.Dispose();
                    // The callback turns green off after 1500 ms and then disposes the timer, so
                    // the 1500 ms period does not repeat once the first tick has run.
                    stackLightFlashTimer = new Timer(async _ =>
                    {
                      mIOCtrl.SetSLGreen(false);
                      stackLightFlashTimer.Dispose();
                    }, null, 1500, 1500);
                  }

                  //Add Observation Time
                  SharedShippingItem.Last30Observations.Add(Obs);
                  //Clean Up the log length
                  if (SharedShippingItem.Last30Observations.Count > 30)
                  {
                    // Removes from the front, so the newest 30 observations stay. For example,
                    // with 31 entries, index 0 (the oldest) is dropped.
                    while (SharedShippingItem.Last30Observations.Count > 30)
                    {
                      SharedShippingItem.Last30Observations.RemoveAt(0);
                    }
                  }

                  // Rebuilds ShippingItems from the local asset list instead of querying the
                  // database again.
                  RefreshNoDBPull();
                }
                else if (!PopupTagWarningVisible)
                {
                  // This branch runs only while no popup is showing, so many unknown tags in a row
                  // produce a single warning until it is dismissed. The message uses GetHexString,
                  // not the full hex string used for the tag manager key.
                  PopupWarningEPC = "A Tag From An Order That Was Not Loaded In Was Scanned! EPC Value: " + NewTag.EPCTag.GetHexString();
                  PopupTagWarningVisible = true;
                  // Tag events arrive from the reader's side, so the re-render is dispatched
                  // through InvokeAsync.
                  await InvokeAsync(StateHasChanged);
                }
              }
              //Handles null responses from the Core.
              else if (response != null && response.ErrMsg == "Unknown Failure" && !PopupTagWarningVisible)
              {
                //Show Error Message
                PopupWarningEPC = "An Invalid Tag Was Scanned, or an Unknown Failure Occurred! EPC Value: " + NewTag.EPCTag.GetHexString();
                // Only an error whose ErrMsg is exactly "Unknown Failure" raises this popup. A
                // null response, or any other error message, is dropped without any UI change.
                PopupTagWarningVisible = true;
                await InvokeAsync(StateHasChanged);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Exceptions are logged with message and stack, and the rest of the batch is abandoned.
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.MRFIDCtrl_RFIDTagsObserved: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }

    /// <summary>
    /// Replaces any existing Core controller with a new one built from the configured endpoint and
    /// a generated hardware ID. Handlers are attached before Start, so status events raised during
    /// startup are not missed.
    /// </summary>
    private void StartupCoreControl()
    {
      try
      {
        if (mCoreCtrl != null)
        {
          ShutdownCore();
        }

        //Generates the Login and Password for connection to core.
        string Hardware_ID = GenerateHardwareID();

        mCoreCtrl = new CoreClientControl(appOptions.Value.CoreEndPointName, Hardware_ID);
        mCoreCtrl.ConnectionStatusChanged += MCoreCtrl_ConnectionStatusChanged;
        mCoreCtrl.AuthenticationChanged += MCoreCtrl_AuthenticationChanged;
        // The order service calls Core through this same controller, so the two must be replaced
        // together.
        PlantOrderService.mServiceCoreCtrl = mCoreCtrl;
        mCoreCtrl.Start();
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.StartupCoreControl: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }

    /// <summary>
    /// Detaches the handlers first, so status changes raised during shutdown do not reach the page.
    /// It then asks for a shutdown with a 2000 ms wait, pauses 500 ms, and calls Shutdown.
    /// </summary>
    private void ShutdownCore()
    {
      try
      {
        if (mCoreCtrl != null)
        {
          mCoreCtrl.ConnectionStatusChanged -= MCoreCtrl_ConnectionStatusChanged;
          mCoreCtrl.AuthenticationChanged -= MCoreCtrl_AuthenticationChanged;
          mCoreCtrl.ShutdownWithWait(2000);
          Thread.Sleep(500);
          mCoreCtrl.Shutdown();
        }
        // Both references are cleared even when the controller was already null, leaving the
        // service with no Core controller.
        mCoreCtrl = null;
        PlantOrderService.mServiceCoreCtrl = null;
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.ShutdownCore: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }

    /// <summary>
    /// Records the connection flag and re-points the order service at the current controller.
    /// "Connected" is shown only when both the event flag and the controller's own IsConnected are
    /// true.
    /// </summary>
    private async void MCoreCtrl_ConnectionStatusChanged(object sender, bool IsConnected)
    {
      try
      {
        AppLogger.LogMsg(LogLevel.Debug, "CabinetTrack.Index.MCoreCtrl_ConnectionStatusChanged: IsConnected: {0}", IsConnected.ToString());
        mCoreConnected = IsConnected; //First Connection 
        PlantOrderService.mServiceCoreCtrl = mCoreCtrl;
        if (mCoreConnected == true && mCoreCtrl.IsConnected == true)
        {
          CoreStatus = "Connected";
          CoreColor = "limegreen";
          Console.WriteLine("Core Connected");
        }
        else
        {
          CoreStatus = "Disconnected";
          CoreColor = "red";

          // Red with amber off signals lost Core; GetDBInfo sets amber on and red off while
          // scanning.
          if (mIOCtrl != null && appOptions.Value.EnableIO)
          {
            mIOCtrl.SetSLAmber(false);
            mIOCtrl.SetSLRed(true);
          }

          // Stops reading only if the reader is connected, running and shown as "Scanning".
          // Clearing mScanning lets the next GetDBInfo start a fresh flash timer.
          if (mRFIDCtrl != null && mRFIDCtrl.IsConnected == true && (mRFIDCtrl.IsRunning == true) && (ReaderActivityStatus == "Scanning"))
          {
            mRFIDCtrl.DisableRead();
            statusFlashTimer?.Dispose();
            mScanning = false;
            ReaderActivityColor = "limegreen";
          }
        }
        await InvokeAsync(StateHasChanged); //Statuses aren't updating, so this is a new solution to try.
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.MCoreCtrl_ConnectionStatusChanged: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }

    /// <summary>
    /// Turns Core authentication replies into UI status, and triggers the first shipping data load
    /// once authenticated.
    /// </summary>
    private async void MCoreCtrl_AuthenticationChanged(object sender, CoreAuthResponse AuthReply)
    {
      try
      {
        // A null reply becomes an Op_Not_Allowed error, so the checks below never dereference null
        // and a missing reply counts as not authenticated.
        if (AuthReply == null)
        {
          AuthReply = new CoreAuthResponse(ErrorCode.Op_Not_Allowed, "No Response from Core.");
        }

        AppLogger.LogMsg(LogLevel.Debug, "CabinetTrack.Index.MCoreCtrl_AuthenticationChanged: AuthReply.ErrMsg: {0}", AuthReply.ErrMsg.ToString());

        // The Contains check adds the " Core is not Connected." suffix only once, even if the same
        // reply object is reported again.
        if ((mCoreConnected == false) && (!AuthReply.ErrMsg.Contains(" Core is not Connected.")))
        {
          AuthReply.ErrMsg = AuthReply.ErrMsg + " Core is not Connected.";
        }
        mCoreAuthenticated = !AuthReply.IsError; //Authenticated
        PlantOrderService.mServiceCoreCtrl = mCoreCtrl;
        if (mCoreAuthenticated == true && mCoreCtrl.IsConnected == true)
        {
          CoreStatus = "Connected";
          CoreColor = "limegreen";

          // Loads data only while ShippingItems is still null. After that, the refresh timer
          // started by GetDBInfo keeps the data current.
          if (ShippingItems == null)
          {
            await GetDBInfo(appOptions.Value.PlantNumber);
          }
        }
        else
        {
          CoreStatus = "Disconnected";
          CoreColor = "red";

          // Same lost-Core handling as the connection handler: red light, amber off, and reading
          // stopped if it was scanning.
          if (mIOCtrl != null && appOptions.Value.EnableIO)
          {
            mIOCtrl.SetSLAmber(false);
            mIOCtrl.SetSLRed(true);
          }

          if (mRFIDCtrl != null && mRFIDCtrl.IsConnected == true && (mRFIDCtrl.IsRunning == true) && (ReaderActivityStatus == "Scanning"))
          {
            mRFIDCtrl.DisableRead();
            statusFlashTimer?.Dispose();
            mScanning = false;
            ReaderActivityColor = "limegreen";
          }
        }
        await InvokeAsync(StateHasChanged); //Statuses aren't updating, so this is a new solution to try.
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.MCoreCtrl_AuthenticationChanged: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }

    //Get the Shipping DB Info from core as loaded from App Resource
    protected async Task GetDBInfo(int SentPlantValue)
    {
      // Pulls shipping data for a plant, sorts it and computes page counts. It then saves the
      // plant number to appsettings.json and, while Core is usable, (re)starts the refresh timer
      // and scanning. When no data comes back, scanning stops and the fields fall back to
      // configured values.
      try
      {
        //Default to just shipping statuses
        int PullValue = 1;
        // Pull value 1 asks for shipping statuses only; 2 adds finished-order data.
        if(appOptions.Value.EnableFinishedOrderPull)
        {
          //Include extra SQL info for finished parts
          PullValue = 2;
        }

        //Reload Specifics from app settings
        var builder = new ConfigurationBuilder()
         .SetBasePath(Directory.GetCurrentDirectory())
         .AddJsonFile("appsettings.json", optional: false, reloadOnChange: false);
        var configuration = builder.Build();

        // Makes sure the dropped-items list exists before the service call.
        if (DroppedShippingItem.DroppedShipItems == null)
        {
          DroppedShippingItem.DroppedShipItems = new List<ShippingItem>();
        }
        // Passes the configured load date, pull value and optional minimum cutoff date to the
        // service.
        CurPlantOrder = await PlantOrderService.GetShippingAsync(SentPlantValue, appOptions.Value.LoadDate, PullValue, 
                                                                      appOptions.Value.EnableMinimumCutoffDate, 
                                                                      appOptions.Value.MinimumCutoffDate);
        ShippingItems = CurPlantOrder.ShippingItems;
        RefreshDate = DateTime.Now.ToString("M/d/yyyy h:mm:ss tt");
        
        if (ShippingItems != null)
        {
          // Sorts by ShippingDate, then by StopInfo using NaturalSortComparer constructed with
          // true.
          ShippingItems = ShippingItems.OrderBy(x=>x.ShippingDate).ThenBy(x => x.StopInfo, new NaturalSortComparer<string>(true)).ToList();
         // Rounds the page count up. For example, 25 items at page size 10 give 25/10 + 1 = 3
         // pages, 20 items give 2, and 0 items give 0.
         if(ShippingItems.Count() % PageLayoutInfo.PageSize == 0)
          {
          PageCount = (ShippingItems.Count() / PageLayoutInfo.PageSize);
          }
          else
          {
            PageCount = (ShippingItems.Count() / PageLayoutInfo.PageSize) + 1;
          }
          LoadDateValue = CurPlantOrder.LoadDate;
          TruckloadsValue = CurPlantOrder.Truckloads;
          PlantValue = SentPlantValue.ToString().ToUpper();

          //Write New Plant Value back to appsettings.json file
          //Read Data from appsettings.
          string jsonString = System.IO.File.ReadAllText(Directory.GetCurrentDirectory() + "/appsettings.json");
          JObject jsonObject = JObject.Parse(jsonString);
          jsonObject["AppOptions"]["PlantNumber"] = SentPlantValue;
          System.IO.File.WriteAllText(Directory.GetCurrentDirectory() + "/appsettings.json", jsonObject.ToString());

          if (mCoreAuthenticated == true && mCoreCtrl.IsConnected == true)
          {
            //Start Refresh Timer
            refreshTimer?.Dispose();
            // Each call disposes the previous refresh timer and makes a new one, so the interval
            // restarts from the latest pull. The interval is RefreshTimer seconds times 1000; for
            // example, 30 gives 30000 ms. The callback calls GetDBInfo again with the configured
            // plant number.
            refreshTimer = new Timer(async _ =>
            {
              await GetDBInfo(appOptions.Value.PlantNumber);
              await InvokeAsync(StateHasChanged);
            }, null, appOptions.Value.RefreshTimer * 1000, appOptions.Value.RefreshTimer * 1000);

            //Start Scanning
            if (mRFIDCtrl != null)
            {
              if (mRFIDCtrl.IsConnected == true)
              {
                //Block to reset to idle, when we enter load date and alter the area being scanned.
                if (mScanning == false)
                {
                  //Start the status blinking
                  statusFlashTimer = new Timer(async _ =>
                  {
                    await FlashColors();
                    await InvokeAsync(StateHasChanged);
                  }, null, 0, 500);
                }
                Thread.Sleep(500);

                // Amber on with red off signals active scanning.
                if (mIOCtrl != null && appOptions.Value.EnableIO)
                {
                  mIOCtrl.SetSLAmber(true);
                  mIOCtrl.SetSLRed(false);
                }
                // Antenna settings are applied before EnableRead, so the first read uses them.
                SetReaderAntennaConfiguration();

                // Set before enabling the read, so the next refresh skips creating a new flash
                // timer.
                mScanning = true;
                mRFIDCtrl.EnableRead(LLRPControl.CtrlEventId.StartRead);
              }
            }
          }
        }
        else
        {
          //Block to disable read when the order info wasn't found for this set of options
          if (mRFIDCtrl != null && mRFIDCtrl.IsConnected == true && (mRFIDCtrl.IsRunning == true) && (ReaderActivityStatus == "Scanning"))
          {
            // No order data was found for these options, so reading stops and the reader status
            // returns to "Idle".
            mRFIDCtrl.DisableRead();
            statusFlashTimer?.Dispose();
            mScanning = false;
            ReaderActivityStatus = "Idle";
            ReaderActivityColor = "limegreen";
          }
          // Falls back to the configured load date and clears the truckloads text.
          LoadDateValue = appOptions.Value.LoadDate;
          TruckloadsValue = "";
        }
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.GetDBInfo: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }
    protected void RefreshNoDBPull()
    {
      // Rebuilds the same list, sort, page count and header values as GetDBInfo, but from the
      // service's local asset list and synchronously. It changes no timers, file or reader state,
      // and passes EnableFinishedOrderPull as a bool rather than a pull value.
      if (DroppedShippingItem.DroppedShipItems == null)
      {
        DroppedShippingItem.DroppedShipItems = new List<ShippingItem>();
      }
      CurPlantOrder = PlantOrderService.UpdateLocalAssetList(appOptions.Value.PlantNumber, appOptions.Value.LoadDate, appOptions.Value.EnableFinishedOrderPull); //No new pull to avoid excessive process consumption
      ShippingItems = CurPlantOrder.ShippingItems;
      RefreshDate = DateTime.Now.ToString("M/d/yyyy h:mm:ss tt");

      if (ShippingItems != null)
      {
        ShippingItems = ShippingItems.OrderBy(x => x.ShippingDate).ThenBy(x => x.StopInfo, new NaturalSortComparer<string>(true)).ToList();
        if(ShippingItems.Count() % PageLayoutInfo.PageSize == 0)
        {
          PageCount = (ShippingItems.Count() / PageLayoutInfo.PageSize);
        }
        else
        {
          PageCount = (ShippingItems.Count() / PageLayoutInfo.PageSize) + 1;
        }
        LoadDateValue = CurPlantOrder.LoadDate;
        TruckloadsValue = CurPlantOrder.Truckloads;
        PlantValue = appOptions.Value.PlantNumber.ToString().ToUpper();
      }
      else
      {
        LoadDateValue = appOptions.Value.LoadDate;
        TruckloadsValue = "";
      }
    }

    private void StartupRFIDPrinter()
    {
      try
      {
        // The printer is built from the configured RFID printer IP, with false as the second
        // argument (TCP per the inline note). The controller is stored on SharedPrintFunc, so
        // other code can print through it.
        ZebraConfig pCfg = new ZebraConfig(appOptions.Value.PrinterRFIDIPAddress, false);//TCP by default
        SharedPrintFunc.mPrinterRFIDCtrl = new PrinterControl(pCfg);
        // All three handlers are attached before Start, so events raised during startup reach the
        // page.
        SharedPrintFunc.mPrinterRFIDCtrl.ConnectionStatusChanged += mPrinterRFIDCtrl_ConnectionStatusChanged;
        SharedPrintFunc.mPrinterRFIDCtrl.LabelPrinted += mPrinterRFIDCtrl_LabelPrinted;
        SharedPrintFunc.mPrinterRFIDCtrl.StateChange += mPrinterRFIDCtrl_StateChange;
        SharedPrintFunc.mPrinterRFIDCtrl.Start();
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.StartupRFIDPrinter: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }

    /// <summary>
    /// Detaches the handlers, requests a shutdown with a 2000 ms wait, and then keeps calling
    /// WaitForShutdown(2500) with 500 ms pauses until it returns true. This blocks the calling
    /// thread until the controller reports it has shut down.
    /// </summary>
    private void ShutdownRFIDPrinter()
    {
      try
      {
        SharedPrintFunc.mPrinterRFIDCtrl.ConnectionStatusChanged -= mPrinterRFIDCtrl_ConnectionStatusChanged;
        SharedPrintFunc.mPrinterRFIDCtrl.LabelPrinted -= mPrinterRFIDCtrl_LabelPrinted;
        SharedPrintFunc.mPrinterRFIDCtrl.StateChange -= mPrinterRFIDCtrl_StateChange;
        if (SharedPrintFunc.mPrinterRFIDCtrl != null)
        {
          SharedPrintFunc.mPrinterRFIDCtrl.ShutdownWithWait(2000);
        }
        while (SharedPrintFunc.mPrinterRFIDCtrl != null && !SharedPrintFunc.mPrinterRFIDCtrl.WaitForShutdown(2500))
        {
          Thread.Sleep(500);
        }
        // Forces Shutdown only if the controller still reports IsRunning after the wait loop.
        if (SharedPrintFunc.mPrinterRFIDCtrl != null && SharedPrintFunc.mPrinterRFIDCtrl.IsRunning)
        {
          SharedPrintFunc.mPrinterRFIDCtrl.Shutdown();
        }
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.ShutdownRFIDPrinter: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }

    private async void mPrinterRFIDCtrl_ConnectionStatusChanged(PrinterControl sender, bool IsConnected)
    {
      try
      {
        // "Connected" requires both a live controller reference and a true flag; anything else
        // shows "Disconnected" in red.
        if (SharedPrintFunc.mPrinterRFIDCtrl != null && IsConnected == true)
        {
          PrinterRFIDStatus = "Connected";
          PrinterRFIDColor = "limegreen";
        }
        else
        {
          PrinterRFIDStatus = "Disconnected";
          PrinterRFIDColor = "red";
        }
        await InvokeAsync(StateHasChanged); //Statuses aren't updating, so this is a new solution to try.
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.mPrinterRFIDCtrl_ConnectionStatusChanged: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }

    private void mPrinterRFIDCtrl_StateChange(PrinterControl sender, PrinterControl.CtrlState State)
    {
      try
      {
        bool maxPower = false;
        switch (State)
        {
          case PrinterControl.CtrlState.WaitingForGpio:
          case PrinterControl.CtrlState.WaitingForRFID:
            maxPower = true;
            break;
        }
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.mPrinterRFIDCtrl_StateChange: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }

    private async void mPrinterRFIDCtrl_LabelPrinted(PrinterControl sender, bool Status, string Reply)
    {
      try
      {
        // Writes the print status and printer reply to the console, then refreshes the page.
        Console.WriteLine("PrinterControl.LabelPrinted event - Status - {0} {1}\r\n", Status, Reply);
        await InvokeAsync(StateHasChanged); //Statuses aren't updating, so this is a new solution to try.
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.mPrinterRFIDCtrl_LabelPrinted: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }

    /// <summary>
    /// Builds the runner printer from its configured IP. Handlers are attached before Start, and
    /// the controller is stored on SharedPrintFunc.
    /// </summary>
    private void StartupRunnerPrinter()
    {
      try
      {
        //Sets up Zebra Printer Unit
        SharedPrintFunc.mPrinterRunnerCtrl = new RunnerPrinterControl(appOptions.Value.PrinterRunnerIPAddress);
        SharedPrintFunc.mPrinterRunnerCtrl.ConnectionStatusChanged += mPrinterRunnerCtrl_ConnectionStatusChanged;
        SharedPrintFunc.mPrinterRunnerCtrl.LabelPrinted += mPrinterRunnerCtrl_LabelPrinted;
        SharedPrintFunc.mPrinterRunnerCtrl.Start();
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.StartupRunnerPrinter: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }


    /// <summary>
    /// Detaches both handlers and calls Shutdown directly, without the wait-and-poll steps used for
    /// the RFID printer.
    /// </summary>
    private void ShutdownRunnerPrinter()
    {
      try
      {
        SharedPrintFunc.mPrinterRunnerCtrl.ConnectionStatusChanged -= mPrinterRunnerCtrl_ConnectionStatusChanged;
        SharedPrintFunc.mPrinterRunnerCtrl.LabelPrinted -= mPrinterRunnerCtrl_LabelPrinted;
        if (SharedPrintFunc.mPrinterRunnerCtrl != null)
        {
          SharedPrintFunc.mPrinterRunnerCtrl.Shutdown();
        }
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.ShutdownRunnerPrinter: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }

    private async void mPrinterRunnerCtrl_ConnectionStatusChanged(object sender, bool IsConnected)
    {
      try
      {
        // Follows the same rule as the RFID printer: "Connected" only when the controller exists
        // and the flag is true.
        if (SharedPrintFunc.mPrinterRunnerCtrl != null && IsConnected == true)
        {
          PrinterRunnerStatus = "Connected";
          PrinterRunnerColor = "limegreen";
        }
        else
        {
          PrinterRunnerStatus = "Disconnected";
          PrinterRunnerColor = "red";
        }
        await InvokeAsync(StateHasChanged); //Statuses aren't updating, so this is a new solution to try.
      }
      catch (Exception ex)
      {
        AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.mPrinterRunnerCtrl_ConnectionStatusChanged: {0}", ex.Message + Environment.NewLine + ex.ToString());
      }
    }

  }
  }

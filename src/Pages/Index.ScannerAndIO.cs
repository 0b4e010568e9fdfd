/*
 * Connects a barcode scanner engine and a G400 IO controller to the Index page's status fields and
 * its scan-and-print popup. InitBarcodeEngine opens the engine, hooks its connection and read
 * events and starts a timer that refreshes scanner status; TermBarcodeEngine detaches the events
 * and closes the engine. A read barcode is normalized by ParseBarcode and matched against the
 * shared asset list. The match fills SharedShippingItem.PartToPrint and shows the popup, and
 * ScanPrintRFID later turns that record into an RFID label. Startup_IO_Control and
 * Shutdown_IO_Control create and dismantle the IO controller, whose connection events drive
 * IOStatus and IOColor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using DevExpress.Blazor;
using ElnoNo.ShippingMgr.Data;
using System.Text.RegularExpressions;

namespace ElnoNo.ShippingMgr.Pages
{
    public partial class Index
    {
        /// <summary>
        /// Options snapshot injected by the framework; Startup_IO_Control reads the IO controller's
        /// IP address and port from it.
        /// </summary>
        [Inject]
        IOptionsSnapshot<ElnoNo.ShippingMgr.Data.AppOptions> appOptions { get; set; }

        #region *** RadioGroup ***

        /// <summary>
        /// OnInput makes bound editors push their value on each input event instead of waiting for
        /// the change event.
        /// </summary>
        private BindValueMode BindValueMode { get; set; } = BindValueMode.OnInput;

        #endregion
        #region *** Grid ***

        private IEnumerable<ElnoNo.ShippingMgr.Data.PartRecord> SelectedParts { get; set; } = new List<ElnoNo.ShippingMgr.Data.PartRecord>();

        #endregion

        #region --- Field variables ---

        private string PreviousCoreEndpointName = "";

        private string PopupWarningEPC { get; set; } = "";

        System.Collections.Hashtable mAntennas = new System.Collections.Hashtable();

        #endregion


        #region --- Parameters (Parents Param overriding children) ---

        [Parameter]
        public string PlantValue { get; set; } = "0";

        [Parameter]
        public DateTime LoadDateValue { get; set; } = DateTime.Now;

        [Parameter]
        public string TruckloadsValue { get; set; } = "";

        [Parameter]
        public String RefreshDate { get; set; } = "";

        /// <summary>
        /// Status texts start as "Offline" and colors as "Red"; the scanner and IO handlers below
        /// overwrite their pair with "Connected"/"limegreen" or "Disconnected"/"red".
        /// </summary>
        [Parameter]
        public String CoreStatus { get; set; } = "Offline";

        [Parameter]
        public String ReaderStatus { get; set; } = "Offline";

        [Parameter]
        public String ReaderActivityStatus { get; set; } = "Stopped";

        [Parameter]
        public String PrinterRFIDStatus { get; set; } = "Offline";

        [Parameter]
        public String PrinterRunnerStatus { get; set; } = "Offline";

        [Parameter]
        public String ScannerStatus { get; set; } = "Offline";

        [Parameter]
        public String IOStatus { get; set; } = "Offline";


        [Parameter]
        public String CoreColor { get; set; } = "Red";

        [Parameter]
        public String ReaderColor { get; set; } = "Red";

        [Parameter]
        public String ReaderActivityColor { get; set; } = "Red";

        [Parameter]
        public String PrinterRFIDColor { get; set; } = "Red";

        [Parameter]
        public String PrinterRunnerColor { get; set; } = "Red";

        [Parameter]
        public String ScannerColor { get; set; } = "Red";

        [Parameter]
        public String IOColor { get; set; } = "Red";

        [Parameter]
        public String LastTagText { get; set; } = "";

        /// <summary>
        /// Set to the PartSKU of the asset matched by the last barcode read.
        /// </summary>
        [Parameter]
        public String ScannedPart { get; set; } = "";

        #endregion


        PlantOrder CurPlantOrder = new PlantOrder();
        /// <summary>
        /// Taken once when the component instance is created, so it does not roll over at midnight
        /// while the page stays open.
        /// </summary>
        DateOnly currDate = DateOnly.FromDateTime(DateTime.Now);

        #region Barcode Engine Code

        private void InitBarcodeEngine()
        {
            try
            {
                this.mBarcodeEng = new RenleTro.Zebra.BarcodeEngine.BarcodeEngine();
                this.mBarcodeEng.Open();
                this.mBarcodeEng.UpdateScanToConnectImage();
                this.mBarcodeEng.ScannerConnectionChange += this.mBarcodeEngine_ScannerConnectionChange;
                this.mBarcodeEng.BarcodeRead += this.mBarcodeEngine_BarcodeRead;

                // Due time and period are both 15000 ms, so the first refresh comes 15 s after
                // start. The callback runs on a thread-pool thread, which is why the re-render
                // goes through InvokeAsync.
                scannerTimer = new System.Threading.Timer(async (_) =>
                {
                    UIUpdateBarcodeStatus();
                    await InvokeAsync(StateHasChanged);
                }, null, 15000, 15000);

                // When several scanners are already connected, the loop leaves the last one
                // enumerated in mBarcodeScanner.
                if (this.mBarcodeEng.NumberOfConnectedScanners > 0)
                {
                    foreach (RenleTro.Zebra.BarcodeEngine.scanner s in this.mBarcodeEng.ConnectedScanners)
                    {
                        this.mBarcodeScanner = s;
                    }
                    UIUpdateBarcodeStatus();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the engine can be left partly initialized,
                // e.g. opened but without event handlers.
                RenleTro.Logger.AppLogger.LogMsg(RenleTro.Logger.LogLevel.Error, "Exception in CabinetTrack.Index.InitBarcodeEngine: {0}", ex.Message + System.Environment.NewLine + ex.ToString());
            }
        }

        private void TermBarcodeEngine()
        {
            try
            {
                // Handlers are detached before Close so the page's methods are no longer called by
                // this engine once it is closed.
                this.mBarcodeEng.ScannerConnectionChange -= this.mBarcodeEngine_ScannerConnectionChange;
                this.mBarcodeEng.BarcodeRead -= this.mBarcodeEngine_BarcodeRead;

                this.mBarcodeEng.Close();
            }
            catch (Exception ex)
            {
                RenleTro.Logger.AppLogger.LogMsg(RenleTro.Logger.LogLevel.Error, "Exception in CabinetTrack.Index.TermBarcodeEngine: {0}", ex.Message + System.Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Runs as an async void event handler from the engine. Exceptions here are not caught and
        /// so are not logged.
        /// </summary>
        private async void mBarcodeEngine_BarcodeRead(RenleTro.Zebra.BarcodeEngine.scanner Scanner, RenleTro.Zebra.BarcodeEngine.BarcodeScanData BarcodeData)
        {
            string strBarcode = "";

            if (BarcodeData is not null)
                strBarcode = ParseBarcode(BarcodeData);

            // Matching is a substring test on RFIDEPC, and the first asset in DBList that contains
            // the barcode wins because of the break below.
            foreach (RenleTro.ElnoNo.Core.AssetMaster item in ElnoNo.ShippingMgr.Data.SharedAssetList.DBList)
            {
                if (item.RFIDEPC.Contains(strBarcode))
                {
                    // totalQty stays 0 when there are no shipping items, no item with the asset's
                    // order number, or no part with its SKU. Only the first shipping item with a
                    // matching order number is searched.
                    int totalQty = 0;
                    if (ShippingItems is not null)
                    {
                        foreach (ShippingItem shipItem in ShippingItems)
                        {
                            if (shipItem.OrderNumber == item.PriorityOrderNbr)
                            {
                                foreach (KeyValuePair<string, int> part in shipItem.Parts)
                                {
                                    if (part.Key == item.PartSKU)
                                    {
                                        totalQty = part.Value;
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }

                    // A fresh record replaces whatever a previous scan left, and ScanPrintRFID
                    // prints from this shared record.
                    SharedShippingItem.PartToPrint = new PartPrintRecord();
                    SharedShippingItem.PartToPrint.EPC = item.RFIDEPC;
                    SharedShippingItem.PartToPrint.Part = item.PartSKU;
                    SharedShippingItem.PartToPrint.TotalQty = totalQty;
                    SharedShippingItem.PartToPrint.OrderNumber = item.PriorityOrderNbr;
                    SharedShippingItem.PartToPrint.LoadNumber = item.LoadNbr;

                    ScannedPart = SharedShippingItem.PartToPrint.Part;

                    // A re-render is only requested when the popup is being opened; while it is
                    // already visible, a new scan just replaces the record.
                    if (!PopupScanPrintVisible)
                    {
                        PopupScanPrintVisible = true;
                        await InvokeAsync(StateHasChanged);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Hides the popup and re-renders first, then prints only if the RFID printer control
        /// exists and reports connected; otherwise nothing is printed and nothing is logged.
        /// </summary>
        private async void ScanPrintRFID()
        {
            try
            {
                PopupScanPrintVisible = false;
                await InvokeAsync(StateHasChanged);

                if (SharedPrintFunc.mPrinterRFIDCtrl is not null && SharedPrintFunc.mPrinterRFIDCtrl.IsConnected)
                {
                    string strLabel = "";

                    // The serial number is the last 10 characters of the EPC with leading zeros
                    // removed. For example, an EPC ending in "0000012345" gives "12345", and ten
                    // zeros give "0". An EPC shorter than 10 characters makes Substring throw,
                    // which lands in the catch and is logged.
                    string serialNo = SharedShippingItem.PartToPrint.EPC.Substring(SharedShippingItem.PartToPrint.EPC.Length - 10);
                    serialNo = serialNo.TrimStart('0');
                    if (serialNo == "")
                        serialNo = "0";

                    // The EPC is passed as both of the first two label arguments, followed by
                    // serial, order, load, part and total quantity from the shared record.
                    strLabel = RenleTro.ElnoNo.Printer.PrinterLabel.BuildLabelFormat(SharedShippingItem.PartToPrint.EPC, SharedShippingItem.PartToPrint.EPC, 
                                                                serialNo, SharedShippingItem.PartToPrint.OrderNumber, SharedShippingItem.PartToPrint.LoadNumber,
                                                                SharedShippingItem.PartToPrint.Part, SharedShippingItem.PartToPrint.TotalQty);

                    SharedPrintFunc.mPrinterRFIDCtrl.SendLabelFormat(strLabel);
                }
            }
            catch (Exception ex)
            {
                RenleTro.Logger.AppLogger.LogMsg(RenleTro.Logger.LogLevel.Error, "Exception in CabinetTrack.Index.ScanPrintRFID: {0}", ex.Message + System.Environment.NewLine + ex.ToString());
            }
        }

        private async void ScanPrintRunner()
        {
        }

        /// <summary>
        /// The scanner reference follows the event's flag, but the status shown is recomputed from
        /// the engine's connected count after a 500 ms pause that blocks the engine's calling
        /// thread.
        /// </summary>
        private void mBarcodeEngine_ScannerConnectionChange(RenleTro.Zebra.BarcodeEngine.scanner Scanner, bool IsConnected)
        {
            try
            {
                if (IsConnected)
                    this.mBarcodeScanner = Scanner;
                else
                    this.mBarcodeScanner = null;

                System.Threading.Thread.Sleep(500);

                UIUpdateBarcodeStatus();
            }
            catch (Exception ex)
            {
                RenleTro.Logger.AppLogger.LogMsg(RenleTro.Logger.LogLevel.Error, "Exception in CabinetTrack.Index.mBarcodeEngine_ScannerConnectionChange: {0}", ex.Message + System.Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Reports connected only when the engine exists and has at least one connected scanner; a
        /// null engine counts as disconnected.
        /// </summary>
        private async void UIUpdateBarcodeStatus()
        {
            try
            {
                bool bIsConnected = false;

                if (this.mBarcodeEng is not null)
                    bIsConnected = this.mBarcodeEng.NumberOfConnectedScanners > 0;

                if (bIsConnected)
                {
                    this.ScannerStatus = "Connected";
                    this.ScannerColor = "limegreen";
                }
                else
                {
                    this.ScannerStatus = "Disconnected";
                    this.ScannerColor = "red";
                }

                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                RenleTro.Logger.AppLogger.LogMsg(RenleTro.Logger.LogLevel.Error, "Exception in CabinetTrack.Index.UIUpdateBarcodeStatus: {0}", ex.Message + System.Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Returns the trimmed barcode text, or the GTIN object's Data when the code is treated as
        /// a valid GTIN.
        /// </summary>
        private string ParseBarcode(RenleTro.Zebra.BarcodeEngine.BarcodeScanData Barcode)
        {
            String strData = Barcode.BarcodeData().Trim();
            bool bIsGS1 = false;

            // The symbology decides whether the text is checked as a GTIN.
            switch (Barcode.BarcodeType())
            {
                case RenleTro.Zebra.BarcodeEngine.BarcodeDataType.BARCODE_UPCA:
                case RenleTro.Zebra.BarcodeEngine.BarcodeDataType.BARCODE_UPCE:
                case RenleTro.Zebra.BarcodeEngine.BarcodeDataType.BARCODE_UPCE1:
                    {
                        bIsGS1 = RenleTro.GS1.GTIN.IsValidGtin(strData);
                        break;
                    }

                case RenleTro.Zebra.BarcodeEngine.BarcodeDataType.BARCODE_EAN13:
                    {
                        // Only data matching RegEx_GS1GTIN is considered; 14 characters starting
                        // at index 2 are kept as the GTIN candidate.
                        if (Regex.IsMatch(strData, RegEx_GS1GTIN))
                        {
                            strData = strData.Substring(2, 14);   // Strip off the 01
                            bIsGS1 = RenleTro.GS1.GTIN.IsValidGtin(strData);
                        }

                        break;
                    }

                // These linear types, and Code 39 below, are never treated as GTINs, so their
                // trimmed text is returned unchanged.
                case RenleTro.Zebra.BarcodeEngine.BarcodeDataType.BARCODE_CODE128:
                case RenleTro.Zebra.BarcodeEngine.BarcodeDataType.BARCODE_GS1_128:
                case RenleTro.Zebra.BarcodeEngine.BarcodeDataType.BARCODE_COMPOSITE_C:
                    {
                        bIsGS1 = false;
                        break;
                    }

                case RenleTro.Zebra.BarcodeEngine.BarcodeDataType.BARCODE_CODE39:
                    {
                        bIsGS1 = false;
                        break;
                    }

                // Any other symbology is accepted as GS1 only when its full trimmed text passes
                // the GTIN check.
                default:
                    {
                        bIsGS1 = RenleTro.GS1.GTIN.IsValidGtin(strData);
                        break;
                    }
            }

            if (bIsGS1)
            {
                // The GTIN is built with a second argument of 9, and its Data replaces the raw
                // string as the result.
                RenleTro.GS1.GTIN gtin = new RenleTro.GS1.GTIN(strData, 9);
                strData = gtin.Data;
            }

            return strData;
        }


        #endregion

        #region G400 IO Code


        /// <summary>
        /// The handler is attached before Start so the first connection change raised after
        /// starting reaches the page. The controller is recreated on each call.
        /// </summary>
        private void Startup_IO_Control()
        {
            mIOCtrl = new ElnoNo.ShippingMgr.Data.G400_IO(appOptions.Value.IOIPAddress, appOptions.Value.IOPort);
            mIOCtrl.ConnectionStatusChanged += mIOCtrl_ConnectionStatusChanged;
            mIOCtrl.Start();
        }

        /// <summary>
        /// Drives every output shown (system ready, green, amber and red stack lights, audible,
        /// pass/fail) to off before detaching and stopping. With a null controller it only clears
        /// the field, so repeated calls are harmless.
        /// </summary>
        private void Shutdown_IO_Control()
        {
            if (mIOCtrl is not null)
            {
                mIOCtrl.SetSystemReadyState(false);
                mIOCtrl.SetSLGreen(false);
                mIOCtrl.SetSLAmber(false);
                mIOCtrl.SetSLRed(false);
                mIOCtrl.SetAudibleState(false);
                mIOCtrl.Process_PassFail(false);

                mIOCtrl.ConnectionStatusChanged -= mIOCtrl_ConnectionStatusChanged;

                mIOCtrl.ShutdownWithWait(500);
                mIOCtrl.Shutdown();
            }

            mIOCtrl = null;
        }

        /// <summary>
        /// Maps the controller's connection flag to the IO status text and color, then re-renders
        /// through InvokeAsync because the event may arrive off the render thread.
        /// </summary>
        async void mIOCtrl_ConnectionStatusChanged(object sender, bool IsConnected)
        {
            if (IsConnected)
            {
                this.IOStatus = "Connected";
                this.IOColor = "limegreen";
            }
            else
            {
                this.IOStatus = "Disconnected";
                this.IOColor = "red";
            }
            await InvokeAsync(StateHasChanged);
        }

        #endregion

    }
}

using DevExpress.Blazor;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

using RenleTro;
using RenleTro.CabineTrack.Client;
using RenleTro.Logger;
using RenleTro.ElnoNo.Core;
using RenleTro.ElnoNo.Printer;
using RenleTro.ElnoNo.RFID;
using RenleTro.Zebra.BarcodeEngine;
using System.Runtime.InteropServices;
using ElnoNo.ShippingMgr.Data;
using CabineTRACK.ElnoNo.TagStructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;

namespace ElnoNo.ShippingMgr.Pages;

[Route("/")]
public partial class Index : ComponentBase, IDisposable
{
    #region Editable Field settings area

    //The JS runtime where all my javascript operations are performed.
    [Inject]
    private IJSRuntime js { get; set; } = default!;

    //The service where all my database access is created from.
    [Inject]
    private PlantOrderService PlantOrderService { get; set; } = default!;

    //Sets the verbose logging.
    //Created as a public parm to be able to set this control variable in the main razor class via "VerboseLogging"="#"
    [Parameter]
    public bool VerboseLogging { get; set; } = false;

    #endregion

    #region Form page Private data area

    /// <summary>
    /// Disposed in Dispose and in CloseApp.
    /// </summary>
    private System.Threading.Timer refreshTimer = default!;                             // Periodic auto-refresh of database pull
    private System.Threading.Timer statusFlashTimer = default!;                         // Periodic status viewer flashing
    private System.Threading.Timer stackLightFlashTimer = default!;                     // Periodic stack light flashing

    //RFID reader control and state values
    private System.Threading.Timer scannerTimer = default!;                             // Periodic scanner timer

    private LLRPControl mRFIDCtrl = default!;
    private LLRPControl.CtrlState RFIDCtrlState;
    private bool mRFIDCtrl_isConnected;
    private bool didDisconnect;
    private bool ReaderConnectionStatusWasConnected;

    protected TagManager mTagMgr = default!;
    private bool mScanning = false;

    //Core Control
    public static CoreClientControl mCoreCtrl = default!;                               //This is a public static because the PlantOrderService needs it to be accessed and we can only pass one object into the DB Service.
    private bool mCoreAuthenticated = false;
    private bool mCoreConnected = false;

    //Info about the current box of tags to print
    private PartRecord RecordToPrint = default!;

    //Barcode engine for onscreen barcode generation
    private BarcodeEngine mBarcodeEng = default!;

    //Baecode Scanner
    private scanner mBarcodeScanner = default!;
    /// <summary>
    /// Only the start is anchored: "01" followed by exactly 14 digits, with anything allowed after.
    /// For example, "0101234567890128" plus more data still matches.
    /// </summary>
    private const string RegEx_GS1GTIN = @"^01[0-9]{14}";

    //Micro IO Control Object
    private G400_IO mIOCtrl = default!;                                                 //Object for stack light control

    /// <summary>
    /// Loaded from the database. A null list breaks GetCurrentPageLayoutInfo.
    /// </summary>
    private List<ShippingItem> ShippingItems;                                           //Full list of all shipping items.

    private int PageCount = 0;                                                          //Current number of pages of content to load.

    //Since we're paging now, we need to keep track of the current page.
    private int ActivePageIndex = 0;

    //Misc settings for form to display the page properly.
    private bool IsXSmallScreen;

    //Data warning popups and settings toggle windows
    private DxPopup popupPasswordWarningRef = default!, popupTagWarningRef = default!, popupScanPrintRef = default!, popupLoadDropWarningRef = default!;
    /// <summary>
    /// Bound to the popups. The Show methods read these flags to refuse opening over another
    /// dialog.
    /// </summary>
    private bool PopupPasswordWarningVisible { get; set; } = false;
    private bool PopupTagWarningVisible { get; set; } = false;
    private bool PopupScanPrintVisible { get; set; } = false;
    private bool PopupLoadDropWarningVisible { get; set; } = false;
    private DxWindow windowLastTagReadRef = default!, windowTagOrderRef = default!, windowOrderDetailsRef = default!, windowOptionsRef = default!, windowEnterPasswordRef = default!;
    /// <summary>
    /// Bound to the windows and checked by the Show methods' guards.
    /// </summary>
    private bool WindowLastTagReadVisible { get; set; } = false;
    private bool WindowEnterPasswordVisible { get; set; } = false;
    private bool WindowOptionsVisible { get; set; } = false;
    private bool WindowTagOrdersVisible { get; set; } = false;
    private bool WindowOrderDetailsVisible { get; set; } = false;
    //this page's options dialog, whose values Save reads
    private PopupOptions PopupOptions = default!;
    /// <summary>
    /// Anchor element that the windows are positioned against by ShowAtAsync.
    /// </summary>
    private ElementReference popupTarget;

    /// <summary>
    /// Holds the card awaiting drop confirmation between DropCurrentLoad and LoadDropPopupClosed.
    /// </summary>
    private ShippingItem ItemToDrop = default!;

    #endregion

    #region Card layout

    //True while one card is expanded over the list; the cards below it then offer no actions.
    private bool ChangeMode => ShippingItems?.Any(x => x.IsExpanded) == true;

    private string ExpandButtonTitle { get; } = "Show the whole card";

    /// <summary>
    /// One row of cards in the page's card grid.
    /// </summary>
    private RenderFragment CreateLayoutRow()
    {
        return builder =>
        {
            // Sequence numbers are fixed per call site so the renderer can diff rows across
            // renders.
            builder.OpenComponent<DxGridLayoutRow>(0);
            builder.AddAttribute(1, "Height", "auto");
            builder.CloseComponent();
        };
    }

    /// <summary>
    /// The widest a card may be: the whole width with one column, a column's share otherwise.
    /// </summary>
    private string CreateCardMaxWidth(PageLayoutInfo layoutInfo)
    {
        // For example, one column gives "100%", while two or more columns give "32rem".
        return layoutInfo.ColumnCount == 1 ? "100%" : "32rem";
    }

    /// <summary>
    /// Opens a compact card's full view over the list.
    /// </summary>
    private void ExpandCard(ShippingItem card)
    {
        card.IsExpanded = true;
    }

    /// <summary>
    /// Closes a card's full view.
    /// </summary>
    private void ResetCard(ShippingItem card)
    {
        card.IsExpanded = false;
    }

    #endregion

    #region Public overrides

    /// <summary>
    /// Timers are disposed first so no further ticks are queued against the engines torn down
    /// below. CloseApp repeats this same sequence, so a step must tolerate running again after
    /// CloseApp has already run.
    /// </summary>
    public void Dispose()
    {
        refreshTimer?.Dispose();
        statusFlashTimer?.Dispose();
        stackLightFlashTimer?.Dispose();
        scannerTimer?.Dispose();

        if (mCoreCtrl != null)
        {
            //Shutdown the engine and any event handlers we've defined
            ShutdownCore();
        }

        //Shutdown processing
        if(mTagMgr != null)
        {
            mTagMgr.Shutdown();
            // Cleared so a later Dispose or CloseApp skips the tag manager instead of shutting it
            // down twice.
            mTagMgr = null;
        }

        if (SharedPrintFunc.mPrinterRFIDCtrl != null)
        {
            //Shutdown the RFID writer engine and any event handlers we've defined
            ShutdownRFIDPrinter();
        }

        if (SharedPrintFunc.mPrinterRunnerCtrl != null)
        {

            //Shutdown the ElnoNo Runner  Printer engine and any event handlers we've defined
            SharedPrintFunc.mPrinterRunnerCtrl.runnerPrintPingTimer?.Dispose();
            ShutdownRunnerPrinter();
        }

        if (mRFIDCtrl != null)
        {
            //Shutdown the RFID reader engine and any event handlers we've defined
            ShutdownReader();
        }

        if (mBarcodeEng != null)
        {
            //Shutdown Barcode engine and event handlers
            TermBarcodeEngine();
        }

        if (mIOCtrl != null)
        {
            //Turn everything off, release the memory.
            Shutdown_IO_Control();
        }
    }

    #endregion

    #region Private methods

    private PageLayoutInfo GetCurrentPageLayoutInfo()
    {
        // Needs ShippingItems already loaded. The total is the whole list's count, not the count
        // on the active page.
        int total = ShippingItems.Count();
        return new PageLayoutInfo(ActivePageIndex, IsXSmallScreen, total);
    }

    /// <summary>
    /// Request the application close
    /// </summary>
    protected void CloseApp()
    {
        try
        {
            refreshTimer?.Dispose();
            statusFlashTimer?.Dispose();
            stackLightFlashTimer?.Dispose();
            scannerTimer?.Dispose();

            if (mCoreCtrl != null)
            {
                //Shutdown the engine and any event handlers we've defined
                ShutdownCore();
            }

            //Shutdown processing
            if (mTagMgr != null)
            {
                mTagMgr.Shutdown();
                mTagMgr = null;
            }

            if (SharedPrintFunc.mPrinterRFIDCtrl != null)
            {
                //Shutdown the RFID writer engine and any event handlers we've defined
                ShutdownRFIDPrinter();
            }

            if (SharedPrintFunc.mPrinterRunnerCtrl != null)
            {
                //Shutdown the ElnoNo Runner  Printer engine and any event handlers we've defined
                SharedPrintFunc.mPrinterRunnerCtrl.runnerPrintPingTimer?.Dispose();
                ShutdownRunnerPrinter();

            }

            if (mRFIDCtrl != null)
            {
                //Shutdown the RFID reader engine and any event handlers we've defined
                ShutdownReader();
            }

            if (mBarcodeEng != null)
            {
                //Shutdown Barcode engine and event handlers
                TermBarcodeEngine();
            }

            if (mIOCtrl != null)
            {
                //Turn everything off, release the memory.
                Shutdown_IO_Control();
            }

            // Not awaited because CloseApp is synchronous. Any failure of the script call is not
            // caught by the handler below.
            _ = js.InvokeVoidAsync("window.close");
        }
        catch (Exception ex)
        {
            // Logs the message and then the full exception text, including the stack trace.
            AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.CloseApp: {0}", ex.Message + Environment.NewLine + ex.ToString());
        }
    }

    /// <summary>
    /// Gets the version number from the project and generates the text
    /// needed for display on the front screen.
    /// </summary>
    /// <returns></returns>
    protected string GetVersion()
    {
        Assembly assembly = Assembly.GetExecutingAssembly();
        string versionNumberText = $"Settings - v{assembly.GetName().Version}";

        return versionNumberText;
    }

    /// <summary>
    /// Shows the popup for the last tags read. Can only show if all other popups are closed.
    /// </summary>
    protected async Task ShowLastTagReads()
    {
        try
        {
            // Opens only when none of the windows and popups listed here is visible. Otherwise the
            // call returns without showing anything.
            if (!WindowTagOrdersVisible && !WindowEnterPasswordVisible && !WindowOptionsVisible && !WindowOrderDetailsVisible &&
               !PopupPasswordWarningVisible && !PopupTagWarningVisible && !PopupScanPrintVisible)
            {
                await windowLastTagReadRef.ShowAtAsync(popupTarget);
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.ShowLastTagReads: {0}", ex.Message + Environment.NewLine + ex.ToString());
        }
    }

    /// <summary>
    /// Displays the sequence of orders and allows the user to toggle through before choosing the correct one for printing.
    /// </summary>
    /// <returns></returns>
    protected async Task ShowTagDetails(ShippingItem currItem)
    {
        try
        {
            // Same guard as ShowLastTagReads, with the last-tag-read window checked in place of
            // this one.
            if (!WindowLastTagReadVisible && !WindowEnterPasswordVisible && !WindowOptionsVisible && !WindowOrderDetailsVisible &&
               !PopupPasswordWarningVisible && !PopupTagWarningVisible && !PopupScanPrintVisible)
            {
                //Use some items to make sure we're loading the correct popup info.
                //Global var for current item to print.
                SharedShippingItem.CurrentShippingItem = currItem;

                // The shared CurrentShippingItem is set just above, before the window opens, so
                // the window reads the card that was clicked.
                await windowTagOrderRef.ShowAtAsync(popupTarget);
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.ShowTagDetails: {0}", ex.Message + Environment.NewLine + ex.ToString());
        }
    }

    /// <summary>
    /// Handle the closed event on the popup parts/tags/orders window.
    /// </summary>
    /// <returns></returns>
    protected async Task PopupTagOrdersClosed(WindowClosedEventArgs args)
    {
        try
        {

        }
        catch (Exception ex)
        {
            AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.PopupTagOrdersClosed: {0}", ex.Message + Environment.NewLine + ex.ToString());
        }
    }

    /// <summary>
    /// Shows part details for the selected order.
    /// </summary>
    /// <returns></returns>
    protected async Task ShowOrderDetails(ShippingItem currItem)
    {
        // Stays false unless order details were returned.
        bool continueOn = false;

        try
        {
            // This guard also checks the load-drop warning, and it skips the database call
            // entirely while any listed dialog is open.
            if (!WindowLastTagReadVisible && !WindowEnterPasswordVisible && !WindowOptionsVisible && !WindowTagOrdersVisible &&
               !PopupPasswordWarningVisible && !PopupTagWarningVisible && !PopupScanPrintVisible && !PopupLoadDropWarningVisible)
            {
                //Lets get all the order number details.
                SharedShippingItem.CurrentOrderDetails = await PlantOrderService.GetOrderDetailsAsync(currItem.OrderNumber);

       
                // When no details come back, the window stays closed and nothing is shown to the
                // user.
                continueOn = SharedShippingItem.CurrentOrderDetails != null;
                
                if(continueOn)
                {
                    await windowOrderDetailsRef.ShowAtAsync(popupTarget);
                }
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.ShowOrderDetails: {0}", ex.Message + Environment.NewLine + ex.ToString());
        }
    }

    /// <summary>
    /// Handle the close event for the order details window.
    /// </summary>
    /// <returns></returns>
    protected async Task PopupOrderDetailsClosed(WindowClosedEventArgs args)
    {
        try
        {

        }
        catch (Exception ex)
        {
            AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.PopupOrderDetailsClosed: {0}", ex.Message + Environment.NewLine + ex.ToString());
        }
    }

    /// <summary>
    /// Requests to Drop the current load...get confirm before actually setting dropped flag =)
    /// See the button's issue to see how the event triggers this method.
    /// </summary>
    /// <param name="currItem">Current Item in list to drop from queue.</param>
    protected async Task DropCurrentLoad(ShippingItem currItem)
    {
        // ItemToDrop carries the card to LoadDropPopupClosed. It is only added to the dropped list
        // once that close handler runs.
        try
        {
            //Passback the information about what item to drop if/when popup is closed by the user.
            ItemToDrop = currItem;

            //Open Warning popup
            await popupLoadDropWarningRef.ShowAsync();
        }
        catch(Exception ex)
        {
            AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.DropCurrentLoad: {0}", ex.Message + Environment.NewLine + ex.ToString());
        }
    }

    /// <summary>
    /// Performs the actual load dropped flag setting...event trigger is on load drop warning post closing event.
    /// </summary>
    protected async Task LoadDropPopupClosed()
    {
        try
        {
            //Close the confirm popup.
            await popupLoadDropWarningRef.CloseAsync();

            //Setup the dropped item into the list to prevent it from coming back again.
            DroppedShippingItem.DroppedShipItems.Add(ItemToDrop);
            // Replaced after the add, so closing the popup again does not add the same card a
            // second time.
            ItemToDrop = new ShippingItem();

            //Refresh the pull of items from the DB.
            await RefreshDBPull();
            // The refresh runs first so the re-render shows the list without the dropped card.
            // InvokeAsync runs the render on the component's dispatcher.
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception ex)
        {
            AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.Index.LoadDropPopupClosed: {0}", ex.Message + Environment.NewLine + ex.ToString());
        }
    }

    #endregion
}

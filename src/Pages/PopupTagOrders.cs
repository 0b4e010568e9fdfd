/*
 * A popup lists the stock items of the current shipping order that are not yet loaded, and prints
 * labels for them or marks the order complete. The DevExpress form layout, windows and list box
 * are built by hand with RenderTreeBuilder. OnInitializedAsync fills PartData from the shared
 * asset list and selects the first row as Value. The two print buttons pass Value to the RFID
 * printer or the runner printer held in SharedPrintFunc. The mark button opens a password window;
 * its OK button closes the window, checks the password, and then calls PlantOrderService before
 * zeroing the listed quantities.
 */
using DevExpress.Blazor;
using ElnoNo.ShippingMgr.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Options;
using RenleTro.ElnoNo.Core;
using RenleTro.ElnoNo.Printer;
using RenleTro.Logger;
using RenleTro.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace ElnoNo.ShippingMgr.Pages
{
    public class PopupTagOrders : ComponentBase
    {
        /// <summary>
        /// Selected tab, bound two-way through ActiveTabIndexChanged; the layout has only one tab
        /// page, so it stays at 0 unless the library reports otherwise.
        /// </summary>
        private int TabIndex { get; set; }

        /// <summary>
        /// A snapshot of the options, read in EnterPasswordClosed, where InstalledResourceCode2 is
        /// the value the transformed password must equal.
        /// </summary>
        [Inject] IOptionsSnapshot<AppOptions> appOptions { get; set; } = null!;

        [Inject] PlantOrderService PlantOrderService { get; set; } = null!;

        /// <summary>
        /// Stays null until OnInitializedAsync assigns the sorted list; the list box, the runner
        /// printer and MarkComplete all read it.
        /// </summary>
        public IEnumerable<PartPrintRecord>? PartData { get; set; }

        /// <summary>
        /// Selected row, kept in step with the list box by ValueChanged; it is null when PartData
        /// is empty, and then both print methods do nothing.
        /// </summary>
        PartPrintRecord? Value { get; set; }

        /// <summary>
        /// DateTime.MinValue marks "not set yet", so only the first matching asset sets it; the
        /// runner label prints it as M/d, so 5 March becomes "3/5".
        /// </summary>
        DateTime ShippingDate { get; set; }

        /// <summary>
        /// Kept in step with the window by VisibleChanged; EnterPasswordClosed checks it after
        /// closing the window.
        /// </summary>
        bool WindowEnterPasswordVisible { get; set; }

        bool PopupPasswordWarningVisible { get; set; }

        /// <summary>
        /// The component references are captured during render, so they are null until the first
        /// render finishes; the handlers use them with the null-forgiving operator.
        /// </summary>
        DxWindow? windowEnterPasswordRef;
        DxPopup? popupPasswordWarningRef;
        /// <summary>
        /// This outer div is the anchor that ShowAtAsync positions the password window against.
        /// </summary>
        ElementReference popupTarget;

        /// <summary>
        /// Sequence numbers are fixed constants in each builder scope, because Blazor's diffing
        /// matches frames by them; the child scopes (form layout, templates, columns) start their
        /// own numbering again at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "popup-orders");
            builder.AddElementReferenceCapture(2, reference => popupTarget = reference);

            builder.OpenComponent<DxFormLayout>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildFormLayout);
            builder.CloseComponent();

            // Password entry window
            builder.OpenComponent<DxWindow>(5);
            builder.AddAttribute(6, "AllowResize", true);
            builder.AddAttribute(7, "ShowCloseButton", true);
            builder.AddAttribute(8, "CloseOnEscape", true);
            builder.AddAttribute(9, "Width", "max(22vw, 300px)");
            builder.AddAttribute(10, "HeaderText", "Settings");
            builder.AddAttribute(11, "ShowFooter", true);
            builder.AddAttribute(12, "MinWidth", "300");
            builder.AddAttribute(13, "MinHeight", "100");
            builder.AddAttribute(14, "MaxWidth", "700");
            builder.AddAttribute(15, "MaxHeight", "400");
            // Visible and VisibleChanged together give two-way binding, so closing with Escape or
            // the close button also clears WindowEnterPasswordVisible.
            builder.AddAttribute(16, "Visible", WindowEnterPasswordVisible);
            builder.AddAttribute(17, "VisibleChanged", EventCallback.Factory.Create<bool>(this, visible => WindowEnterPasswordVisible = visible));
            // PopupEnterPassword gets no parameters; this component reads what it entered only
            // through SharedPassword.EnteredPassword.
            builder.AddAttribute(18, "BodyContentTemplate", (RenderFragment<IPopupElementInfo>)(context => body =>
            {
                body.OpenComponent<PopupEnterPassword>(0);
                body.CloseComponent();
            }));
            builder.AddAttribute(19, "FooterContentTemplate", (RenderFragment<IPopupElementInfo>)BuildPasswordFooter);
            builder.AddComponentReferenceCapture(20, component => windowEnterPasswordRef = (DxWindow)component);
            builder.CloseComponent();

            // Invalid password warning
            builder.OpenComponent<DxPopup>(21);
            builder.AddAttribute(22, "HeaderText", "Security");
            builder.AddAttribute(23, "BodyText", "Invalid Password!");
            builder.AddAttribute(24, "AllowDrag", true);
            builder.AddAttribute(25, "Visible", PopupPasswordWarningVisible);
            builder.AddAttribute(26, "VisibleChanged", EventCallback.Factory.Create<bool>(this, visible => PopupPasswordWarningVisible = visible));
            builder.AddComponentReferenceCapture(27, component => popupPasswordWarningRef = (DxPopup)component);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// One tab holds the part list; below it are three buttons, and the completion button only
        /// opens the password window rather than marking anything itself.
        /// </summary>
        private void BuildFormLayout(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxFormLayoutTabPages>(0);
            builder.AddAttribute(1, "CssClass", "popup-tab");
            builder.AddAttribute(2, "ActiveTabIndex", TabIndex);
            builder.AddAttribute(3, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, index => TabIndex = index));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(pages =>
            {
                pages.OpenComponent<DxFormLayoutTabPage>(0);
                pages.AddAttribute(1, "Caption", "Unscanned SKUs");
                pages.AddAttribute(2, "ChildContent", (RenderFragment)BuildPartList);
                pages.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<DxButton>(5);
            builder.AddAttribute(6, "RenderStyle", ButtonRenderStyle.Primary);
            builder.AddAttribute(7, "Text", "Print Runner Label");
            // The parameterless PrintRunner is wrapped in an EventCallback, so the click runs the
            // print without awaiting the async void method inside it.
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PrintRunner));
            builder.AddAttribute(9, "CssClass", "print-runner-settings");
            builder.CloseComponent();

            builder.OpenComponent<DxButton>(10);
            builder.AddAttribute(11, "RenderStyle", ButtonRenderStyle.Primary);
            builder.AddAttribute(12, "Text", "Print RFID Label");
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PrintRFID));
            builder.AddAttribute(14, "CssClass", "print-rfid-settings");
            builder.CloseComponent();

            builder.OpenComponent<DxButton>(15);
            builder.AddAttribute(16, "RenderStyle", ButtonRenderStyle.Primary);
            builder.AddAttribute(17, "Text", "Mark Remaining Serials Complete");
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenEnterPassword));
            builder.AddAttribute(19, "CssClass", "mark-button-settings");
            builder.CloseComponent();
        }

        /// <summary>
        /// A single-select list box over PartData whose selection is bound to Value;
        /// ValueExpression gives the editor the expression for that binding.
        /// </summary>
        private void BuildPartList(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxListBox<PartPrintRecord, PartPrintRecord>>(0);
            builder.AddAttribute(1, "Data", PartData);
            builder.AddAttribute(2, "SelectionMode", ListBoxSelectionMode.Single);
            builder.AddAttribute(3, "CssClass", "tab-listbox");
            builder.AddAttribute(4, "Value", Value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<PartPrintRecord>(this, selected => Value = selected));
            builder.AddAttribute(6, "ValueExpression", (Expression<Func<PartPrintRecord?>>)(() => Value));
            builder.AddAttribute(7, "Columns", (RenderFragment)(columns =>
            {
                // Each column uses four sequence numbers (sequence through sequence+3), so the
                // column starts are spaced 10 apart to keep them from clashing.
                AddListColumn(columns, 0, "OrderNumber", "Order", "20%");
                AddListColumn(columns, 10, "Part", "SKU", "30%");
                AddListColumn(columns, 20, "EPC", "EPC", "35%");
                AddListColumn(columns, 30, "TotalQty", "# In Order", "15%");
            }));
            builder.CloseComponent();
        }

        private static void AddListColumn(RenderTreeBuilder builder, int sequence, string fieldName, string caption, string width)
        {
            builder.OpenComponent<DxListEditorColumn>(sequence);
            builder.AddAttribute(sequence + 1, "FieldName", fieldName);
            builder.AddAttribute(sequence + 2, "Caption", caption);
            builder.AddAttribute(sequence + 3, "Width", width);
            builder.CloseComponent();
        }

        /// <summary>
        /// The OK button runs the password check; Cancel calls the popup's own CloseCallback, so it
        /// closes the window without any check.
        /// </summary>
        private RenderFragment BuildPasswordFooter(IPopupElementInfo context)
        {
            return builder =>
            {
                builder.OpenComponent<DxButton>(0);
                builder.AddAttribute(1, "CssClass", "popup-button mx-1");
                builder.AddAttribute(2, "RenderStyle", ButtonRenderStyle.Primary);
                builder.AddAttribute(3, "Text", "OK");
                builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EnterPasswordClosed));
                builder.CloseComponent();

                builder.OpenComponent<DxButton>(5);
                builder.AddAttribute(6, "CssClass", "popup-button mx-1");
                builder.AddAttribute(7, "RenderStyle", ButtonRenderStyle.Secondary);
                builder.AddAttribute(8, "Text", "Cancel");
                builder.AddAttribute(9, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, context.CloseCallback));
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// The method does not await anything, so the list is built synchronously during
        /// initialization.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Add Items
                List<PartPrintRecord> DataForGrid = new List<PartPrintRecord>();

                // Only want unfinished orders
                foreach (AssetMaster item in SharedAssetList.DBList)
                {
                    // Only assets in the current priority order whose LoadStatus is neither AUTO
                    // nor MANUAL become rows; these are the items still to be scanned.
                    if (item.PriorityOrderNbr == SharedShippingItem.CurrentShippingItem.OrderNumber && item.LoadStatus != "AUTO" && item.LoadStatus != "MANUAL")
                    {
                        if (ShippingDate == DateTime.MinValue)
                        {
                            ShippingDate = item.ShipDate_Planned;
                        }
                        PartPrintRecord data = new PartPrintRecord();
                        data.OrderNumber = item.OrderNbr;
                        data.LoadNumber = item.LoadNbr;
                        data.Part = item.PartSKU;
                        data.EPC = item.RFIDEPC;

                        // TotalQty is the order's quantity for this SKU, found by key in the Parts
                        // of the current shipping item; if no key matches, it stays at its
                        // default.
                        foreach (KeyValuePair<string, int> part in SharedShippingItem.CurrentShippingItem.Parts)
                        {
                            if (part.Key == data.Part)
                            {
                                data.TotalQty = part.Value;
                                break;
                            }
                        }

                        DataForGrid.Add(data);
                    }
                }

                // Sorting by Part puts rows of the same SKU next to each other; the runner label
                // lists each SKU once, in this order.
                PartData = DataForGrid.OrderBy(x => x.Part).ToList();

                // Preselects the first row so the print buttons work without a click; with no
                // rows, Value is null.
                Value = PartData.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // On failure the error goes only to the console, and PartData may be left null.
                Console.WriteLine(ex.Message);
            }
        }

        private void PrintRunner()
        {
            PrintRunnerTag(Value);
        }

        private void PrintRFID()
        {
            PrintRFIDTag(Value);
        }

        /// <summary>
        /// Nothing is sent unless the RFID printer exists, is connected and a row is selected; the
        /// row is also published as SharedShippingItem.PartToPrint.
        /// </summary>
        private void PrintRFIDTag(PartPrintRecord PrintedPart)
        {
            try
            {
                if (SharedPrintFunc.mPrinterRFIDCtrl != null && SharedPrintFunc.mPrinterRFIDCtrl.IsConnected && PrintedPart != null)
                {
                    string BarcodeText = "";
                    SharedShippingItem.PartToPrint = PrintedPart;

                    // Takes the last ten characters of the EPC and strips their leading zeros, so
                    // "0000012345" becomes "12345" and "0000000000" becomes "" and then "0". An
                    // EPC shorter than ten characters throws, and the catch logs it.
                    string wrkRFIDTagDecimalID = PrintedPart.EPC.Substring(PrintedPart.EPC.Length - 10);
                    wrkRFIDTagDecimalID = wrkRFIDTagDecimalID.TrimStart('0');
                    if (wrkRFIDTagDecimalID == "")
                    {
                        wrkRFIDTagDecimalID = "0";
                    }

                    // The EPC is passed twice, together with the decimal ID and the order, load,
                    // SKU and quantity fields, to build the label text that is sent to the
                    // printer.
                    BarcodeText = PrinterLabel.BuildLabelFormat(PrintedPart.EPC, PrintedPart.EPC, wrkRFIDTagDecimalID,
                       PrintedPart.OrderNumber, PrintedPart.LoadNumber, PrintedPart.Part, PrintedPart.TotalQty);

                    SharedPrintFunc.mPrinterRFIDCtrl.SendLabelFormat(BarcodeText);
                }
            }
            catch (Exception Ex)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.PopupTagOrders.PrintRFIDTag: {0}", Ex.Message + Environment.NewLine + Ex.ToString());
            }
        }

        /// <summary>
        /// This is async void and is called without await, so the click returns at once; exceptions
        /// thrown after an await are still caught by the try block here.
        /// </summary>
        private async void PrintRunnerTag(PartPrintRecord PrintedPart)
        {
            try
            {
                if (SharedPrintFunc.mPrinterRunnerCtrl != null && SharedPrintFunc.mPrinterRunnerCtrl.IsConnected && PrintedPart != null)
                {
                    // Save SKUs so there are no duplicates
                    List<string> SavedSKUs = new List<string>();
                    // Counts the distinct SKUs first, only to decide between one label and a
                    // series of labels.
                    foreach (PartPrintRecord item in PartData)
                    {
                        if (!SavedSKUs.Contains(item.Part))
                        {
                            SavedSKUs.Add(item.Part);
                        }
                    }

                    string BarcodeText = "";
                    SharedShippingItem.PartToPrint = PrintedPart;

                    // The header carries the order number and the ship date with the load, such as
                    // "3/5 (L12)"; the ZPL rows added below build on it.
                    BarcodeText = PrinterLabel.BuildLabelFormat("", "", "", PrintedPart.OrderNumber, ShippingDate.ToString("M/d") + " (" + PrintedPart.LoadNumber + ")", "", 0);
                    // Up to 12 distinct SKUs fit on the first label under the header.
                    if (SavedSKUs.Count <= 12)
                    {
                        // Add # of SKUs based on total in list
                        SavedSKUs.Clear();
                        // Each SKU row is placed at a ZPL ^FT position with the SKU at x 30 and
                        // the quantity at x 400, moving 70 dots down per row. The rule line stays
                        // 30 dots above the next row, so three SKUs give rows at 435, 505 and 575,
                        // and the ^GB line is drawn at 615.
                        int YAdjustment = 435;
                        int YAdjustmentLine = 405;
                        foreach (PartPrintRecord item in PartData)
                        {
                            if (!SavedSKUs.Contains(item.Part))
                            {
                                BarcodeText += @"^FT30," + YAdjustment.ToString() + @"^A0N,27,28^FH\^FD" + item.Part + @"^FS" + System.Environment.NewLine;
                                BarcodeText += @"^FT400," + YAdjustment.ToString() + @"^A0N,27,28^FH\^FD" + item.TotalQty + @"^FS" + System.Environment.NewLine;
                                SavedSKUs.Add(item.Part);
                                YAdjustment += 70;
                                YAdjustmentLine += 70;
                            }
                        }

                        // A 490-by-3 box draws the closing rule under the last row, and ^XZ ends
                        // the label.
                        BarcodeText += @"^FO30," + YAdjustmentLine.ToString() + @"^GB490,3,3^FS" + System.Environment.NewLine;
                        BarcodeText += "^XZ";

                        // The core call request is sent with the result of the print, whether it
                        // succeeded or not.
                        bool IsSentToPrinter = await SharedPrintFunc.mPrinterRunnerCtrl.PrintRunnerLabel(BarcodeText);
                        SharedPrintFunc.mPrinterRunnerCtrl.SendCoreCallRequest(IsSentToPrinter);
                    }
                    else
                    {
                        // Save SKUs so there are no duplicates
                        SavedSKUs.Clear();
                        // The first label takes 12 rows under the header, and each later short
                        // label takes 16 rows starting at y 70. For example, 30 SKUs give labels
                        // of 12, 16 and 2 rows, while 28 SKUs give exactly two full labels and no
                        // third.
                        int YAdjustment = 435;
                        int YAdjustmentLine = 405;
                        int SKUCount = 0;
                        int MaxCount = 12;
                        bool IsSentToPrinter = false;
                        foreach (PartPrintRecord item in PartData)
                        {
                            if (!SavedSKUs.Contains(item.Part))
                            {
                                BarcodeText += @"^FT30," + YAdjustment.ToString() + @"^A0N,27,28^FH\^FD" + item.Part + @"^FS" + System.Environment.NewLine;
                                BarcodeText += @"^FT400," + YAdjustment.ToString() + @"^A0N,27,28^FH\^FD" + item.TotalQty + @"^FS" + System.Environment.NewLine;
                                SavedSKUs.Add(item.Part);
                                SKUCount++;
                                YAdjustment += 70;
                                YAdjustmentLine += 70;
                                if (SKUCount >= MaxCount)
                                {
                                    // A full label is closed with ^XZ and no rule line; only the
                                    // last, partly filled label gets the rule.
                                    BarcodeText += "^XZ";

                                    IsSentToPrinter = await SharedPrintFunc.mPrinterRunnerCtrl.PrintRunnerLabel(BarcodeText);
                                    BarcodeText = PrinterLabel.BuildShortLabelFormat("", "", "", "", 0);
                                    SKUCount = 0;
                                    YAdjustment = 70;
                                    YAdjustmentLine = 70;
                                    MaxCount = 16;
                                    // Blocks the thread for one second after each full label
                                    // before the next one is built.
                                    System.Threading.Thread.Sleep(1000);
                                }
                            }
                        }

                        // The last label, unless the one before took the last SKU
                        if (SKUCount > 0)
                        {
                            BarcodeText += @"^FO30," + YAdjustmentLine.ToString() + @"^GB490,3,3^FS" + System.Environment.NewLine;
                            BarcodeText += "^XZ";

                            // IsSentToPrinter holds only the result of the label sent most
                            // recently, and that single value is what the core call reports.
                            IsSentToPrinter = await SharedPrintFunc.mPrinterRunnerCtrl.PrintRunnerLabel(BarcodeText);
                        }

                        // Send Core Call
                        SharedPrintFunc.mPrinterRunnerCtrl.SendCoreCallRequest(IsSentToPrinter);
                    }
                }
            }
            catch (Exception Ex)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.PopupTagOrders.PrintRunnerTag: {0}", Ex.Message + Environment.NewLine + Ex.ToString());
            }
        }

        /// <summary>
        /// Runs only when PartData has rows and the service call reports no error. The quantities
        /// are zeroed in the in-memory records that the list box shows.
        /// </summary>
        async Task MarkComplete()
        {
            try
            {
                if (PartData.Count() > 0)
                {
                    CoreResponse resp = await PlantOrderService.UpdateMarkCompleteAsync(SharedShippingItem.CurrentShippingItem.OrderNumber);
                    if (!resp.IsError)
                    {
                        foreach (PartPrintRecord item in PartData)
                        {
                            item.TotalQty = 0;
                        }

                        // Tell other code to refresh. Since we changed
                        // values on a prefeteched list instead of the
                        // datasource itself.
                        SharedShippingItem.MarkedShippingItems = true;
                    }
                }
            }

            catch (Exception ex)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.PopupTagOrders.MarkComplete: {0}", ex.Message + Environment.NewLine + ex.ToString());
            }
        }
        /// <summary>
        /// Shows the password window anchored to the outer div captured in BuildRenderTree.
        /// </summary>
        protected async Task OpenEnterPassword()
        {
            try
            {
                await windowEnterPasswordRef!.ShowAtAsync(popupTarget);
            }
            catch (Exception e)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.PopupTagOrders.OpenEnterPassword: {0}", e.Message + Environment.NewLine + e.ToString());
            }
        }

        /// <summary>
        /// Closes the window first, so VisibleChanged can clear WindowEnterPasswordVisible. It then
        /// acts only if a password was entered: a match runs MarkComplete, and anything else shows
        /// the warning popup.
        /// </summary>
        protected async Task EnterPasswordClosed()
        {
            try
            {
                await windowEnterPasswordRef!.CloseAsync();

                if (SharedPassword.EnteredPassword != null && !WindowEnterPasswordVisible)
                {
                    // The entered text is passed through Security.EncryptStringSHA256 before it is
                    // compared with the configured value.
                    string EnteredPassword = RenleTro.Utility.Security.EncryptStringSHA256(SharedPassword.EnteredPassword);

                    if (EnteredPassword == appOptions.Value.InstalledResourceCode2)
                    {
                        await MarkComplete();
                    }
                    else
                    {
                        await popupPasswordWarningRef!.ShowAsync();
                    }
                }
            }
            catch (Exception e)
            {
                AppLogger.LogMsg(LogLevel.Error, "Exception in CabinetTrack.PopupTagOrders.EnterPasswordClosed: {0}", e.Message + Environment.NewLine + e.ToString());
            }
        }
    }
}

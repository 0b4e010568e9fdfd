/*
 * Drives the shipping page with the reader, RFID printer, runner printer and IO devices started,
 * and checks how the page reacts to them. A barcode scan opens a print popup, and Print sends the
 * RFID label. The status lights track each peer and drop when the core or the reader is disposed.
 * Exit shuts everything down and closes the window, and an active extra-small breakpoint turns the
 * cards into compact ones that expand in a popup.
 */
using Bunit;
using DevExpress.Blazor;

namespace ElnoNo.ShippingMgr.Tests
{
    /// <summary>
    /// Jobs 10 to 13: barcode scans, the status lights, exit, and the small screen.
    /// </summary>
    public class DeviceTests : PageTest
    {
        public DeviceTests() : base(new[] { "reader", "rfid", "runner", "io" }) { }

        /// <summary>
        /// Reads a light's text by class, so "core" reads the trimmed text of
        /// .shipping-core-status.
        /// </summary>
        private static string Status(IRenderedComponent<Pages.Index> page, string light) => page.Find($".shipping-{light}-status").TextContent.Trim();

        [Fact]
        public void AScanOfAPartOpensItsPrintPopupAndPrintPrintsItsRfidLabel()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();
            // The scan waits for the RFID printer to connect, because the Print step below must
            // reach it.
            page.WaitForAssertion(() => Assert.True(Devices["rfid"].IsConnected), Wait);

            ScannerInput.Keyboard.Scan("310700450120200000000001");

            page.WaitForAssertion(() => Assert.Contains("Print the RFID label of part VSB30?", page.Find(".dxbl-popup").TextContent), Wait);
            page.FindAll("button").Single(x => x.TextContent == "Print").Click();
            // The printer receives a write command carrying the same 24 hex digits that were
            // scanned.
            page.WaitForAssertion(() => Assert.Contains("^RFW,H^FD310700450120200000000001", Devices["rfid"].Received), Wait);
            // Printing also closes the popup.
            Assert.Empty(page.FindAll(".dxbl-popup"));
        }

        [Fact]
        public void TheStatusLightsFollowTheirPeers()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();

            page.WaitForAssertion(() => Assert.All(new[] { "core", "reader", "printer-rfid", "printer-runner", "scanner", "io" }, x => Assert.Equal("Connected", Status(page, x))), Wait);
            // Reader activity flashes while scanning.
            HashSet<string> colours = new HashSet<string>();
            // Each retry records the indicator's current style, and the assertion passes once two
            // different styles have been seen, which shows the light changes.
            page.WaitForAssertion(() => Assert.Equal(2, colours.Add(page.Find(".shipping-reader-activity-status").GetAttribute("style")) ? colours.Count : colours.Count), Wait);

            // Disposing the core and the reader must turn only those two lights to Disconnected,
            // while the IO light stays Connected.
            Core.Dispose();
            Core = null;
            Devices["reader"].Dispose();
            page.WaitForAssertion(() => Assert.Equal("Disconnected", Status(page, "core")), Wait);
            page.WaitForAssertion(() => Assert.Equal("Disconnected", Status(page, "reader")), Wait);
            Assert.Equal("Connected", Status(page, "io"));
        }

        [Fact]
        public void ExitShutsTheDevicesAndTheCoreDownAndClosesTheWindow()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();
            page.WaitForAssertion(() => Assert.True(Devices["io"].IsConnected && Devices["reader"].IsConnected), Wait);

            page.Find(".shipping-button-exit").Click();

            // Exit calls window.close through JS interop, clears the page's static core control
            // and disconnects all three devices checked below.
            page.WaitForAssertion(() => Context.JSInterop.VerifyInvoke("window.close"), Wait);
            Assert.Null(Pages.Index.mCoreCtrl);
            page.WaitForAssertion(() => Assert.False(Devices["io"].IsConnected || Devices["reader"].IsConnected || Devices["rfid"].IsConnected), Wait);
        }

        [Fact]
        public void OnAnExtraSmallScreenCardsAreCompactAndExpand()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();

            IRenderedComponent<DxLayoutBreakpoint> breakpoint = page.FindComponent<DxLayoutBreakpoint>();
            // Raising IsActiveChanged with true makes the page act as on an extra-small screen
            // without resizing anything.
            page.InvokeAsync(() => breakpoint.Instance.IsActiveChanged.InvokeAsync(true)).Wait();

            // There is one expand button for each of the eight cards on the first page, and no
            // card shows its parts inline.
            Assert.Equal(8, page.FindAll(".shipping-card__expand-btn").Count);
            Assert.Empty(page.FindAll(".shipping-card-parts"));
            page.FindAll(".shipping-card__expand-btn")[0].Click();
            page.WaitForAssertion(() => Assert.Contains("B24", page.Find(".shipping-card__popup .shipping-card-parts").TextContent), Wait);
            page.Find(".shipping-card__popup .shipping-card-tags").Click();
            page.WaitForAssertion(() => Assert.Contains("Tag Details", page.Find(".dxbl-window").TextContent), Wait);
            page.Find(".dxbl-window .dxbl-popup-close").Click();

            // The card's button closes its popup again.
            page.Find(".shipping-card__btn").Click();
            page.WaitForAssertion(() => Assert.Empty(page.FindAll(".shipping-card__popup")), Wait);
        }
    }
}

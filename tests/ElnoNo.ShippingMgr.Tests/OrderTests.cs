/*
 * Opens cards from the shipping list with the RFID and runner printers started and verbose logging
 * on, then works through a card's tag details, order details and drop. Printing checks both the
 * text each printer received and, for the runner, the log lines written after the click. Marking
 * complete checks the assets the core holds for plant 12, and dropping checks that a refresh keeps
 * the card out.
 */
using Bunit;
using RenleTro.Logger;

namespace ElnoNo.ShippingMgr.Tests
{
    /// <summary>
    /// Jobs 5, 6 and 7: a card's tag details, order details and drop.
    /// </summary>
    public class OrderTests : PageTest
    {
        public OrderTests() : base(new[] { "rfid", "runner" }, settings: x => x["AppOptions"]["VerboseLoggingEnabled"] = true) { }

        [Fact]
        public void TagDetailsListTheUnscannedItemsAndPrintTheirLabels()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();
            page.WaitForAssertion(() => Assert.True(Devices["rfid"].IsConnected && Devices["runner"].IsConnected), Wait);

            // Order 4501206 lists two unscanned items, and the second row's third cell holds the
            // EPC that the printer and the core must receive.
            Card(page, "4501206").QuerySelector(".shipping-card-tags").Click();
            page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".dxbl-window .dxbl-listbox-item").Count), Wait);
            page.FindAll(".dxbl-window .dxbl-listbox-item")[1].Click();
            string epc = page.FindAll(".dxbl-window .dxbl-listbox-item")[1].Children[2].TextContent;

            page.Find(".print-rfid-settings").Click();
            page.WaitForAssertion(() => Assert.Contains("^RFW,H^FD" + epc, Devices["rfid"].Received), Wait);
            // Printing the RFID label sends the encode command to the printer and also reports
            // PrintEncodeLabel with that EPC to the core.
            page.WaitForAssertion(() => Assert.Contains("PrintEncodeLabel " + epc, Core.Output), Wait);

            // The log text so far is kept so the check below reads only the lines written after
            // the click; with no log file yet, it reads the whole file.
            string log = File.Exists(FileLogger.FilePath) ? File.ReadAllText(FileLogger.FilePath) : "";
            page.Find(".print-runner-settings").Click();
            page.WaitForAssertion(() => Assert.Contains("Order: 4501206", Devices["runner"].Received), Wait);
            // Splitting on the label start ^XA and skipping the piece before the first one leaves
            // one piece per label, so exactly one runner label went out.
            Assert.Single(Devices["runner"].Received.Split("^XA").Skip(1));
            page.WaitForAssertion(() => Assert.Contains("Core call request, label sent: True", File.ReadAllText(FileLogger.FilePath).Substring(log.Length)), Wait);
        }

        [Fact]
        public void ARunnerLabelOfMoreThanTwelveSkusGoesOnSeveralLabels()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();
            page.WaitForAssertion(() => Assert.True(Devices["runner"].IsConnected), Wait);
            string log = File.Exists(FileLogger.FilePath) ? File.ReadAllText(FileLogger.FilePath) : "";

            Card(page, "4501205").QuerySelector(".shipping-card-tags").Click();
            page.WaitForElement(".print-runner-settings", Wait).Click();

            // 28 SKUs fill the first label (12) and the second (16): no third label without SKUs.
            page.WaitForAssertion(() => Assert.Contains("Core call request", File.ReadAllText(FileLogger.FilePath).Substring(log.Length)), Wait);
            // A third label would show up as an extra piece, and its absence can't be awaited, so
            // the half-second pause gives any such label time to arrive before counting.
            Thread.Sleep(500);
            // Two labels end in two ^XZ, which split the text into three pieces: 3 - 1 = 2.
            Assert.Equal(2, Devices["runner"].Received.Split("^XZ").Length - 1);
        }

        [Fact]
        public void MarkCompleteNeedsTheSecondPasswordAndMarksTheRestManual()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();
            Card(page, "4501202").QuerySelector(".shipping-card-tags").Click();

            page.WaitForElement(".mark-button-settings", Wait).Click();
            // The settings password is not the mark-complete password, so nothing is marked
            // manual.
            EnterPassword(page, "shipping");
            page.WaitForAssertion(() => Assert.Contains("Invalid Password!", page.Markup), Wait);
            Assert.DoesNotContain("MANUAL", CoreAssets(12).Where(x => x.PriorityOrderNbr == "4501202").Select(x => x.LoadStatus));

            // Clicking the last modal dismisses the error before retrying.
            page.FindAll(".dxbl-modal").Last().Click();
            page.Find(".mark-button-settings").Click();
            EnterPassword(page, "complete");
            page.WaitForAssertion(() => Assert.All(CoreAssets(12).Where(x => x.PriorityOrderNbr == "4501202"), x => Assert.Equal("MANUAL", x.LoadStatus)), Wait);
            // Every listed item then shows 0 in its fourth column.
            page.WaitForAssertion(() => Assert.All(page.FindAll(".dxbl-window .dxbl-listbox-item"), x => Assert.Equal("0", x.Children[3].TextContent)), Wait);

            page.Find(".dxbl-window .dxbl-popup-close").Click();
            page.WaitForAssertion(() => Assert.DoesNotContain("4501202", CardOrders(page)), Wait);
        }

        [Fact]
        public void OrderDetailsShowTheOrderWithEveryOrderOfItsPriority()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();

            Card(page, "4501203").QuerySelector(".shipping-card-details").Click();

            // Waiting on one value makes sure the form is filled before all seven inputs are read
            // in order.
            page.WaitForAssertion(() => Assert.Contains("298.75", page.FindAll(".dxbl-window input").Select(x => x.GetAttribute("value"))), Wait);
            string[] values = page.FindAll(".dxbl-window input").Select(x => x.GetAttribute("value")).ToArray();
            Assert.Equal(new[] { "4501203", "12", "Stonebridge Kitchens", "Stonebridge Showroom", "298.75", "Ridgeline Freight", "TR-118" }, values);
            // The accessories tab lists the items of every order that shares this order's
            // priority, two here.
            List<string> accessories = page.FindAll(".tab-accessory-listbox .dxbl-listbox-item").Select(x => x.TextContent).ToList();
            Assert.Equal(2, accessories.Count);
            Assert.Contains(accessories, x => x.Contains("TK8") && x.Contains("Toe Kick 8ft"));
        }

        [Fact]
        public void ADroppedCardLeavesTheListAndStaysOut()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();

            Card(page, "4501201").QuerySelector(".shipping-card-drop").Click();
            page.WaitForAssertion(() => Button(page, "Yes"), Wait);
            Button(page, "Yes").Click();
            page.WaitForAssertion(() => Assert.DoesNotContain("4501201", CardOrders(page)), Wait);

            page.Find(".shipping-button-refresh").Click();
            // A refresh that removes nothing can't be awaited, so the list is checked after a
            // second, and 4501202 still showing proves the drop removed only its own card.
            Thread.Sleep(1000);
            Assert.DoesNotContain("4501201", CardOrders(page));
            Assert.Contains("4501202", CardOrders(page));
        }
    }
}

/*
 * Drives the page's dock-door tag reading with a reader peer and an I/O peer. Each test sends
 * reader lines through Devices["reader"].Send, then checks the page's markup, the lines the page
 * wrote to the "io" peer, and the Core's asset records.
 */
using Bunit;
using ElnoNo.ShippingMgr.Data;
using RenleTro.ElnoNo.Core;

namespace ElnoNo.ShippingMgr.Tests
{
    /// <summary>
    /// Jobs 3 and 4: tag reads at the dock door, and the window of the last 30 reads.
    /// </summary>
    public class TagReadTests : PageTest
    {
        public TagReadTests() : base(new[] { "reader", "io" })
        {
            // Last30Observations is static, and PageTest does not empty it, so it is cleared here;
            // otherwise the count checks would see reads left over from earlier tests.
            SharedShippingItem.Last30Observations.Clear();
        }

        /// <summary>Renders the page and waits until the reader is reading.</summary>
        private IRenderedComponent<Pages.Index> RenderReading()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();
            // The tests take "SLAmber 1" on the io peer as the sign that reading has begun.
            page.WaitForAssertion(() => Assert.Contains("SLAmber 1", Devices["io"].Received), Wait);
            // Nothing further shows when the page is ready for tags, so a fixed pause comes before
            // the first tag is sent.
            Thread.Sleep(500);
            return page;
        }

        [Fact]
        public void ATagReadMarksItsItemLoadedOnce()
        {
            IRenderedComponent<Pages.Index> page = RenderReading();

            Devices["reader"].Send("310700450120100000000003 1 -52");

            // Only the prefix is compared, so whatever follows "At: " is left unchecked.
            page.WaitForAssertion(() => Assert.StartsWith("Part: W3030; From Order #: 4501201; At: ", page.Find(".shipping-last-label-text").GetAttribute("value")), Wait);
            Assert.Contains("1 of 5 loaded", Card(page, "4501201").TextContent);
            // This reads the Core's current record over HTTP, which shows that the read was posted
            // to the Core and not only shown on the page.
            Assert.Equal("AUTO", CoreAssets(12).Single(x => x.RFIDEPC == "310700450120100000000003").LoadStatus);
            page.WaitForAssertion(() => Assert.Contains("SLGreen 1", Devices["io"].Received), Wait);

            // The same tag again within the rescan time is not counted again.
            Devices["reader"].Send("310700450120100000000003 1 -50");
            // A duplicate read changes nothing visible that could be waited for, so a fixed second
            // passes before the window is checked for still holding one entry.
            Thread.Sleep(1000);
            Assert.Single(SharedShippingItem.Last30Observations);
        }

        [Fact]
        public void TheGreenLightStaysOnAfterTheLastOfTwoQuickReads()
        {
            RenderReading();
            // Splitting on the text gives one more piece than there are occurrences: "SLGreen
            // 1\nSLGreen 0\nSLGreen 1\n" splits into three pieces, so the count is 2.
            int GreenOn() => Devices["io"].Received.Split("SLGreen 1").Length - 1;

            Devices["reader"].Send("310700450120100000000001 1 -52");
            Assert.True(SpinWait.SpinUntil(() => GreenOn() == 1, Wait));
            Thread.Sleep(1000);
            Devices["reader"].Send("310700450120100000000002 1 -52");
            Assert.True(SpinWait.SpinUntil(() => GreenOn() == 2, Wait));

            // The light goes off 1.5 s after the second read, not after the first.
            Thread.Sleep(1000);
            // Timing example: the second read comes about 1 s after the first, and this check runs
            // about 1 s after the second. That is about 2 s after the first read, past its 1.5 s,
            // but only 1 s after the second read. So no "SLGreen 0" may follow the last "SLGreen
            // 1".
            Assert.DoesNotContain("SLGreen 0", Devices["io"].Received.Split("SLGreen 1").Last());
            Assert.True(SpinWait.SpinUntil(() => Devices["io"].Received.Split("SLGreen 1").Last().Contains("SLGreen 0"), Wait));
        }

        [Fact]
        public void UnknownTagsAndTagsOfOrdersNotInTheListRaiseTheirWarnings()
        {
            IRenderedComponent<Pages.Index> page = RenderReading();

            Devices["reader"].Send("3107004501201000000FFFFF");
            page.WaitForAssertion(() => Assert.Contains("An Invalid Tag Was Scanned", page.Find(".dxbl-popup").TextContent), Wait);
            page.Find(".dxbl-popup .dxbl-popup-close").Click();
            // Waiting for the popup to close keeps the next Find from matching this popup instead
            // of the next one.
            page.WaitForAssertion(() => Assert.Empty(page.FindAll(".dxbl-popup")), Wait);

            // An order planned for a later date is not in the list.
            Devices["reader"].Send("310700450129900000000001");
            page.WaitForAssertion(() => Assert.Contains("A Tag From An Order That Was Not Loaded In Was Scanned!", page.Find(".dxbl-popup").TextContent), Wait);
            // Neither rejected read enters the window.
            Assert.Empty(SharedShippingItem.Last30Observations);
        }

        [Fact]
        public void TheLastTagBoxOpensTheLastReads()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();
            DateTime read = new DateTime(2026, 12, 10, 9, 15, 30);
            // The observation is added directly, with no reader line, so only the window's listing
            // of the held reads is tested.
            SharedShippingItem.Last30Observations.Add(new Observation(read, "310700450120100000000001", "", 1, -50, "DOCK", "", Observation.ObservationType.RFIDRead, "1"));

            page.Find(".shipping-last-label-text").Click();

            page.WaitForAssertion(() => Assert.Contains("Last 30 Tag Reads", page.Find(".dxbl-window").TextContent), Wait);
            Assert.Contains("310700450120100000000001", page.Find(".dxbl-listbox-item").TextContent);
            Assert.Contains(read.ToString(), page.Find(".dxbl-listbox-item").TextContent);
        }
    }
}

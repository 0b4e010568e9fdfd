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
            SharedShippingItem.Last30Observations.Clear();
        }

        /// <summary>Renders the page and waits until the reader is reading.</summary>
        private IRenderedComponent<Pages.Index> RenderReading()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();
            page.WaitForAssertion(() => Assert.Contains("SLAmber 1", Devices["io"].Received), Wait);
            Thread.Sleep(500);
            return page;
        }

        [Fact]
        public void ATagReadMarksItsItemLoadedOnce()
        {
            IRenderedComponent<Pages.Index> page = RenderReading();

            Devices["reader"].Send("310700450120100000000003 1 -52");

            page.WaitForAssertion(() => Assert.StartsWith("Part: W3030; From Order #: 4501201; At: ", page.Find(".shipping-last-label-text").GetAttribute("value")), Wait);
            Assert.Contains("1 of 5 loaded", Card(page, "4501201").TextContent);
            Assert.Equal("AUTO", CoreAssets(12).Single(x => x.RFIDEPC == "310700450120100000000003").LoadStatus);
            page.WaitForAssertion(() => Assert.Contains("SLGreen 1", Devices["io"].Received), Wait);

            // The same tag again within the rescan time is not counted again.
            Devices["reader"].Send("310700450120100000000003 1 -50");
            Thread.Sleep(1000);
            Assert.Single(SharedShippingItem.Last30Observations);
        }

        [Fact]
        public void UnknownTagsAndTagsOfOrdersNotInTheListRaiseTheirWarnings()
        {
            IRenderedComponent<Pages.Index> page = RenderReading();

            Devices["reader"].Send("3107004501201000000FFFFF");
            page.WaitForAssertion(() => Assert.Contains("An Invalid Tag Was Scanned", page.Find(".dxbl-popup").TextContent), Wait);
            page.Find(".dxbl-popup .dxbl-popup-close").Click();
            page.WaitForAssertion(() => Assert.Empty(page.FindAll(".dxbl-popup")), Wait);

            // An order planned for a later date is not in the list.
            Devices["reader"].Send("310700450129900000000001");
            page.WaitForAssertion(() => Assert.Contains("A Tag From An Order That Was Not Loaded In Was Scanned!", page.Find(".dxbl-popup").TextContent), Wait);
            Assert.Empty(SharedShippingItem.Last30Observations);
        }

        [Fact]
        public void TheLastTagBoxOpensTheLastReads()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();
            DateTime read = new DateTime(2026, 12, 10, 9, 15, 30);
            SharedShippingItem.Last30Observations.Add(new Observation(read, "310700450120100000000001", "", 1, -50, "DOCK", "", Observation.ObservationType.RFIDRead, "1"));

            page.Find(".shipping-last-label-text").Click();

            page.WaitForAssertion(() => Assert.Contains("Last 30 Tag Reads", page.Find(".dxbl-window").TextContent), Wait);
            Assert.Contains("310700450120100000000001", page.Find(".dxbl-listbox-item").TextContent);
            Assert.Contains(read.ToString(), page.Find(".dxbl-listbox-item").TextContent);
        }
    }
}

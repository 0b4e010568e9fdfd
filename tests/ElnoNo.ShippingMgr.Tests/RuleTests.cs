/*
 * Checks the order service against a local core server through a connected core client, without
 * the page. Each test gets a fresh server and client and clears the static dropped list, so a drop
 * in one test can't hide orders in another. Orders returns the order numbers pulled for plant 12,
 * sorted by number, or null when the service gives no list. The remaining tests check the natural
 * stop sort and the page layout numbers.
 */
using ElnoNo.ShippingMgr.Data;
using RenleTro.CabineTrack.Client;

namespace ElnoNo.ShippingMgr.Tests
{
    /// <summary>
    /// The rules under the shipping list: which orders show, in what order, on which page.
    /// </summary>
    public class RuleTests : IDisposable
    {
        private readonly CoreServer mCore = new CoreServer();
        private readonly CoreClientControl mClient = new CoreClientControl("127.0.0.1", "RULETEST");
        private readonly PlantOrderService mService = new PlantOrderService();
        private static readonly DateTime LoadDate = new DateTime(2026, 12, 10);

        public RuleTests()
        {
            DroppedShippingItem.DroppedShipItems = new List<ShippingItem>();
            mClient.Start();
            // Waits up to 10 s for the client to connect before handing it to the service, so the
            // first call finds it connected.
            SpinWait.SpinUntil(() => mClient.IsConnected, 10000);
            mService.mServiceCoreCtrl = mClient;
        }

        /// <summary>
        /// Sorting by number keeps the checks independent of the list's own order, and a null list
        /// stays null through ?..
        /// </summary>
        private List<string> Orders(DateTime loadDate, int pullValue = 1, bool cutoff = false, DateTime cutoffDate = default) =>
            mService.GetShippingAsync(12, loadDate, pullValue, cutoff, cutoffDate).Result.ShippingItems?.Select(x => x.OrderNumber).OrderBy(x => x).ToList();

        [Fact]
        public void OrdersShowWhenPlannedOnOrBeforeTheLoadDateAndOnOrAfterAnEnabledCutoff()
        {
            Assert.Equal(new[] { "4501201", "4501202", "4501203", "4501205", "4501206", "4501207", "4501208", "4501209", "4501210" }, Orders(LoadDate));
            Assert.Equal(new[] { "4501201", "4501202", "4501203" }, Orders(new DateTime(2026, 12, 2)));
            // With the cutoff enabled, orders planned before the cutoff date drop out; with it
            // disabled, the same date changes nothing.
            Assert.Equal(new[] { "4501205", "4501206", "4501207", "4501208", "4501209", "4501210" }, Orders(LoadDate, cutoff: true, cutoffDate: new DateTime(2026, 12, 5)));
            Assert.Equal(9, Orders(LoadDate, cutoff: false, cutoffDate: new DateTime(2026, 12, 5)).Count);
        }

        [Fact]
        public void LoadedOrdersShowOnlyWithFinishedOrdersAndDroppedOrdersNever()
        {
            // Order 4501204 is loaded, so the default pull value leaves it out and pull value 2
            // brings it in.
            Assert.DoesNotContain("4501204", Orders(LoadDate));
            Assert.Contains("4501204", Orders(LoadDate, pullValue: 2));

            DroppedShippingItem.DroppedShipItems.Add(new ShippingItem { OrderNumber = "4501201" });
            // Rebuilding the local list leaves out the dropped order while still reporting three
            // truckloads.
            PlantOrder order = mService.UpdateLocalAssetList(12, LoadDate, false);
            Assert.DoesNotContain("4501201", order.ShippingItems.Select(x => x.OrderNumber));
            Assert.Equal("3", order.Truckloads);
        }

        [Fact]
        public void NoOrderLeftOrNoCoreGivesNoList()
        {
            // A date with no orders gives null rather than an empty list, and so does a service
            // that was never given a core client.
            Assert.Null(Orders(new DateTime(2026, 11, 1)));
            Assert.Null(mService.GetOrderDetailsAsync("9999999").Result);

            PlantOrderService withoutCore = new PlantOrderService();
            Assert.Null(withoutCore.GetShippingAsync(12, LoadDate, 1, false, default).Result.ShippingItems);
            Assert.Null(withoutCore.UpdateMarkCompleteAsync("4501201").Result);
        }

        [Fact]
        public void StopsSortNaturally()
        {
            List<string> stops = new List<string> { "Stop 10", "Stop 2", "Stop 1", "Stop 02b" };

            // Numbers compare by value, so 2 and 02b sort before 10; false reverses the order.
            Assert.Equal(new[] { "Stop 1", "Stop 2", "Stop 02b", "Stop 10" }, stops.OrderBy(x => x, new NaturalSortComparer<string>(true)));
            Assert.Equal(new[] { "Stop 10", "Stop 02b", "Stop 2", "Stop 1" }, stops.OrderBy(x => x, new NaturalSortComparer<string>(false)));
        }

        [Fact]
        public void PagesHoldPageSizeCardsInFourColumnsOrOneOnAnExtraSmallScreen()
        {
            PageLayoutInfo first = new PageLayoutInfo(0, false, 9), last = new PageLayoutInfo(1, false, 9), small = new PageLayoutInfo(0, true, 9);

            // With nine cards and eight per page, the first page holds 8 cards in 4 columns and 2
            // rows, the second holds 1 card in 1 row, an extra-small page holds 8 in 1 column, and
            // a third page holds none.
            Assert.Equal((8, 4, 2), (first.ItemCount, first.ColumnCount, first.RowCount));
            Assert.Equal((1, 4, 1), (last.ItemCount, last.ColumnCount, last.RowCount));
            Assert.Equal((8, 1, 8), (small.ItemCount, small.ColumnCount, small.RowCount));
            Assert.Equal(0, new PageLayoutInfo(2, false, 9).ItemCount);
        }

        public void Dispose()
        {
            // The client is shut down before the server it is connected to is disposed.
            mClient.Shutdown();
            mCore.Dispose();
        }
    }
}

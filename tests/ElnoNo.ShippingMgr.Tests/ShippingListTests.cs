using Bunit;
using ElnoNo.ShippingMgr.Data;
using Newtonsoft.Json.Linq;

namespace ElnoNo.ShippingMgr.Tests
{
    /// <summary>
    /// Job 1 and 2: the shipping list pulled from the Core for the plant and load date.
    /// </summary>
    public class ShippingListTests : PageTest
    {
        [Fact]
        public void StartShowsTheCoreListSortedByShipDateThenStopAndPaged()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();

            Assert.Equal(new[] { "4501201", "4501202", "4501203", "4501205", "4501207", "4501206", "4501208", "4501209" }, CardOrders(page));
            Assert.Equal("3", page.Find(".shipping-truckloads-text").GetAttribute("value"));
            Assert.Contains("Connected", page.Find(".shipping-core-status").TextContent);

            page.FindAll(".dxbl-pager-page")[1].Click();
            Assert.Equal(new[] { "4501210" }, CardOrders(page));
        }
    }
}

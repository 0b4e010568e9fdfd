/*
 * Renders the shipping page and checks the list pulled from the core for the plant and load date
 * in the settings. The tests cover the list's order and paging, a manual refresh, and a changed
 * plant or load date, which is saved and pulled. A second class sets a one-second refresh timer
 * that pulls the list by itself.
 */
using Bunit;
using ElnoNo.ShippingMgr.Data;
using Newtonsoft.Json.Linq;

namespace ElnoNo.ShippingMgr.Tests
{
    /// <summary>
    /// Jobs 1 and 2: the shipping list pulled from the Core for the plant and load date.
    /// </summary>
    public class ShippingListTests : PageTest
    {
        [Fact]
        public void StartShowsTheCoreListSortedByShipDateThenStopAndPaged()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();

            // Sorting is by ship date then stop rather than by order number, so 4501207 comes
            // before 4501206; loaded order 4501204 is absent, and the ninth order goes to page
            // two.
            Assert.Equal(new[] { "4501201", "4501202", "4501203", "4501205", "4501207", "4501206", "4501208", "4501209" }, CardOrders(page));
            Assert.Equal("3", page.Find(".shipping-truckloads-text").GetAttribute("value"));
            Assert.Contains("Connected", page.Find(".shipping-core-status").TextContent);

            page.FindAll(".dxbl-pager-page")[1].Click();
            page.WaitForAssertion(() => Assert.Equal(new[] { "4501210" }, CardOrders(page)), Wait);
        }

        [Fact]
        public void RefreshPullsAgain()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();

            // Another station loads an order.
            CompleteAtTheCore("4501207");
            page.Find(".shipping-button-refresh").Click();

            page.WaitForAssertion(() => Assert.DoesNotContain("4501207", CardOrders(page)), Wait);
        }

        [Fact]
        public void NewPlantIsSavedAndPulledAndAPlantThatIsNoNumberPullsNothing()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();

            page.Find(".shipping-plant-text input").Change("7");
            page.WaitForAssertion(() => Assert.Equal(new[] { "4500701" }, CardOrders(page)), Wait);
            Assert.Equal(7, (int)TestPaths.ReadSettings()["AppOptions"]["PlantNumber"]);

            // A plant that is not a number pulls nothing, so the list keeps plant 7's order and
            // the saved plant stays 7.
            page.Find(".shipping-plant-text input").Change("ABC");
            page.Find(".shipping-button-refresh").Click();
            Assert.Equal(new[] { "4500701" }, CardOrders(page));
            Assert.Equal(7, (int)TestPaths.ReadSettings()["AppOptions"]["PlantNumber"]);

            page.Find(".shipping-plant-text input").Change("12");
            page.WaitForAssertion(() => Assert.Contains("4501201", CardOrders(page)), Wait);
        }

        [Fact]
        public void NewLoadDateIsSavedAndPulled()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();

            page.Find(".shipping-loaddate-text input").Change("2026-11-30");

            page.WaitForAssertion(() => Assert.Equal(new[] { "4501201", "4501202" }, CardOrders(page)), Wait);
            // The date is saved as midnight UTC; Formatting.None gives the JSON string with its
            // quotes, which are then trimmed.
            Assert.Equal("2026-11-30T00:00:00Z", TestPaths.ReadSettings()["AppOptions"]["LoadDate"].ToString(Newtonsoft.Json.Formatting.None).Trim('"'));
        }
    }

    /// <summary>
    /// Job 1: the automatic pull every RefreshTimer seconds.
    /// </summary>
    public class RefreshTimerTests : PageTest
    {
        /// <summary>
        /// The timer is set to one second so that it can pull within the five-second wait below.
        /// </summary>
        public RefreshTimerTests() : base(settings: x => x["AppOptions"]["RefreshTimer"] = 1) { }

        [Fact]
        public void TheTimerPullsEveryRefreshTimerSeconds()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();

            CompleteAtTheCore("4501207");

            page.WaitForAssertion(() => Assert.DoesNotContain("4501207", CardOrders(page)), TimeSpan.FromSeconds(5));
        }
    }
}

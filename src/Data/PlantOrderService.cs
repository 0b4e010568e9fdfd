using RenleTro.CabineTrack.Client;
using RenleTro.ElnoNo.Core;

namespace ElnoNo.ShippingMgr.Data
{
    /// <summary>
    /// The page's data service: asks the CabineTRACK Core for the plant's orders and builds the shipping list.
    /// </summary>
    public class PlantOrderService
    {
        /// <summary>The page's connection to the Core; null while there is none.</summary>
        public CoreClientControl mServiceCoreCtrl;

        #region Core queries

        /// <summary>
        /// Pulls the plant's assets from the Core, keeps those planned to ship on or before the load date
        /// (and on or after the cutoff date when it is enabled), and builds the shipping list from them.
        /// </summary>
        /// <param name="pullValue">2 to show finished orders too.</param>
        public async Task<PlantOrder> GetShippingAsync(int plant, DateTime loadDate, int pullValue, bool enableCutoff, DateTime cutoffDate)
        {
            List<AssetMaster> assets = mServiceCoreCtrl == null ? null : await mServiceCoreCtrl.GetAssetsAsync(plant);
            if (assets == null)
            {
                return new PlantOrder { LoadDate = loadDate };
            }

            List<AssetMaster> toShip = assets.Where(x => x.ShipDate_Planned.Date <= loadDate.Date &&
                                                         (!enableCutoff || x.ShipDate_Planned.Date >= cutoffDate.Date)).ToList();
            SharedAssetList.DBList = toShip.Where(x => x.AssetType == "RFID").ToList();
            SharedAssetList.AccessoryList = toShip.Where(x => x.AssetType == "ACCESSORY").ToList();
            SharedAssetList.PartList = toShip.Where(x => x.AssetType == "PART").ToList();

            return UpdateLocalAssetList(plant, loadDate, pullValue == 2);
        }

        /// <summary>
        /// Builds the shipping list from the last pull without asking the Core: one item per priority order,
        /// leaving out dropped orders and, unless finished is set, orders whose tagged items are all loaded.
        /// </summary>
        public PlantOrder UpdateLocalAssetList(int plant, DateTime loadDate, bool finished)
        {
            List<ShippingItem> items = new List<ShippingItem>();
            HashSet<string> loads = new HashSet<string>();

            foreach (IGrouping<string, AssetMaster> order in SharedAssetList.DBList.Where(x => x.PlantNbr == plant).GroupBy(x => x.PriorityOrderNbr))
            {
                if (DroppedShippingItem.DroppedShipItems.Any(x => x.OrderNumber == order.Key))
                {
                    continue;
                }

                int loaded = order.Count(x => x.LoadStatus == "AUTO" || x.LoadStatus == "MANUAL");
                if (loaded == order.Count() && !finished)
                {
                    continue;
                }

                AssetMaster first = order.First();
                items.Add(new ShippingItem
                {
                    OrderNumber = order.Key,
                    ShippingDate = first.ShipDate_Planned,
                    StopInfo = first.StopInfo,
                    Parts = order.GroupBy(x => x.PartSKU).ToDictionary(x => x.Key, x => x.Count()),
                    LoadedCount = loaded,
                    ItemCount = order.Count()
                });
                loads.UnionWith(order.Select(x => x.LoadNbr));
            }

            return new PlantOrder
            {
                ShippingItems = items.Count > 0 ? items : null,
                LoadDate = loadDate,
                Truckloads = loads.Count.ToString()
            };
        }

        /// <summary>
        /// The Core's record of an order, or null when it has none.
        /// </summary>
        public async Task<OrderMaster> GetOrderDetailsAsync(string orderNbr)
        {
            return mServiceCoreCtrl == null ? null : await mServiceCoreCtrl.GetOrderAsync(orderNbr);
        }

        /// <summary>
        /// Sets the load status of the item whose EPC the observation names; null when the Core can't be asked.
        /// </summary>
        public async Task<CoreResponse> UpdateOrderLineScanStatusAsync(Observation observation, string status, DateTime date)
        {
            return mServiceCoreCtrl == null ? null : await mServiceCoreCtrl.UpdateLoadStatusAsync(observation.EPCData, status, date);
        }

        /// <summary>
        /// Marks every item of the priority order not yet loaded as loaded by hand.
        /// </summary>
        public async Task<CoreResponse> UpdateMarkCompleteAsync(string priorityOrderNbr)
        {
            return mServiceCoreCtrl == null ? null : await mServiceCoreCtrl.MarkCompleteAsync(priorityOrderNbr);
        }

        #endregion
    }
}

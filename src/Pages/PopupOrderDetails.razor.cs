/*
 * Fills an order-details popup when the component initializes, reading the order from
 * SharedShippingItem.CurrentOrderDetails rather than from its parameters. It walks the three asset
 * collections on SharedAssetList, fetching each linked order through PlantOrderService to total
 * their volume. It then groups accessory and part assets by SKU into quantity records for display.
 * The shared order and asset lists must be populated before the component initializes.
 */
using ElnoNo.ShippingMgr.Data;
using Microsoft.AspNetCore.Components;
using RenleTro.ElnoNo.Core;
using RenleTro.ElnoNo.Printer;
using Microsoft.Extensions.Options;

namespace ElnoNo.ShippingMgr.Pages
{
    public partial class PopupOrderDetails
    {
        /// <summary>
        /// These parameters are overwritten in OnInitializedAsync from the shared current order. A
        /// value passed by the parent therefore lasts only until initialization, and a later
        /// parameter update from the parent replaces it again.
        /// </summary>
        [Parameter]
        public string OrderNumber { get; set; } = "";
        [Parameter]
        public string CustomerName { get; set; } = "";
        [Parameter]
        public string ShipTo { get; set; } = "";
        [Parameter]
        public string CarrierName { get; set; } = "";
        [Parameter]
        public string Trailer { get; set; } = "";


        [Inject]
        private IOptionsSnapshot<AppOptions> appOptions { get; set; }
        private int TabIndex { get; set; }

        [Parameter]
        public int PlantNumber { get; set; }

        [Parameter]
        public double TotalVolume { get; set; }


        /// <summary>
        /// These hold grouped print records, one per distinct SKU and sorted by SKU. The matching
        /// Value property holds the first record, or null when no asset matched.
        /// </summary>
        public IEnumerable<PartPrintRecord> AccessoryData { get; set; }
        PartPrintRecord AccessoryValue { get; set; }
        public IEnumerable<PartPrintRecord> PartData { get; set; }
        PartPrintRecord PartValue { get; set; }

        [Inject]
        PlantOrderService PlantOrderService { get; set; }

        protected override async Task OnInitializedAsync()
        {

            try
            {

                // A null shared order throws here and lands in the catch, so every field keeps its
                // prior value.
                OrderMaster CurOrder = SharedShippingItem.CurrentOrderDetails;
                OrderNumber = CurOrder.PriorityOrderNbr;
                PlantNumber = CurOrder.PlantNbr;
                CustomerName = CurOrder.CustomerName;
                ShipTo = CurOrder.ShipToName;
                CarrierName = CurOrder.CarrierName;
                Trailer = CurOrder.Trailer;

                // OrderNumList is shared by all three loops, so an order linked from several
                // assets or lists adds its volume only once. An order for which the service
                // returns null is not recorded, so it is requested again for each later asset that
                // names it.
                List<string> OrderNumList = new List<string>();
                double VolumeSum = 0;
                OrderMaster _order;
                foreach (AssetMaster am in SharedAssetList.DBList)
                {
                    // Assets count toward the volume when their PriorityOrderNbr equals the
                    // current order's OrderNbr.
                    if (am.PriorityOrderNbr == CurOrder.OrderNbr && !OrderNumList.Contains(am.OrderNbr))
                    {
                        if ((_order = await PlantOrderService.GetOrderDetailsAsync(am.OrderNbr)) is not null)
                        {
                            VolumeSum += _order.TotalVolume;
                            OrderNumList.Add(_order.OrderNbr);
                        }
                    }
                }

                foreach (AssetMaster am in SharedAssetList.AccessoryList)
                {
                    if (am.PriorityOrderNbr == CurOrder.OrderNbr && !OrderNumList.Contains(am.OrderNbr))
                    {
                        if ((_order = await PlantOrderService.GetOrderDetailsAsync(am.OrderNbr)) is not null)
                        {
                            VolumeSum += _order.TotalVolume;
                            OrderNumList.Add(_order.OrderNbr);

                        }
                    }
                }

                foreach (AssetMaster am in SharedAssetList.PartList)
                {
                    if (am.PriorityOrderNbr == CurOrder.OrderNbr && !OrderNumList.Contains(am.OrderNbr))
                    {
                        if ((_order = await PlantOrderService.GetOrderDetailsAsync(am.OrderNbr)) is not null)
                        {
                            VolumeSum += _order.TotalVolume;
                            OrderNumList.Add(_order.OrderNbr);
                        }
                    }
                }

                // The sum is rounded to two decimals, so 4.125 + 8.2206 = 12.3456 becomes 12.35.
                TotalVolume = Math.Round(VolumeSum, 2);

                // Accessories List
                List<PartPrintRecord> accessList = new List<PartPrintRecord>();
                // Accessories are selected by matching the current order's PriorityOrderNbr, and
                // each matching asset counts as one unit.
                foreach (var item in SharedAssetList.AccessoryList)
                {
                    if (item.PriorityOrderNbr == CurOrder.PriorityOrderNbr)
                    {
                        bool found = false;
                        // A linear search looks for an existing record with the same SKU. For SKUs
                        // A, B, A, A this yields A with quantity 3 and B with quantity 1, each
                        // keeping the description of the first asset seen.
                        foreach (PartPrintRecord CurAcc in accessList)
                        {
                            if (CurAcc.Part == item.PartSKU)
                            {
                                found = true;
                                CurAcc.TotalQty += 1;
                                break;
                            }
                        }

                        if (!found)
                        {
                            PartPrintRecord printRec = new PartPrintRecord();
                            printRec.Part = item.PartSKU;
                            printRec.Description = item.Description;
                            printRec.TotalQty = 1;
                            accessList.Add(printRec);
                        }
                    }
                }


                // ToList materializes the sorted sequence, so enumerating AccessoryData does not
                // sort it again.
                AccessoryData = accessList.OrderBy(x => x.Part).ToList();
                AccessoryValue = AccessoryData.FirstOrDefault();

                // Partlist
                List<PartPrintRecord> PartList = new List<PartPrintRecord>();
                // Part assets go through the same selection and SKU grouping as the accessory
                // loop.
                foreach (var item in SharedAssetList.PartList)
                {
                    if (item.PriorityOrderNbr == CurOrder.PriorityOrderNbr)
                    {
                        bool found = false;
                        foreach (PartPrintRecord CurPt in PartList)
                        {
                            if (CurPt.Part == item.PartSKU)
                            {
                                found = true;
                                CurPt.TotalQty += 1;
                                break;
                            }
                        }

                        if (!found)
                        {
                            PartPrintRecord printRec = new PartPrintRecord();
                            printRec.Part = item.PartSKU;
                            printRec.Description = item.Description;
                            printRec.TotalQty = 1;
                            PartList.Add(printRec);
                        }
                    }
                }

                PartData = PartList.OrderBy(x => x.Part).ToList();
                PartValue = PartData.FirstOrDefault();

            }
            catch (Exception ex)
            {
                // Any failure is only written to the console. The component still renders with
                // whatever fields were set before the exception, for example a null AccessoryData
                // or PartData.
                Console.WriteLine(ex.Message);
            }
        }

    }
}

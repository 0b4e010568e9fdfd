using ElnoNo.ShippingMgr.Models;

namespace ElnoNo.ShippingMgr.Data
{
    #region Records

    /// <summary>
    /// A part as the label printers and the popups' lists show it.
    /// </summary>
    public class PartPrintRecord
    {
        public string Part { get; set; } = "";
        public string Description { get; set; } = "";
        public int TotalQty { get; set; }
        public string EPC { get; set; } = "";
        public string OrderNumber { get; set; } = "";
        public string LoadNumber { get; set; } = "";
    }

    /// <summary>
    /// One tag read in the last 30 reads window.
    /// </summary>
    public class TagReadRecord
    {
        public string EPC { get; set; } = "";
        public DateTime Timestamp { get; set; }
    }

    /// <summary>
    /// A box of tags to print.
    /// </summary>
    public class PartRecord
    {
    }

    /// <summary>
    /// What a pull found for a plant and load date.
    /// </summary>
    public class PlantOrder
    {
        /// <summary>One item per priority order; null when none is left to ship.</summary>
        public List<ShippingItem> ShippingItems { get; set; }
        public DateTime LoadDate { get; set; }

        /// <summary>The number of distinct loads, as text.</summary>
        public string Truckloads { get; set; } = "";
    }

    /// <summary>
    /// One priority order to ship, shown as a card.
    /// </summary>
    public class ShippingItem : ShippingCard
    {
    }

    #endregion
}

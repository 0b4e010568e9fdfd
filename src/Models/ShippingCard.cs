namespace ElnoNo.ShippingMgr.Models
{
    /// <summary>
    /// What a card of the shipping list shows.
    /// </summary>
    public class ShippingCard
    {
        /// <summary>The priority order number.</summary>
        public string OrderNumber { get; set; } = "";
        public DateTime ShippingDate { get; set; }
        public string StopInfo { get; set; } = "";

        /// <summary>Tagged items by SKU: SKU to quantity.</summary>
        public Dictionary<string, int> Parts { get; set; } = new Dictionary<string, int>();

        /// <summary>Tagged items of the order already loaded.</summary>
        public int LoadedCount { get; set; }

        /// <summary>Tagged items of the order.</summary>
        public int ItemCount { get; set; }

        /// <summary>True while the card is opened over the list on an extra-small screen.</summary>
        public bool IsExpanded { get; set; }
    }
}

using RenleTro.ElnoNo.Core;
using RenleTro.ElnoNo.Printer;

namespace ElnoNo.ShippingMgr.Data
{
    #region Holders shared by the page and its popups

    /// <summary>
    /// The items the page and its popups are working on.
    /// </summary>
    public static class SharedShippingItem
    {
        /// <summary>The card whose tag details are open.</summary>
        public static ShippingItem CurrentShippingItem { get; set; }

        /// <summary>The order whose details are open.</summary>
        public static OrderMaster CurrentOrderDetails { get; set; }

        /// <summary>The part whose label is being printed.</summary>
        public static PartPrintRecord PartToPrint { get; set; }

        public static List<Observation> Last30Observations { get; set; } = new List<Observation>();

        /// <summary>Set when the tag details window marked the rest of its order complete.</summary>
        public static bool MarkedShippingItems { get; set; }
    }

    /// <summary>
    /// The plant's assets from the last pull, sorted by kind.
    /// </summary>
    public static class SharedAssetList
    {
        /// <summary>Tagged items.</summary>
        public static List<AssetMaster> DBList { get; set; } = new List<AssetMaster>();
        public static List<AssetMaster> AccessoryList { get; set; } = new List<AssetMaster>();

        /// <summary>Loose parts.</summary>
        public static List<AssetMaster> PartList { get; set; } = new List<AssetMaster>();
    }

    /// <summary>
    /// The password last typed in a password window.
    /// </summary>
    public static class SharedPassword
    {
        public static string EnteredPassword { get; set; }
    }

    /// <summary>
    /// The two label printers.
    /// </summary>
    public static class SharedPrintFunc
    {
        public static PrinterControl mPrinterRFIDCtrl;
        public static RunnerPrinterControl mPrinterRunnerCtrl;
    }

    /// <summary>
    /// Orders dropped from the list; later pulls leave them out.
    /// </summary>
    public static class DroppedShippingItem
    {
        public static List<ShippingItem> DroppedShipItems { get; set; } = new List<ShippingItem>();
    }

    #endregion
}

namespace ElnoNo.ShippingMgr.Data
{
    /// <summary>
    /// How the cards of one page of the shipping list are laid out.
    /// </summary>
    public class PageLayoutInfo
    {
        /// <summary>Cards on a full page.</summary>
        public static int PageSize { get; } = 8;

        private const int WideColumnCount = 4;

        public PageLayoutInfo(int pageIndex, bool isXSmallScreen, int total)
        {
            ColumnCount = isXSmallScreen ? 1 : WideColumnCount;
            ItemCount = Math.Clamp(total - pageIndex * PageSize, 0, PageSize);
            RowCount = (ItemCount + ColumnCount - 1) / ColumnCount;
        }

        public int ColumnCount { get; }
        public int RowCount { get; }

        /// <summary>Cards on this page: fewer on the last one.</summary>
        public int ItemCount { get; }
    }
}

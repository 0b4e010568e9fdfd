using System.Text.RegularExpressions;

namespace ElnoNo.ShippingMgr.Data
{
    /// <summary>
    /// Compares text with its runs of digits taken as numbers, so that "Stop 2" comes before "Stop 10".
    /// </summary>
    public class NaturalSortComparer<T> : IComparer<T>
    {
        private readonly bool mAscending;

        public NaturalSortComparer(bool ascending)
        {
            mAscending = ascending;
        }

        public int Compare(T x, T y)
        {
            string[] left = Regex.Split(x?.ToString() ?? "", "([0-9]+)");
            string[] right = Regex.Split(y?.ToString() ?? "", "([0-9]+)");
            int result = 0;

            for (int i = 0; i < Math.Min(left.Length, right.Length) && result == 0; i++)
            {
                if (i % 2 == 1)
                {
                    // A run of digits: the longer number is the larger.
                    string leftNumber = left[i].TrimStart('0'), rightNumber = right[i].TrimStart('0');
                    result = leftNumber.Length != rightNumber.Length ? leftNumber.Length.CompareTo(rightNumber.Length) : string.CompareOrdinal(leftNumber, rightNumber);
                }
                else
                {
                    result = string.Compare(left[i], right[i], StringComparison.OrdinalIgnoreCase);
                }
            }

            if (result == 0)
            {
                result = left.Length.CompareTo(right.Length);
            }

            return mAscending ? result : -result;
        }
    }
}

// Stand-in for the maker's RenleTro.ElnoNo.RFID library (Impinj LLRP reader driver): the EPC of a tag read.
namespace RenleTro.ElnoNo.RFID
{
    /// <summary>
    /// The EPC memory of a tag as the reader reported it.
    /// </summary>
    public class EPCTag
    {
        private readonly string mHex;

        public EPCTag(string hex)
        {
            mHex = (hex ?? "").Trim().ToUpperInvariant();
        }

        /// <summary>
        /// The EPC as hex digits.
        /// </summary>
        public string GetHexString() => mHex;

        /// <summary>
        /// The whole EPC memory read, as hex digits (the reader here reports the EPC alone).
        /// </summary>
        public string GetHexStringFull() => mHex;

        public override string ToString() => mHex;
    }
}

// Stand-in for the maker's CabineTRACK.ElnoNo.TagStructure library: the MELLELIO 96-bit tag encoding.
namespace CabineTRACK.ElnoNo.TagStructure
{
    /// <summary>
    /// The 96-bit tags the plant prints: a header and a 24-hex-digit EPC.
    /// </summary>
    public static class MELLELIOTag96
    {
        private const string UriPrefix = "urn:epc:tag:mellelio-96:";

        /// <summary>
        /// Converts "header.EPC" (hex header, 24 hex digits of EPC, e.g. "3107." + EPC) to its EPC tag URI,
        /// "urn:epc:tag:mellelio-96:HEADER.EPC", whose part after the last '.' is the EPC as given.
        /// Input it can't convert is returned as it was.
        /// </summary>
        public static string TryConvertTagHexTo_EPCEncoding(string tagHex)
        {
            string[] parts = (tagHex ?? "").Split('.');
            if (parts.Length != 2 || parts[0].Length == 0 || parts[1].Length != 24 || !(parts[0] + parts[1]).All(Uri.IsHexDigit))
                return tagHex;
            return UriPrefix + parts[0].ToUpperInvariant() + "." + parts[1];
        }
    }
}

// Stand-in for the maker's RenleTro.GS1 library: GS1 GTIN check and the digits the program matches.
namespace RenleTro.GS1
{
    /// <summary>
    /// A GS1 Global Trade Item Number (GTIN-8, -12, -13 or -14).
    /// </summary>
    public class GTIN
    {
        /// <summary>
        /// Takes a GTIN; Data is its last <paramref name="digits"/> digits before the check digit
        /// (the item number a tag's EPC ends with), or all of them when it has fewer.
        /// </summary>
        public GTIN(string gtin, int digits)
        {
            string body = (gtin ?? "").Trim();
            body = body.Length > 0 ? body.Substring(0, body.Length - 1) : body;
            Data = body.Length > digits ? body.Substring(body.Length - digits) : body;
        }

        /// <summary>The digits the program looks for in the tags' EPCs.</summary>
        public string Data { get; }

        /// <summary>
        /// True when the text is 8, 12, 13 or 14 digits whose last digit is the GS1 check digit of the others.
        /// </summary>
        public static bool IsValidGtin(string gtin)
        {
            gtin = (gtin ?? "").Trim();
            if (!(gtin.Length == 8 || gtin.Length == 12 || gtin.Length == 13 || gtin.Length == 14) || !gtin.All(char.IsAsciiDigit))
                return false;

            // Weights 3,1,3,... from the digit left of the check digit
            int sum = 0;
            for (int i = gtin.Length - 2, w = 3; i >= 0; i--, w = 4 - w)
                sum += (gtin[i] - '0') * w;
            return (10 - sum % 10) % 10 == gtin[^1] - '0';
        }
    }
}

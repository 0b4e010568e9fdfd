// Stand-in for the maker's RenleTro.ElnoNo.Printer library: the ZPL of the RFID and runner labels.
using System.Text;

namespace RenleTro.ElnoNo.Printer
{
    /// <summary>
    /// Builds label ZPL. The labels are returned still open (no ^XZ) so that callers can add fields;
    /// the printer controls close them.
    /// </summary>
    public static class PrinterLabel
    {
        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// An RFID label: writes epc to the tag (^RFW) and shows order, load, part, quantity, serial and
        /// epcText as a Code 128 barcode. With no epc it is the runner label's header: order, load and the
        /// Part/Qty column titles (the caller adds a row per part from y 435 on), no tag write, no barcode.
        /// </summary>
        public static string BuildLabelFormat(string epc, string epcText, string serial, string orderNumber, string loadNumber, string part, int totalQty)
        {
            bool rfid = !string.IsNullOrEmpty(epc);
            StringBuilder zpl = new StringBuilder("^XA^CI28" + NL);
            if (rfid)
                zpl.Append("^RFW,H^FD" + epc + "^FS" + NL);
            zpl.Append(Text(30, 30, 40, "Order: " + orderNumber));
            zpl.Append(Text(30, 80, 30, "Load: " + loadNumber));
            if (!string.IsNullOrEmpty(part))
                zpl.Append(Text(30, 120, 30, "Part: " + part)).Append(Text(30, 160, 30, "Qty: " + totalQty));
            if (!string.IsNullOrEmpty(serial))
                zpl.Append(Text(30, 200, 30, "Serial: " + serial));
            if (rfid)
                zpl.Append("^FO30,250^BY2^BCN,80,Y,N,N^FD" + epcText + "^FS" + NL);
            else
                zpl.Append(Text(30, 370, 27, "Part")).Append(Text(400, 370, 27, "Qty"));
            return zpl.ToString();
        }

        /// <summary>
        /// A follow-on runner label: one line of whichever of the values are given at the top
        /// (the caller adds rows from y 70 on).
        /// </summary>
        public static string BuildShortLabelFormat(string orderNumber, string loadNumber, string part, string serial, int totalQty)
        {
            string header = string.Join("  ", new[] { orderNumber, loadNumber, part, serial, totalQty > 0 ? totalQty.ToString() : "" }.Where(s => !string.IsNullOrEmpty(s)));
            return "^XA^CI28" + NL + (header == "" ? "" : Text(30, 10, 27, header));
        }

        /// <summary>The label with ^XZ at its end.</summary>
        internal static string Close(string zpl)
        {
            zpl ??= "";
            return zpl.TrimEnd().EndsWith("^XZ") ? zpl : zpl + "^XZ" + NL;
        }

        private static string Text(int x, int y, int height, string text)
        {
            return "^FO" + x + "," + y + "^A0N," + height + "," + height + "^FD" + text + "^FS" + NL;
        }
    }
}

/*
 * Parses numbers typed with either a comma or a dot as the decimal separator, converts angles
 * between radians and degrees, and shows modal warning and error boxes. The three parsing methods
 * share one approach: they replace every comma with a dot and then parse with en-US rules, so the
 * result does not depend on the machine's regional settings.
 */
using System.Windows.Forms;

namespace Melbelix
{
    class AnUtil
    {
        /// <summary>
        /// For example, "12,5" becomes "12.5" and yields true with 12.5. Because every comma
        /// becomes a dot, "1,234.5" turns into "1.234.5" and fails. A null input throws at Replace.
        /// </summary>
        public static bool IsNumeric(string csExpression, out double retNum)
        {
            System.Globalization.CultureInfo Ci = new System.Globalization.CultureInfo("en-US");
            System.Globalization.NumberFormatInfo Nfi = Ci.NumberFormat;

            csExpression = csExpression.Replace(',', '.');

            bool bReturn = System.Double.TryParse(System.Convert.ToString(csExpression),
            System.Globalization.NumberStyles.Any, Ci, out retNum);

            return bReturn;
        }
        public static double GetGradi(double dRad)
        {
            double dGrad;
            // For example, π radians gives 180.
            dGrad = dRad * 180.0 / System.Math.PI;
            return dGrad;
        }
        public static double GetRadianti(double dGradi)
        {
            double dRad;
            // For example, 90 degrees gives π/2, about 1.5708.
            dRad = dGradi * System.Math.PI / 180.0;
            return dRad;

        }
        /// <summary>
        /// Runs the same test as the other overload but discards the parsed value.
        /// </summary>
        public static bool IsNumeric(string csExpression)
        {

            System.Globalization.CultureInfo Ci = new System.Globalization.CultureInfo("en-US");
            System.Globalization.NumberFormatInfo Nfi = Ci.NumberFormat;
            csExpression = csExpression.Replace(',', '.');
            bool bReturn;
            double nd=0;
            bReturn = System.Double.TryParse(System.Convert.ToString(csExpression), System.Globalization.NumberStyles.Any, Nfi, out nd);
            return bReturn;
        }
        /// <summary>
        /// TryParse sets the out value to 0 on failure, so text that cannot be parsed returns 0,
        /// which looks the same as a real zero; call IsNumeric first when the two must be told
        /// apart.
        /// </summary>
        public static double ConvertToDouble(string csExpression)
        {
            System.Globalization.CultureInfo Ci = new System.Globalization.CultureInfo("en-US");
            System.Globalization.NumberFormatInfo Nfi = Ci.NumberFormat;
            csExpression = csExpression.Replace(',', '.');
            double bReturn = 0; 
            System.Double.TryParse(System.Convert.ToString(csExpression), System.Globalization.NumberStyles.Any,
               Nfi, out bReturn);
            return bReturn;
        }
        /// <summary>
        /// Blocks until the user presses OK; the caption is left empty.
        /// </summary>
        public static void AnpMessageWarning(string csText)
        {
            MessageBox.Show(csText, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        public static void AnpMessageError(string csText)
        {
            MessageBox.Show(csText, "", MessageBoxButtons.OK, MessageBoxIcon.Error);

        }
    }
}

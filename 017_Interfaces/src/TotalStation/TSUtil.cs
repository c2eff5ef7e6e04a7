using System;
using System.Linq;
using System.Globalization;

namespace TotalStation
{
    public class TSUtil
    {
        /// <summary>
        /// Converte in formato double
        /// </summary>
        /// <param name="csExpression">
        /// Espressione da convertire
        /// </param>
        /// <returns></returns>
        public static double ConvertToDouble(string csExpression)
        {
            //Gestione separatore lingua Italiana e Inglese
            CultureInfo ciEnglish = new CultureInfo("en-US");
            NumberFormatInfo nfi = ciEnglish.NumberFormat;

            csExpression = csExpression.Replace(',', '.');

            double dRet;

            double.TryParse(Convert.ToString(csExpression), System.Globalization.NumberStyles.Any, nfi, out dRet);
            return dRet;
        }

        /// <summary>
        /// Converte Radianti in Gradi sessagesimali
        /// </summary>
        /// <param name="dRad">Radianti da convertire</param>
        /// <returns>dGradi</returns>
        public static double GetGradi(double dRad)
        {
            return (dRad * 180.0) / Math.PI;
        }

        /// <summary>
        /// Converte Gradi in Radianti 
		/// dGradi * Math.PI/180.0
        /// </summary>
        /// <param name="dGradi">Gradi da convertire</param>
        /// <returns>dRadianti</returns>
        public static double GetRadianti(double dGradi)
        {
            return (dGradi * Math.PI) / 180.0;
        }
    }
}

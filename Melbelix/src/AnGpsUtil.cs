using System;
using Interfaces;

namespace Melbelix
{
    /// <summary>
    /// Conversioni GPS: cartesiane geocentriche -> WGS84, azimut e rotazioni nel piano
    /// </summary>
    class AnGpsUtil
    {
        /// <summary>Longitudine e latitudine in radianti</summary>
        public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ, ref double dLong, ref double dLat)
        {
            double dAlt;
            TSConvertAngle.ConvertCartesianeToWGS84(dX, dY, dZ, out dLong, out dLat, out dAlt);
        }

        public static double Rad2Deg(double dRad)
        {
            return TSConvertAngle.GetGradi(dRad);
        }

        /// <summary>Azimut da 1 a 2 in radianti, dal nord (asse Y) in senso orario, tra 0 e 2 pi greco</summary>
        public static void CalcAzimut(double dX1, double dY1, double dX2, double dY2, ref double dAz)
        {
            dAz = Math.Atan2(dX2 - dX1, dY2 - dY1);
            if (dAz < 0) dAz += 2 * Math.PI;
        }

        /// <summary>Ruota il punto attorno all'origine in senso orario: l'azimut cresce di dAng</summary>
        public static void RotatePoint(ref double dX, ref double dY, double dAng)
        {
            double dCos = Math.Cos(dAng), dSin = Math.Sin(dAng);
            double dXr = dX * dCos + dY * dSin;
            double dYr = -dX * dSin + dY * dCos;
            dX = dXr;
            dY = dYr;
        }
    }
}

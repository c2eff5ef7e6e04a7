using Interfaces;

namespace Melbelix
{
    /// <summary>
    /// Punto GPS: oltre alle coordinate locali le coordinate geocentriche GpsX, GpsY, GpsZ
    /// (per i punti di una stazione GPS sono relative alla stazione)
    /// </summary>
    public class AnPointGps : AnPoint
    {
        public double GpsX { get; set; }
        public double GpsY { get; set; }
        public double GpsZ { get; set; }

        public AnPointGps()
        {
        }

        /// <summary>Punto con coordinate WGS84 note: le geocentriche si calcolano sull'ellissoide</summary>
        public AnPointGps(AnPoint cPoint)
        {
            Name = cPoint.Name;
            Commento = cPoint.Commento;
            X = cPoint.X;
            Y = cPoint.Y;
            Z = cPoint.Z;
            Latitude = cPoint.Latitude;
            Longitude = cPoint.Longitude;

            double dX, dY, dZ;
            TSConvertAngle.ConvertWGS84ToCartesiane(TSConvertAngle.GetRadianti(Longitude), TSConvertAngle.GetRadianti(Latitude), 0, out dX, out dY, out dZ);
            GpsX = dX;
            GpsY = dY;
            GpsZ = dZ;
        }
    }
}

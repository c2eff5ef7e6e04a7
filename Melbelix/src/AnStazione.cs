/*
 * A total station record. Points is created together with the object and exposes only a getter, so
 * callers fill the same list rather than replacing it.
 */
using System.Collections.Generic;

namespace Melbelix
{
    /// <summary>
    /// Stazione totale: coordinate locali, coordinate WGS84 se trovate, punti battuti
    /// </summary>
    public class AnStazione
    {
        /// <summary>
        /// Never null, so an empty station has an empty list.
        /// </summary>
        private List<AnPoint> m_cPoints = new List<AnPoint>();

        public string Name { get; set; }
        public string Commento { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public List<AnPoint> Points
        {
            get { return m_cPoints; }
        }
    }
}

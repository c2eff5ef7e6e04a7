using System.Collections.Generic;

namespace Melbelix
{
    /// <summary>
    /// Stazione GPS: coordinate geocentriche della base e punti rilevati (relativi alla base)
    /// </summary>
    public class AnStazioneGps
    {
        private List<AnPointGps> m_cPoints = new List<AnPointGps>();

        public string Name { get; set; }
        public string Commento { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double GpsX { get; set; }
        public double GpsY { get; set; }
        public double GpsZ { get; set; }

        public List<AnPointGps> Points
        {
            get { return m_cPoints; }
        }
    }
}

using System.Collections.Generic;

namespace Melbelix
{
    /// <summary>
    /// Allineamento: punto di riferimento e punti allineati, in coordinate locali
    /// </summary>
    public class AnAllineamento
    {
        private List<AnPoint> m_cPoints = new List<AnPoint>();

        public string Name { get; set; }
        public string Commento { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public List<AnPoint> Points
        {
            get { return m_cPoints; }
        }
    }
}

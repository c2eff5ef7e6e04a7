namespace Melbelix
{
    /// <summary>
    /// Punto del libretto: coordinate locali e, se note, coordinate WGS84 in gradi
    /// </summary>
    public class AnPoint
    {
        public string Name { get; set; }
        public string Commento { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

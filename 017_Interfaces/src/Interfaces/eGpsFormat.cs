namespace Interfaces
{
    /// <summary>
    /// Tipo di coordinate
    /// </summary>
    public enum eGpsFormat
    {
        /// <summary>
        /// Coordinate UTM
        /// </summary>
        UTM = 0,
        /// <summary>
        /// Coordinate Gauss Boaga
        /// </summary>
        GaussBoaga = 1,
        /// <summary>
        /// Coordinate Cartesiane
        /// </summary>
        Cartesiane = 2,
    }

}
